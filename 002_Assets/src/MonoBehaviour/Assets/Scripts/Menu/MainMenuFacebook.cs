/*
 * Builds a scrolling carousel of social-network friends for the main menu and lets the user switch
 * between an invite list and gift send or request lists. Start runs Init, which lays the panel out
 * against the camera and collects friends from FacebookUnityPlugin, running info.initFacebook
 * first if none are known. Init then sorts friends who also appear in info.amigos to the front and
 * calls ListadoInvitar or ListadoRegalos. Both list builders destroy the previous tiles, place one
 * tile per listed friend in a two-row strip, start cargarFoto for each photo and refill
 * seleccionados with preselected ids. Update then scrolls the background, hides far-off tiles and
 * wobbles the button of the tab named in apartado.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class MainMenuFacebook : MonoBehaviour
{
	/// <summary>
	/// Shared game state: its amigos list marks which social friends also play, and request_FB
	/// holds per-friend tables of request dates keyed by type.
	/// </summary>
	private LocalInfo info;
	private MenuScrollStrip strip;
	/// <summary>
	/// Tiles of the list currently shown, one per listed friend; rebuilt wholesale by
	/// ListadoInvitar and ListadoRegalos and scanned every frame by Update.
	/// </summary>
	private GameObject[] items;
	private GameObject fondo;
	private GameObject invite_text;
	private GameObject send_text;
	private GameObject request_text;
	private Transform bt_apartado_invite;
	private Transform bt_apartado_send;
	private Transform bt_apartado_request;
	/// <summary>
	/// Friend ids preselected for the next action; replaced with a new empty array on each list
	/// rebuild.
	/// </summary>
	public UnityScript.Lang.Array seleccionados = new UnityScript.Lang.Array();
	/// <summary>
	/// All known friends as FacebookFriend, sorted by Init so players come first; ListadoRegalos
	/// depends on that order.
	/// </summary>
	public UnityScript.Lang.Array amigos;
	public Texture2D fondo_playing;
	/// <summary>
	/// Tile count of the current list; play_friends counts invite tiles shown as playing or already
	/// invited, displayed as play_friends/tot_friends.
	/// </summary>
	public int tot_friends;
	public int play_friends;
	public bool seleccion_al_enviar;
	public bool seleccion_al_pedir;
	/// <summary>
	/// Column (x) and row (y) step between tiles; item_ini is the first tile's local position and
	/// item_pos is reused scratch for each tile.
	/// </summary>
	private Vector2 item_diff;
	private Vector3 item_pos;
	private Vector3 item_ini;
	/// <summary>
	/// Current tab, Invite, Send or Request; Update wobbles the matching button.
	/// </summary>
	public string apartado;
	public string giftSelected;
	/// <summary>
	/// Horizontal texture offset of the scrolling background, kept in [0, 1).
	/// </summary>
	private float tex_offset;
	public void  Start()
	{
		// Init yields across frames, so it has to run as a coroutine.
		StartCoroutine_Auto(Init());
	}

	public virtual  IEnumerator  Init()
	{
		#region Function code

		
		item_diff = new Vector2(2.578125f, 3.65f);
		item_pos = new Vector3((float) -(0.43f), (float) 1.9f, (float) -(0.1f));
		item_ini = new Vector3((float) -(0.43f), (float) 1.9f, (float) -(0.1f));
		// Requires a scene object named LocalInfo carrying the LocalInfo component.
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		fondo = transform.FindChild("facebook_bee_carrusel_bg").gameObject;

		// Two sets of label objects exist under bt_invitar; the set not matching the active
		// service is hidden, and the kept set is what ListadoInvitar and ListadoRegalos toggle.
		if (FacebookUnityPlugin.use_weibo)
		{
			invite_text = fondo.transform.FindChild("bt_invitar/bt_Invite_txt").gameObject;
			send_text = fondo.transform.FindChild("bt_invitar/bt_Send_txt").gameObject;
			request_text = fondo.transform.FindChild("bt_invitar/bt_Request_txt").gameObject;	
			fondo.transform.FindChild("bt_invitar/bt_Invite_txt_fb").gameObject.SetActive(false);
			fondo.transform.FindChild("bt_invitar/bt_Send_txt_fb").gameObject.SetActive(false);
			fondo.transform.FindChild("bt_invitar/bt_Request_txt_fb").gameObject.SetActive(false);
		}
		else
		{
			invite_text = fondo.transform.FindChild("bt_invitar/bt_Invite_txt_fb").gameObject;
			send_text = fondo.transform.FindChild("bt_invitar/bt_Send_txt_fb").gameObject;
			request_text = fondo.transform.FindChild("bt_invitar/bt_Request_txt_fb").gameObject;
			fondo.transform.FindChild("bt_invitar/bt_Invite_txt").gameObject.SetActive(false);
			fondo.transform.FindChild("bt_invitar/bt_Send_txt").gameObject.SetActive(false);
			fondo.transform.FindChild("bt_invitar/bt_Request_txt").gameObject.SetActive(false);	
		}


		// Repeat wrapping lets Update shift the texture offset endlessly without the image
		// clamping at its edge.
		fondo.renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
		Vector3 posicion_fondo = fondo.transform.position;
		// Puts the background's bottom edge 0.5 units above the screen bottom; orthographic size 5
		// and height 3 give y = -5 + 1.5 + 0.5 = -3.
		posicion_fondo.y = -Camera.mainCamera.orthographicSize + fondo.transform.lossyScale.y * 0.5F + 0.5F;
		fondo.transform.position = posicion_fondo;
		bt_apartado_invite = transform.FindChild("amigos_add_friend");
		bt_apartado_send = transform.FindChild("amigos_send_gift");
		bt_apartado_request = transform.FindChild("amigos_request_gift");
		Transform elemento = transform.FindChild("amigos jugando");
		Vector3 posicion;
		if ((bool)elemento)
		{
			posicion = elemento.position;
			// The counter's top edge ends up 4.1 units above the screen bottom.
			posicion.y = -Camera.mainCamera.orthographicSize + 4.1F - elemento.lossyScale.y * 0.5F;
			elemento.position = posicion;
		}
		elemento = transform.FindChild("bt_sellect_all");
		if ((bool)elemento)
		{
			posicion = elemento.position;
			// This button and the three tab buttons below get their top edge 1.5 units under the
			// screen top.
			posicion.y = Camera.mainCamera.orthographicSize - 1.5F - elemento.lossyScale.y * 0.5F;
			elemento.position = posicion;
		}
		elemento = transform.FindChild("amigos_add_friend");
		if ((bool)elemento)
		{
			posicion = elemento.position;
			posicion.y = Camera.mainCamera.orthographicSize - 1.5F - elemento.lossyScale.y * 0.5F;
			elemento.position = posicion;
		}
		elemento = transform.FindChild("amigos_request_gift");
		if ((bool)elemento)
		{
			posicion = elemento.position;
			posicion.y = Camera.mainCamera.orthographicSize - 1.5F - elemento.lossyScale.y * 0.5F;
			elemento.position = posicion;
		}
		elemento = transform.FindChild("amigos_send_gift");
		if ((bool)elemento)
		{
			posicion = elemento.position;
			posicion.y = Camera.mainCamera.orthographicSize - 1.5F - elemento.lossyScale.y * 0.5F;
			elemento.position = posicion;
		}
		if ((bool)fondo)
		{
			posicion = fondo.transform.position;
			posicion.y = -Camera.mainCamera.orthographicSize + fondo.transform.lossyScale.y * 0.5F + 0.5F;
			fondo.transform.position = posicion;
		}
		Transform facebook_friends_bg = transform.FindChild("facebook_friends_bg");
		// Each camera script found overrides the one before, so Camara wins over CamaraPlayer,
		// which wins over CamaraMenu; with none, limit stays 0.
		float limit = 0;
		CamaraMenu camara_menu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
		if ((bool)camara_menu)
		{
			limit = camara_menu.limit_w;
		}
		CamaraPlayer camara_player = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
		if ((bool)camara_player)
		{
			limit = camara_player.limit_w;
		}
		Camara camara = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
		if ((bool)camara)
		{
			limit = camara.limit_w;
		}
		Vector3 escala = facebook_friends_bg.localScale;
		// The friends backdrop is made twice limit_w wide.
		escala.x = limit * 2.0F;
		facebook_friends_bg.localScale = escala;
		strip = (MenuScrollStrip) (transform.FindChild("amigos_strip").gameObject).GetComponent(typeof(MenuScrollStrip));
		amigos = new UnityScript.Lang.Array();
		foreach (FacebookFriend friend in FacebookUnityPlugin.GetAllFacebookFriends())
		{
			amigos.Add(friend);
		}
		// An empty list means friends were not loaded yet, so wait for info.initFacebook to finish
		// and read them again.
		if (amigos.length == 0)
		{
			yield return StartCoroutine_Auto(info.initFacebook());
			foreach (FacebookFriend friend in FacebookUnityPlugin.GetAllFacebookFriends())
			{
				amigos.Add(friend);
			}
		}
		// Waits one frame before sorting and building the list.
		yield return null;
		{
			// Moves players to the front; the comparer rescans info.amigos on every comparison.
			amigos.Sort((x, y) => friend_order_function((FacebookFriend) x, (FacebookFriend) y));
			var resetMenu = GameObject.Find("Menu Principal");
			if ((bool)resetMenu)
			{
				// A tab name stored on MainMenu opens that gift list once and is then set back to
				// Invite, so later visits open the invite list.
				if (((MainMenu)resetMenu.GetComponent(typeof(MainMenu))).apartadoFacebook != "Invite")
				{
					ListadoRegalos(((MainMenu)resetMenu.GetComponent(typeof(MainMenu))).apartadoFacebook);
					((MainMenu)resetMenu.GetComponent(typeof(MainMenu))).apartadoFacebook = "Invite";
				}
				else
				{
					ListadoInvitar();
				}
			}
			else
			{
				ListadoInvitar();
			}
		}
		// The loading screen coroutine is started only after the list has been built.
		yield return StartCoroutine_Auto(info.loadingScreen(string.Empty, "Blanco"));

		
		#endregion

	}

	/// <summary>
	/// Comparer placing friends found in info.amigos before those not found: -1 when only x is
	/// found, 1 when only y is, 0 when both or neither are.
	/// </summary>
	public virtual  int  friend_order_function(FacebookFriend x, FacebookFriend y)
	{
		#region Function code

		
		bool first = false;
		bool second = false;

		foreach (object actual in info.amigos)
		{
			object valor = actual;
			// Entries not already typed as Amigo are converted through the Boo runtime before
			// their facebook id is read.
			if (!(valor is Amigo)) valor = RuntimeServices.Coerce(valor, typeof(Amigo));
			Amigo amigo = (Amigo) valor;
			if (amigo.facebook == x.friend_id)
			{
				first = true;
			}
			if (amigo.facebook == y.friend_id)
			{
				second = true;
			}
		}
		// For x found and y not, first is true and second false, so the outer test fails and -1 is
		// returned.
		return (!first || second) ? (first || !second ? 0 : 1) : -1;

		
		#endregion

	}

	/// <summary>
	/// Shows every friend, player or not, as a tile in invite mode.
	/// </summary>
	public virtual  void  ListadoInvitar()
	{
		#region Function code

		
		invite_text.SetActive(true);
		send_text.SetActive(false);
		request_text.SetActive(false);
		((MenuFBAccion) (invite_text.transform.parent).GetComponent(typeof(MenuFBAccion))).tipoTransaccion = "Invite";
		apartado = "Invite";
		// Select-all is hidden in this view.
		LocalInfo.MutantSetActiveRecursively((transform.FindChild("bt_sellect_all")).gameObject, false);
		// Old tiles are destroyed before the array is replaced.
		if (items != null)
		{
			for (int k = 0; k < items.Length; k++)
			{
				UnityEngine.Object.Destroy(items[k]);
			}
		}

		tot_friends = (amigos.length);
		items = new GameObject[tot_friends];
		play_friends = 0;
		// Two tiles per column, so the strip gets ceil(n/2) items; 5 friends give 3.
		strip.SetItemCount((tot_friends % 2 != 0) ? tot_friends/2+1 : tot_friends/2);
		int i = 0;

		seleccionados = new UnityScript.Lang.Array();

		foreach (FacebookFriend friend in amigos)
		{
			items[i] = (GameObject) Instantiate(Resources.Load("MainMenu/facebook_face_tpl", typeof(GameObject)));
			items[i].name = "ficha_amigo";
			items[i].transform.parent = strip.transform;
			// Even indexes go on the top row and odd ones one row down; i = 3 lands at x = -0.43 +
			// 1 × 2.578125 = 2.148125, y = 1.9 - 3.65 = -1.75.
			item_pos.y = item_ini.y-(i%2)*item_diff.y;
			item_pos.x = item_ini.x+(i/2)*item_diff.x;
			items[i].transform.localPosition = item_pos;
			var info0 = friend.friend_name;
			string[] vec_a_espacio = info0.Split(" "[0]);
			string name1 = vec_a_espacio[0];
			string name2 = string.Empty;
			// Words join line one while the result stays under 12 characters; the first word that
			// doesn't fit starts line two with a leading space, after which line one stops growing
			// and words overflowing line two are dropped. "Ana Maria Lopez Garcia" gives "Ana
			// Maria" and " Lopez".
			for (int j = 1; j < vec_a_espacio.Length ;j++)
			{
				if (name2 == string.Empty && (name1 + " " + vec_a_espacio[j]).Length < 12)
				{
					name1 = name1 + " " + vec_a_espacio[j];
				} 
				else if (name1.Length > 12)
				{
					// A first word longer than 12 characters is cut to 12 only when more words
					// follow it; a single long word is shown whole.
					name1 = name1.Substring(0,12);
				}
				else
				{
					if ((name2 + " " + vec_a_espacio[j]).Length < 12)
					{
						name2 = name2 + " " + vec_a_espacio[j];
					}
				}
			}
			((TextMesh) (items[i].transform.FindChild("item_nombre0")).GetComponent(typeof(TextMesh))).text = name1;
			((TextMesh) (items[i].transform.FindChild("item_nombre1")).GetComponent(typeof(TextMesh))).text = name2;
			StartCoroutine(cargarFoto((items[i].transform.FindChild("item_foto")).gameObject, friend.friend_id));
			// Gift wishes are not shown when inviting.
			UnityEngine.Object.Destroy((items[i].transform.FindChild("deseo")).gameObject);
			// Players get the playing marker and already-invited friends the sent marker, both
			// counted in play_friends; everyone else keeps the select button and is preselected
			// unless weibo is in use.
			if (isPlayerFriend(friend.friend_id))
			{
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_boton")).gameObject);
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_enviado")).gameObject);
				((items[i].transform.FindChild("item_fondo")).gameObject).renderer.material.mainTexture = fondo_playing;
				play_friends++;
			}
			else if(GetLeftTimeForNextRequest("Invite", friend.friend_id) >= DateTime.Now.Date)
			{
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_boton")).gameObject);
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_jugando")).gameObject);
				((items[i].transform.FindChild("item_fondo")).gameObject).renderer.material.mainTexture = fondo_playing;
				play_friends++;
			}
			else
			{
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_jugando")).gameObject);
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_enviado")).gameObject);
				if (!(FacebookUnityPlugin.use_weibo))
				{
					seleccionados.Push(friend.friend_id);
				}
			}
			// With weibo, no per-friend select button is kept.
			if (FacebookUnityPlugin.use_weibo)
			{
				UnityEngine.Object.Destroy((items[i].transform.FindChild("item_boton")).gameObject);
			}

			
			var boton = items[i].transform.FindChild("item_boton");
			if ((bool) boton)
			{
				((MenuFbSelFriend) boton.GetComponent(typeof(MenuFbSelFriend))).amigo = friend.friend_id;
			}
			i++;
		}
																		
		
		// Scrolls the strip back to its first column.
		strip.GoTo(0, true);
		((TextMesh) (transform.FindChild("amigos jugando/amigos jugando text")).GetComponent(typeof(TextMesh))).text = play_friends + "/" + tot_friends;

		
		#endregion

	}

	/// <summary>
	/// Builds the gift list for tipo, Send or Request, from player friends only.
	/// </summary>
	public virtual  void  ListadoRegalos(string tipo)
	{
		#region Function code

		
		invite_text.SetActive(false);
		send_text.SetActive(tipo == "Send");
		request_text.SetActive(tipo == "Request");
		((MenuFBAccion) (send_text.transform.parent).GetComponent(typeof(MenuFBAccion))).tipoTransaccion = tipo;
		apartado = tipo;
		// Select-all is shown in gift views.
		LocalInfo.MutantSetActiveRecursively((transform.FindChild("bt_sellect_all")).gameObject, true);
		if (items != null)
		{
			for (int k = 0; k < items.Length; k++)
			{
				UnityEngine.Object.Destroy(items[k]);
			}
		}
		tot_friends = 0;

		// Counts the leading run of players; this equals all players only because Init sorted them
		// first.
		foreach (FacebookFriend friend in amigos)
		{
			if (isPlayerFriend(friend.friend_id))
			{
				tot_friends++;
			}
			else
			{
				break;
			}
		}

																												
		
		
		play_friends = 0;
		strip.SetItemCount((tot_friends % 2 != 0) ? tot_friends/2+1 : tot_friends/2);
		items = new GameObject[tot_friends];
		int i = 0;
		seleccionados = new UnityScript.Lang.Array();
		// With no players, no tiles are made and the strip is not rewound.
		if (tot_friends > 0)
		{
			foreach (FacebookFriend friend in amigos)
			{
				if (isPlayerFriend(friend.friend_id))
				{
					items[i] = (GameObject) Instantiate(Resources.Load("MainMenu/facebook_face_tpl", typeof(GameObject)));
					items[i].name = "ficha_amigo";
					items[i].transform.parent = strip.transform;
					item_pos.y = item_ini.y-(i%2)*item_diff.y;
					item_pos.x = item_ini.x+(i/2)*item_diff.x;
					items[i].transform.localPosition = item_pos;
					var info0 = friend.friend_name;
					string[] vec_a_espacio = info0.Split(" "[0]);
					string name1 = vec_a_espacio[0];
					string name2 = string.Empty;
					for (int j = 1; j < vec_a_espacio.Length; j++)
					{
						if ((name2 == string.Empty && (name1 + " " + vec_a_espacio[j]).Length < 12))
						{
							name1 = name1 + " " + vec_a_espacio[j];
						}
						else
						{
							if ((name1.Length > 12))
							{
								name1 = name1.Substring(0,12);
							} else
							{
								if (((name2 + " " + vec_a_espacio[j]).Length < 12))
								{
									name2 = name2 + " " + vec_a_espacio[j];
								}
							}
						}
					}
					((TextMesh) (items[i].transform.FindChild("item_nombre0")).GetComponent(typeof(TextMesh))).text = name1;
					((TextMesh) (items[i].transform.FindChild("item_nombre1")).GetComponent(typeof(TextMesh))).text = name2;
					StartCoroutine(cargarFoto((items[i].transform.FindChild("item_foto")).gameObject, friend.friend_id));

					// Request tiles drop the wish icon; Send tiles keep only the icon matching
					// deseo_regalo, so "letra" keeps deseo/letter and destroys heart, powerup and
					// random, and no wish drops the whole group.
					if (tipo == "Request")
					{
						UnityEngine.Object.Destroy((items[i].transform.FindChild("deseo")).gameObject);
					}
					else
					{
						if (tipo == "Send")
						{
							var tmpAmigo = info.getAmigoByFacebookId(friend.friend_id);
							if ((tmpAmigo != null && !string.IsNullOrEmpty(tmpAmigo.deseo_regalo)))
							{
								if (tmpAmigo.deseo_regalo != "corazon")
								{
									UnityEngine.Object.Destroy(((items[i].transform.FindChild("deseo/heart")).gameObject));
								}
								if (tmpAmigo.deseo_regalo != "letra")
								{
									UnityEngine.Object.Destroy(((items[i].transform.FindChild("deseo/letter")).gameObject));
								}
								if (tmpAmigo.deseo_regalo != "powerup")
								{
									UnityEngine.Object.Destroy(((items[i].transform.FindChild("deseo/powerup")).gameObject));
								}
								if (tmpAmigo.deseo_regalo != "random")
								{
									UnityEngine.Object.Destroy(((items[i].transform.FindChild("deseo/random")).gameObject));
								}
							}
							else
							{
								UnityEngine.Object.Destroy((items[i].transform.FindChild("deseo")).gameObject);
							}
						}
					}

					UnityEngine.Object.Destroy((items[i].transform.FindChild("item_jugando")).gameObject);
					((items[i].transform.FindChild("item_fondo")).gameObject).renderer.material.mainTexture = fondo_playing;
					// Friends already sent this type on or after today's date get the sent marker;
					// the rest keep the button and the first five of them are preselected.
					if(GetLeftTimeForNextRequest(tipo, friend.friend_id) >= DateTime.Now.Date)
					{
						UnityEngine.Object.Destroy((items[i].transform.FindChild("item_boton")).gameObject);
						UnityEngine.Object.Destroy((items[i].transform.FindChild("item_jugando")).gameObject);
						((items[i].transform.FindChild("item_fondo")).gameObject).renderer.material.mainTexture = fondo_playing;
					}
					else
					{
						UnityEngine.Object.Destroy((items[i].transform.FindChild("item_enviado")).gameObject);
						if(seleccionados.Count < 5)
						{
							seleccionados.Push(friend.friend_id);
						}
					}
					((items[i].transform.FindChild("item_boton")).GetComponent("MenuFbSelFriend") as MenuFbSelFriend).amigo = friend.friend_id;
		
					i++;
				}
				else
				{
					break;
				}
			}
			strip.GoTo(0, true);
		}

		
		#endregion

	}

	/// <summary>
	/// Returns the stored date of the last tipo action for a friend, or the Unix epoch when
	/// request_FB has no truthy entry; callers test it against today at midnight, so the epoch
	/// default always reads as not yet sent.
	/// </summary>
	public virtual  DateTime GetLeftTimeForNextRequest(string tipo, string facebook_id)
	{
		#region Function code

		DateTime resultado;
		if ((RuntimeServices.ToBool(info.request_FB[facebook_id])))
		{
			Hashtable peticiones = new Hashtable();
			object valor = info.request_FB[facebook_id];
			if (!(valor is Hashtable)) valor = RuntimeServices.Coerce(valor, typeof(Hashtable));
			peticiones = (Hashtable) valor;
			// Once a friend has an entry, it must hold a DateTime under tipo, since unboxing a
			// missing, null value throws.
			resultado = (DateTime) peticiones[tipo];
		}
		else
		{
			resultado = new DateTime(1970, 1, 1, 0, 0, 0);
		}
		return resultado;

		
		#endregion

	}

	/// <summary>
	/// Linear scan of info.amigos; true as soon as one Amigo's facebook id equals facebook_id.
	/// </summary>
	public virtual  bool isPlayerFriend(string facebook_id)
	{
		#region Function code

		bool  update_result = false;
		
		foreach (object actual in info.amigos)
		{
			object valor = actual;
			if (!(valor is Amigo)) valor = RuntimeServices.Coerce(valor, typeof(Amigo));
			Amigo amigo = (Amigo) valor;
			if (amigo.facebook == facebook_id)
			{
				update_result = true;
				break;
			}
		}
		return update_result;

		
		#endregion

	}

	/// <summary>
	/// Static coroutine that downloads a friend's picture and puts it on hueco's material.
	/// </summary>
	public static IEnumerator  cargarFoto(GameObject hueco, string fb_id)
	{
		#region Function code

		
		// An empty id ends the coroutine with no request.
		if (fb_id == string.Empty) yield break;
		string url = null;
		// The picture URL format depends on the active service.
		if (FacebookUnityPlugin.use_weibo)
		{
			url = "http://tp1.sinaimg.cn/" + fb_id + "/50/0/1";
		}
		else
		{
			url = "https://graph.facebook.com/" + fb_id + "/picture";
		}
		WWW www = new WWW(url);
		yield return www;
		// The texture is applied only if the tile still exists, the request had no error and the
		// body isn't exactly 390 bytes long.
		if ((bool)hueco && www != null && string.IsNullOrEmpty(www.error) && www.bytes.Length != 390 && (bool)www.texture)
		{
			hueco.renderer.material.mainTexture = www.texture;
		}

		
		#endregion

	}

	public virtual  void Update()
	{
		#region Function code

		
		// Advances by 0.9/Screen.width per frame; at 900 pixels wide that is 0.001, a full loop
		// every 1000 frames.
		tex_offset += 0.9F / Screen.width;
		tex_offset = Mathf.Repeat(tex_offset, 1.0F);
		fondo.renderer.material.SetTextureOffset("_MainTex", new Vector2((float) tex_offset, (float) 0));
		if (items != null)
		{
			for (int k = 0; k < items.Length; k++)
			{
				// Tiles more than 7 units from world x = 0 are deactivated, and reactivated once
				// scrolled back.
				LocalInfo.MutantSetActiveRecursively(items[k], !(Mathf.Abs(items[k].transform.position.x) > 7));
			}
		}

																											
		
		// The active tab swings between -13 and 13 degrees at 150 degrees per second, about 0.17 s
		// per sweep; the other tabs are reset to 0.
		float angulo_invite = ((apartado == "Invite")) ? ((float) (Mathf.PingPong(Time.realtimeSinceStartup*150.0F, 26.0F)-13)) : 0;
		Quaternion rotacion_invite = bt_apartado_invite.localRotation;
		Vector3 euler_invite = rotacion_invite.eulerAngles;
		euler_invite.z = angulo_invite;
		rotacion_invite.eulerAngles = euler_invite;
		bt_apartado_invite.localRotation = rotacion_invite;
		float angulo_send = ((apartado == "Send")) ? ((float) (Mathf.PingPong(Time.realtimeSinceStartup*150.0F, 26.0F)-13)) : 0;
		Quaternion rotacion_send = bt_apartado_send.localRotation;
		Vector3 euler_send = rotacion_send.eulerAngles;
		euler_send.z = angulo_send;
		rotacion_send.eulerAngles = euler_send;
		bt_apartado_send.localRotation = rotacion_send;
		float angulo_request = ((apartado == "Request")) ? ((float) (Mathf.PingPong(Time.realtimeSinceStartup*150.0F, 26.0F)-13)) : 0;
		Quaternion rotacion_request = bt_apartado_request.localRotation;
		Vector3 euler_request = rotacion_request.eulerAngles;
		euler_request.z = angulo_request;
		rotacion_request.eulerAngles = euler_request;
		bt_apartado_request.localRotation = rotacion_request;

		
		#endregion

	}

}
