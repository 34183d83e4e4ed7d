/*
 * Colours a mill body and its four blades and shows or removes their spikes. In the editor this
 * runs on every Update through ExecuteInEditMode; in play mode it runs once per enable. Colours
 * come from copies of millMaterial and bladeMaterial tinted with the hue, saturation and value
 * shifts in millsHueShift, chosen by the centros and aspas values. Spikes follow the pinchos flags
 * looked up by child name, and each child is tagged Pinchos or Mill. In play mode, autoRotacion
 * spins the mill by torque on each physics step.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[System.Serializable]
public class Mill : MonoBehaviour {
	
	//Dependendo de las características que ha de tener 1 molino se han designado unos pinchos o no
	//En el editor se debe cambiar manualmente
	public Colores centros;
	public Colores aspas;
	public bool autoRotacion;
	public float velocidadRotacion;
	
	// 0: Arriba, 1: Derecha, 2: Izquierda, 3: Abajo
	public bool[] pinchos = new bool[4]; 

	public Material millMaterial;
	public Material bladeMaterial;
	
	public FlipperShaderVal[] millsHueShift; // list of hue,saturation,values for each color.

	public void OnEnable () {
		if(Application.isPlaying) {
			UpdateMillColor();
			UpdateMillPinchos();
		}
	}
	
	/// <summary>
	/// Keeps the renderer's material when it is already a copy of hue_mat, compared by name with
	/// the (Instance) and (Clone) suffixes removed; otherwise it assigns a fresh copy, so shifts
	/// never write into the hue_mat asset itself.
	/// </summary>
	public void PutColorInMaterial(Transform t, int hue_idx, Material hue_mat) {
		if(!t) return;

		// A renderer without a material gets the name __NOMAT__, so the name checks below still
		// have a string to compare.
		string pietruko_name = (!t.renderer.sharedMaterial)?"__NOMAT__":t.renderer.sharedMaterial.name;
		bool is_instance = pietruko_name.EndsWith("(Instance)") || pietruko_name.EndsWith("(Clone)");
		
		pietruko_name = pietruko_name.Replace(" (Instance)", string.Empty); 
		pietruko_name = pietruko_name.Replace("(Clone)", string.Empty); 

		// need to put hue material
		if(hue_mat && (!is_instance || hue_mat.name != pietruko_name)) {
			t.renderer.material = Instantiate(hue_mat) as Material;
		}
		
		Material curr_mat = null;
		
		// using playing mode or edititng mode require differenet method to retrieve material
		if(Application.isPlaying) 
			curr_mat = t.renderer.material;
		else 
			curr_mat = t.renderer.sharedMaterial;

		// setup hue, saturation and value in hsv coloring space
		if(millsHueShift != null && hue_idx >= 0 && hue_idx < millsHueShift.Length) {
			// The three floats are written only when one of them differs, so repeated edit-mode
			// updates leave an unchanged material alone; a hue_idx outside millsHueShift skips
			// tinting entirely.
			if(millsHueShift[hue_idx].hue_shift != curr_mat.GetFloat("_HueShift") 
			|| 	millsHueShift[hue_idx].saturation_shift != curr_mat.GetFloat("_SaturationShift")
			|| 	millsHueShift[hue_idx].value_shift != curr_mat.GetFloat("_ValueShift")) {
			curr_mat.SetFloat("_HueShift", millsHueShift[hue_idx].hue_shift);
			curr_mat.SetFloat("_SaturationShift", millsHueShift[hue_idx].saturation_shift);
			curr_mat.SetFloat("_ValueShift", millsHueShift[hue_idx].value_shift);			
			}
		}
	}
	
	
	public void UpdateMillColor() {
		
		// Blade children are found by these names; a missing child, or one without a renderer, is
		// skipped.
		var childs = new string[] {"Arriba", "Abajo", "Derecha", "Izquierda"};
		
		for(var i = 0; i < childs.Length; i++) {
			Transform t = transform.FindChild(childs[i]);
			if(!t || !t.renderer) { continue; }
			PutColorInMaterial(t, (int) aspas, bladeMaterial);
		}
		
		PutColorInMaterial(transform, (int) centros, millMaterial);
	}
	
	public void UpdateMillPinchos() {
		
		// Only direct children are visited; any child whose name is not one of the four blade
		// names gets the Mill tag, because ObtenerPinchos returns false for it.
		foreach(Transform child_level_one in transform) {
			if(ObtenerPinchos(child_level_one.name)) {
				child_level_one.tag = "Pinchos";
				if(child_level_one.FindChild("Colision 0")) {
					child_level_one.FindChild("Colision 0").tag = "Pinchos";
				}
				if(child_level_one.FindChild("pinchos")) {
					child_level_one.FindChild("pinchos").gameObject.SetActive(true);
				}
			}
			else {
				child_level_one.tag = "Mill";
				if(child_level_one.FindChild("Colision 0")) {
					child_level_one.FindChild("Colision 0").tag = "Mill";
				}
				if(child_level_one.FindChild("pinchos")) {
					if(Application.isPlaying) {
						// Unwanted spikes are destroyed in play mode but only hidden in the
						// editor, so turning the flag back on can show them again.
						Destroy(child_level_one.FindChild("pinchos").gameObject);
					} else {
						child_level_one.FindChild("pinchos").gameObject.SetActive(false);						
					}
				}
			}
		}
	}

	public void Update () {

		if (!Application.isPlaying) {
			UpdateMillColor();
			UpdateMillPinchos();			
		}

	}
	
	public void FixedUpdate() {
		// ForceMode.Acceleration ignores mass, so velocidadRotacion alone sets the angular
		// acceleration about z.
		if(Application.isPlaying && autoRotacion) rigidbody.AddTorque(Vector3.forward * velocidadRotacion, ForceMode.Acceleration);
	}
	
	
	/// <summary>
	/// Names other than the four blade names return false without reading the array; Abajo, for
	/// example, reads pinchos[3].
	/// </summary>
	public bool ObtenerPinchos(string i) {
	
		// 0: Arriba, 1: Derecha, 2: Izquierda, 3: Abajo
		int esteIndex = 0;
		if(i == "Arriba") esteIndex = 0; 
		else if(i == "Abajo") esteIndex = 3; 
		else if(i == "Derecha") esteIndex = 1; 
		else if(i == "Izquierda") esteIndex = 2; 
		else return false;
			
		return pinchos[esteIndex];
	}
}
