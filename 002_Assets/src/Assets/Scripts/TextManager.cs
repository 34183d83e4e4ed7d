/*
 * Loads a gettext-style table of msgid/msgstr pairs from a Resources text asset into a static
 * Hashtable and looks translations up by key. LoadLanguage must run before GetText returns
 * anything, and it also gathers every distinct character of four fixed language files into
 * all_characters. Instance lazily creates a host GameObject so a TextManager component exists.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System;

[Serializable]
public class TextManager : MonoBehaviour {
	
	[NonSerialized] public static TextManager instance = null;
	
	[NonSerialized] public static Hashtable textTable = null;
	
	[NonSerialized] public static string all_characters = null;
	
	public static TextManager Instance () {
		if(instance == null) {
			GameObject dumb = new GameObject("Default TextManager");
			instance = (TextManager) dumb.AddComponent(typeof(TextManager));
		}
		return instance;
	}
	
	public static TextManager GetInstance () {
		return Instance();
	}
	
	/// <summary>
	/// Returns false and leaves the table untouched when the asset is missing; a null filename
	/// drops the table, so GetText then returns null.
	/// </summary>
	public static bool LoadLanguage (string filename) {
		
		TextManager.GetInstance();
		
		if(filename == null) {
			TextManager.textTable = null;
			return false;
		}
		
		string url = "Languages/" + filename;
		
		TextAsset binary = (TextAsset) Resources.Load(url, typeof(TextAsset));
		
		if(binary == null) {
			return false;
		}
		
		if(TextManager.textTable==null)
			TextManager.textTable = new Hashtable();

		TextManager.textTable.Clear();
		
		StringReader reader = new StringReader(binary.text);

		string msgid = null;
		string msgstr = null;
		string line = null;
	
		line = reader.ReadLine();
		
		TextManager.all_characters = string.Empty;
		
		// These four assets are read whatever filename is, appending each character not already
		// present, in first-seen order.
		TextAsset doc2 = (TextAsset) Resources.Load("Languages/Chinese", typeof(TextAsset));
		char[] separatingChars2 = doc2.text.ToCharArray();
		for(int i2=0; i2<separatingChars2.Length; i2++)
			if(!(TextManager.all_characters.Contains(string.Empty + (char)separatingChars2[i2]))) TextManager.all_characters = TextManager.all_characters + (char)separatingChars2[i2];
		doc2 = (TextAsset) Resources.Load("Languages/French", typeof(TextAsset));
		separatingChars2 = doc2.text.ToCharArray();
		for(int i2=0; i2<separatingChars2.Length; i2++)
			if(!(TextManager.all_characters.Contains(string.Empty + (char)separatingChars2[i2]))) TextManager.all_characters = TextManager.all_characters + (char)separatingChars2[i2];
		doc2 = (TextAsset) Resources.Load("Languages/Italian", typeof(TextAsset));
		separatingChars2 = doc2.text.ToCharArray();
		for(int i2=0; i2<separatingChars2.Length; i2++)
			if(!(TextManager.all_characters.Contains(string.Empty + (char)separatingChars2[i2]))) TextManager.all_characters = TextManager.all_characters + (char)separatingChars2[i2];
		doc2 = (TextAsset) Resources.Load("Languages/Spanish", typeof(TextAsset));
		separatingChars2 = doc2.text.ToCharArray();
		for(int i2=0; i2<separatingChars2.Length; i2++)
			if(!(TextManager.all_characters.Contains(string.Empty + (char)separatingChars2[i2]))) TextManager.all_characters = TextManager.all_characters + (char)separatingChars2[i2];
		
		while(line != null) {
			
			if(line.StartsWith("msgid \"")) {
				// Strips the quotes: for msgid "Hi" (length 10), Substring(7, 2) gives Hi.
				msgid = line.Substring(7, line.Length - 8);
			}
			else if(line.StartsWith("msgstr \"")) {
				msgstr = line.Substring(8, line.Length - 9);
			}
			
			// A pair is stored once both halves are seen; a repeated msgid makes Hashtable.Add
			// throw.
			if(msgid != null && msgstr != null) {
				TextManager.textTable.Add(msgid, msgstr);
				msgstr = null;
				msgid = null;
			}
			
			line = reader.ReadLine();
			
		}
		
		reader.Close();
	
		return true;
	}
	
	public static string GetText(string key) {
		
		if(key != null && TextManager.textTable != null) {
			// Real newlines in the key become the two-character \n escape the file uses, and are
			// turned back in the result; an empty translation falls back to the key, and an
			// unknown key gives null.
			if(TextManager.textTable.ContainsKey(key.Replace("\n", "\\n"))) {
				string str = (string) TextManager.textTable[key.Replace("\n", "\\n")];
				if(!(!string.IsNullOrEmpty(str) && str.Length > 0)) return key;
				str = str.Replace("\\n", "\n");
				return str;
			}else return null;
		}
		return null;
	}
}
