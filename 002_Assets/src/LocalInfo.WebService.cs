using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using System;
public partial class LocalInfo : MonoBehaviour
{
    public Cup[] jetbee_cups = new Cup[0];
    public UnityScript.Lang.Array pisos = new UnityScript.Lang.Array();
    public BeeCupInfo[] current_cup = new BeeCupInfo[0];
    public int end_of_cup = -1;
    public bool bComingFromCup;
    public bool bOpenInfiniteMenu;
    public bool bOpenWelcomeMenu;
    public bool FirstButtonPressed;
    public bool mostrarNotifyCarreraEmpezada;
    public bool tutorialCompletado;
    public int numdificulties = 3;

    public virtual IEnumerator callWebService (UnityScript.Lang.Array peticiones, String accion) // Función donde enviamos un array de peticiones y la aplicación se encarga de actualizar los datos globales una vez las obtenga //
    {
        String peticion = crearPeticion(peticiones); // Creamos una sola petición con todas las peticiones llamadas
        
        WWWForm form = new WWWForm();
        form.AddField ("JB", peticion, System.Text.Encoding.UTF8);
        WWW www = new WWW (url, form);
        // Incremented before the yield and decremented after the reply. OnApplicationQuit waits on
        // this counter.
        peticionesActivas++;

        yield return www;
        
        String data;
        if (www.error == null && www.text != String.Empty) // La petición hay que contrastarla //
            data = www.text;
        else //Si no hay internet, forzamos un fichero end=>KO //
        {
            data = @"{""end"":""KO"",""error"":""" + www.error + @"""}";
            there_is_internet = false;
        }

        peticionesActivas--;
        Dictionary<string, object> reply = jsonToString(data); //Generamos un diccionario con la respuesta //

        /* Ejecutamos las tareas correspondientes a la petición enviada */
        switch (accion)
        {
            case "User": loadUser(reply, true); break;
            case "Casa": loadMueblesInv(reply); loadMueblesPos(reply); loadCasa(reply, true); break;
            case "Muebles":
                StartCoroutine(loadMueblesDB(reply, true));
                loadCategorias(reply, true);
                loadParedes(reply, true);
                break;
            case "Atlas": break;
            case "Vecinos": loadVecinos(reply); break;
            case "Ranking":
                if (GameObject.Find("Ranking/Fondo"))
                {
                    HomeRanking hr = (HomeRanking)GameObject.Find("Ranking/Fondo").GetComponent(typeof(HomeRanking));
                    hr.ActualizarRanking(reply);
                }
                break;
            case "DailyScore": 
                GameObject dailyScoreObj = GameObject.Find("Daily Score/Fondo");
                HomeMenuDailyScore hmds = dailyScoreObj ? dailyScoreObj.GetComponent("HomeMenuDailyScore") as HomeMenuDailyScore : null;
				if (hmds)
					StartCoroutine(hmds.ActualizarDailyScore(reply));                
				break;
            case "aplicarCheto": 
                StartCoroutine(aplicarCheto(reply));
                break;
            /* COMUNIDAD */
            case "amigos": loadAmigos(reply); break;
            case "Custom": loadCustoms(reply, true); break;
            case "ExtraCups": loadExtraCups(reply, data); break;
            case "PhotoFrames":
                GameObject take_photo = GameObject.Find("take_photo");
                if (take_photo)
                    StartCoroutine(((PhotoFrames)take_photo.GetComponent(typeof(PhotoFrames))).loadPhotoFrames(reply, true));
                    break;
            // The save counts as acknowledged no matter what the reply contains.
            case "guardado":  // Si nos estamos guardando, damos por bueno el resultado del server (Si no está guardado lo volveremos a pedir) //
                usuario.guardar = "KO";
                break;
        }

        /* Actualizamos los datos del usuario por los que vienen recibidos del server */
        if (reply.ContainsKey("tapjoycoins"))
        {
            int t_coins = Convert.ToInt32(reply["tapjoycoins"]);
            if (t_coins > 0) {
                usuario.coins = usuario.coins + t_coins;
                usuario.guardar = "OK";
            }
        }

        /* Actualizamos el MM de abeja de la semana por si ha cambiado */
        if (reply.ContainsKey("beeweek"))
        {
            Dictionary<string, object> beeweek = reply["beeweek"] as Dictionary<string, object>;

            // Si el servidor nos envía la abeja de la semana y no tenemos ninguna pendiente (o ya ha caducado), comprobamos //
            // que tengamos la abeja en cuestión y la actualizamos en local para que nos salga el mensaje en el menú principal //
            if (object.Equals(beeweek["Status"], "OK"))
                if (usuario.bee_letter_gift == String.Empty || // Si no tenemos un MM de abeja de la semana pendiente de aplicarse //
                    usuario.bee_letter_limit_time == DateTime.MinValue) // o no tiene fecha límite //
                    if (usuario.bee_letter_limit_time < DateTime.Now) // Si la fecha límite ya ha pasado //
                {
                    bool add = false; // Comprobamos que tengamos dicha abeja en el inventario //
                    // The bee is only offered if its name is in custom_bodies_list.
                    foreach (CustomInfo c in custom_bodies_list)
                        if (object.Equals(c.id_name, beeweek["beeweek_name"]))
                            add = true;

                    if (add)
                    {
                        usuario.bee_letter_gift = beeweek["beeweek_name"] as String;
                        // The ":NEW" suffix is part of the stored value, so anything reading
                        // bee_letter_gift has to strip or compare it as is.
                        usuario.bee_letter_gift += ":NEW"; // Marcador para indicar que es una actualización //
                        // ParseExact throws a FormatException if the server date is not exactly
                        // dd/MM/yyyy.
                        usuario.bee_letter_limit_time = DateTime.ParseExact(beeweek["beeweek_enddate"].ToString(), "dd/MM/yyyy", null).Date;
                    }
                }
        }

        /* Actualizamos los mejores tiempos del usuario */
        if (reply.ContainsKey("records"))
            UpdateUserRecords(reply["records"] as Dictionary<string, object>);
    }
    
    public virtual String getLocalInfo (String file) // Función para obtener la info local del usuario en annon y del fichero de desbloqueo de copas //
    {
        String data = null;
        if ( File.Exists (Application.persistentDataPath + "/JB_" + file + ".json") ) {
            StreamReader r = File.OpenText (Application.persistentDataPath + "/JB_" + file + ".json");
            data = r.ReadToEnd();
            r.Close();
        } else {
            // A missing file yields the same end KO shape as a failed server call, so callers
            // handle both the same way.
            data = @"{""end"" : ""KO""}";
        }
        return data;
    }

    public virtual void setLocalInfo (String file, String datos, bool append) // Función para guardar la info local del usuario en annon y del fichero de desbloqueo de copas //
    {
        String filePath = Application.persistentDataPath + "/JB_" + file + ".json";
        // When append is true, each call adds one more line to the file instead of replacing it.
        StreamWriter w = new StreamWriter(filePath, append);
        w.WriteLine(datos);
        w.Close();
    }

    public static Dictionary<string, object> jsonToString (string jsonString)
    {
        // A reply that is not a JSON object (an array, a bare value, invalid text) becomes a
        // dictionary holding only end KO. The result is never null.
        Dictionary<string, object> reply = Json.Deserialize(jsonString) as Dictionary<string, object>;
        if (reply == null)
        {
            reply = new Dictionary<string, object>();
            reply["end"] = "KO";
        }
        return reply;
    }
    
    public virtual void GuardarUsuario()
    {
        // guardar is set to "OK" before the local save, so the stored user keeps it until a
        // "guardado" reply clears it.
        this.usuario.guardar = "OK";
        localSaveUser();
        localSaveRequestFB();
        if (tieneInternet(false))
        {
            UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
            peticiones.Push("modUser");
            peticiones.Push("setUserCupRecords");
            peticiones.Push("setUserRaceRecords");
            peticiones.Push("infinite_records");
            peticiones.Push("getBeeOfTheWeek");
            StartCoroutine(callWebService(peticiones, "guardado"));
        }
    }

    public virtual void GuardarCasa()
    {
        localSaveMueblesPos();
        localSaveMueblesInv();
        if (tieneInternet(false))
        {
            UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
            peticiones.Push("modUser");
            peticiones.Push("setUserCupRecords");
            peticiones.Push("setUserRaceRecords");
            peticiones.Push("infinite_records");
            peticiones.Push("setMueblesInv");
            peticiones.Push("setMueblesPos");
            // setCasa is only requested when there is at least one floor in pisos.
            if (this.pisos.Count > 0)
                peticiones.Push("setCasa");
            StartCoroutine(callWebService(peticiones, "guardado"));
        }
    }

    public virtual void GuardarTodo()
    {
        GuardarTodo(true);
    }
    public virtual void GuardarTodo(bool guardarEnServer)
    {
        this.usuario.guardar = "OK";
        localSaveUser();
        localSaveMueblesPos();
        localSaveMueblesInv();
        localSaveCasa();
        localSaveRequestFB();
        // With guardarEnServer false, only the local files are written.
        if (guardarEnServer && tieneInternet(false)) // Guardamos todos los dastos del usuario en el servidor //
        {
            UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
            peticiones.Push("modUser");
            peticiones.Push("setUserCupRecords");
            peticiones.Push("setUserRaceRecords");
            peticiones.Push("infinite_records");
            peticiones.Push("setMueblesInv");
            peticiones.Push("setMueblesPos");
            peticiones.Push("getBeeOfTheWeek");
            if (this.pisos.Count > 0)
                peticiones.Push("setCasa");
            StartCoroutine(callWebService(peticiones, "guardado"));
        }
    }

    public IEnumerator OnApplicationQuit() // Se ejecuta cuando la aplicación se para //
    {
        GuardarTodo();
        if (usuario.body_asset) usuario.body_asset.Unload(true);
        if (usuario.trail_asset) usuario.trail_asset.Unload(true);
        // Keeps this coroutine running until every callWebService has received its reply.
        while (peticionesActivas > 0)
            yield return null;
    }

    public virtual void OnApplicationPause(bool pause) // Se ejecuta cuando la aplicación pasa a estar en pausa //
    {
        if (pause) // Si vamos a parar el juego //
        {
            GuardarTodo();
            ScheduleNextPushNotification();
            // Pausamos el juego //
            Camara thisScript = (Camera.main == null) ? null : (Camara)(Camera.main.GetComponent(typeof(Camara)));
            // The pause menu opens only once the race timer is above 0.33. Before that, pausing
            // the app only saves.
            if (thisScript && thisScript.GetRaceTime() > 0.33f)
            {
                MenuPause mp = (MenuPause)FindObjectOfType(typeof(MenuPause));
                if (mp)
                    mp.PressedDown();
            }
        }
        else {
            // Cuando le quitamos el pause nos conectamos de nuevo al GameCenter, siempre que no estemos en la pantalla de carga //
            if (!loading_screen)
                GameCenterSingleton.Instance.Initialize();
            // Actualizamos las vidas //
            UpdateHearts();
        }
    }

    public virtual void ScheduleNextPushNotification()
    {

    }


    // Función que devuelve el nivel de desbloqueo de la copa
    public virtual int CupLockedLevel(int cup, int level)
    {
        // -1 means no level requirement. It is returned when everything is unlocked or when level
        // is past the end of level_block.
        return (this.usuario.unlockAll) ? -1 : (this.jetbee_cups[cup].level_block.Length <= level ? -1 : this.jetbee_cups[cup].level_block[level]); 
    }

    // Función que devuelve si cierta copa y nivel están desbloqueados //
    public virtual bool ComprobarCopa (int cup, int level)
    {
        // Cups with a coin price ignore the level and check one bit of unlocked_cups. Cup 3 uses
        // bit 8, and cups 32 apart share a bit because of cup & 31.
        return ((this.jetbee_cups[cup].coin_block == 0 && usuario.level >= CupLockedLevel(cup,level)) ||
            (this.jetbee_cups[cup].coin_block > 0 && (this.usuario.unlocked_cups & (1 << (cup & 31))) != 0) ? true : false);
    }

    //Iniciar una nueva copa
    public virtual void StartNewCup()
    {
        this.usuario.last_partial_cup_result = String.Empty;
        for (int i = 1; i < this.current_cup.Length; i++)
        {
        	this.current_cup[i - 1].id = i;
            this.current_cup[i - 1].bIsLocal = (i == 0);
        	this.current_cup[i - 1].name = String.Empty;
        	this.current_cup[i - 1].points = 0;
        }
        // The last slot is always the local player with id 0. The other slots get ids 1 to Length
        // - 1.
        this.current_cup[this.current_cup.Length - 1].id = 0;
        this.current_cup[this.current_cup.Length - 1].bIsLocal = true;
        this.current_cup[this.current_cup.Length - 1].name = String.Empty;
        this.current_cup[this.current_cup.Length - 1].points = 0;
        // -1 marks the cup as not finished.
        this.end_of_cup = -1;
    }

    //Restaurar copa anterior si se recuperó de un crash
    public virtual void RestoreOldCup()
    {
        int x = 0;
        // {id}|{name}|{points}:{id}|{name}|{points}:...:{id}|{name}|{points} //
        String[] data = usuario.last_partial_cup_result.Split(new Char[]{':'});
        for (int i = 0; i < data.Length; i++)
        {
        	// The string always ends with ':', so the last split piece is empty and gets skipped
        	// here.
        	if (data[i] == String.Empty)
            	continue;
        	
        	String[] subdata = (data[i] as String).Split(new Char[]{'|'});
        	int id = int.Parse(subdata[0]);
        	String name = subdata[1];
        	int points = int.Parse(subdata[2]);
        	current_cup[x].id = id;
        	current_cup[x].name = name;
        	current_cup[x].points = points;
        	current_cup[x].bIsLocal = (id == 0);
        	x++;
        }
        // Restored entries are put back in points order so rank lookups match a live cup.
        System.Array.Sort(current_cup, this.current_cup_order_function);
        this.end_of_cup = -1; // Reseteamos el valor de final de copa //
    }

    //Obtener el rango de la copa actual
    public virtual int GetCurrentCupRank(int id)
    {
        for (int i = 0; i < current_cup.Length; i++)
            if (current_cup[i].id == id)
                return i;
        // Returns 0 when the id is not found, which is the same value as first place.
        return 0;
    }

    public virtual int GetCurrentPlayerRank()
    {
        for (int i = 0; i < current_cup.Length; i++)
            if (current_cup[i].bIsLocal)
                return i;
        // Returns 0 when no entry is local.
        return 0;
    }

    //Obtener la puntuación actual de la copa
    public virtual int GetCurrentPlayerScore()
    {
        for (int i = 0; i < current_cup.Length; i++)
            if (current_cup[i].bIsLocal)
                return current_cup[i].points;
        return 0;
    }


    /* Función de ordenación de la clasificación de la copa en curso
     * Ordena los agentes desde el que tiene más puntos (de primero) al que tiene menos (de último)
     * Parámetros
     * x: Primer a comparar
     * y: Segundo a comparar
     */
    public virtual int current_cup_order_function(BeeCupInfo x, BeeCupInfo y) {
        // Sorts by points from highest to lowest. Array.Sort is not stable, so bees with equal
        // points may swap places between sorts.
        return y.points - x.points;
    }

    //Actualizar la carrera en curso con los datos recibidos
    //Primero manejo la carrera actual como si fuera un pequeño ranking
    //Una vez tenga la puntuación determino la posición en el rank, el tiempo...
    public virtual void UpdateCurrentRace(BeeInfo[] race_ranking)
    {
		BeeInfo myBee = null;
		foreach (BeeInfo entry in race_ranking)
			if (entry.bee_index == 0)
				myBee = entry;
		
		// Actualizamos en local los mejores tiempos e indicamos al server que los guarde //
		Race currentRace = jetbee_cups[usuario.last_cup_selected].races[usuario.last_race_selected]; //Obtenemos la carrera actual
		// A best_time of 0 or less means there is no previous time. Only a bee with bee_index 0 is
		// used here, so race_ranking must contain one, or myBee stays null.
		if (myBee.race_time < currentRace.best_time || currentRace.best_time <= 0) // Si el nuevo tiempo es mejor o no hay anterior //
		{
			currentRace.best_time = myBee.race_time;
			//Añadimos el tiempo a GameCenter si el modo es copas
			if (usuario.last_cup_selected > 0) {
                GameCenterSingleton.Instance.ReportScore((long)myBee.race_time, jetbee_cups[usuario.last_cup_selected].races[usuario.last_race_selected].race_name);
                checkAchievementsBestTime(currentRace);
                
			}
			//Enviamos los datos de los records al server
			UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
			peticiones.Push("setUserRaceRecords");
			// An empty accion matches no case in callWebService, so only the common reply handling
			// runs.
			StartCoroutine(callWebService (peticiones, String.Empty));
		}
		
		// Actualizamos en local la posición conseguida //
		int current_pos = (int)(Mathf.Floor(currentRace.best_pos /
                    Mathf.Pow(10, usuario.last_difficult_selected)) % 10);
		int thisRacePos = 0; // Guardamos la posición en la que hemos quedado en esta carrera //
		// Fourth place and below stay 0, which can never beat a stored digit.
		if(myBee.race_position == 1)
            thisRacePos = 3; // El primer puesto se guarda como un tres //
            else if(myBee.race_position == 2)
            thisRacePos = 2; // El segundo puesto se guarda como un dos //
            else if(myBee.race_position == 3)
            thisRacePos = 1; // El tercer puesto se guarda como un uno //

        if (thisRacePos > current_pos)
        {
            // Only the digit for this difficulty moves up by the difference. For example, 320 with
            // a new first place at difficulty 1 adds (3 - 2) * 10, giving 330. A worse result
            // never lowers the digit.
            jetbee_cups[usuario.last_cup_selected].races[usuario.last_race_selected].best_pos +=
                    (int)((thisRacePos - current_pos) *
                    Mathf.Pow(10, usuario.last_difficult_selected)); // Actualizamos el mejor lugar conseguido //
			if (thisRacePos == 3)
				usuario.newRaceVictory = true;
        }
    }

    //Modificar por último la copa en curso como si sumáramos partidos de un campeonato para actualizar la clasificación
    //Primero la puntuación y nombre. Una vez conseguido actualizar ya el ranking
    public virtual void UpdateCurrentCup(BeeInfo[] race_ranking)
    {
        // Obtenemos los datos del jugador en la tabla de la carrera, necesarios para actualizar la copa //
        BeeInfo myBee = null;
        for (int r = 0; r < race_ranking.Length; r++)
        {
            int x = 0;
            int freeSlot = -1;
            // Empty slots have a negative id. freeSlot remembers the last empty slot seen before a
            // match and is cleared on a match, so a bee only takes a new slot when its id is not
            // already in the table. If there is neither a match nor an empty slot, the entry is
            // dropped.
            for ( ; x < current_cup.Length; x++) {
                if (race_ranking[r].bee_index == current_cup[x].id) {
                    current_cup[x].points += race_ranking[r].race_points;
                    current_cup[x].name = race_ranking[r].bee_name;
                    current_cup[x].bIsLocal = (race_ranking[r].user_id == usuario.idUser);
                    freeSlot = -1;
                    break;
                } else if (current_cup[x].id < 0)
                    freeSlot = x;
            }
            if (freeSlot >= 0) {
                current_cup[freeSlot].id = race_ranking[r].bee_index;
                current_cup[freeSlot].name = race_ranking[r].bee_name;
                current_cup[freeSlot].points = race_ranking[r].race_points;
                current_cup[freeSlot].bIsLocal = (race_ranking[r].user_id == usuario.idUser);
            }
            // The player is found here by user_id, while UpdateCurrentRace uses bee_index 0.
            if (race_ranking[r].user_id == usuario.idUser) myBee = race_ranking[r];
        }
        System.Array.Sort(current_cup, this.current_cup_order_function); // Ordenamos la copa por puntuación obtenida //
        
        // Si se acaba de terminar la copa actualizamos los datos //
        if (usuario.last_race_selected == jetbee_cups[usuario.last_cup_selected].races.Length - 1)
        {
            // Actualizamos la casilla de records //
            int current_cup_pos = (int)(Mathf.Floor(jetbee_cups[usuario.last_cup_selected].best_pos /
                    Mathf.Pow(10, usuario.last_difficult_selected)) % 10);
            int thisCupPos = 0; // Guardamos el puesto conseguido en esta copa //
            int player_rank = GetCurrentPlayerRank();
            if (player_rank == 0) thisCupPos = 3; // El primer puesto se guarda como un tres //
            else if (player_rank == 1) thisCupPos = 2; // El segundo puesto se guarda como un dos //
            else if (player_rank == 2) thisCupPos = 1; // El tercer puesto se guarda como un uno //
            // Set even when thisCupPos is 0, so it always holds this cup's result.
            usuario.newCupRecord = thisCupPos; // Guardamos el resultado en el usuario //
            if (thisCupPos > current_cup_pos)
            {
                // Raises only this difficulty's digit, so results kept for the other difficulties
                // are left alone.
                jetbee_cups[usuario.last_cup_selected].best_pos +=
                        (int)((thisCupPos - current_cup_pos) *
                        Mathf.Pow(10, usuario.last_difficult_selected)); // Actualizamos el mejor lugar conseguido //
                // Cup achievements only come with a first place at difficulty 2.
                if (thisCupPos == 3 && usuario.last_difficult_selected == 2) {
                    checkAchievementsCopas();
                    checkKiipAllCupGoldAllDiff();
                }
                if (thisCupPos == 3) checkKiipSaveMomentCupRecords();
            }
            int player_score = GetCurrentPlayerScore(); // Actualizamos la mejor puntuación conseguida //
            if (player_score > jetbee_cups[usuario.last_cup_selected].best_score)
                jetbee_cups[usuario.last_cup_selected].best_score = player_score;
			
			//Añadimos en el server los datos de la copa recién completada para comprobar que voy ganando
			UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
			peticiones.Push("setUserCupRecords");
			StartCoroutine(callWebService (peticiones, String.Empty));
		}

        // Writes the same "{id}|{name}|{points}:" format that RestoreOldCup reads. Names go in
        // unescaped, so a '|' or ':' inside a name changes how the string splits.
        usuario.last_partial_cup_result = String.Empty;
        for (int i = 0; i < this.current_cup.Length; i++)
            usuario.last_partial_cup_result += current_cup[i].id + "|" +
                    current_cup[i].name + "|" + current_cup[i].points + ":";
    }


        /// <summary>
        /// An existing inventory entry just gets one more unit. A new entry is created only if
        /// mueble_code is a key of mueblesDB. An unknown code adds nothing, but achievements are
        /// still checked.
        /// </summary>
        public virtual void BuyFurniture(int mueble_code)
    {
    	// Añadimos a los muebles comprados //
        for (int i = 0; i < muebles_inventario.Count; i++)
            if ((muebles_inventario[i] as MuebleInv).mueble == mueble_code)
            {
                (muebles_inventario[i] as MuebleInv).unidades++;
                checkAchievementsMuebles();
                return;
            }

    	// No se ha comprado uno anterior //
        int[] mueblesInventory = new int[mueblesDB.Count]; // Creamos un nuevo vector con todos los códigos de los muebles de la base de datos //
        mueblesDB.Keys.CopyTo(mueblesInventory, 0);
    	for (int i = 0; i < mueblesInventory.Length; i++)
    		if (mueblesInventory[i] == mueble_code)
    		{
    			MuebleInv mi  = new MuebleInv();
    			mi.mueble = mueble_code;
    			mi.unidades = 1;
    			muebles_inventario.Add(mi);
    			break;
    		}
        checkAchievementsMuebles();
    }

    public virtual void checkAchievementsUserLevel () {
        if (GameCenterSingleton.Instance.IsUserAuthenticated()) {
            if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.001") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.002") || 
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.003") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.004") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.005") || 
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.006") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.007") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.008") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.009") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.010")) {
                
                // Matches exact levels only, so a level that skips a listed value never grants
                // that achievement here.
                switch(usuario.level) {
                    case 3:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.001");
                        break;
                    case 10:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.002");
                        break;
                    case 20:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.003");
                        break;	
                    case 30:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.004");
                        break;
                    case 40:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.005");
                        break;
                    case 50:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.006");
                        break;
                    case 60:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.007");
                        break;
                    case 70:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.008");
                        break;
                    case 80:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.009");
                        break;
                    case 99:
                        GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.010");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public virtual void checkAchievementsMuebles ()
    {
        int numMuebles;
        if (GameCenterSingleton.Instance.IsUserAuthenticated()) {
            if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.018") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.019") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.020") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.021") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.022") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.023") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.024") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.025")) {
                // Thresholds are checked from highest to lowest, and each lower tier is granted on
                // its own. Once 021 is complete, this whole block stops running, including the
                // lower tiers.
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.021")) {
                    numMuebles = getTotalNumMuebles();
                    if (numMuebles >= 2500) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.021");
                    if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.020") && numMuebles >= 500) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.020");
                    if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.019") && numMuebles >= 100) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.019");
                    if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.018") && numMuebles >= 25) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.018");
                }
                // Same tiering by number of different furniture items, gated on 025.
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.025")) {
                    numMuebles = getTotalNumMueblesDiferentes();
                    if (numMuebles >= 500) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.025");
                    if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.024") && numMuebles >= 100) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.024");
                    if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.023") && numMuebles >= 50) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.023");
                    if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.022") && numMuebles >= 10) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.022");
                }
            }
        }
    }
    
    public virtual void checkAchievementsHouseScore () {
        if (GameCenterSingleton.Instance.IsUserAuthenticated()) {
            if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.026") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.027") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.028") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.029")) {
                // Each tier is tested on its own, so a high score grants every lower tier in the
                // same call.
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.029") && usuario.home_score >= 10000) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.029");
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.028") && usuario.home_score >= 5000) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.028");
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.027") && usuario.home_score >= 1000) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.027");
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.026") && usuario.home_score >= 500) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.026");
            }
        }
    }

    public virtual void checkAchievementsPisos () {
        if (GameCenterSingleton.Instance.IsUserAuthenticated()) {
            // Lower floor tiers are only checked while 033 is not complete.
            if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.033")) {
                if (pisos.Count >= 25) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.033");
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.032") && pisos.Count >= 20) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.032");
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.031") && pisos.Count >= 10) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.031");
                if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.030") && pisos.Count >= 3) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.030");
            }
        }
    }
    
    public virtual void checkAchievementsCopas () {
        if (GameCenterSingleton.Instance.IsUserAuthenticated()) {
            if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.034") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.035") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.036") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.037") ||
                !GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.038")) {
                // Only cups 1 to 5 have an achievement. Any other index grants nothing.
                switch (usuario.last_cup_selected) {
                    case 1:
                        if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.034")) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.034");
                        break;
                    case 2:
                        if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.035")) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.035");
                        break;
                    case 3:
                        if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.036")) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.036");
                        break;
                    case 4:
                        if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.037")) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.037");
                        break;
                    case 5:
                        if (!GameCenterSingleton.Instance.IsAchievementCompleted ("com.melvifen.jetbee.achievement.038")) GameCenterSingleton.Instance.CreateAchievement ("com.melvifen.jetbee.achievement.038");
                        break;
                }
            }
        }
    }
}
