/*
 * Serializable weights for seven reward kinds, with constructor defaults summing to 100. A private
 * seven-slot array lets callers store and read a computed probability by index; only indices 0–6
 * are valid, and any other index throws.
 */
using System;
using UnityEngine;

[Serializable]
public class dataPremio
{
	public float corazon;

	public float diamanteVerde;

	public float diamanteAzul;

	public float diamanteAmarillo;

	public float diamanteRojo;

	public float diamanteLila;

	public float moneda;

	private float[] prob_computed;

	public dataPremio()
	{
		corazon = 5f;
		diamanteVerde = 25f;
		diamanteAzul = 25f;
		diamanteAmarillo = 20f;
		diamanteRojo = 10f;
		diamanteLila = 5f;
		moneda = 10f;
		prob_computed = new float[7];
	}

	public virtual void SetComputedProb(float prob, int val)
	{
		prob_computed[val] = prob;
	}

	public virtual float GetComputedProb(int val)
	{
		return prob_computed[val];
	}
}
