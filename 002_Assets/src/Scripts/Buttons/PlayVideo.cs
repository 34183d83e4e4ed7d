/*
 * Cinema menu button that only acts when LocalInfo's last_date_cinema falls on today's date, in
 * which case it starts the parent MenuCinema's DentroVideo coroutine and hides itself.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayVideo : ButtonCallback {

	public bool playJetBeeMovie = false;

	private LocalInfo info;
	
	public override void Start () {
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}

	public override void reproducirSonido () {
		if(info.last_date_cinema.Date == DateTime.Now.Date) info.ReproducirSonido(1);
	}
	
	public override void click () {
		if(info.last_date_cinema.Date == DateTime.Now.Date) {
			if(!info.usuario.comprarConDineroReal && !playJetBeeMovie) {
				// For users without comprarConDineroReal, and not for the JetBee movie, stores
				// totalGameTime plus Time.time in tiempoAccSinVerVideos.
				info.usuario.tiempoAccSinVerVideos = info.usuario.totalGameTime+Time.time;
			}
			// The coroutine runs on LocalInfo, not on this button, so it keeps running after the
			// next line deactivates the button.
			info.StartCoroutine((gameObject.transform.parent.GetComponent(typeof(MenuCinema)) as MenuCinema).DentroVideo(playJetBeeMovie));
			LocalInfo.MutantSetActiveRecursively(gameObject, false);
		}
	}
}
