using UnityEngine;
using System;
/// <summary>
/// Tints the child "Flipper" with the hue and saturation shift picked by colores. It also runs in
/// the editor, so changes show without entering play mode.
/// </summary>
[Serializable]
[ExecuteInEditMode]
 public class FlipperColorLong : MonoBehaviour
{
		public ColoresFlippersLong colores;
		public Material flipMaterial;
		public FlipperShaderVal[] flippersHueShift;
		
		/// <summary>
		/// In play mode the color is applied once here. In the editor, Update reapplies it every
		/// frame instead.
		/// </summary>
		public virtual void  Awake()
		{
			if (Application.isPlaying) UpdateFlipColor();
			
		}
		
		public virtual void  Update()
		{ 
			if (!Application.isPlaying)UpdateFlipColor();
		}
		
		public virtual void  UpdateFlipColor()
		{
			//if a flip material is selected, it needs to be added to all the flips
			Transform miflip=transform.FindChild("Flipper");
			if (!miflip)return;
			if (!miflip.renderer)return;
			
			string currentMatName =  miflip.renderer.sharedMaterial ?  miflip.renderer.sharedMaterial.name : "__NOMAT__";
			// The " (Instance)" and "(Clone)" suffixes are stripped so the name can be compared
			// with flipMaterial.name.
			bool hasInstanceTag =  currentMatName.EndsWith("(Instance)") || currentMatName.EndsWith("(Clone)");
			currentMatName =  currentMatName.Replace(" (Instance)", String.Empty);
			currentMatName =  currentMatName.Replace("(Clone)", String.Empty);
			if (flipMaterial) {
				// A material without either suffix is always replaced, even when its name matches
				// flipMaterial.
				if (!hasInstanceTag || flipMaterial.name != currentMatName) miflip.renderer.material = (Material)Instantiate(flipMaterial); //only replace materials is the new one is different
			}
			Material curMat =  null ;
			
			//if the game is running, we can use the runtime version, which creates an instance
			//if not, we must use the editor version, which modifies the shared material derectly
			if ( Application.isPlaying ) {
				curMat =  miflip.renderer.material ;
			}
			else
			{
				curMat =  miflip.renderer.sharedMaterial ;
			}
			
			// colores is an index into flippersHueShift, so the enum order must match the array
			// order. An out-of-range value leaves the material as it is.
			if (flippersHueShift != null) if ((int)colores >=0 && (int)colores <flippersHueShift.Length) if ((flippersHueShift[(int)colores].hue_shift != curMat.GetFloat("_HueShift"))||(flippersHueShift[(int)colores].saturation_shift != curMat.GetFloat("_SaturationShift")))
			{
				curMat.SetFloat("_HueShift", flippersHueShift[(int)colores].hue_shift);
				curMat.SetFloat("_SaturationShift", flippersHueShift[(int)colores].saturation_shift);
			}
			
		}

}
[Serializable]
 public class FlipperShaderVal
{
		public float hue_shift;
		public float saturation_shift;
		public float value_shift;

}
