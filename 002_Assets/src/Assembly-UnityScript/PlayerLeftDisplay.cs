/*
 * Drives an in-game HUD with three child panels: distance to the goal, a blue-flower counter and
 * bee letters. Each panel slides sideways between a shown and a hidden x offset, controlled by a
 * countdown timer and a force flag. Update runs every frame and does four things: it counts the
 * timers down in real time, eases the offsets, draws the goal distance as digit clones of a
 * template object, and refreshes the bee letter animations when the user's letters change. Other
 * code shows a panel by calling SumarFlorAzul, showInMenu or ShowBeeLetters, which reset its timer
 * to showtime_duration.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class PlayerLeftDisplay : MonoBehaviour 
{
	//Array materiales dígito <0-9>
	public Material[] digits_mat; 
	//Texturas alternativas segun idioma
	public Texture2D[] blue_flower_text;
	// Objeto que contiene visualización de distancia a la meta
	private GameObject distance_display; 
	// Objeto que contiene visualización de total flores azules
	private GameObject blue_flowers_display; 
	// Objeto que contiene visualización de abejitas 
	private GameObject bee_letters_display;
	// Objeto que representa el número (molde de cada instancia)
	private GameObject digit_tpl; 
	
	private Transform goal_obj;
	private Transform player;
	
	private LocalInfo info;
	private int prev_bee_letters = -1;

	public bool bForceShowDistance = false;
	public bool bForceShowBlueFlowers = false;
	public bool bForceShowBeeLetters = false;	
	public float showtime_distance_left = 0.0f;
	public float showtime_blue_flowers_left = 0.0f;
	public float showtime_bee_letters_left = 0.0f;
	public float showtime_duration = 5.0f;
	
	private float lateral_disp_distance = 0.0f;
	private float lateral_disp_blue_flowers = 0.0f;
	private float lateral_disp_bee_letters = 0.0f;
	private float vertical_disp_distance = 0.0f;
	private float vertical_disp_blue_flowers = 0.0f;
	// Contenedor de objetos digitos diana visualizados
	private ArrayList digits_coins = new ArrayList();

	public float scroll_speed = 2.5f;

	private float prev_time;
	
	void Awake()
	{
		info = (LocalInfo)FindObjectOfType(typeof(LocalInfo));
		for(int i=0;i<blue_flower_text.Length;i++)
		{
			// Looks for a texture named after the inspector one plus "_" and the language, under
			// Localization/<language>/; if none is found the original texture stays.
			Texture2D txt = (Texture2D)Resources.Load ("Localization/"+info.idioma+"/"+blue_flower_text[i].name+"_"+info.idioma, typeof(Texture2D));
			if(txt)
				blue_flower_text[i] = txt;
		}
	}

	void Start ()
	{
		// Replaces the LocalInfo found in Awake whenever an object named "LocalInfo" exists.
		if(GameObject.Find("LocalInfo"))
			info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));

		if(GameObject.Find("Goal"))
			goal_obj = GameObject.Find("Goal").transform;
		if(GameObject.Find("Player"))
			player = GameObject.Find("Player").transform;

		distance_display = transform.FindChild("player_goal_distance").gameObject;
		blue_flowers_display = transform.FindChild("player_blue_flowers").gameObject;
		bee_letters_display = transform.FindChild("player_bee_letters").gameObject;
		digit_tpl = transform.FindChild("player_goal_distance/display_number_tpl").gameObject;

		// EL objeto tpl no ha de mostrarse
		LocalInfo.MutantSetActiveRecursively (digit_tpl, false);
		
		// Calcular laterales OUT
		lateral_disp_distance = distance_display.transform.localPosition.x;
		// The starting x offsets come from where the panels sit in the editor, so the first slide
		// starts from there; the bee letters offset starts at 0.
		lateral_disp_blue_flowers = blue_flowers_display.transform.localPosition.x;

		//Forzar posición que corresponda
		Vector3 start_pos = transform.position;
		start_pos.z = -9.501f;
		transform.position = start_pos;
		// prev_time is still 0 here, so elapsed is the whole time since startup; at 3 s and
		// scroll_speed 2.5 the step is 7.5 units, which snaps every offset to its target before
		// the first frame.
		Update();
	}

	void Update () 
	{
		float num;
		
		// Uses real time, so the panels keep sliding and counting down even when Time.timeScale is
		// 0.
		float elapsed = Time.realtimeSinceStartup - prev_time;
		prev_time = Time.realtimeSinceStartup;

		LocalInfo.MutantSetActiveRecursively (digit_tpl, false);

		// Mientras se fuerza la visualización el tiempo restante no disminuye
		if(bForceShowDistance)
			showtime_distance_left += elapsed;
		if(bForceShowBlueFlowers)
			showtime_blue_flowers_left += elapsed; 
		if(bForceShowBeeLetters)
			showtime_bee_letters_left += elapsed;

		// Timers only decrease while non-negative, so they settle no more than one frame's elapsed
		// below zero.
		if(showtime_distance_left >= 0.0f)
			showtime_distance_left -= elapsed;
		if(showtime_blue_flowers_left >= 0.0f)
			showtime_blue_flowers_left -= elapsed;
		if(showtime_bee_letters_left >= 0.0f)
			showtime_bee_letters_left -= elapsed;


		// Offsets move at elapsed*scroll_speed units per second; with the default 2.5, sliding
		// from -3.5 to 0 takes 1.4 s.
		if(showtime_distance_left > 0.0f || bForceShowDistance)
			lateral_disp_distance = Mathf.MoveTowards(lateral_disp_distance, 0.0f, elapsed*scroll_speed);
		else
			lateral_disp_distance = Mathf.MoveTowards(lateral_disp_distance, -3.5f, elapsed*scroll_speed);

		if(showtime_blue_flowers_left > 0.0f || bForceShowBlueFlowers)
			lateral_disp_blue_flowers = Mathf.MoveTowards(lateral_disp_blue_flowers, -0.4f, elapsed*scroll_speed);
		else
			lateral_disp_blue_flowers = Mathf.MoveTowards(lateral_disp_blue_flowers, -3.5f, elapsed*scroll_speed);
		 
		if(showtime_bee_letters_left > 0.0f || bForceShowBeeLetters)
			lateral_disp_bee_letters = Mathf.MoveTowards(lateral_disp_bee_letters, 0.6f, elapsed*scroll_speed);
		else
			lateral_disp_bee_letters = Mathf.MoveTowards(lateral_disp_bee_letters, -0.7f, elapsed*scroll_speed);
		
		// Rows are rearranged only while the flower panel is within 0.1 of hidden. If the distance
		// panel is showing, it takes row 0 and the flowers take row 1. Otherwise the panel with
		// more time left takes row 0, and a tie puts both in row 0.
		if(lateral_disp_blue_flowers<=-3.4f)
		{
			int vertical_distance;
			int vertical_blue_flowers;
			if(lateral_disp_distance>=-3.4f)
			{
				vertical_distance = 0;
				vertical_blue_flowers = 1;
			}
			else
			{
				vertical_distance = showtime_distance_left >= showtime_blue_flowers_left ? 0 : 1;
				vertical_blue_flowers = showtime_blue_flowers_left >= showtime_distance_left ? 0 : 1;
			}
			if(vertical_disp_distance != vertical_distance)
				vertical_disp_distance = Mathf.MoveTowards(vertical_disp_distance,vertical_distance,elapsed*scroll_speed);
			if(vertical_disp_blue_flowers != vertical_blue_flowers) 
				vertical_disp_blue_flowers = Mathf.MoveTowards(vertical_disp_blue_flowers,vertical_blue_flowers,elapsed*scroll_speed);
			// Each row sits 0.7 units below this object's y.
			float y_distance_offset = transform.position.y - (0.7f * vertical_disp_distance);
			Vector3 pos = distance_display.transform.position;
			pos.y = y_distance_offset;
			distance_display.transform.position = pos;
			float y_blue_flowers_offset = transform.position.y - (0.7f * vertical_disp_blue_flowers);
			pos = blue_flowers_display.transform.position;
			pos.y = y_blue_flowers_offset;
			blue_flowers_display.transform.position = pos;
		}

		// Los 3 actualizados
		Vector3 local_pos = distance_display.transform.localPosition;
		local_pos.x = lateral_disp_distance;
		distance_display.transform.localPosition = local_pos;
		local_pos = blue_flowers_display.transform.localPosition;
		local_pos.x = lateral_disp_blue_flowers;
		blue_flowers_display.transform.localPosition = local_pos;
		local_pos = bee_letters_display.transform.localPosition;
		local_pos.x = lateral_disp_bee_letters;
		bee_letters_display.transform.localPosition = local_pos;

		// On the "Nivel-Infinito" level the distance panel is never forced to show.
		if (Application.loadedLevelName != "Nivel-Infinito")
		{
			num = goal_obj.position.y-player.position.y;
			// The distance counts as in range only for a vertical gap from 0 to 100.
			bool distance_below_threshold = !(num < 0 || num >100);
			// Al salir del rango se mantiene visible un instante
			if(distance_below_threshold == false && bForceShowDistance == true)
			{
				// A forced panel that goes out of range is given 0.25 s of timer, so it stays on
				// screen briefly.
				showtime_distance_left = 0.25f;	
			}
			bForceShowDistance = distance_below_threshold;
			num = Mathf.Clamp(num,0,100);
			if(showtime_distance_left>=0 || bForceShowDistance)
			{
				// Multiplying by 10 shows one decimal as an extra digit. For example, a gap of
				// 12.34 becomes 123.4, which needs 3 digits: 3.4%10 gives 3, then 12.34 gives 2,
				// then 1.234 gives 1.
				num = Mathf.Clamp(num * 10,0,1000);
				int digits_necessary = NumOfDigits((int)num);
				
				//Revisar cantidad de dígitos necesario y con ello
				//el/los GameObjects necesarios de instanciación

				//Destruir trozo de antes
				if(digits_coins.Count != digits_necessary)
				{
			    	foreach (Transform child in distance_display.transform)
			    	{
						if(child.name == "display_number_tpl(Clone)")
						{
							Destroy(child.gameObject);
						}
					}

					digits_coins.Clear();
					for(int j=0;j<digits_necessary;j++) //Instanciar números necesarios
					{
						digits_coins.Add((GameObject)Instantiate(digit_tpl));
					}
				}
				
				//Actualizar instancias Contador a mostrar	
				for(int k=0;k<digits_necessary;k++)
				{	
					GameObject digit = digits_coins[k] as GameObject;
					LocalInfo.MutantSetActiveRecursively (digit, true);
					if(num >= 0)
						digit.renderer.material =  digits_mat[(int)(num%10)];//Fija numero a sobreescribir
					
					// Each digit starts from the template's position, is offset 0.02 in z and
					// parented to the distance panel. It is then shifted left by k template
					// widths, so k=0, the rightmost digit, holds the units.
					digit.transform.position = digit_tpl.transform.position; //Al misma coord de su molde de instanciación
					
					// Offset z y horizontal con respecto al molde del objeto
					Vector3 digit_pos = digit.transform.position;
					digit_pos.z = digit_pos.z - 0.02f;
					digit.transform.position = digit_pos;
					digit.transform.parent = distance_display.transform;
					// When this object is turned about 90° around z, the digit's local z rotation
					// component is zeroed.
					if(transform.rotation.eulerAngles.z >89 && transform.rotation.eulerAngles.z < 91)
					{
						Quaternion digit_rot = digit.transform.localRotation;
						digit_rot.z = 0;
						digit.transform.localRotation = digit_rot;
					}
					Vector3 digit_local_pos = digit.transform.localPosition;
					digit_local_pos.x = digit_local_pos.x - digit_tpl.transform.localScale.x*k;
					digit.transform.localPosition = digit_local_pos;
					
					// Dividing by 10 brings the next digit into the units place for the next pass.
					num = num/10;
				}
			}
		}
		else
		{	// Ensure that in INF level it does not show
			bForceShowDistance = false;
		}
		
		// The bee letters are refreshed only when the value changes; prev_bee_letters starts at -1
		// so the first frame refreshes them. Slots bee_letter0 to bee_letter5 are checked, and
		// missing ones are skipped.
		if(info.usuario.bee_letters != prev_bee_letters)
		{
			for(int id=0;id<6;id++)
			{
				Transform letter = bee_letters_display.transform.FindChild("bee_letter"+id);
				if(letter)
				{
					if(info.usuario.HasBeeLetter(id) != 0) 
						((AnimacionSheet)letter.GetComponent(typeof(AnimacionSheet))).SetAnimation("week_letter_"+info.usuario.BeeLetterName(id)); 
					else 
						((AnimacionSheet)letter.GetComponent(typeof(AnimacionSheet))).SetAnimation("week_letter_empty"); 
				}
			}
			prev_bee_letters = info.usuario.bee_letters;
		}
	}

	//El HUD cambia la variable que se le pasa desde la clase 'counter'
	public void SumarFlorAzul( int valor) 
	{ 
		// In "Nivel-Tutorial" the flower texture still changes, but the panel's timer is not
		// restarted.
		if(Application.loadedLevelName != "Nivel-Tutorial")
			showtime_blue_flowers_left = showtime_duration;
		// valor indexes blue_flower_text, so it must be within that array.
		transform.FindChild("player_blue_flowers/blue_flower_text").renderer.material.mainTexture = blue_flower_text[valor];
	}

	public void showInMenu (bool opcion)
	{	
		// Passing false only clears the force flag, and the timer keeps counting down from its
		// current value.
		if(opcion == true)
			showtime_blue_flowers_left = showtime_duration;
		bForceShowBlueFlowers = opcion;
	}
	
	public void ShowBeeLetters ()
	{
		showtime_bee_letters_left = showtime_duration;
	}
	
	// Cantidad de dígitos de un valor sin signo (mínimo 1)
	public int NumOfDigits (int num)
	{
		// Counts the powers of ten that are at most num: 1000 gives 1, 10, 100, 1000, which is 4.
		// Zero and negative values return 1.
		int numDigits = 0;
		for(int factorDiv=1 ; factorDiv<= num ; factorDiv *=10)
				numDigits++;
		return numDigits==0 ? 1 : numDigits;
	}
}
