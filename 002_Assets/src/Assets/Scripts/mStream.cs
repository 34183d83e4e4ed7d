using System.Collections;
using UnityEngine;

[System.Serializable]
public class mStream : MonoBehaviour
{
	private string _path;
	private string _filename;

	// Ruta completa de la musica (editor)
	public string path
	{
		get { return _path; }
		set { _path = value; StartCoroutine(Reproducir(value.Contains("://") ? value : "file://" + value)); }
	}

	// Nombre del fichero de musica dentro de los StreamingAssets (dispositivo)
	public string filename
	{
		get { return _filename; }
		set { _filename = value; StartCoroutine(Reproducir("file://" + Application.streamingAssetsPath + "/" + value)); }
	}

	private IEnumerator Reproducir(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		audio.clip = www.audioClip;
		audio.loop = true;
		audio.Play();
	}
}
