/*
 * Runs the end-of-cup results screen. Start swaps in localized textures and hides the three end
 * buttons. It takes the index of the local entry in info.current_cup as the player's place, and
 * from that place picks the medal, cup, star, name and difficulty textures. It then lays out the
 * title row, shifts children by camera size, picks which social buttons show and waits on the
 * loading screen. Update keeps a sparkle coroutine running for places 0 to 2 and blinks the
 * new-record badge. Boton shows or hides one of the buttons found in Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;




[Serializable]
public class MenuFinalCopa : MonoBehaviour
{
	public GameObject brillo;
	/// <summary>
	/// Guard flag so only one Brillo coroutine runs at a time; Update sets it and Brillo clears it.
	/// </summary>
	private bool b_brillo = false;
	/// <summary>
	/// Indexed by 3*end_of_cup + place; when the array is too short the trophy comes from an asset
	/// bundle instead.
	/// </summary>
	public Texture2D[] copas;
	/// <summary>
	/// Indexed directly by posicionPlayer, so it needs an entry for every place the player can
	/// reach.
	/// </summary>
	public Texture2D[] medallas;
	/// <summary>
	/// Needs at least two entries, because Update alternates between index 0 and 1.
	/// </summary>
	public Texture2D[] newRecord;
	public Texture2D[] estrellas;
	public Texture2D[] nombresCopa;
	/// <summary>
	/// Index 3 is used when end_of_cup is 0; otherwise usuario.last_difficult_selected picks the
	/// entry.
	/// </summary>
	public Texture2D[] dificultadCopa;
	public Texture2D deprimido;
	/// <summary>
	/// Index of the first local entry in current_cup; it stays 0 if no entry is local.
	/// </summary>
	private int posicionPlayer;
	/// <summary>
	/// Filled in Start, so Boton only works after Start has run, with indexes 0 to 2.
	/// </summary>
	private GameObject[] botones;
	private LocalInfo info;
	private bool boton=false;
	private Ray ray;
	private GameObject botonActivo;

	
	public virtual IEnumerator Start()
	{
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// Each texture is replaced by "Localization/<idioma>/<name>_<idioma>" if that resource
		// exists, otherwise the default stays; with idioma "es" and a texture named "x" the path
		// is "Localization/es/x_es".
		for (int i=0; i < newRecord.Length ; i++)
		{
			if (Resources.Load("Localization/"+info.idioma+"/"+(newRecord[i] as UnityEngine.Object).name+"_"+info.idioma))
			{
				newRecord[i] = Resources.Load("Localization/"+info.idioma+"/"+(newRecord[i] as UnityEngine.Object).name+"_"+info.idioma,typeof(Texture2D)) as Texture2D;
			}
		}
		for (int i=0; i < dificultadCopa.Length ; i++)
		{
			if (Resources.Load("Localization/"+info.idioma+"/"+(dificultadCopa[i] as UnityEngine.Object).name+"_"+info.idioma))
			{
				dificultadCopa[i] = Resources.Load("Localization/"+info.idioma+"/"+(dificultadCopa[i] as UnityEngine.Object).name+"_"+info.idioma,typeof(Texture2D)) as Texture2D;
			}
		}
		for (int i=0; i < nombresCopa.Length ; i++)
		{
			if (Resources.Load("Localization/"+info.idioma+"/"+(nombresCopa[i] as UnityEngine.Object).name+"_"+info.idioma))
			{
				nombresCopa[i] = Resources.Load("Localization/"+info.idioma+"/"+(nombresCopa[i] as UnityEngine.Object).name+"_"+info.idioma, typeof(Texture2D)) as Texture2D;
			}
		}
		// Found by name and hidden here; other code shows them later through Boton.
		botones=new GameObject[3];
		botones[0]=GameObject.Find("bt_next_cup");
		botones[1]=GameObject.Find("bt_play_again");
		botones[2]=GameObject.Find("bt_main_menu");
		for (int i=0; i < botones.Length ; i++)
		{
			LocalInfo.MutantSetActiveRecursively(botones[i], false);
		}
		
		
		//Posicion del jugador.
		for (int i=0; i < info.current_cup.Length ; i++)
		{
			if (info.current_cup[i].bIsLocal)
			{
				posicionPlayer = i;
				break;
			}
		}
		transform.FindChild("EndMedal").renderer.material.mainTexture = medallas[posicionPlayer];
		
		//NOMBRE COPA
		if (nombresCopa.Length > info.end_of_cup)
			transform.FindChild("CupName").renderer.material.mainTexture = nombresCopa[info.end_of_cup];

		//DIFICULTAD
		if (info.end_of_cup > 0)
			transform.FindChild("CupDificulty").renderer.material.mainTexture = dificultadCopa[info.usuario.last_difficult_selected];
		else transform.FindChild("CupDificulty").renderer.material.mainTexture = dificultadCopa[3];

		// Name and difficulty quads get x scale = texture width / 64, so a 128-pixel-wide texture
		// gives scale 2; this has to follow the texture assignments above.
		Vector3 nameScale = transform.FindChild("CupName").transform.localScale;
		nameScale.x = transform.FindChild("CupName").renderer.material.mainTexture.width/64f;
		transform.FindChild("CupName").transform.localScale = nameScale;
		
		Vector3 difficultyScale = transform.FindChild("CupDificulty").transform.localScale;
		difficultyScale.x = transform.FindChild("CupDificulty").renderer.material.mainTexture.width/64f;
		transform.FindChild("CupDificulty").transform.localScale = difficultyScale;
		
		((MenuCupInfoRecords)transform.FindChild("RedesSociales/cup_info_tab").GetComponent(typeof(MenuCupInfoRecords))).ChangeCupInfo(info.end_of_cup,info.usuario.last_difficult_selected);
		
		
		
		
		float spr_width = 0;
		
		// Places 0 to 2 get stars and a trophy; any other place gets the deprimido texture and no
		// stars.
		if (posicionPlayer == 0 || posicionPlayer == 1 || posicionPlayer == 2)
		{
			transform.FindChild("Star1").renderer.material.mainTexture = estrellas[posicionPlayer];
			transform.FindChild("Star2").renderer.material.mainTexture = estrellas[posicionPlayer];
			
			
			// For example, end_of_cup 2 and place 1 give index 7.
			int indexdefinitivo = (3*info.end_of_cup)+posicionPlayer;
			if (copas.Length <= indexdefinitivo)
			{
				// The bundle comes first from a TextAsset in Resources holding its bytes,
				// otherwise from a file under persistentDataPath for the current folder_version.
				TextAsset textdb = Resources.Load("levelsAndroid/Cup-"+info.end_of_cup+"_bundle",typeof(TextAsset)) as TextAsset;
				AssetBundle assetBundleLocal = null;

				if (textdb)
				{
					AssetBundleCreateRequest bundle = AssetBundle.CreateFromMemory(textdb.bytes);
					// Yielding suspends Start until the bundle is built from memory.
					yield return bundle;
					assetBundleLocal = bundle.assetBundle;
				}
				else
				{
					string sFilepath = Application.persistentDataPath+"/asset_bundles/Niveles/"+info.folder_version+"/Cup-"+info.end_of_cup+".unity3d";
					
					if (File.Exists(sFilepath))
					{
						WWW www = new WWW("file:///"+sFilepath);
						yield return www;
						assetBundleLocal = www.assetBundle;	
					}
				}
				
				// The bundle provides "end_cup_<place+1>" for the trophy and "end_cup" for the
				// name, which replaces the CupName texture set earlier.
				transform.FindChild("Cup").renderer.material.mainTexture = assetBundleLocal.Load("end_cup_"+(posicionPlayer+1),typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D;
				transform.FindChild("CupName").renderer.material.mainTexture = assetBundleLocal.Load("end_cup",typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D;
				
				// Unload(false) keeps the loaded textures; the arrays are replaced so this
				// component stops referencing the old textures before Resources.UnloadUnusedAssets
				// runs.
				assetBundleLocal.Unload(false);
				copas = new Texture2D[1];
				nombresCopa = new Texture2D[1];
				Resources.UnloadUnusedAssets();

			}
			else
			{
				transform.FindChild("Cup").renderer.material.mainTexture = copas[indexdefinitivo];
				
			}


			// Lays out Star1, CupName, CupDificulty and Star2 centered on x = 0, stepping by half
			// of each neighbour's width; with name 4, difficulty 2 and star 1 the centers come out
			// at -3.5, -1, 2 and 3.5.
			spr_width = transform.FindChild("CupName").renderer.bounds.size.x+transform.FindChild("CupDificulty").renderer.bounds.size.x+2;
			float spr_medium = -spr_width*0.5f;
			spr_medium += transform.FindChild("Star1").renderer.bounds.size.x*0.5f;
			
			Vector3 spr_name = transform.FindChild("Star1").transform.position;
			spr_name.x = spr_medium;
			transform.FindChild("Star1").transform.position = spr_name;
			
			spr_medium += transform.FindChild("CupName").renderer.bounds.size.x*0.5f;
			spr_medium += transform.FindChild("Star1").renderer.bounds.size.x*0.5f;
			
			Vector3 spr_cup = transform.FindChild("CupName").transform.position;
			spr_cup.x = spr_medium;
			transform.FindChild("CupName").transform.position = spr_cup;
			
			spr_medium += transform.FindChild("CupDificulty").renderer.bounds.size.x*0.5f;
			spr_medium += transform.FindChild("CupName").renderer.bounds.size.x*0.5f;
			
			Vector3 spr_cupdd = transform.FindChild("CupDificulty").transform.position;
			spr_cupdd.x = spr_medium;
			transform.FindChild("CupDificulty").transform.position = spr_cupdd;
			
			
			spr_medium += transform.FindChild("Star2").renderer.bounds.size.x*0.5f;
			spr_medium += transform.FindChild("CupDificulty").renderer.bounds.size.x*0.5f;
			
			
			
			Vector3 spr_star2 = transform.FindChild("Star2").transform.position;
			spr_star2.x = spr_medium;
			transform.FindChild("Star2").transform.position = spr_star2;
		}
		else //Perdio o si abandono.
		{
			// 351/64 matches the width/64 scale rule for a 351-pixel texture.
			transform.FindChild("Cup").transform.localScale = new Vector3(351.0f/64.0f,351.0f/64.0f,1);
			transform.FindChild("Cup").renderer.material.mainTexture = deprimido;

			// Without stars the row is only name and difficulty, centered with no extra padding.
			spr_width = transform.FindChild("CupName").renderer.bounds.size.x+transform.FindChild("CupDificulty").renderer.bounds.size.x;
			float spr_medium_min = -spr_width*0.5f;
			
			spr_medium_min += transform.FindChild("CupName").renderer.bounds.size.x*0.5f;
			
			Vector3 spr_namemin = transform.FindChild("CupName").transform.position;
			spr_namemin.x = spr_medium_min;
			transform.FindChild("CupName").transform.position = spr_namemin;
			
			spr_medium_min += transform.FindChild("CupDificulty").renderer.bounds.size.x*0.5f;
			spr_medium_min += transform.FindChild("CupName").renderer.bounds.size.x*0.5f;
			
			Vector3 spr_cupddmin = transform.FindChild("CupDificulty").transform.position;
			spr_cupddmin.x = spr_medium_min;
			transform.FindChild("CupDificulty").transform.position = spr_cupddmin;
		}

		// GameObject.Find searches the whole scene by name, not just this object's children.
		if (posicionPlayer > 2){
			Destroy(GameObject.Find("Star1"));
	   		Destroy(GameObject.Find("Star2"));
	   	}
		
		// Removing the badge when there is no new record also stops the blinking in Update, which
		// only acts while the object can be found.
		if(info.usuario.newCupRecord == 0) Destroy(GameObject.Find("EndMedalNewRecord"));

		// Runs after the row's x layout, because it sets the row's y from the resized positions.
		RepositionBasedOnResolution();

		//Si el jugador es de china
		bool isChina = info.usuario.detectedCountry == "CHN";

		// China without weibo shows only GameCenter, weibo shows only Share, and every other case
		// shows Facebook, Twitter and GameCenter.
		if (isChina && !FacebookUnityPlugin.use_weibo)
		{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Facebook").gameObject,false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Twitter").gameObject,false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/GameCenter").gameObject,true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Share").gameObject,false);
		}
		else if (FacebookUnityPlugin.use_weibo)
		{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Facebook").gameObject,false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Twitter").gameObject,false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/GameCenter").gameObject,false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Share").gameObject,true);
		}

		else
		{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Facebook").gameObject,true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Twitter").gameObject,true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/GameCenter").gameObject,true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("RedesSociales/Share").gameObject,false);			
		}

		// Start ends only after the loading screen coroutine finishes.
		yield return StartCoroutine(info.loadingScreen("","Blanco"));
	}
	
	/// <summary>
	/// Scales each direct child's local y by orthographicSize / 7.5, so at size 10 a y of 3 becomes
	/// 4 and at 7.5 nothing moves. It then puts the title row 0.3 units below the cup's bottom
	/// edge.
	/// </summary>
	public virtual void RepositionBasedOnResolution()
	{
		foreach (Transform t in transform)
		{
			float p = t.localPosition.y*(Camera.mainCamera.orthographicSize/7.5f);
			
			Vector3 spr_shift = t.localPosition;
			spr_shift.y = p;
			t.localPosition = spr_shift;
		}

		Transform spr_cup = transform.FindChild("Cup");
		float posY = spr_cup.transform.position.y -  spr_cup.renderer.bounds.size.y*0.5f - 0.3f;
		Vector3 spr_star1 = transform.FindChild("Star1").transform.position;
		spr_star1.y = posY;
		transform.FindChild("Star1").transform.position = spr_star1;
		
		Vector3 spr_cup_name = transform.FindChild("CupName").transform.position;
		spr_cup_name.y = posY;
		transform.FindChild("CupName").transform.position = spr_cup_name;
		
		Vector3 spr_cup_dd = transform.FindChild("CupDificulty").transform.position;
		spr_cup_dd.y = posY;
		transform.FindChild("CupDificulty").transform.position = spr_cup_dd;
		
		Vector3 spr_star2 = transform.FindChild("Star2").transform.position;
		spr_star2.y = posY;
		transform.FindChild("Star2").transform.position = spr_star2;

		//Posicion red social
		Transform t_rect = transform.FindChild("RedesSociales/cup_info_tab");
		Transform fb_rect = transform.FindChild("RedesSociales/Facebook");
		Transform t_next = transform.FindChild("bt_next");
		
		// The info tab and bt_next sit at fixed offsets (3.6 and 2.05 units) below the Facebook
		// button, whether or not that button was hidden.
		float posRect = fb_rect.position.y - 3.6f;
		Vector3 spr_recor = t_rect.position;
		spr_recor.y = posRect;
		t_rect.position = spr_recor;

		
		float posBt = fb_rect.position.y - 2.05f;
		Vector3 spr_bt = t_next.position;
		spr_bt.y = posBt;
		t_next.position = spr_bt;
	}
	
	public virtual void Update()
	{
		//Brillos esquina
		switch (posicionPlayer)
			{
				case 0:
				case 1:
				case 2:
					// The flag is set before the coroutine starts so later frames don't start
					// another; because Brillo clears it, the sparkle bursts repeat for as long as
					// the screen is up.
					if(b_brillo==false)
					{
						b_brillo=true;
						StartCoroutine(Brillo());
					}
					break;
			}

			if(GameObject.Find("EndMedalNewRecord"))
			{
				// Mathf.Repeat cycles 0 to 0.2 s; the first half shows index 1 and the second
				// index 0, so the badge swaps every 0.1 s.
				GameObject.Find("EndMedalNewRecord").renderer.material.mainTexture = newRecord[((Mathf.Repeat(Time.time,0.2f)<=0.1f) ? 1 : 0)];
			}

	}
	
	public virtual IEnumerator Brillo()
	{
		// Random.Range with int arguments returns -2 to 1, so x offsets are whole units. The y
		// offset is a float from 0 to 5.5, and z -7 places the sparkle in front.
		GameObject brillo1 = (GameObject)Instantiate(brillo, new Vector3(transform.position.x+UnityEngine.Random.Range(-2,2),transform.position.y+UnityEngine.Random.Range(0,5.5f),-7),Quaternion.identity);
		LocalInfo.MutantSetActiveRecursively(brillo1,true);
		
		yield return new WaitForSeconds(0.2f);
		
		GameObject brillo2 = (GameObject)Instantiate(brillo, new Vector3(transform.position.x+UnityEngine.Random.Range(-2,2),transform.position.y+UnityEngine.Random.Range(0,5.5f),-7),Quaternion.identity);
		LocalInfo.MutantSetActiveRecursively(brillo2,true);
		
		// Each sparkle lives about 0.4 s and a full burst takes about 0.6 s.
		yield return new WaitForSeconds(0.2f);
		Destroy(brillo1);
		
		yield return new WaitForSeconds(0.2f);
		Destroy(brillo2);
		
		b_brillo=false;
	}
	
	/// <summary>
	/// Returns the place found in Start, 0 until Start has found one.
	/// </summary>
	public virtual int ObtenerPosicionPlayer()
	{
		return posicionPlayer;
	}
	
	public virtual void Boton(int numero, bool estado)
	{
		// numero indexes botones as filled in Start: 0 next cup, 1 play again, 2 main menu.
		LocalInfo.MutantSetActiveRecursively(botones[numero], estado);
	}
}
