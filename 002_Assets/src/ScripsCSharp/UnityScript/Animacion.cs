/// <summary>
/// Plays a flipbook animation by stepping an index through a range of the imagenes textures and
/// putting the current one on the renderer's material or, failing that, on the GUITexture. Update
/// adds frame time from MutantTime and advances one image per timeFrame elapsed. It loops from
/// imagenFinal back to imagenInicial unless unaVez holds it on the last image. CambiarAnimacion
/// switches the range and lines up the starting image with global time. With fadeOut set, a
/// finished one-shot animation fades its material alpha and destroys its object.
/// </summary>
[System.Serializable]
public class Animacion : UnityEngine.MonoBehaviour
{
    public UnityEngine.Texture2D[] imagenes;
    public int imagenInicial;
    public int imagenActual;
    public int imagenFinal;
    public bool unaVez;
    public bool fadeOut;
    private bool imagenFadeOut;
    public bool animOffScreen;
    public bool localization;
    public float timeFrame = 0.05f;
    private float lastUpdate;
    private float dt;

    public virtual void Awake()
    {
        if (localization)
        {
            // With localization set and a LocalInfo present, each texture is replaced by a
            // resource named after it plus the language suffix, only where such a resource exists.
            LocalInfo localizator = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
            if ((bool)(UnityEngine.Object)localizator)
            {
                if ((bool)(UnityEngine.Object)this.renderer) this.renderer.enabled = false;
                for (int i = 0; i < imagenes.Length; i++)
                    if ((bool)UnityEngine.Resources.Load("Localization/" + localizator.idioma + "/" + ((UnityEngine.Object)imagenes[i]).name + "_" + localizator.idioma))
                        imagenes[i] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Localization/" + localizator.idioma + "/" + ((UnityEngine.Object)imagenes[i]).name + "_" + localizator.idioma, typeof(UnityEngine.Texture2D));
            }
        }
        if ((bool)(UnityEngine.Object)this.renderer) this.renderer.enabled = true;
    }

    public virtual void Start()
    {
        lastUpdate = MutantTime.time();
    }

    public virtual void Update()
    {
        // Unless animOffScreen is set, an invisible renderer freezes the animation and no time
        // accumulates.
        if (!animOffScreen && (bool)(UnityEngine.Object)this.renderer && !this.renderer.isVisible) return;
        dt += MutantTime.dt();
        if (!unaVez || imagenActual != imagenFinal)
        {
            // Consumes whole frames, so one long frame can skip several images; timeFrame 0 stops
            // advancing.
            while (timeFrame > 0 && dt >= timeFrame)
            {
                dt -= timeFrame;
                // Wraps within the range: with imagenInicial 2, imagenFinal 5 and imagenActual 5,
                // (6 - 2) % 4 + 2 gives 2.
                imagenActual = ((imagenActual += 1) - imagenInicial) % (imagenFinal - imagenInicial + 1) + imagenInicial;
            }
        }
        else if (unaVez && imagenActual == imagenFinal) StartCoroutine(ComprobarFade());
        if (imagenActual >= imagenes.Length) imagenActual = imagenes.Length - 1;
        if ((bool)(UnityEngine.Object)this.renderer && this.renderer.material && this.renderer.material.mainTexture != imagenes[imagenActual])
            this.renderer.material.mainTexture = imagenes[imagenActual];
        else if ((bool)(UnityEngine.Object)this.gameObject.guiTexture && this.gameObject.guiTexture.texture != imagenes[imagenActual])
            this.gameObject.guiTexture.texture = imagenes[imagenActual];
        lastUpdate = MutantTime.time();
        if (imagenFadeOut)
        {
            // Moves alpha a fraction dt*3 of the way to 0 each frame, until it drops below 0.01
            // and the object is destroyed.
            float alpha = UnityEngine.Mathf.Lerp(this.renderer.material.color.a, 0, MutantTime.dt() * 3);
            UnityEngine.Color color = this.renderer.material.color;
            color.a = alpha;
            this.renderer.material.color = color;
            if (this.renderer.material.color.a < 0.01f) UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    public virtual void CambiarAnimacion(int Inicio, int Final)
    {
        CambiarAnimacion(Inicio, Final, 20);
    }

    public virtual void CambiarAnimacion(int Inicio, int Final, int framerate)
    {
        if (imagenFinal != Final || imagenInicial != Inicio)
        {
            imagenInicial = Inicio;
            imagenFinal = Final;
            imagenActual = Inicio;
            int dur = imagenFinal - imagenInicial;
            if (framerate == 0)
                timeFrame = 0;
            else
                timeFrame = 1f / framerate;
            if (timeFrame > 0 && dur > 0)
            {
                // Derives the image from global time so that animations switched at different
                // moments stay in step. At 20 fps (timeFrame 0.05), a range of 2 to 6 gives dur 4
                // and a 0.2 s cycle. Time 1.13 then leaves dt 0.13, an offset of 2 with 0.03
                // carried, so imagenActual is 4.
                dt = MutantTime.time() % (timeFrame * dur);
                imagenActual = (int)UnityEngine.Mathf.Floor(dt / timeFrame);
                dt -= imagenActual * timeFrame;
                imagenActual += imagenInicial;
            }
            lastUpdate = MutantTime.time();
            // Applies the new texture at once.
            Update();
        }
    }

    public virtual System.Collections.IEnumerator ComprobarFade()
    {
        if (fadeOut)
        {
            yield return new UnityEngine.WaitForSeconds(1);
            imagenFadeOut = true;
        }
    }

    public virtual int ObtenerImagen()
    {
        return imagenActual;
    }
}
