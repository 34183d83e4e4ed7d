/*
 * Tints the ball by writing hue, saturation and value shifts from the ballsHueShift entry selected
 * by centros. The component also runs in the editor, where Update repaints only when centros
 * changes.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class Ball : MonoBehaviour {
	public Colores centros;
	private Colores prev_centro;
	
	public Material ballMaterial;
	public FlipperShaderVal[] ballsHueShift;
	
	void OnEnable () {
		if (Application.isPlaying)
			UpdateBallColor();
		else
		{
			UpdateBallColor();
			prev_centro = centros;
		}
	}
	
	public void UpdateBallColor() {
		string mmat_name = (!renderer.sharedMaterial)?"__NOMAT__":renderer.sharedMaterial.name;
		// A name ending in (Instance) or (Clone) marks a per-object copy. A fresh copy of
		// ballMaterial is assigned unless the renderer already holds one whose base name matches.
		bool bInstance = mmat_name.EndsWith("(Instance)") || mmat_name.EndsWith("(Clone)");
		mmat_name = mmat_name.Replace(" (Instance)", string.Empty);
		mmat_name = mmat_name.Replace("(Clone)", string.Empty);
		if (ballMaterial)
			if (!bInstance || ballMaterial.name != mmat_name)
				renderer.material = (Material)Instantiate(ballMaterial);

		Material current_material = null;
		// At play time the renderer's own material is tinted; in the editor the shared material is
		// used.
		if (Application.isPlaying)
			current_material = renderer.material;
		else
			current_material = renderer.sharedMaterial;

		// Out-of-range centros values are ignored, and the shader is written only when a value
		// differs.
		if (ballsHueShift != null && (int)centros >= 0 && (int)centros < ballsHueShift.Length)
			if (ballsHueShift[(int)centros].hue_shift != current_material.GetFloat("_HueShift") ||
			    ballsHueShift[(int)centros].saturation_shift != current_material.GetFloat("_SaturationShift") ||
			    ballsHueShift[(int)centros].value_shift != current_material.GetFloat("_ValueShift")) {
				current_material.SetFloat("_HueShift", ballsHueShift[(int)centros].hue_shift);
				current_material.SetFloat("_SaturationShift", ballsHueShift[(int)centros].saturation_shift);
				current_material.SetFloat("_ValueShift", ballsHueShift[(int)centros].value_shift);
			}
	}
	
	public void Update () {
		if (Application.isEditor)
			if (prev_centro != centros) {
				UpdateBallColor();
				prev_centro = centros;
			}
	}
}
