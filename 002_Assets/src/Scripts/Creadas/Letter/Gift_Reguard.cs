/*
 * Displays a number as digit sprites under a named child. SetNumero deletes old digits, keeping
 * the template letra_0 and img. It then clones the template once per digit and sets each digit's
 * material from digits_mat.
 */
using UnityEngine;

[System.Serializable]
public class Gift_Reguard : MonoBehaviour
{
	public Material[] digits_mat;
	
	public virtual void SetCorazones(int numero) {
		SetNumero(numero, transform.FindChild("corazon"));
	}
	
	public virtual void SetPowerups(int numero) {
		SetNumero(numero, transform.FindChild("powerup"));
	}
	
	public virtual void SetLetras(int numero) {
		SetNumero(numero, transform.FindChild("letra"));
	}
	
	private void SetNumero(int numero, Transform obj) {
		GameObject origin = null;
		foreach (Transform item in obj) {
			if (item.gameObject.name == "letra_0") {
				origin = item.gameObject;
				continue;
			}
			if (item.gameObject.name == "img") continue; //que no se borre la imagen
			Destroy(item.gameObject);
		}
		
		int num = NumOfDigits(numero);
		for (int i = 0; i < num; i++) {
			GameObject go_digit = Instantiate(origin) as GameObject;
			go_digit.name = "letra_" + (i + 1);
			go_digit.transform.parent = origin.transform.parent;
			go_digit.transform.position = origin.transform.position;
			// The ones digit comes first and sits farthest right. For 305, the 5 goes at +1.5, the
			// 0 at +1.0 and the 3 at +0.5.
			go_digit.transform.position = new Vector3(origin.transform.position.x + 0.5f * (num-i), go_digit.transform.position.y, go_digit.transform.position.z);
			// A negative number gets one clone with the template's own material.
			if (numero >= 0)
				go_digit.renderer.material = digits_mat[numero % 10];
			numero = (int)(numero * 0.1f);
		}
	}
	
	private int NumOfDigits(int num) {
		int iter = 0;
		// This counts the powers of ten up to num: 305 gives 3, while 0 or a negative gives 0,
		// which is then returned as 1.
		for (int i = 1; i <= num; i *= 10) iter++;
		return iter == 0? 1: iter;
	}
}
