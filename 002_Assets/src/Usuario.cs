/*
 * Holds one player's saved profile: currencies, hearts, XP, unlocks, settings, social ids and
 * counters, with helpers that read and update them. Several values are bitmasks: first_visits is
 * indexed by FirstVisit, bee_letters by letter position and unlocked_cups by cup index. Heart,
 * body and trail changes reach into the scene's LocalInfo. The cup-record helpers find it by
 * object name and AddHearts finds it by type, so those methods need it loaded. Coin and bumper
 * counters feed Game Center achievements after they are bumped.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Usuario
{
	public Int32 idUser;
	public String name;
	public Int32 coins;
	public Int32 hearts;
	/// <summary>
	/// Upper bound that AddHearts clamps hearts to.
	/// </summary>
	public Int32 maxHearts;
	public Int32 level;
	public Int32 xp;
	public Int32 powerUps;
	public Int32 codCountry;
	public String detectedCountry;
	public Int32 puntos_online;
	public Boolean rateApp;
	public DateTime last_upgrade_suggestion;
	/// <summary>
	/// AddHearts resets this to DateTime.MinValue whenever a change starts from full hearts.
	/// </summary>
	public DateTime last_heart_update;
	public Int32 last_cup_selected;
	public Int32 last_race_selected;
	public Int32 last_difficult_selected;
	public Int32 last_cup_selected_infinite_mode;
	public Int32 last_difficult_selected_infinite_mode;
	/// <summary>
	/// Bit n set means cup n is unlocked; IsallMapClassicUnlocked tests it with 1 &lt;&lt; (n &amp;
	/// 31).
	/// </summary>
	public Int32 unlocked_cups;
	public Int32 unlocked_cups_infinite_mode;
	/// <summary>
	/// Hearts count as unlimited while this moment lies after DateTime.Now.
	/// </summary>
	public DateTime hearts_unlimited_time;
	public Boolean hearts_infinite;
	public Boolean charm_hearts_infinite_forall;
	public Boolean powerups_infinite;
	public Boolean charm_powerups_infinite_forall;
	public Boolean charm_coinsx5;
	public Boolean charm_xpx2;
	public Boolean charm_vendinghack;
	public Boolean charm_honeystart;
	public Int32 blue_flower_lvl;
	public Int32 yellow_flower_lvl;
	public Int32 red_flower_lvl;
	public Int32 honey_lvl;
	public DateTime last_vending_free;
	public Int32 num_vending_free;
	public DateTime last_daily_score;
	public Boolean noti_vending_free;
	public Boolean noti_daily_score;
	
	public Int32 home_score;

	public String guardar;
	public Int32 newCupRecord;
	public Boolean newRaceVictory;
	
	public String last_partial_cup_result;
	
	/// <summary>
	/// Bitmask in which bit v is set by SetVisited for FirstVisit value v; for example, Shop (2) is
	/// bit value 4.
	/// </summary>
	public Int32 first_visits;
	
	public Int32 control_type;  //0=botones, 1=giro
	public Boolean control_autopowerup;
	public Single control_tilt_sensitibity;
	
	public String custom_body;
	/// <summary>
	/// Unlocked ids, which HasItem searches in the order bodies, trails, specials.
	/// </summary>
	public ArrayList custom_bodies_unlock;
	/// <summary>
	/// Loaded bundles; SetCustomBody and SetCustomTrail start a reload when these are null or
	/// destroyed.
	/// </summary>
	public AssetBundle body_asset;
	public AssetBundle trail_asset;
	public String custom_trail;
	public ArrayList custom_trails_unlock;
	public ArrayList custom_special_unlock;
	
	public Boolean auto_facebook_post;
	
	public String twitter_user_id;
	public String twitter_screen_name;
	public String twitter_token;
	public String twitter_token_secret;
	
	public DateTime last_modification;
	public DateTime last_push_notification;
	public DateTime last_lluvia_de_monedas;
	
	public Boolean unlockAll;

	public String idFacebook;
	public String galeria_Facebook;
	public String idGameCenter;
	
	/// <summary>
	/// Bumper hits, counted up to 1000 by UpdateHitBumpers.
	/// </summary>
	public Int32 hitBumpers;
	/// <summary>
	/// Lifetime coins spent; UpdateCoinsSpent stops adding to it once it reaches 100000.
	/// </summary>
	public Int32 coinsSpent;
	public Single totalGameTime;
	
	public Single rememberTrolTime;
	
	public Int32 coinsCollected;
	/// <summary>
	/// Coins spent on the calendar day stored in lastCoinsSpentDay.
	/// </summary>
	public Int32 coinsSpentDay;
	public DateTime lastCoinsSpentDay;
	public Boolean comprarConDineroReal;
	
	public Single tiempoMaxEntreInterstitial;
	public Single tiempoAccSinInvitar;
	public Single tiempoAccSinVerVideos;
	public Single tiempoAccSinEntrarMoreGames;
	public Single tiempoAccFBReminder;
	public Single tiempoAccNoLogged;
	public Single tiempoReminderCharms;
	public Single tiempoReminderChangeName;
	
	public Int32 incoming_pendiente;
	/// <summary>
	/// Bitmask of collected letters, with bit i for position i of the six-letter word used in
	/// BeeLetterName; 63 means all six are held.
	/// </summary>
	public Int32 bee_letters;
	public Int32 amigosFacebook;
	public Int32 charms;
	public DateTime bee_letter_last_pick;

	public String bee_letter_gift;
	public DateTime bee_letter_limit_time;
	
	/// <summary>
	/// Defaults match the fallbacks used by SetCustomBody and SetCustomTrail, and the unlock lists
	/// start empty rather than null.
	/// </summary>
	public Usuario()
	{
		rateApp = true;
		blue_flower_lvl = 1;
		yellow_flower_lvl = 1;
		red_flower_lvl = 1;
		honey_lvl = 1;
		control_tilt_sensitibity = 0.5f;
		custom_body = "bee_original";
		custom_bodies_unlock = new ArrayList();
		custom_trail = "trail_basic_fire";
		custom_trails_unlock = new ArrayList();
		custom_special_unlock = new ArrayList();
	}
	
	/// <summary>
	/// Fraction of the current level's XP requirement already earned; for example, level 1 with xp
	/// 1600 gives 1600 / 3200 = 0.5. Level 99 is always reported as 1.
	/// </summary>
	public virtual Single GetCurrentPercentXP()
	{
		return (Single)(level != 99 ? (1.0f * (Single)xp / (Single)Usuario.GetXPForLevel(level)) : (Single)1);
	}
	
	/// <summary>
	/// XP needed is 1600 * level * (level + 1), computed in float and then truncated: level 1 needs
	/// 3200, level 2 needs 9600 and level 10 needs 176000.
	/// </summary>
	public static Int32 GetXPForLevel(Int32 level)
	{
		return (Int32)(1600f * level * (level + 1f));
	}
	
	/// <summary>
	/// Adds val hearts (negative to spend) and clamps the result into 0..maxHearts, then lets
	/// LocalInfo refresh its heart timer.
	/// </summary>
	public virtual void AddHearts(Int32 val)
	{
		// With infinite hearts or an unexpired timed pass, the count is left unchanged. Unlike in
		// HasUnlimitedHearts, the charm_hearts_infinite_forall flag does not stop the change here.
		if (hearts_infinite || hearts_unlimited_time > DateTime.Now)
		{
			return;
		}

		// Checked before the change, so only a change that starts from full hearts clears
		// last_heart_update.
		if (hearts == maxHearts)
		{
			last_heart_update = DateTime.MinValue;
		}
			
		// Example with maxHearts 5 and hearts 3: val -4 gives -1, which is raised to 0; val +4
		// gives 7, which is lowered to 5.
		hearts = (Int32)Mathf.Max((Int32)Mathf.Min(hearts + val, (Int32)maxHearts), (Int32)0);
		// LocalInfo is looked up by type; if none is in the scene, the count still changes but no
		// timer work happens.
		var info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		
		if (info)
		{
			// Spending triggers UpdateHearts at once, and reaching full cancels any pending Invoke
			// of UpdateHearts on that component.
			if (val < 0)
			{
				info.UpdateHearts();
			}
			if (hearts == maxHearts)
			{
				info.CancelInvoke("UpdateHearts");
			}
		}
	}
	
	public virtual Boolean HasUnlimitedHearts()
	{
		return hearts_infinite || charm_hearts_infinite_forall || hearts_unlimited_time > DateTime.Now;
	}
	
	/// <summary>
	/// True with any unlimited source; otherwise true when hearts is at least num_hearts.
	/// </summary>
	public virtual Boolean HasEnoughHearts(Int32 num_hearts)
	{
		return HasUnlimitedHearts() || (Int32)hearts >= num_hearts;
	}

	public virtual Boolean HasUnlimitedPowerups()
	{
		return powerups_infinite || charm_powerups_infinite_forall;
	}
	
	public virtual Boolean HasEnoughPowerups(Int32 num_pow)
	{
		return HasUnlimitedPowerups() || powerUps >= num_pow;
	}
	
	/// <summary>
	/// Returns the masked bit rather than a bool: nonzero means visited, so Cinema (3) gives 8 when
	/// set and 0 otherwise. The shift binds tighter than &amp;, so the mask is 1 &lt;&lt; visit.
	/// </summary>
	public virtual Int32 HasAlreadyVisited(FirstVisit visit)
	{
		return (Int32)first_visits & (Int32)1 << (Int32)visit;
	}
	
	// Records held: cups won in first place, or races with a best time
	public virtual String GetCurrentRecord(Boolean cups)
	{
		// The count is returned as text; for example, two cups of four races with five of them
		// finished give "5". A scene object named LocalInfo must exist.
		var info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		Int32 count = 0;
		foreach (Cup cup in info.jetbee_cups)
		{
			if (cups && cup.best_pos == 1)
				count++;
			if (!cups)
				foreach (Race race in cup.races)
					if (race.best_time > 0)
						count++;
		}
		return count.ToString();
	}
	
	// The classic map: every cup that is bought with coins is unlocked
	public virtual Boolean IsallMapClassicUnlocked
	{
		get
		{
			// Cups with coin_block 0 are skipped. For example, unlocked_cups 3 (cups 0 and 1) with
			// cup 2 at coin_block 500 gives false. Cup indexes from 32 up reuse bits 0-31 through
			// & 31.
			var info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
			for (Int32 cup = 0; cup < info.jetbee_cups.Length; cup++)
				if (info.jetbee_cups[cup].coin_block > 0 && (unlocked_cups & (1 << (cup & 31))) == 0)
					return false;
			return true;
		}
	}
	
	// The endless (infinite mode) record: the best score of its cups; the game keeps one record for every difficulty
	public virtual Int32 getClassicEndlessRecord()
	{
		// Takes the maximum best_score across jetbee_cups_InfMod, starting from 0, so an empty
		// list or all-negative scores give 0.
		var info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		Int32 best = 0;
		foreach (InfiniteRace race in info.jetbee_cups_InfMod)
			best = Math.Max(best, race.best_score);
		return best;
	}
	
	/// <summary>
	/// The normal and hard variants both return the single value from getClassicEndlessRecord.
	/// </summary>
	public virtual Int32 getClassicNormalEndlessRecord()
	{
		return getClassicEndlessRecord();
	}
	
	public virtual Int32 getClassicHardEndlessRecord()
	{
		return getClassicEndlessRecord();
	}
	
	// Where an unlocked body, trail or special is kept: its index (-1 if it is not unlocked) and its list
	public virtual Tuple<Int32, ArrayList> HasItem(String item)
	{
		// Null lists are skipped, and an id present in more than one list is reported from the
		// first match, for example bodies before trails.
		foreach (ArrayList list in new ArrayList[] { custom_bodies_unlock, custom_trails_unlock, custom_special_unlock })
			if (list != null && list.Contains(item))
				return Tuple.Create(list.IndexOf(item), list);
		return Tuple.Create(-1, (ArrayList)null);
	}
	
	/// <summary>
	/// Sets the bit for visit; calling it again has no further effect.
	/// </summary>
	public virtual void SetVisited(FirstVisit visit)
	{
		first_visits |= 1 << (Int32)visit;
	}
	
	/// <summary>
	/// Copies the saved profile from oldUser field by field. Fields not listed here, such as
	/// detectedCountry, coinsSpent, charms and the charm_ flags, keep this instance's values. info
	/// must be non-null for the body and trail steps.
	/// </summary>
	public virtual void Clone(Usuario oldUser, LocalInfo info)
	{
		idUser = oldUser.idUser;
		name = oldUser.name;
		coins = oldUser.coins;
		hearts = oldUser.hearts;
		maxHearts = oldUser.maxHearts;
		level = oldUser.level;
		xp = oldUser.xp;
		puntos_online = oldUser.puntos_online;
		powerUps = oldUser.powerUps;
		codCountry = oldUser.codCountry;
		rateApp = oldUser.rateApp;
		last_upgrade_suggestion = oldUser.last_upgrade_suggestion;
		last_heart_update = oldUser.last_heart_update;
		last_cup_selected = oldUser.last_cup_selected;
		last_race_selected = oldUser.last_race_selected;
		last_difficult_selected = oldUser.last_difficult_selected;
		last_cup_selected_infinite_mode = oldUser.last_cup_selected_infinite_mode;
		last_difficult_selected_infinite_mode = oldUser.last_difficult_selected_infinite_mode;
		unlocked_cups = oldUser.unlocked_cups;
		unlocked_cups_infinite_mode = oldUser.unlocked_cups_infinite_mode;
		hearts_unlimited_time = oldUser.hearts_unlimited_time;
		hearts_infinite = oldUser.hearts_infinite;
		powerups_infinite = oldUser.powerups_infinite;
		blue_flower_lvl = oldUser.blue_flower_lvl;
		yellow_flower_lvl = oldUser.yellow_flower_lvl;
		red_flower_lvl = oldUser.red_flower_lvl;
		honey_lvl = oldUser.honey_lvl;
		last_vending_free = oldUser.last_vending_free;
		num_vending_free = oldUser.num_vending_free;
		last_daily_score = oldUser.last_daily_score;
		noti_vending_free = oldUser.noti_vending_free;
		noti_daily_score = oldUser.noti_daily_score;
		
		home_score = oldUser.home_score;
		
		guardar = oldUser.guardar;
		newCupRecord = oldUser.newCupRecord;
		newRaceVictory = oldUser.newRaceVictory;
		
		last_partial_cup_result = oldUser.last_partial_cup_result;
		
		// These calls may only start coroutines on info, so the new body and trail bundles can
		// finish downloading or loading after Clone returns.
		SetCustomBody(oldUser.custom_body, info);
		SetCustomTrail(oldUser.custom_trail, info);
		first_visits = oldUser.first_visits;
		control_type = oldUser.control_type;
		control_tilt_sensitibity = oldUser.control_tilt_sensitibity;
		control_autopowerup = oldUser.control_autopowerup;
		
		last_modification = oldUser.last_modification;
		
		unlockAll = oldUser.unlockAll;

		idFacebook = oldUser.idFacebook;
		galeria_Facebook = oldUser.galeria_Facebook;
		idGameCenter = oldUser.idGameCenter;

		incoming_pendiente = oldUser.incoming_pendiente;
		
		twitter_user_id = oldUser.twitter_user_id;
		twitter_screen_name = oldUser.twitter_screen_name;
		twitter_token = oldUser.twitter_token;
		twitter_token_secret = oldUser.twitter_token_secret;
	}
	
	/// <summary>
	/// On the first call of a new calendar day, the previous day's total is logged to analytics and
	/// the daily count restarts with this amount; on other calls it accumulates.
	/// </summary>
	public virtual void UpdateCoinsSpent(Int32 coins)
	{
		if( DateTime.Now.Date > lastCoinsSpentDay.Date )
		{
			FlurryUnityPlugin.LogEventWithParams ("Coins Spent Day", coinsSpentDay.ToString(), "Coins");
			coinsSpentDay = coins;
			lastCoinsSpentDay = DateTime.Now;
		}
		else
		{
			coinsSpentDay+=coins;
		}
		
		// The lifetime total is only added to while below 100000, so it can end slightly above:
		// 99990 plus 50 stores 100040, after which it no longer grows.
		if( coinsSpent < 100000)
		{
			coinsSpent+=coins;
		}
		
		// Each threshold (1000, 5000, 25000, 100000) creates its achievement once. Unlike
		// UpdateHitBumpers, there is no authentication check first.
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.014") && coinsSpent >= 1000)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.014");
		}
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.015") && coinsSpent >= 5000)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.015");
		}
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.016") && coinsSpent >= 25000)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.016");
		}
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.017") && coinsSpent >= 100000)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.017");
		}
	}
	
	public virtual void UpdateHitBumpers()
	{
		// The counter is capped at exactly 1000, which is the highest threshold below.
		if( hitBumpers < 1000)
		{
			hitBumpers++;
		}
		
		// Counting still happens while signed out; only the achievement checks are skipped.
		if(!GameCenterSingleton.Instance.IsUserAuthenticated()) return;
		
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.011") && hitBumpers >= 100)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.011");
		}
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.012") && hitBumpers >= 300)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.012");
		}
		if(!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.013") && hitBumpers >= 1000)
		{
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.013");
		}
	}
	
	/// <summary>
	/// Null or empty ids fall back to the default body.
	/// </summary>
	public virtual void SetCustomBody(String id_name, LocalInfo info)
	{
		if (String.IsNullOrEmpty(id_name) || id_name == String.Empty)
		{
			id_name = "bee_original";
		}
		
		// A body missing from local storage is downloaded when online, after its folder under
		// persistentDataPath is created. Offline, the default body is used instead.
		if (!info.IsBodyInLocal(id_name))
		{
			if (info.tieneInternet(false))
			{
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/bodies/" + info.folder_version + "/");
				
				info.StartCoroutine(info.CustomsBodiesDownload(id_name));
			}
			else
			{
				id_name = "bee_original";
			}
		}
		
		// The bundle is cached again when the id changes, or when body_asset is null or destroyed,
		// which Unity's object truth test treats as false. An unchanged id with a loaded bundle
		// does nothing.
		if (id_name != custom_body || !body_asset)
		{
			custom_body = id_name;
			info.StartCoroutine(info.CacheUserBodyAsset(id_name));
		}
	}
	
	/// <summary>
	/// Mirrors SetCustomBody for trails, with trail_basic_fire as the fallback and the trails
	/// folder as the download location.
	/// </summary>
	public virtual void SetCustomTrail(String id_name, LocalInfo info)
	{
		if (String.IsNullOrEmpty(id_name) || id_name == String.Empty)
		{
			id_name = "trail_basic_fire";
		}
		
		if (!info.IsTrailInLocal(id_name))
		{
			if (info.tieneInternet(false))
			{
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/trails/" + info.folder_version + "/");
				
				info.StartCoroutine(info.CustomsTrailsDownload(id_name));
			}
			else
			{
				id_name = "trail_basic_fire";
			}
		}
		
		if (id_name != custom_trail || !trail_asset)
		{
			custom_trail = id_name;
			info.StartCoroutine(info.CacheUserTrailAsset(custom_trail));
		}
	}
	
	public virtual Int32 HasBeeLetter(Int32 letter)
	{
		// Masked bit like HasAlreadyVisited: letter 2 gives 4 if collected and 0 otherwise.
		return (Int32)bee_letters & 1 << letter;
	}

	public virtual Boolean HasAllBeeLetters()
	{
		// 63 is binary 111111, covering bits 0 to 5 for the six letters.
		return bee_letters == 63;
	}
	
	public virtual Boolean BeeOfTheWeekAlreadyGift()
	{
		// The gift counts as delivered when the stored string contains the :OK marker.
		return bee_letter_gift != String.Empty && bee_letter_gift.Contains(":OK");
	}
	
	public virtual void GiveBeeLetter(Int32 letter, Boolean regalada)
	{
		bee_letters |= 1 << letter;
		// Gifted letters set their bit without moving bee_letter_last_pick; only letters the
		// player picks update it.
		if (!regalada)
		{
			bee_letter_last_pick = DateTime.Now;
		}
	}
	
	public virtual void ClearBeeLetters()
	{
		bee_letters = 0;
	}
	
	public virtual String BeeLetterName(Int32 letter)
	{
		var nombre = "JETBEE";
		
		// Builds a two-digit index, the letter at that position and underscores; for example, 2
		// gives "02_T_". Letters outside 0-5 throw IndexOutOfRangeException.
		return String.Empty + letter.ToString("00") + "_" + nombre[letter] + "_";
	}
}
