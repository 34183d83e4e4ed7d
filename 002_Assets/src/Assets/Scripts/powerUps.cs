/*
 * Holds one weight per power-up kind and builds a 16-slot table from them. ListPoweUp copies each
 * weight into a fixed slot, but zeroes any kind whose value in the shared
 * PowerUpBox.powerupLevelBlocks instance is above the given limit. getTotalProvabilidad sums the
 * table and getPowerUpValue reads one slot. ListPoweUp must run first, since list_powerups stays
 * null until it does.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class powerUps
{
	public float turbo;

	public float superHoney;

	public float burbuja;

	public float globo;

	public float disparoTelarana;

	public float trampaGarrapata;

	public float mosca;

	public float veneno;

	public float superLuciernaga;

	public float moscaPerseguidoraSiguiente;

	public float moscaPerseguidoraPrimero;

	public float roca;

	public float pastel;

	public float ghost;

	public float chupete;

	public float flowerRainbow;

	/// <summary>
	/// Slot order follows the constructor's parameter order, from turbo at 0 to flowerRainbow at
	/// 15.
	/// </summary>
	public float[] list_powerups;

	public powerUps(float _turbo, float _superHoney, float _burbuja, float _globo, float _disparoTelarana, float _trampaGarrapata, float _mosca, float _veneno, float _superLuciernaga, float _moscaPerseguidoraSiguiente, float _moscaPerseguidoraPrimero, float _roca, float _pastel, float _ghost, float _chupete, float _flowerRainbow)
	{
		turbo = _turbo;
		superHoney = _superHoney;
		burbuja = _burbuja;
		globo = _globo;
		disparoTelarana = _disparoTelarana;
		trampaGarrapata = _trampaGarrapata;
		mosca = _mosca;
		veneno = _veneno;
		superLuciernaga = _superLuciernaga;
		moscaPerseguidoraSiguiente = _moscaPerseguidoraSiguiente;
		moscaPerseguidoraPrimero = _moscaPerseguidoraPrimero;
		roca = _roca;
		pastel = _pastel;
		ghost = _ghost;
		chupete = _chupete;
		flowerRainbow = _flowerRainbow;
	}

	/// <summary>
	/// A weight is kept only when its threshold is at most limite: with limite 3, a threshold of 3
	/// keeps the weight and 4 zeroes it. Each call replaces the whole array.
	/// </summary>
	public virtual void ListPoweUp(int limite)
	{
		// The same class is reused here, with its fields read as per-kind thresholds instead of
		// weights.
		powerUps levels = PowerUpBox.powerupLevelBlocks;
		list_powerups = new float[16];
		list_powerups[0] = levels.turbo > limite ? 0f : turbo;
		list_powerups[1] = levels.superHoney > limite ? 0f : superHoney;
		list_powerups[2] = levels.burbuja > limite ? 0f : burbuja;
		list_powerups[3] = levels.globo > limite ? 0f : globo;
		list_powerups[4] = levels.disparoTelarana > limite ? 0f : disparoTelarana;
		list_powerups[5] = levels.trampaGarrapata > limite ? 0f : trampaGarrapata;
		list_powerups[6] = levels.mosca > limite ? 0f : mosca;
		list_powerups[7] = levels.veneno > limite ? 0f : veneno;
		list_powerups[8] = levels.superLuciernaga > limite ? 0f : superLuciernaga;
		list_powerups[9] = levels.moscaPerseguidoraSiguiente > limite ? 0f : moscaPerseguidoraSiguiente;
		list_powerups[10] = levels.moscaPerseguidoraPrimero > limite ? 0f : moscaPerseguidoraPrimero;
		list_powerups[11] = levels.roca > limite ? 0f : roca;
		list_powerups[12] = levels.pastel > limite ? 0f : pastel;
		list_powerups[13] = levels.ghost > limite ? 0f : ghost;
		list_powerups[14] = levels.chupete > limite ? 0f : chupete;
		list_powerups[15] = levels.flowerRainbow > limite ? 0f : flowerRainbow;
	}

	/// <summary>
	/// Returns the sum of all 16 slots, with zeroed kinds adding nothing; this throws if ListPoweUp
	/// has not run.
	/// </summary>
	public virtual float getTotalProvabilidad()
	{
		float num = 0f;
		float[] array = list_powerups;
		int i = 0;

		for (int length = array.Length; i < length; i++)
		{
			num = (num + array[i]);
		}

		return num;
	}

	/// <summary>
	/// pu_idx must be in 0–15, using the slot order above.
	/// </summary>
	public virtual float getPowerUpValue(int pu_idx)
	{
		return list_powerups[pu_idx];
	}
}
