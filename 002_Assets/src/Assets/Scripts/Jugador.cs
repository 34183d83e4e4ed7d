/*
 * Serializable per-player record bundling identity, cosmetics, position and tilt, race progress
 * and scoring. The power-up list is an untyped UnityScript array, so elements need casting when
 * read.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Jugador
{
	public int id;

	public string nombre;

	public int level;

	public int codCountry;

	public string trail;

	public string skin;

	public bool actualizar;

	public Vector3 posicion;

	public float last_tilt;

	public int zonaActual;

	public bool bif_Flying;

	public int numPlayer;

	public int points;

	public float race_time;

	public float velocidad;

	public int positionRace;

	public UnityScript.Lang.Array powerUp;

	public float timePos;

	public float timeInput;

	public int puntos;

	public string anadirpts;
}
