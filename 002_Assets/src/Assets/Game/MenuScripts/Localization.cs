/*
 * Localizes its object at Awake: a TextMesh gets the text keyed by the object's name, optionally
 * wrapped into paragraph lines, and a textured object gets the language-specific copy of its
 * texture when one exists.
 */
using UnityEngine;

public class Localization : MonoBehaviour {
	
	public bool parrafo = false;
	public bool mediaPagina = false;
	
	public void Awake (){
		LocalInfo info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
		string text = null;
		if (GetComponent(typeof(TextMesh))) {
			text = TextManager.GetText(this.gameObject.name);
			// Line-length limits; mediaPagina picks the shorter one, and Chinese uses smaller
			// limits and wraps per character.
			int caracteresPorFilaNormal = 30;
			int caracteresPorFilaLarga = 45;
			bool chino = false;
			if(info.idioma == "Chinese")
			{
				caracteresPorFilaNormal = 13;
				caracteresPorFilaLarga = 21;
				chino = true;
			}
			if(!string.IsNullOrEmpty(text))
			if( parrafo ){
				// Newlines become spaces so the text is rewrapped from scratch.
				text = text.Replace("\n", " " );
              	char[] textoCaracteres = text.ToCharArray();
				
				string filaAux;
				string textoFinal=null;
				
				if(chino)
				{
					filaAux=text[0]+string.Empty;
					for (int i = 1; i < text.Length; i++) {
						if ((filaAux + text[i]).Length < ((mediaPagina)? caracteresPorFilaNormal : caracteresPorFilaLarga)) {
							filaAux = filaAux + text[i];
						}
						else {
							textoFinal = ((textoFinal!=null)?textoFinal+"\n"+filaAux:filaAux);
							filaAux = text[i]+string.Empty;
						}
					}
				}
				else
				{
					string[] textoFilas = text.Split(" "[0]);
					filaAux=textoFilas[0];
					for (int i = 1; i < textoFilas.Length; i++) {
						// A word joins the line only if the result stays under the limit: at 30, a
						// 25-character line plus a space and a 5-character word makes 31, so the
						// word starts a new line.
						if ((filaAux+" "+textoFilas[i]).Length < ((mediaPagina)? caracteresPorFilaNormal : caracteresPorFilaLarga)) {
							filaAux = filaAux + " " + textoFilas[i];
						}
						else {
							textoFinal = ((textoFinal!=null)?textoFinal+"\n"+filaAux:filaAux);
							filaAux = textoFilas[i];
						}
					}
				}
				((TextMesh) GetComponent(typeof(TextMesh))).text = ((textoFinal!=null)?textoFinal+"\n"+filaAux:filaAux);
			}
			else ((TextMesh) GetComponent(typeof(TextMesh))).text = text;
		} else if(info) {
			// es una GUITexture??
			string nombre = GetComponent(typeof(GUITexture)) ? guiTexture.texture.name : gameObject.renderer.material.mainTexture.name;
			// If no localized texture exists, the current one stays.
			Texture2D img = (Texture2D) Resources.Load("Localization/" + info.idioma + "/" + nombre + "_" + info.idioma, typeof(Texture2D));
			
			if(img) if(GetComponent(typeof(GUITexture))){
				if(img) guiTexture.texture = img;
			} else if(img) renderer.material.mainTexture = img;
		}
	}
}
