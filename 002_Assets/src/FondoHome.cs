/*
 * Builds and switches the scene background between a menu look and a home look. Start fills three
 * leaf layers under "hojas_menu" and rows of clouds under "nubes_menu", tints "sky_bg", then calls
 * Update once so the current mode is applied straight away. Update reads the public inHome flag:
 * when it changes, it recolours and resizes the sky and turns on only the matching decoration
 * parent. While inHome is true, the cloud parent is moved each frame against the camera position
 * to give a parallax scroll.
 */
using UnityEngine;

[System.Serializable]
public class FondoHome : MonoBehaviour {
    public GameObject menu_deco;
    public Color menu_bg_color;
    public Material[] leaves_colors;
    public GameObject[] home_deco;
    public Color home_bg_color;

    GameObject sky_bg;
    Transform leaves_parent;
    Transform nubes_parent;
    /// <summary>
    /// Must be a CamaraPlayer on this object's parent; its limit_w and home_ancho_nivel set how
    /// wide the leaves and clouds are spread.
    /// </summary>
    CamaraPlayer main_camera;

    /// <summary>
    /// Leaf layer count; each later layer gets smaller leaves (size 1, 0.8, 0.64) and a z nearer
    /// zero.
    /// </summary>
    int num_capas_hojas = 3;
    public float scrollSpeed = 0.5f;
    Vector2 tex_offset = Vector2.zero;

    public bool inHome=false;

