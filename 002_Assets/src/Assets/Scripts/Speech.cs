using UnityEngine;

[System.Serializable]
public class Speech : MonoBehaviour
{
	// Suma los puntos al marcador del jugador 1 ("Score") o del jugador 2 ("Score2")
	public virtual void AddScore(int puntos, int jugador, string nombre)
	{
		string marcador = jugador == 1 ? "Score" : "Score2";
		PlayerPrefs.SetInt(marcador, PlayerPrefs.GetInt(marcador, 0) + puntos);
		Debug.Log(nombre + " +" + puntos);
	}
}
