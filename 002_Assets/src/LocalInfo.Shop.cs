/*
 * Builds and refreshes the flea-market list of furniture ids and runs the heart refill timer for a
 * MonoBehaviour. FillMueblesShop refills muebles_shop from mueblesDB at most once an hour.
 * LoadMueblesShop then downloads any listed item that IsMuebleInLocal reports as missing.
 * UpdateHearts adds one heart per heart_inc_interval seconds and re-schedules itself with Invoke.
 * GetHeartIncReaminingString builds the countdown text from the same timer.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class LocalInfo : MonoBehaviour{
	/// <summary>
	/// MuebleShop entries whose mueble ids are unique within the list; AlreadyInShop enforces this
	/// during filling.
	/// </summary>
	public ArrayList muebles_shop = new ArrayList();
	/// <summary>
	/// Seconds needed to earn one heart.
	/// </summary>
	public int heart_inc_interval;

	public bool AlreadyInShop( int mueble ){
		foreach( MuebleShop m in muebles_shop )
			if( m.mueble == mueble )
				return true;
		return false;
	}


	//-----------------------------------------------------------------------------------
	// The flea market's wares change (new special offers) once the hour between updates has passed
	public bool CambiaHashTableWare(){
		return (DateTime.Now-last_muebles_shop_update) >= TimeSpan.FromHours(1.0);
	}
	/// <summary>
	/// Waits for a full refill pass, which FillMueblesShop skips if the hour has not passed.
	/// </summary>
	public IEnumerator CheckSpecialOffers(){
		yield return StartCoroutine(FillMueblesShop(false));
	}
	//-----------------------------------------------------------------------------------
	public IEnumerator FillMueblesShop( bool bOnlyLocals ){
		bool tenemosMuebles = IsMueblesShopOnlyLocal(false);
		// Skips the refill if under an hour has passed, unless bOnlyLocals is set and some listed
		// item is not local, which forces a refill with local items only.
		if( ( !bOnlyLocals || (bOnlyLocals && tenemosMuebles != false) ) && (DateTime.Now-last_muebles_shop_update) < TimeSpan.FromHours(1.0)) //una hora de espera entre updates
			yield break;
		last_muebles_shop_update = DateTime.Now;
		float init_time = Time.realtimeSinceStartup;
		
		muebles_shop.Clear();
		int num_premium = 0;
		int num_normal = 0;
		Dictionary<int,int> mueble_group_count = new Dictionary<int,int>();
	
	
		// The catalogue may still be loading, so wait frame by frame until it has entries.
		while( mueblesDB.Count <= 0)
			yield return null;
		
		int[] keys_array = new int[mueblesDB.Count];
		mueblesDB.Keys.CopyTo(keys_array, 0);
				
		
		bool end_filling = false;
		while( end_filling == false ){
			int rand_idx = UnityEngine.Random.Range(0, keys_array.Length);
			Mueble rand_mueble = mueblesDB[ keys_array[rand_idx] ] as Mueble;
			// Each category is capped at five items, with premium and normal items counted apart
			// because premium adds 100 to the group key.
			int rand_group = MenuFleaMarket.TranslateMuebleCategoryToButtonCategory( rand_mueble.categoria, this ) + (rand_mueble.isPremium()?100:0);
			//buscamos al siguiente mueble que no este repetido y que sea premium si hace falta
			int init_idx = rand_idx++;
			// Walks forward from the random start, wrapping round, past items that are non-premium
			// with premium other than "N", already listed, not local when only locals are wanted,
			// or in a full group.
			while( rand_idx != init_idx && (rand_mueble.isPremium() == false && rand_mueble.premium != "N"
											|| AlreadyInShop(rand_mueble.mueble) || (bOnlyLocals && !IsMuebleInLocal( rand_mueble.mueble))
											|| (mueble_group_count.ContainsKey(rand_group) && mueble_group_count[rand_group] >= 5) ) ){
				rand_idx = rand_idx % keys_array.Length;
				rand_mueble = mueblesDB[ keys_array[rand_idx] ] as Mueble;
				rand_group = MenuFleaMarket.TranslateMuebleCategoryToButtonCategory( rand_mueble.categoria, this ) + (rand_mueble.isPremium()?100:0);
				
				// During local-only scans this yields a frame every 500 steps so the UI keeps
				// updating.
				if( bOnlyLocals && ((rand_idx-init_idx) % 500 == 0) ) //cada 500 vueltas damos prioridad a la UI
					yield return null;
				rand_idx = (rand_idx + 1) % keys_array.Length;
			}
			// Filling stops only when the scan wraps back to its start, so the shop grows until no
			// candidate passes the filters.
			if( rand_idx == init_idx ){ //Estamos en el mismo idx, que significa que ya no quedan más muebles válidos
				end_filling = true;
				break;
			}
		
			if( end_filling == false ){
				mueble_group_count[rand_group] = mueble_group_count.ContainsKey(rand_group)? mueble_group_count[rand_group]+1 : 1;
				
				MuebleShop new_muebleS = new MuebleShop();
				new_muebleS.mueble = rand_mueble.mueble;
				muebles_shop.Add(new_muebleS);
				
				// Each listed item missing locally adds one to DLCpendientes.
				if( IsMuebleInLocal( new_muebleS.mueble ) == false ){
					DLCpendientes++;
				}
			}
		}
	}
	//-----------------------------------------------------------------------------------
	public bool IsMueblesShopOnlyLocal( bool contabilizar ){
		bool allMueblesLocal = true;
		// DLCatlas_pendientes is cleared before the checks, so with contabilizar set, only what it
		// holds after these checks is added to DLCpendientes.
		DLCatlas_pendientes.Clear();
		foreach( MuebleShop m in muebles_shop )
			if( IsMuebleInLocal(m.mueble) == false )
				allMueblesLocal = false;
		if( contabilizar ){
			DLCpendientes += DLCatlas_pendientes.Count;
			DLCatlas_pendientes.Clear();
		}
		return allMueblesLocal;
	}
	//-----------------------------------------------------------------------------------
	public IEnumerator LoadMueblesShop(){
		
		// Downloads run in parallel, and the loop below waits until the pending count falls to
		// zero.
		foreach( MuebleShop m in muebles_shop ){
			if( IsMuebleInLocal(m.mueble) == false ){
				StartCoroutine( DownloadCompleteMueble( mueblesDB[ m.mueble ] as Mueble ) );
			}
		}
		
		while( GetPendingMueblesDownloading() > 0)
			yield return null;
	}
	//-------------------------------------------------------------------------------------
	public void UpdateHearts(){
		// Drops any earlier scheduled call, so at most one is queued.
		CancelInvoke("UpdateHearts");
		if( usuario.last_heart_update == DateTime.MinValue )
			usuario.last_heart_update = DateTime.Now;
		
		double num_secs_remaining = GetHeartIncReaminingTime().TotalSeconds;
		// Example with a 300 s interval and 700 s elapsed: remaining is -400, a heart takes it to
		// -100, a second takes it to 200, and the loop stops. The next timer then counts from now.
		while( num_secs_remaining <= 0 && usuario.hearts < usuario.maxHearts ){
			usuario.AddHearts(1);
			usuario.last_heart_update = DateTime.Now;
			num_secs_remaining += heart_inc_interval;
		}
		
		double new_num_secs_remaining = GetHeartIncReaminingTime().TotalSeconds;
		// Re-schedules only while below the maximum; once full, the timer stops.
		if( usuario.hearts < usuario.maxHearts )
			Invoke("UpdateHearts", (float)new_num_secs_remaining);
	}
	//-------------------------------------------------------------------------------------
	public virtual TimeSpan GetHeartIncReaminingTime(){
		// Negative when a heart is overdue; for example, a 600 s interval with 150 s elapsed gives
		// 450 s.
		return TimeSpan.FromSeconds(heart_inc_interval) - (DateTime.Now - usuario.last_heart_update);
	}
	//-------------------------------------------------------------------------------------
	public virtual string GetHeartIncReaminingString(){
		if( usuario == null )
			return string.Empty;
						
		// Infinite hearts and an active unlimited period both keep hearts topped up each time the
		// text is asked for.
		if( usuario.hearts_infinite == true ){
			usuario.hearts = usuario.maxHearts;
			return string.Empty;
		}else
		if( usuario.hearts_unlimited_time > DateTime.Now ){
			// Each text lookup falls back to its own key when the translation comes back empty.
			string sHearts_unlimited_format = TextManager.GetText("#DD#:#HH#:#MM#:#SS#");
			if( string.IsNullOrEmpty(sHearts_unlimited_format) )
				sHearts_unlimited_format = "#DD#:#HH#:#MM#:#SS#";
			usuario.hearts = usuario.maxHearts;
			TimeSpan time_rem = usuario.hearts_unlimited_time - DateTime.Now;
			sHearts_unlimited_format = sHearts_unlimited_format.Replace("#DD#", time_rem.Days.ToString("00"));
			sHearts_unlimited_format = sHearts_unlimited_format.Replace("#HH#", time_rem.Hours.ToString("00"));
			sHearts_unlimited_format = sHearts_unlimited_format.Replace("#MM#", time_rem.Minutes.ToString("00"));
			sHearts_unlimited_format = sHearts_unlimited_format.Replace("#SS#", time_rem.Seconds.ToString("00"));
			return sHearts_unlimited_format;
		}else
		if( usuario.hearts >= usuario.maxHearts ){
			string sHearts_full = TextManager.GetText("Full Hearts!");
			if( string.IsNullOrEmpty(sHearts_full) )
				sHearts_full = "Full Hearts!";
			return sHearts_full;
		}else{
			TimeSpan time = GetHeartIncReaminingTime();
			if( time.TotalSeconds <= 0 ){
				// An overdue heart is granted here, but the text is still built from the time read
				// before the update.
				UpdateHearts();
			}
			
			string sText = TextManager.GetText("+1 Heart in #MM#:#SS#");
			if( string.IsNullOrEmpty(sText) )
				sText = "+1 Heart in #MM#:#SS#";
			// Only the minutes and seconds parts of the span are written.
			sText = sText.Replace("#MM#", time.Minutes.ToString("00"));
			sText = sText.Replace("#SS#", time.Seconds.ToString("00"));
			return sText;
		}
	}
	//-------------------------------------------------------------------------------------

}
