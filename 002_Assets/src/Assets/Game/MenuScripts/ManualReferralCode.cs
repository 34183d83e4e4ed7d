/*
 * Shows the current user's id as the text of this object's TextMesh.
 */
using UnityEngine;

public class ManualReferralCode : MonoBehaviour {
	
	public bool parrafo = false;
	public bool mediaPagina = false;
	
	void Awake (){
		LocalInfo info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		((TextMesh) GetComponent(typeof(TextMesh))).text = info.usuario.idUser + "";
	}
}
