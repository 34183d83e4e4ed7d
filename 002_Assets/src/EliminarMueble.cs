/*
 * Sell zone for placed furniture. When a furniture piece enters its trigger, and the catalogue
 * entry is not premium "C", it remembers the piece, forces the coin display, plays the activation
 * sound and enlarges itself; exit undoes this. eliminar succeeds only while a piece is remembered,
 * then plays a bounce animation and awards precioVenta coins. mueble and ampliado are shared by
 * the triggers, eliminar and the animations.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using System.Collections;

[System.Serializable]
public class EliminarMueble : MonoBehaviour
{
    /// <summary>
    /// Coin amount passed to InitCoinAnim once the bounce finishes.
    /// </summary>
    public int precioVenta = 10;
    public AudioClip sonidoActivar;
	public AudioClip sonidoEliminar;
	private LocalInfo info;
	private GameObject mueble;
	private InfoMueble infoMueble;
	/// <summary>
	/// True while agrandar's 0.5 growth is applied; it stops that step from being added or removed
	/// twice.
	/// </summary>
	private bool ampliado;
	
	public virtual void Start()
	{
		if (!info)
		    info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
		
    public virtual void OnTriggerEnter(Collider colision)
	{
		// Coins are skipped; every other collider must have a parent, and only parents tagged
		// "Mueble" count.
		if (colision.name != "Moneda" && colision.transform.parent.CompareTag("Mueble"))
		{
			infoMueble = colision.transform.parent.GetComponent("InfoMueble") as InfoMueble;
			// Catalogue entries with premium "C" never arm the zone, so those pieces can't be sold
			// here.
			if ((info.mueblesDB[infoMueble.idMueble] as Mueble).premium != "C")
			{                
                // eliminar checks this reference, and exit clears it.
                mueble = colision.transform.parent.gameObject;
                (((Camera.main.transform.FindChild("PlayerItemsDisplay")).GetComponent("PlayerItemsDisplay")) as PlayerItemsDisplay).bForceShowCoins = true;
                ((AudioSource)GetComponent(typeof(AudioSource))).audio.clip = sonidoActivar;
                audio.Play();
				agrandar(false);
			}
		}
	}

    public virtual void OnTriggerExit(Collider colision)
	{
		if (colision.name != "Moneda" && colision.transform.parent.CompareTag("Mueble"))
		{
			infoMueble = colision.transform.parent.GetComponent("InfoMueble") as InfoMueble;
			if ((info.mueblesDB[infoMueble.idMueble] as Mueble).premium != "C")
			{
                (((Camera.main.transform.FindChild("PlayerItemsDisplay")).GetComponent("PlayerItemsDisplay")) as PlayerItemsDisplay).bForceShowCoins = false;
                (((Camera.main.transform.FindChild("PlayerItemsDisplay")).GetComponent("PlayerItemsDisplay")) as PlayerItemsDisplay).showtime_coins_left = 0;
    			mueble = null;
                encoger(false);
			}
		}
	}
	
    /// <summary>
    /// Returns true only while a piece is over the zone; it starts the animation and sound but does
    /// not remove the furniture itself.
    /// </summary>
    public virtual bool eliminar()
	{
	    bool result_0;
		if (mueble)
		{
			StartCoroutine(DoEliminarAnim());
            (((Camera.main.transform.FindChild("PlayerItemsDisplay")).GetComponent("PlayerItemsDisplay")) as PlayerItemsDisplay).bForceShowCoins = false;
            ((AudioSource)GetComponent(typeof(AudioSource))).audio.clip = sonidoEliminar;
            audio.Play();
			result_0 = true;
		}
		else
			result_0 = false;
		return result_0;
	}

    public virtual IEnumerator DoEliminarAnim(){
		// Removing the 0.5 enlargement gives the resting size: an enlarged (1.5,1.5,1) yields
		// (1,1,1), and this step targets (1.33,1.33,1.33).
		var orig_scale = transform.localScale - new Vector3(0.5f,0.5f,0);
		var scale_target = 1.33f*orig_scale;
		// Each frame x becomes -limit_w plus half the width and y becomes orthographicSize minus
		// half the height. This keeps the left and top edges fixed while the scale changes.
		var new_scale = ((CamaraPlayer)Camera.main.GetComponent(typeof(CamaraPlayer))).limit_w;
		// MoveTowards lands exactly on the target, so the exact comparison ends each loop; the
		// scale moves at 24 units per second.
		while(transform.localScale != scale_target) {
		  transform.localScale = Vector3.MoveTowards(transform.localScale, scale_target, Time.deltaTime*24);
          var x = -new_scale+transform.localScale.x*0.5f;
          Vector3 tempVar = transform.localPosition;
          tempVar.x = x;
          transform.localPosition = tempVar;
          var y = Camera.main.orthographicSize - transform.localScale.y*0.5f;
          Vector3 tempVar2 = transform.localPosition;
          tempVar2.y = y;
          transform.localPosition = tempVar2;
		  yield return null;
        }
		// Overshoot to 1.33, dip to 0.75, then settle at the resting size gives the bounce.
		scale_target = 0.75f*orig_scale;
		while(transform.localScale != scale_target) {
		  transform.localScale = Vector3.MoveTowards(transform.localScale, scale_target, Time.deltaTime*24);
		  var x = -new_scale+transform.localScale.x*0.5f;
          Vector3 tempVar = transform.localPosition;
          tempVar.x = x;
          transform.localPosition = tempVar;
          var y = Camera.main.orthographicSize - transform.localScale.y*0.5f;
          Vector3 tempVar2 = transform.localPosition;
          tempVar2.y = y;
          transform.localPosition = tempVar2;
		  yield return null;
        }
		scale_target = orig_scale;
		while(transform.localScale != scale_target) {
		  transform.localScale = Vector3.MoveTowards(transform.localScale, scale_target, Time.deltaTime*24);
		  var x = -new_scale+transform.localScale.x*0.5f;
          Vector3 tempVar = transform.localPosition;
          tempVar.x = x;
          transform.localPosition = tempVar;
          var y = Camera.main.orthographicSize - transform.localScale.y*0.5f;
          Vector3 tempVar2 = transform.localPosition;
          tempVar2.y = y;
          transform.localPosition = tempVar2;
		  yield return null;
        }
		  // The loop ends at the resting size, so ampliado is cleared to match it before the coins
		  // are awarded.
		  ampliado = false;
		  StartCoroutine(info.InitCoinAnim(precioVenta, true));

    }

    private void agrandar(object verificado)
	{
		// A true verificado grows the zone even when it is already enlarged; the triggers pass
		// false.
		if (!ampliado || Convert.ToBoolean(verificado))
		{
			// Growing by 0.5 while moving 0.25 right and down keeps the top-left corner still for
			// a centered pivot: left edge (x+0.25)-(w+0.5)/2 equals x-w/2.
			transform.localScale += new Vector3(0.5f, 0.5f, 0);
			var x =  transform.localPosition.x + 0.25f;
           Vector3 tempVar = transform.localPosition;
           tempVar.x = x;
           transform.localPosition = tempVar;
            var y = transform.localPosition.y - 0.25f;
            Vector3 tempVar2 = transform.localPosition;
            tempVar2.y = y;
            transform.localPosition = tempVar2;
			ampliado = true;
		}
	}

    private void encoger(object verificado)
	{
		// Mirror of agrandar, undoing exactly its scale and offset.
		if (ampliado || Convert.ToBoolean(verificado))
		{			
			transform.localScale -= new Vector3(0.5f, 0.5f, 0);
			var x =  transform.localPosition.x - 0.25f;
           Vector3 tempVar = transform.localPosition;
           tempVar.x = x;
           transform.localPosition = tempVar;
			var y = transform.localPosition.y + 0.25f;
            Vector3 tempVar2 = transform.localPosition;
            tempVar2.y = y;
            transform.localPosition = tempVar2;
			ampliado = false;
		}
	}
}
