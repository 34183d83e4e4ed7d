/*
 * Cheat code panel. Key buttons edit numberDisplay and call pintarNumero, which rebuilds the
 * on-screen digits from a prefab and one material per digit. Start moves the floor object relative
 * to the bottom of the orthographic camera and hides the checking text. Update tracks a downward
 * device tilt, or the C key, held for over half a second, and then resets Physics.gravity.y to
 * -9.81 while the panel is above y -3. OnDisable sets the same gravity.
 */
using UnityEngine;
using System;

[System.Serializable]
public class cheatControls : MonoBehaviour {

	public string numberDisplay = String.Empty;
	public Material[] digits_mat;
	public GameObject obj_numero;
	public GameObject txt_checking;
	
	private Transform pantalla;
	private float pantallaGirada;
	private bool mostrarCheats;
	
	public void Start () {
		pantalla = transform.FindChild("display");
		Transform suelo = transform.parent.FindChild("suelo");
		// Bottom of the camera view plus the panel's world height plus 0.5; orthographic size 5
		// and scale y 2 give -5 + 2 + 0.5 = -2.5.
		float nivelPantalla = -Camera.mainCamera.orthographicSize+transform.lossyScale.y+0.5f;
		Vector3 posicion = suelo.position;
		posicion.y = nivelPantalla;
		suelo.position = posicion;
		txt_checking = transform.FindChild("cheat_text_checking").gameObject;
		LocalInfo.MutantSetActiveRecursively(txt_checking, false);
	}
	
	public void pintarNumero () {
		var tam_string = numberDisplay.Length;
		if(tam_string > 0) LocalInfo.MutantSetActiveRecursively(txt_checking, false);
		// Only up to 8 digits are drawn; previous digit objects are destroyed before new ones are
		// built.
		if(tam_string < 9) {
			foreach(Transform t in pantalla) {
				Destroy(t.gameObject);
			}
			for(var i = 0; i < tam_string; i++) {
				// Digits are read from last to first, so the last digit sits at x 0 and each
				// earlier one 0.85 further left; "12" puts 2 at 0 and 1 at -0.85.
				string obj_index = numberDisplay.Substring(tam_string-i-1, 1);
				// The parsed digit indexes digits_mat, so covering every digit 0 to 9 takes ten
				// materials.
				var o_index = int.Parse(obj_index);
				var obj = Instantiate(obj_numero) as GameObject;
				LocalInfo.MutantSetActiveRecursively(obj, true);
				obj.renderer.material = digits_mat[o_index];
				obj.transform.parent = pantalla;
				obj.transform.localPosition = new Vector3(0,0,0);
				Vector3 lp = obj.transform.localPosition;
				lp.x = -0.85f*i; obj.transform.localPosition = lp;
				var r = 0; var lr = obj.transform.localRotation; lr.z = r; obj.transform.localRotation = lr;
			}
		}
	}
	
	public void Update() {
		if(Input.acceleration.y < -0.2f || Input.GetKey(KeyCode.C)) {
			// pantallaGirada holds the time the tilt began; 0 means no tilt is in progress.
			if(pantallaGirada == 0) pantallaGirada = Time.time;
			else if(Time.time-pantallaGirada > 0.5f) {
				if(!mostrarCheats) {
					if(transform.position.y > -3) {
						rigidbody.useGravity = false;
						var gr = -9.81f;
						var g2 = Physics.gravity; g2.y = gr; Physics.gravity = g2;
						rigidbody.useGravity = true;
					}
				}
			}
		}
		else {
			pantallaGirada = 0;
			mostrarCheats = false;
		}
	}
	
	public void OnDisable () {
		var gr = -9.81f;
		var g2 = Physics.gravity; g2.y = gr; Physics.gravity = g2;
	}
}
