/*
 * Shows the five-day consecutive bonus screen and grants today's reward. Start works out the
 * streak kept in LocalInfo, draws each day as past or future, and passes the entry at the streak
 * index of each reward array to homeMouse.RecompensaWeekly. DoStartWeeklyScreen then marks today's
 * day after a loading screen, plays the sound, ticks it and reveals the Botones child.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class HomeWeeklyBonus : MonoBehaviour
{
	public GameObject[] dias;

	public int[] recompensaCorazones;

	public int[] recompensaDiamantesVerdes;

	public int[] recompensaDiamantesAzules;

	public int[] recompensaDiamantesAmarillos;

	public int[] recompensaDiamantesRojos;

	public int[] recompensaDiamantesLilas;

	public int[] recompensaMonedas;

	private LocalInfo info;

	public virtual void Start()
	{
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		LocalInfo.MutantSetActiveRecursively(((transform.FindChild("Botones")).gameObject), false);
		DateTime dt = DateTime.Today;
		// The streak survives only if the last bonus date is exactly yesterday; any other date,
		// today's included, resets it to 0.
		if (info.last_date_weekly_bonus.Date != dt.AddDays(-1)) info.dias_consecutivos_weekly_bonus = 0;
		int num;
		// dias needs at least five entries, and the streak must stay within 0 to 4 for the dias
		// indexing and the reward arrays read at the streak index.
		for (num = 0; num < 5;num++)
		{
			LocalInfo.MutantSetActiveRecursively(((dias[num].transform.FindChild("Pasado")).gameObject), (num<info.dias_consecutivos_weekly_bonus));
			LocalInfo.MutantSetActiveRecursively(((dias[num].transform.FindChild("Actual")).gameObject), false);
			LocalInfo.MutantSetActiveRecursively(((dias[num].transform.FindChild("Futuro")).gameObject), (num >= info.dias_consecutivos_weekly_bonus));
		}
		((homeMouse)((UnityEngine.Camera.main).GetComponent(typeof(homeMouse)))).RecompensaWeekly(recompensaCorazones[info.dias_consecutivos_weekly_bonus], recompensaDiamantesVerdes[info.dias_consecutivos_weekly_bonus], recompensaDiamantesAzules[info.dias_consecutivos_weekly_bonus], recompensaDiamantesAmarillos[info.dias_consecutivos_weekly_bonus], recompensaDiamantesRojos[info.dias_consecutivos_weekly_bonus], recompensaDiamantesLilas[info.dias_consecutivos_weekly_bonus], recompensaMonedas[info.dias_consecutivos_weekly_bonus]);
		StartCoroutine_Auto(DoStartWeeklyScreen());
	}

	public virtual IEnumerator DoStartWeeklyScreen()
	{
		yield return StartCoroutine_Auto(info.loadingScreen(string.Empty, "Blanco"));
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < 5; i++)
		{
			// With a streak of 2, days 0 and 1 show Pasado, day 2 shows Actual and days 3 and 4
			// show Futuro.
			if (i < info.dias_consecutivos_weekly_bonus)
			{
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Pasado")).gameObject), true);
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Actual")).gameObject), false);
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Futuro")).gameObject), false);
			}
			else if (i == info.dias_consecutivos_weekly_bonus)
			{
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Pasado")).gameObject), false);
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Actual")).gameObject), true);
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Futuro")).gameObject), false);
			}
			else if (i > info.dias_consecutivos_weekly_bonus)
			{
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Pasado")).gameObject), false);
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Actual")).gameObject), false);
				LocalInfo.MutantSetActiveRecursively(((dias[i].transform.FindChild("Futuro")).gameObject), true);
			}
		}
		yield return new WaitForSeconds(0.5f);
		audio.Play();
		// Today's Check is switched on right after the sound, 0.5 s after the Actual state
		// appears.
		LocalInfo.MutantSetActiveRecursively(((dias[info.dias_consecutivos_weekly_bonus].transform.FindChild("Pasado/Check")).gameObject), true);
		yield return new WaitForSeconds(0.5f);
		// Botones, hidden in Start, appear only once the animation has finished.
		LocalInfo.MutantSetActiveRecursively(((transform.FindChild("Botones")).gameObject), true);
	}

	public virtual void Main()
	{
	}
}
