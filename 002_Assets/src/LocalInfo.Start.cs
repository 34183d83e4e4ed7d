/*
 * Loads the saved player, custom data and furniture catalogue at startup, closes notification
 * popups, and runs the catalogue and shop work through generator classes that are started as
 * coroutines. LoadMueblesDBGenerator fills the shared mueblesDB dictionary from a JSON dictionary.
 * LoadInitialMueblesDBGenerator feeds it the bundled catalogue when the dictionary is empty.
 * GetMueblesDBGenerator draws a random furniture shop from mueblesDB, and
 * DownloadMueblesDBGenerator fetches the shop items that are not yet on the device. The
 * loading_mueblesDB flag keeps catalogue loads from overlapping, and popup_visible makes the
 * pending-payment popup wait for other popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Busy flag for the catalogue: LoadMueblesDBGenerator sets it while rebuilding, and both load
	/// generators wait while it is true, so only one rebuild of mueblesDB runs at a time.
	/// </summary>
	public bool loading_mueblesDB;
	/// <summary>
	/// GetMueblesDBGenerator skips a rebuild within one hour of this time. The field starts at
	/// DateTime.MinValue, so the first shop build always runs.
	/// </summary>
	public DateTime last_muebles_shop_update;

	/// <summary>
	/// Picks, in list order, up to four of the first six shop items whose value is above zero. For
	/// values 0,5,0,3,2,1 it returns the items at indices 1, 3, 4 and 5. shop_item_list must hold
	/// at least six entries.
	/// </summary>
	public virtual UnityScript.Lang.Array getItemCoinNeeded()
	{
		UnityScript.Lang.Array array;
		array = new UnityScript.Lang.Array();
		for ( int i = 0; i < 6; i++ )
		{
			if ( shop_item_list[i].value > 0 )
			{
				ShopItemInfo val = shop_item_list[i];
				array.Push(val);
				if ( array.Count >= 4 )
				{
					break;
				}
			}
		}
		return array;
	}

	public virtual void Main()
	{
		// Keeps this component alive across scene loads, so the user, catalogue and shop state
		// persist between scenes.
		DontDestroyOnLoad(this);
		TextManager.LoadLanguage(idioma);
		// difficultyString needs at least three slots for these labels.
		difficultyString[0] = "Easy";
		difficultyString[1] = "Medium";
		difficultyString[2] = "Hard";
	}

	// The saved player and its home from this device first, then the server's, once there is internet
	public virtual void Start()
	{
		// The second argument is false for both loads. The data comes from the device store under
		// the "User" and "Custom" keys.
		loadUser(jsonToString(getLocalInfo("User")), false);
		loadCustoms(jsonToString(getLocalInfo("Custom")), false);
		getMueblesLocal();
		FlurryUnityPlugin._InitFlurryPlugin();
		// The connection test runs as a coroutine, so Start returns without waiting for it.
		StartCoroutine(TestInternetConnection());
	}
	
	internal void  CloseInternetConnectionNotification()
	{
		// Each closer finds the popup by its object name and destroys it. Only some of them clear
		// popup_visible, and ManageCobroPendienteInternalGenerator keeps waiting while that flag
		// is true.
		Destroy(GameObject.Find("InternetNotificationPopup"));
	}
	
	internal void  CloseNotPermisionsNotification()
	{
		Destroy(GameObject.Find("NotPermisionsNotificationPopup"));
	}
	
	internal void  AcceptMailingListReward()
	{
		Destroy(GameObject.Find("gratsNotificationPopup"));
		// Grants 25 coins and sets guardar to "OK". Clearing popup_visible lets waiting popup
		// coroutines continue.
		usuario.coins += 25;
		usuario.guardar = "OK";
		popup_visible = false;
	}
	
	internal void  CloseCheatFailNotification()
	{
		Destroy(GameObject.Find("ChetoFailNotificationPopup"));
	}
	
	internal void  CloseCheatNotification()
	{
		Destroy(GameObject.Find("ChetoNotificationPopup"));
	}
	
	internal void  CloseCheatNotification2()
	{
		Destroy(GameObject.Find("ChetoNotificationPopup"));
	}
	
	internal void  CloseCheatNotification3()
	{
		Destroy(GameObject.Find("ChetoNotificationPopup"));
	}
	
	/// <summary>
	/// Sets the profile opener to skip its download check, opens the profile, then closes the
	/// rename popup. It sets no_more_popups and clears popup_visible.
	/// </summary>
	internal void  OpenBeeProfileAfterChange()
	{
		((MainMenuGoBeeProfile)(FindObjectOfType(typeof(MainMenuGoBeeProfile)))).bShouldAvoidCheckDownload = true;
		((MainMenuGoBeeProfile)(FindObjectOfType(typeof(MainMenuGoBeeProfile)))).click();
		Destroy(GameObject.Find("ChangeBeeNameNotificationPopup"));
		no_more_popups = true;
		popup_visible = false;
	}
	
	internal void  CloseBeeChangedNotification()
	{
		Destroy(GameObject.Find("ChangeBeeNameNotificationPopup"));
		popup_visible = false;
	}
	
	internal void  CloseNotifyNotification()
	{
		Destroy(GameObject.Find("NotifyNotificationPopup"));
	}
	
	internal void  CloseNotifyNotification2()
	{
		Destroy(GameObject.Find("NotifyNotificationPopup"));
	}
	
	internal void  CloseOfflineNotification()
	{
		Destroy(GameObject.Find("InternetNotificationPopup"));
	}
	
	[Serializable]
	internal sealed class GetMueblesDBGenerator : Boo.Lang.GenericGenerator<object>
	{
		/// <summary>
		/// When true, the shop draws only from furniture already on the device.
		/// </summary>
		internal  bool onlyLocals;
		
		internal  LocalInfo self;
		
		public GetMueblesDBGenerator(bool bOnlyLocals, LocalInfo self_)
		{
			onlyLocals = bOnlyLocals;
			self = self_;
		}
		
		/// <summary>
		/// Builds muebles_shop from random catalogue entries. Each entry is capped at five per
		/// category, and premium items are counted apart by adding 100 to the category, so category
		/// 3 counts under key 3 and its premium items under 103.
		/// </summary>
		public override IEnumerator<object> GetEnumerator()
		{
			bool isLocal = self.IsMueblesShopOnlyLocal(false);
			// Returns early if the last build was under an hour ago, unless a local-only shop is
			// asked for and the shop is not already all local.
			if ( (!onlyLocals || onlyLocals && isLocal) && DateTime.Now - self.last_muebles_shop_update < TimeSpan.FromHours(1) )
			{
				yield break;
			}
			self.last_muebles_shop_update = DateTime.Now;
			self.muebles_shop.Clear();
			Dictionary<int, int> categoryElements = new Dictionary<int, int>();
			// Waits frame by frame until the catalogue has entries; with none, a key cannot be
			// drawn.
			while ( self.mueblesDB.Count <= 0 )
			{
				yield return null;
			}
			int[] keys = new int[self.mueblesDB.Count];
			self.mueblesDB.Keys.CopyTo(keys, 0);
			bool shopFull = false;
			while ( !shopFull )
			{
				// Starts at a random key, then scans forward with wraparound until a candidate
				// passes every filter or the scan comes back to its start.
				int i = UnityEngine.Random.Range(0, keys.Length - 1);
				Mueble m = (self.mueblesDB[keys[i]]) as Mueble;
				int category = MenuFleaMarket.TranslateMuebleCategoryToButtonCategory(m.categoria, self) + ((!m.isPremium()) ? 0 : 100);
				int saveStart = i;
				i = saveStart + 1;
				// A candidate is rejected if it is non-premium with a premium value other than
				// "N", already in the shop, not local when only locals are wanted, or its category
				// already holds five items.
				while ( saveStart != i && (!m.isPremium() && m.premium != "N" || self.AlreadyInShop(m.mueble) || onlyLocals && !self.IsMuebleInLocal(m.mueble) || categoryElements.ContainsKey(category) && categoryElements[category] >= 5) )
				{
					i = i % (keys.Length - 1);
					m = (self.mueblesDB[keys[i]]) as Mueble;
					category = MenuFleaMarket.TranslateMuebleCategoryToButtonCategory(m.categoria, self) + ((!m.isPremium()) ? 0 : 100);
					// During local-only scans it yields every 500 steps, so the per-item local
					// checks are spread over frames.
					if ( onlyLocals && (i - saveStart) % 500 == 0 )
					{
						yield return null;
					}
					i++;
				}
				// A full wrap with no candidate accepted means nothing more fits, so the build
				// ends.
				if ( saveStart == i )
				{
					shopFull = true;
					break;
				}
				if ( !shopFull )
				{
					categoryElements[category] = (!categoryElements.ContainsKey(category)) ? 1 : categoryElements[category] + 1;
					MuebleShop ms = new MuebleShop();
					ms.mueble = m.mueble;
					self.muebles_shop.Add(ms);
					if ( !self.IsMuebleInLocal(ms.mueble) )
					{
						// Counts each chosen item that still has to be downloaded.
						self.DLCpendientes++;
					}
				}
			}
		}
	}
	
	[Serializable]
	internal sealed class DownloadMueblesDBGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal  LocalInfo self;
		
		public DownloadMueblesDBGenerator(LocalInfo self_)
		{
			self = self_;
		}
		
		public override IEnumerator<object> GetEnumerator()
		{
			// Starts a separate download coroutine for each shop item missing from the device,
			// then waits until GetPendingMueblesDownloading reports none left.
			foreach ( MuebleShop muebleShop in self.muebles_shop )
			{
				if ( !self.IsMuebleInLocal(muebleShop.mueble) )
				{
					self.StartCoroutine_Auto(self.DownloadCompleteMueble((self.mueblesDB[muebleShop.mueble]) as Mueble));
				}
			}
			while ( self.GetPendingMueblesDownloading() > 0 )
			{
				yield return null;
			}
		}
	}
	
	[Serializable]
	internal sealed class ManageCobroPendienteInternalGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal  LocalInfo self;
		
		public ManageCobroPendienteInternalGenerator(LocalInfo self_)
		{
			self = self_;
		}
		
		public override IEnumerator<object> GetEnumerator()
		{
			// Nothing is shown when no incoming amount is pending.
			if ( self.usuario.incoming_pendiente <= 0 )
			{
				yield break;
			}
			// Waits for any other popup to close first.
			while ( self.popup_visible )
			{
				yield return null;
			}
			// Shows the popup if the popup count has reached limite_popups_mostrados or if
			// no_more_popups is false. Otherwise it ends without showing anything.
			if ( self.popups_mostrados >= self.limite_popups_mostrados || !self.no_more_popups )
			{
				self.popup_visible = true;
				self.popups_mostrados++;
				NotificationPopup p = ((UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup"))) as GameObject).GetComponent<NotificationPopup>();
				p.name = "CobroPendienteNotificationPopup";
				p.ChangeHeader("n_header_attention", 1);
				p.ChangeImage("n_illust_paquete");
				p.AddButton("m_btext_accept", self.AceptarCobro, 0, false);
				// Falls back to the untranslated key when no translation exists. With 30 pending,
				// the first line reads "You have received 30".
				string message = TextManager.GetText("You have received __1__");
				if ( string.IsNullOrEmpty(message) )
				{
					message = "You have received __1__";
				}
				message = message.Replace("__1__", self.usuario.incoming_pendiente.ToString());
				p.AddTextLine(message);
				p.AddTextLine("BeeCoins by references.");
				p.RepositionNotification(false);
			}
		}
	}
	
	[Serializable]
	internal sealed class LoadInitialMueblesDBGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal  Dictionary<string, object> json;
		
		internal  LocalInfo self;
		
		public LoadInitialMueblesDBGenerator(Dictionary<string, object> json, LocalInfo self_)
		{
			this.json = json;
			self = self_;
		}
		
		public override IEnumerator<object> GetEnumerator()
		{
			Dictionary<string, object> data = json;
			// Waits for any running catalogue load before checking whether the catalogue is empty.
			while ( self.loading_mueblesDB )
			{
				yield return null;
			}
			if ( null == self.mueblesDB || self.mueblesDB.Count == 0 )
			{
				// With no JSON given, the bundled catalogue resource is parsed instead. Either way
				// loadMueblesDB is started with saving enabled.
				if ( null == data )
				{
					TextAsset m = (TextAsset)Resources.Load("CargaInicial/mueblesDB", typeof(TextAsset));
					data = LocalInfo.jsonToString(m.text);
				}
				self.StartCoroutine_Auto(self.loadMueblesDB(data, true));
			}
		}
	}
	
	[Serializable]
	internal sealed class LoadMueblesDBGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal  Dictionary<string, object> json;
		
		internal  bool save;
		
		internal  LocalInfo self;
		
		public LoadMueblesDBGenerator(Dictionary<string, object> json, bool save, LocalInfo self_)
		{
			this.json = json;
			this.save = save;
			self = self_;
		}
		
		public override IEnumerator<object> GetEnumerator()
		{
			// The flag is tested and then set with no yield in between, so on Unity's single
			// coroutine thread no other load can start in the gap.
			while ( self.loading_mueblesDB )
			{
				yield return null;
			}
			self.loading_mueblesDB = true;
			int cont = 0;
			// json must contain "end", or the indexer throws. The catalogue is cleared and rebuilt
			// only when "end" is "OK" and a "mueblesDB" entry exists. Otherwise the existing
			// entries are kept.
			if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator(json["end"], "OK") && json.ContainsKey("mueblesDB") )
			{
				self.mueblesDB.Clear();
				Dictionary<string, object> muebles = (Dictionary<string, object>)json["mueblesDB"];
				IEnumerator mueblesEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(muebles["muebles"]);
				while ( mueblesEnumerator.MoveNext() )
				{
					Dictionary<string, object> mueble = (Dictionary<string, object>)mueblesEnumerator.Current;
					Mueble m = new Mueble();
					m.mueble = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(mueble["codmue"]);
					m.nombre = ((string)mueble["nombre"]);
					m.tipo = ((string)mueble["tipo"]);
					m.precio = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(mueble["precio"]);
					if ( mueble.ContainsKey("posZ") )
					{
						m.posZ = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(mueble["posZ"]);
					}
					string premium = ((string)mueble["premium"]);
					if ( FacebookUnityPlugin.use_weibo && premium != "N" )
					{
						premium = "com.melvifen.jetbee.inapp.007";
					}
					m.premium = premium;
					m.puntuacion = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(mueble["puntuacion"]);
					m.color = ((string)mueble["color"]);
					m.categoria = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(mueble["categoria"]);
					m.coleccion = ((string)mueble["coleccion"]);
					m.imagen = ((string)mueble["imagen"]);
					m.atlas = ((string)mueble["atlas"]);
					m.atlas_inventario = ((string)mueble["invatlas"]);
					m.scale = new Vector3(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(mueble["escX"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(mueble["escY"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(mueble["escZ"]));
					m.tamano = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(mueble["tamano"]);
					m.numcol = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(mueble["numcol"]);
					// The collision array is sized from "numcol". The list under "colisiones" is
					// expected to hold no more entries than that.
					m.colisiones = new Colision[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(mueble["numcol"])];
					int j = 0;
					IEnumerator colisionesEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(mueble["colisiones"]);
					while ( colisionesEnumerator.MoveNext() )
					{
						Dictionary<string, object> c = (Dictionary<string, object>)colisionesEnumerator.Current;
						m.colisiones[j] = new Colision();
						m.colisiones[j].tipo = ((string)c["tipo"]);
						m.colisiones[j].chkcol = Boo.Lang.Runtime.RuntimeServices.EqualityOperator(c["chkcol"], "S");
						m.colisiones[j].pos.x = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["posX"]);
						m.colisiones[j].pos.y = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["posY"]);
						m.colisiones[j].pos.z = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["posZ"]);
						// Type "B" records take box sizes, and type "C" records take radius,
						// height and axis. Any other type keeps only its position.
						if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator(c["tipo"], "B") )
						{
							m.colisiones[j].size.x = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["sizeX"]);
							m.colisiones[j].size.y = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["sizeY"]);
							m.colisiones[j].size.z = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["sizeZ"]);
						}
						else if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator(c["tipo"], "C") )
						{
							m.colisiones[j].radius = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["radius"]);
							m.colisiones[j].height = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(c["height"]);
							m.colisiones[j].direje = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(c["direje"]);
						}
						j++;
					}
					self.mueblesDB[m.mueble] = m;
					cont++;
					// Yields every 20 records, so a large catalogue is parsed over several frames.
					if ( cont % 20 == 0 )
					{
						yield return null;
					}
				}
				if ( save )
				{
					self.localSaveMueblesDB();
				}
			}
			cont = 0;
			// This pass runs even when the JSON was rejected. It calls SlowIsMuebleInLocal on
			// every entry, and only entries with codes of 1267 and above can trigger a yield, on
			// every fifth item.
			IEnumerator valuesEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(self.mueblesDB.Values);
			while ( valuesEnumerator.MoveNext() )
			{
				Mueble m1 = (Mueble)valuesEnumerator.Current;
				self.SlowIsMuebleInLocal(m1.mueble);
				cont++;
				if ( cont % 5 == 0 && m1.mueble >= 1267 )
				{
					yield return null;
				}
			}
			self.StartCoroutine_Auto(self.loadMueblesDBIniciales(null));
			// The flag is cleared only after the follow-up coroutine has been started.
			self.loading_mueblesDB = false;
		}
	}
	
	[Serializable]
	internal sealed partial class SendRequestGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal  UnityScript.Lang.Array peticiones;
		
		internal  string accion;
		
		internal  LocalInfo self;
		
		public SendRequestGenerator(UnityScript.Lang.Array peticiones, string accion, LocalInfo self_)
		{
			this.peticiones = peticiones;
			this.accion = accion;
			self = self_;
		}
		
		public override IEnumerator<WWW> GetEnumerator()
		{
			// Each call returns a fresh enumerator built from the same request list, action and
			// owner.
			return new SendRequestEnumerator(peticiones, accion, self);
		}
		
		[Serializable]
		internal sealed partial class SendRequestEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal  string s;
			
			internal  WWWForm form;
			
			internal  WWW www;
			
			internal  string result;
			
			internal  Dictionary<string, object> json;
			
			internal  string resultado;
			
			internal  HomeRanking homeRanking;
			
			internal  HomeMenuDailyScore homeMenuDailyScore;
			
			internal  GameObject gameObject;
			
			internal  int cont;
			
			internal  Dictionary<string, object> set;
			
			internal  bool found;
			
			internal  CustomInfo ci;
			
			internal  IEnumerator enumerator;
			
			internal  UnityScript.Lang.Array peticiones;
			
			internal  string accion;
			
			internal  LocalInfo self;
			
			public SendRequestEnumerator(UnityScript.Lang.Array peticiones, string accion, LocalInfo self_)
			{
				this.peticiones = peticiones;
				this.accion = accion;
				self = self_;
			}
		}
	}
}
