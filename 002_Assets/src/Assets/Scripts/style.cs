/*
 * Serializable game entry with id, name, image and capacity, all stored as strings.
 */
using UnityEngine;

[System.Serializable]
public class Game {

	public string id;
	public string  nombre;
	public string  img;
	public string capacidad;

}
