/*
 * Plays a looping tutorial showing how the automatic jet control behaves. Awake swaps the captions
 * for localized textures, Start picks on or off mode from the stored control type and stretches
 * the backdrop to the view height, and Update rocks the device picture and starts one
 * hand-and-device animation at a time.
 */
using UnityEngine;
using System.Collections;

public class AutoJetSelectTutorial : MonoBehaviour {
	
	public Texture2D[] manos;
	public Texture2D[] textos;
	public Texture2D[] dispositivos;
	private bool autoJet;
	/// <summary>
	/// True while an animation coroutine runs, so Update never starts a second one on top of it.
	/// </summary>
	private bool reproduccion;
	private LocalInfo info;
	
	public void Awake () {
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		// A caption is replaced only if Resources holds "<name>_<language>" under
		// Localization/<language>; otherwise the default texture stays.
		for(int i = 0; i < textos.Length; i++)
			if(Resources.Load("Localization/" + info.idioma + "/" + textos[i].name + "_" + info.idioma)) textos[i] = (Texture2D) Resources.Load("Localization/" + info.idioma + "/" + textos[i].name + "_" + info.idioma, typeof(Texture2D));
	}
	
	public void Start(){
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// Control type 0 selects off and 2 selects on; any other value leaves autoJet false and
		// sets no caption.
		if(info.usuario.control_type == 0)
			AutoJet(false);
		else if(info.usuario.control_type == 2)
			AutoJet(true);
		float camRelation = Camera.mainCamera.orthographicSize*2;
		transform.Find("Fondo Verde").localScale = new Vector3(transform.Find("Fondo Verde").localScale.x,camRelation,transform.Find("Fondo Verde").localScale.z);
	}
	
	public void Update () {
		// Swings between -5 and 5 degrees at 15 degrees per second; at Time.time 1, PingPong(15,
		// 10) is 5, so the angle is 0.
		float angle = Mathf.PingPong(Time.time*15, 10) - 5;
		Quaternion rotation = transform.FindChild("Anclaje").localRotation;
		Vector3 gamma = rotation.eulerAngles;
		gamma.z = angle;
		rotation.eulerAngles = gamma;
		transform.FindChild("Anclaje").localRotation = rotation;

		if(autoJet)
		{
			if(!reproduccion)StartCoroutine_Auto(AutoJetOn());
		}else
		{
			if(!reproduccion)StartCoroutine_Auto(AutoJetOff());
		}
	}
	
	/// <summary>
	/// textos needs at least two entries: index 1 is the on caption and index 0 the off caption.
	/// </summary>
	public void AutoJet(bool opcion){
		autoJet = opcion;
		
		if(autoJet){
			transform.FindChild("Informacion").renderer.material.mainTexture = textos[1];
		}else{
			transform.FindChild("Informacion").renderer.material.mainTexture = textos[0];
		}
	}
	
	/// <summary>
	/// One cycle lasts 1.5 seconds; clearing reproduccion at the end lets the next Update start
	/// another.
	/// </summary>
	public IEnumerator AutoJetOn () {
		reproduccion = true;
		transform.FindChild("Mano").renderer.material.mainTexture = manos[0];
		transform.FindChild("Anclaje/Dispositivo").renderer.material.mainTexture = dispositivos[1];
		yield return new WaitForSeconds(1);
		transform.FindChild("Mano").renderer.material.mainTexture = manos[1];
		transform.FindChild("Anclaje/Dispositivo").renderer.material.mainTexture = dispositivos[0];
		yield return new WaitForSeconds(0.5f);
		reproduccion = false;
	}
	
	/// <summary>
	/// Same timing as AutoJetOn, but the two hand textures play in the opposite order.
	/// </summary>
	public IEnumerator AutoJetOff () {
		reproduccion = true;
		transform.FindChild("Mano").renderer.material.mainTexture = manos[1];
		transform.FindChild("Anclaje/Dispositivo").renderer.material.mainTexture = dispositivos[1];
		yield return new WaitForSeconds(1);
		transform.FindChild("Mano").renderer.material.mainTexture = manos[0];
		transform.FindChild("Anclaje/Dispositivo").renderer.material.mainTexture = dispositivos[0];
		yield return new WaitForSeconds(0.5f);
		reproduccion = false;
	}
	
	
}
