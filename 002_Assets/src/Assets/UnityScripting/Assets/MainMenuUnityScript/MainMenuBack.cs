using UnityEngine;

// Clase que hereda a ButtonCallback
[System.Serializable]
public class MainMenuBack : ButtonCallback {
	
	// Variables.
	private MainMenu mainMenu;
	private LocalInfo info;
	
	// Inicializador.
	public override void Start() {
		// Scene objects are found by exact name, so renaming them breaks these lookups.
		mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
	
	// Reproduce el sonido del boton.
	public override void reproducirSonido() {
        info.ReproducirSonido(2);
    }
	
	// Evento llamado cuando el boton es clickeado.
	public override void click() {
        // The coroutine runs on this button's component, so deactivating this object halts Back
        // midway.
        StartCoroutine(mainMenu.Back());
    }
}
