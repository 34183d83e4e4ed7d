/// <summary>
/// Tints the central background with colorFondo and switches the parent's inventory when clicked,
/// using the Fondo_Central object cached in Start.
/// </summary>
[System.Serializable]
public class homeCategoriesButton : ButtonCallback
{
    public UnityEngine.Color colorFondo;
    private UnityEngine.GameObject fondoCentral;

    private LocalInfo info;

    public homeCategoriesButton() {
    }

    public override void Start() {
        this.fondoCentral = UnityEngine.GameObject.Find("Fondo_Central");
        this.info = (UnityEngine.GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
    }

    public override void click() {
        // The inventory number is parsed from this object's name from index 9 on, so a name whose
        // tenth character onward reads 4 selects inventory 4.
        this.fondoCentral.renderer.material.SetColor("_Color", this.colorFondo);
        (this.transform.parent.GetComponent(typeof(ControladorInventario)) as ControladorInventario).CambiarInventario((UnityScript.Lang.UnityBuiltins.parseInt(this.gameObject.name.Substring(9))));
    }
}
