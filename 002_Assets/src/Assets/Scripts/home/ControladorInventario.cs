/*
 * Switches the shown inventory group. It starts the camera's group change, tints the central
 * background with the color of the matching category button, and gives the chosen tab its B image
 * and a z of 1.85 while every other tab gets its A image and a z of 2.
 */
using UnityEngine;

[System.Serializable]
public class ControladorInventario : MonoBehaviour
{
	public GameObject[] idInventario;

    public virtual void CambiarInventario(int grupo)
	{
		StartCoroutine(((homeMouse) Camera.main.GetComponent(typeof(homeMouse))).CambiarGrupoActual(grupo));
		
		// grupo picks both the child named "Categoria" plus grupo and the entry of idInventario
		// with that index, so the two must follow the same numbering.
		var colorGrupo = ((homeCategoriesButton) transform.FindChild( ("Categoria" + grupo)).GetComponent(typeof(homeCategoriesButton))).colorFondo;
		transform.FindChild("Fondo_Central").renderer.material.SetColor("_Color", colorGrupo);
		
		for (var i = 0; i < idInventario.Length; i++) {
		  if (i == grupo) {
    		  ((Button) idInventario[i].GetComponent("Button")).PonerImgB();
    		  var z = 1.85f;
    		  Vector3 tempVar = idInventario[i].transform.localPosition;
    		  tempVar.z = z;
    		  idInventario[i].transform.localPosition = tempVar;
		  }
          else {
			  ((Button) idInventario[i].GetComponent("Button")).PonerImgA();
			   var z = 2;
			   Vector3 tempVar2 = idInventario[i].transform.localPosition;
			   tempVar2.z = z;
			   idInventario[i].transform.localPosition = tempVar2;
		  }
        }
	}
}
