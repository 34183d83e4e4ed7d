/*
 * Both static methods have empty bodies, so calling either one does nothing.
 */
using UnityEngine;

public class ChartboostPlugin{

	public static void ShowApps()
	{
	}

	public static void ShowInterstitial()
	{
	}
}