    public virtual void Start() {
        main_camera = transform.parent.GetComponent("CamaraPlayer") as CamaraPlayer;
        inHome = false;
        sky_bg=transform.FindChild("sky_bg").gameObject;
        sky_bg.renderer.material.SetColor("_Color",menu_bg_color);

        leaves_parent = transform.FindChild("hojas_menu");
        int hojas_ancho=2;
        float size = 1;
        int nivelesxBloques = 6;
        // Later layers sit in front of earlier ones because layer z is -0.0001*(3-n): -0.0003 for
        // n=0, -0.0001 for n=2.
        for (int n=0;n<num_capas_hojas;n++) {
            Transform layer = leaves_parent.FindChild("Layer"+n);
            if(!layer) {
                layer=new GameObject().transform;
                layer.name="Layer"+n;
                layer.parent=leaves_parent;
                layer.localPosition = new Vector3(layer.localPosition.x, layer.localPosition.y, -0.0001f*(num_capas_hojas-n));
            }

            // Splits the area into a 6x6 grid of cells in -1..1 and places hojas_ancho leaves at
            // random inside each cell. For b=7, column 1 and row 1 both give -1+2/6 = -0.667, and
            // the random term adds up to 0.333.
            for(int b=0;b<nivelesxBloques*nivelesxBloques;b++) {
                float x = -1 + (b%nivelesxBloques) * 2f / nivelesxBloques;
                float y = -1 + (b/nivelesxBloques) * 2f / nivelesxBloques;
                for(int i=0;i<hojas_ancho;i++) {
                    GameObject hoja = (GameObject)Instantiate(menu_deco);
                    // Anadir rotacion de las hojas manualmente
                    hoja.transform.eulerAngles = new Vector3(hoja.transform.eulerAngles.x, hoja.transform.eulerAngles.y, Random.value<=0.5f ? 0 : 45);
                    
                    hoja.transform.localScale=new Vector3(hoja.transform.localScale.x*size,hoja.transform.localScale.y*size,hoja.transform.localScale.z);

                    hoja.transform.parent=layer;
                    // The column value sets the vertical position, scaled by the camera's
                    // orthographic size, and the row value sets the horizontal one, scaled by
                    // limit_w; z is then zeroed so the layer alone sets depth.
                    hoja.transform.localPosition = new Vector3(hoja.transform.localPosition.x,(x + Random.value * 2 / nivelesxBloques) * Camera.main.orthographicSize,hoja.transform.localPosition.z);
                    hoja.transform.localPosition = new Vector3((y + Random.value * 2 / nivelesxBloques) * main_camera.limit_w, hoja.transform.localPosition.y, hoja.transform.localPosition.z);
                    hoja.transform.localPosition = new Vector3(hoja.transform.localPosition.x, hoja.transform.localPosition.y, 0);

                    if (leaves_colors.Length>0) {
                        int rand_color=(int)Mathf.Floor(Random.value*leaves_colors.Length);

                        if(hoja.renderer)
                            hoja.renderer.material=leaves_colors[rand_color];
                        // Children get the same material as the leaf so each leaf is one colour.
                        foreach(Transform c in hoja.transform) {
                            c.renderer.material=leaves_colors[rand_color];
                        }
                    }
                }
            }
            hojas_ancho=(int)Mathf.Ceil(1f*hojas_ancho);
            size*=0.8f;
        }

        nubes_parent = transform.FindChild("nubes_menu");
        GameObject nube;
        // Clouds go in rows from y=-50 to below 155, 6 to 8 units apart. Within a row, x starts in
        // (-0.5, 0] and moves by a random step plus half the last cloud's width as a fraction of
        // home_ancho_nivel, then is scaled by twice home_ancho_nivel.
        for(float y=-50;y<155;y+=6+Random.value*2) {
            for(float x=-Random.value*0.5f;x<0.5f;x+=Random.value*0.5f+(nube.transform.localScale.x*0.5f)/main_camera.home_ancho_nivel) {
                nube=(GameObject)Instantiate(home_deco[Random.Range(0,home_deco.Length)]);
                nube.transform.parent=nubes_parent;

                nube.transform.localPosition=new Vector3(nube.transform.localPosition.x, y + Random.value * 2.5f, nube.transform.localPosition.z);
                nube.transform.localPosition=new Vector3(x * main_camera.home_ancho_nivel * 2, nube.transform.localPosition.y, nube.transform.localPosition.z);
                nube.transform.localPosition=new Vector3(nube.transform.localPosition.x, nube.transform.localPosition.y, -0.0001f);
            }
        }

        Update();
    }
	public virtual void Update () {
        // Each branch runs only while its target parent is still inactive, so the switch work
        // happens once per change of inHome, not every frame.
        if (!inHome && !leaves_parent.gameObject.activeSelf) {
            sky_bg.renderer.material.SetColor("_Color", menu_bg_color);

            // The sky is made twice the orthographic size tall, which is the full visible height,
            // and 2*limit_w wide.
            float mitadfondo = Camera.main.orthographicSize*2;
            sky_bg.transform.localScale = new Vector3(sky_bg.transform.localScale.x,mitadfondo,sky_bg.transform.localScale.z);
            sky_bg.transform.localScale = new Vector3(main_camera.limit_w * 2, sky_bg.transform.localScale.y, sky_bg.transform.localScale.z);

            leaves_parent.gameObject.SetActive(true);
            nubes_parent.gameObject.SetActive(false);
        } else if (inHome && !nubes_parent.gameObject.activeSelf) {
            sky_bg.renderer.material.SetColor("_Color", home_bg_color);

            float mitadfondo = Camera.main.orthographicSize*2;
            sky_bg.transform.localScale = new Vector3(sky_bg.transform.localScale.x,mitadfondo,sky_bg.transform.localScale.z);
            sky_bg.transform.localScale = new Vector3(((CamaraPlayer)Camera.main.GetComponent(typeof(CamaraPlayer))).limit_w*2, sky_bg.transform.localScale.y, sky_bg.transform.localScale.z);

            // The texture repeats vertically in proportion to the sky height: a height of 10 gives
            // 10*64/960 = 0.667.
            sky_bg.renderer.material.mainTextureScale=new Vector2(1,(sky_bg.transform.localScale.y*64)/960);

            leaves_parent.gameObject.SetActive(false);
            nubes_parent.gameObject.SetActive(true);
        }

        if (inHome) {
            // Clouds move at scrollSpeed relative to the camera vertically (camera y 10 with 0.5
            // gives -5) and fully cancel its horizontal movement.
            float new_y=-scrollSpeed*main_camera.transform.position.y;
            nubes_parent.transform.localPosition = new Vector3(nubes_parent.transform.localPosition.x, new_y, nubes_parent.transform.localPosition.z);

            float new_x = -main_camera.transform.position.x;
            nubes_parent.transform.localPosition = new Vector3(new_x, nubes_parent.transform.localPosition.y, nubes_parent.transform.localPosition.z);
        }
	}
}
