using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Button : MonoBehaviour {
    public Texture2D imgA,imgB;
    public Color preshAdditiveColor = new Color(0,0,0,1),preshMultColor = new Color(1,1,1,0);
    public string accion;
    public bool bDisable;
    public bool localizarBoton;
    
    bool boing = false;
    bool boing_back = false;
    
    Vector3 scale;

    
    float dt = 0;
	float lastUpdate = 0;

    float but_cooldown_default = 0.66f; // 2/3 de segundo
    float but_cooldown;

    bool is_preshed=false;

    /// <summary>
    /// Like SetCooldown, this only affects the next Start or release, not a cooldown already
    /// counting down.
    /// </summary>
    public virtual void SetButtonCooldown(float _time){
        but_cooldown_default=_time;
    }

    public virtual void Awake(){
        //Localizar las imagenes de los botones al entrar de Awake, asi las texturas de se resuelven el comienzo de la escena.
        LocalInfo locInfo = FindObjectOfType(typeof(LocalInfo)) as LocalInfo;

        if(locInfo)
        {
            Texture2D tmp_img;
            if(imgA)
            {
                // For example, imgA named "play" with idioma "es" loads "Localization/es/play_es".
                tmp_img = Resources.Load("Localization/"+locInfo.idioma+"/" + imgA.name + "_" + locInfo.idioma, typeof(Texture2D)) as Texture2D;

                //Si se quiere locatizar el boton y existe la imagen en el ID diomatico, reemplazar la imagen del boton, remplaza sin borrar la original si no se guardo
                if(localizarBoton && tmp_img)
                    imgA = tmp_img;
                
            }//end - if(imgA)
            
            if(imgB)
            {
                tmp_img = Resources.Load("Localization/"+locInfo.idioma+"/" + imgB.name + "_" + locInfo.idioma, typeof(Texture2D)) as Texture2D;

                //Si se quiere locatizar el boton y existe la imagen en el ID diomatico, reemplazar la imagen del boton, remplaza sin borrar la original si no se guardo
                if(imgB && localizarBoton && tmp_img)
                    imgB = tmp_img;
            }//end - if(imgB)
            
            //aplico la textura!
            if(imgA)
                renderer.material.mainTexture = imgA;

        }//end - if(locInfo)
    }//fin - Awake()

    public virtual void OnEnable(){
        // Takes the current scale as the rest scale each time the button is enabled.
        if(scale!=transform.localScale)
            scale = transform.localScale;//podria ser un Error, la coreccion es que si la escala es != del valor original ni bien se activa se corrige
    }

    public virtual void OnDisable() {
        // Puts back the rest scale so a button disabled mid-animation does not stay enlarged.
        if(scale!=transform.localScale)
            transform.localScale = scale;
    }

    public virtual void Start(){
        // A zero x means the rest scale was never captured; z is forced to 1.
        if(scale.x==0)
            scale=new Vector3(transform.localScale.x,transform.localScale.y,1);   
		
		but_cooldown = but_cooldown_default;

        lastUpdate = Time.realtimeSinceStartup;
        if(gameObject.renderer.material.HasProperty("_ColorMul"))
            gameObject.renderer.material.SetColor("_ColorMul", new Color(1,1,1,1));
        if(gameObject.renderer.material.HasProperty("_ColorAdd"))
            gameObject.renderer.material.SetColor("_ColorAdd", new Color(0,0,0,1));
    }

    public virtual void Update () 
    {
		// Real time, not Time.deltaTime, so cooldown and scale animation keep running when
		// Time.timeScale is 0.
		dt = Time.realtimeSinceStartup - lastUpdate;
        if(but_cooldown>0)
            but_cooldown-=dt;
        // Cleared every frame and set again only while shrinking back, so apretar and entrar wait
        // for the whole grow-and-shrink cycle.
        boing_back = false;
        if(boing)
        {
            // Grows at 21 units per second toward 1.2 times the rest scale; from 1 to 1.2 on x and
            // y that is about 0.28 units, roughly 0.013 seconds.
            transform.localScale = Vector3.MoveTowards(transform.localScale,new Vector3(scale.x*1.2f,scale.y*1.2f,1),dt*21);
            if(Vector3.Distance(transform.localScale,new Vector3(scale.x*1.2f,scale.y*1.2f,1))<.001f)
            {
                boing = false;
                // Undoes the 0.0001 z offset that Boing applied.
                transform.position += new Vector3(0,0,0.0001f);
            }
        }//end - if(boing)
        else
        {
            if(transform.localScale!=scale)
            {
                transform.localScale = Vector3.MoveTowards(transform.localScale,scale,dt*21);
                boing_back = true;
            }//end - if(transform.localScale!=scale)
            
        }//end - else
		
        lastUpdate = Time.realtimeSinceStartup;
    }//end - method Update	

    public virtual void SetCooldown(float cooldown)
    {        
        but_cooldown_default=cooldown;
    }//end - method SetCooldown

    public virtual void apretar(){
		// Presses are ignored during the animation, while disabled, or during the cooldown started
		// by the last release.
		if(bDisable || boing || boing_back)
			return;
		if(but_cooldown>0) 
			return;
        if(imgB==null)//no tengo imagen del apretado entonces lo hago de JuicesoFramework
        {
            Boing();
            // soltar applies the opposite offset, and is_preshed keeps the two paired.
            transform.position += new Vector3(.05f,-.05f,0);
            if(gameObject.renderer.material.HasProperty("_ColorMul"))
                gameObject.renderer.material.SetColor("_ColorMul", preshMultColor);
            if(gameObject.renderer.material.HasProperty("_ColorAdd"))
                gameObject.renderer.material.SetColor("_ColorAdd", preshAdditiveColor);
        }
        else
        {
            Boing();
            renderer.material.mainTexture = imgB;
        }//end - else
		
        is_preshed = true;

        // accion names a component type on this GameObject that must be a ButtonCallback; an empty
        // string skips the sound.
        if (accion != string.Empty && GetComponent(accion) as ButtonCallback){
            (GetComponent(accion) as ButtonCallback).reproducirSonido();
        }
	}//end - method apretar

    public virtual void soltar(bool with_enter){
		if(bDisable || !is_preshed)
			return;
		if(but_cooldown>0)
			return;
        
        if(imgB==null)
        {
            transform.position += new Vector3(-.05f,+.05f,0);
            if(gameObject.renderer.material.HasProperty("_ColorMul"))
                gameObject.renderer.material.SetColor("_ColorMul", new Color(1,1,1,1));
            if(gameObject.renderer.material.HasProperty("_ColorAdd"))
                gameObject.renderer.material.SetColor("_ColorAdd", new Color(0,0,0,1));
        }
        else
        {
            renderer.material.mainTexture = imgA;
        }//end - else
		
        is_preshed = false;

        if(with_enter)
            StartCoroutine(entrar());
		// Runs after StartCoroutine on purpose: entrar's first check happens right away, so
		// resetting the cooldown first would make it stop before firing the click.
		but_cooldown = but_cooldown_default;
	}//end - method soltar

    public virtual IEnumerator entrar (){
		if(bDisable || but_cooldown > 0)
			yield break;
        while(boing || boing_back)
            yield return null;//espero a que la "cereza" termine su animacion antes de mandarlo para afuera (perderla)

        if (accion != string.Empty && GetComponent(accion) as ButtonCallback){
            (GetComponent(accion) as ButtonCallback).click();
        }
	}//end - method entrar

    public virtual void EnableButton(){
        bDisable = false;
        gameObject.renderer.material.SetFloat("_Saturation", 1);//(comentario) 0 es blanco y negro, 1 es normalito.
        gameObject.renderer.material.SetFloat("_Alpha", 1);//(comentario) 0 regular luz, 1 mucha.
	}//end - method EnableButton

    public virtual void DisableButton (){
        bDisable = true;
        gameObject.renderer.material.SetFloat("_Saturation", 0.05f);//(comentario) 0 es blanco y negro, 1 es normalito.
        gameObject.renderer.material.SetFloat("_Alpha",0.7f);//(comentario) 0 regular luz, 1 mucha.
	}//end - method DisableButton

    public virtual void Boing(){
        // Covers a press that arrives before Start has captured the rest scale.
        if(scale.x==0)
            scale=new Vector3(transform.localScale.x,transform.localScale.y,1);
		transform.position -= new Vector3(0,0,0.0001f);
		boing = true;
	}//end - method Boing

    public virtual void PonerImgA (){
		renderer.material.mainTexture = imgA;}

    public virtual void PonerImgB (){
		renderer.material.mainTexture = imgB;}
}//end - class Button
