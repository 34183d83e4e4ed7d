// Conexion: the multiplayer connection, the component of the object "multiplayerConnection" (kept across levels).
// It talks to the game's multiplayer server (LocalInfo.url_game_server : LocalInfo.port_game_server) over TCP with a
// line-based text protocol: one message per line (UTF-8, ending in '\n'), fields separated by '#', the first field
// the command. Numbers are written with '.' as decimal point.
//
// Client -> server (the game builds most of them and hands them to enviar):
//   /LOGIN#idUser#name#level#codCountry#custom_body#custom_trail#puntos_online   on connecting and on lanzar_login
//   /MULTIPLAYER#OPEN | /MULTIPLAYER#VIP        join a tournament room of that type
//   /FRIEND#code:code:...                       list the rooms of these friends
//   /CREATE#FRIENDS | /JOIN#room_code           create / join a friends' room
//   /PARTIDA                                    ask for the current room (answered with /PLAYERS, /PLAYER..., /PARTIDA)
//   /PREPARED#START | /PREPARED#RACE            ready to race / race level loaded
//   /POS#x#y#vel_y#vel_x#flying(0|1)#zone       own bee, sent every 0.1 s while in the race
//   /POWERUP#TYPE#Y|S|N                         a power-up used (Y/S on, N off)
//   /GOAL#race_time                             reached the goal (-1.0: out of the race)
//   /RANKING#puntos_online#level                race over, the ranking is shown
//   /SALIR#GAME | /SALIR#RACE                   leave the room / the race
//   /EXIT                                       closing the connection
// Server -> client:
//   /LOGIN#OK | /LOGIN#KO                       answer to /LOGIN (the first OK opens the multiplayer menu)
//   /TYPE#OPEN|VIP|FRIENDS                      joined a room of that type (opens the tournament menu)
//   /PLAYERS#n                                  the room has n players: the list is started again
//   /PLAYER#num#id#name#level#codCountry#skin#trail#points   player num of the room (also after /RANKING)
//   /PARTIDA                                    the room is ready: countdown to start and start button on
//   /START#cup#race                             the race that will be run
//   /GO                                         all the bees are in the race: the countdown starts
//   /POS#num#x#y#vel_y#vel_x#flying(0|1)#zone   a rival's bee
//   /POWERUP#num#TYPE#Y|S|N                     a rival's power-up
//   /GOAL#num#race_time                         a rival reached the goal (-1.0 keeps the time it had: only a time reached is stored,
//                                               and starts the race camera's sudden death: Camara.StartMuerteSubita)
//   /FRIEND#{json}                              the friends' rooms: {"games":[{"codigo","nombre","img","capacidad"}...]}
// With no server connected, every call logs and does nothing, as the game does offline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

[Serializable]
public class Conexion : MonoBehaviour
{
	public string typeGame = string.Empty;
	public Jugador[] jugadores = new Jugador[0];
	private Jugador[] nuevos = new Jugador[0]; // la lista de /PLAYERS hasta que llegan todos sus /PLAYER
	public int miNumPlayer;
	public int multi_cup_selected;
	public int multi_race_selected;
	public bool inRace;

	public Player jetBeePlayer;
	public Transform jetBee;
	public float jetBeeVelocity;

	// Tiempos de espera (segundos)
	public float TE_entrar = 20;
	public float TE_entrar_compra = 10;
	public float TE_empezar = 10;
	public float TE_end_puntuacion = 10;
	public float TE_end_social = 10;
	public float TE_end_ranking = 10;
	public float TE_end_ranking_vip = 15;

	public float pos_interval = 0.1f;

	private LocalInfo info;
	private TcpClient cliente;
	private StreamWriter escritor;
	private bool conectado;
	private bool logueado;
	private float last_pos;
	private readonly Queue<string> recibidos = new Queue<string>();

	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}

	public virtual void Start()
	{
		string host = info.url_game_server;
		int port = info.port_game_server;
		Thread hilo = new Thread(() => Escuchar(host, port));
		hilo.IsBackground = true;
		hilo.Start();
	}

	// Hilo de fondo: conecta y deja cada linea recibida en la cola, que Update procesa
	private void Escuchar(string host, int port)
	{
		try
		{
			TcpClient nuevo = new TcpClient(host, port);
			lock (recibidos)
			{
				cliente = nuevo;
				escritor = new StreamWriter(nuevo.GetStream());
				escritor.NewLine = "\n";
				escritor.AutoFlush = true;
				recibidos.Enqueue("/CONNECTED");
			}
			StreamReader lector = new StreamReader(nuevo.GetStream());
			string linea;
			while ((linea = lector.ReadLine()) != null)
			{
				lock (recibidos) recibidos.Enqueue(linea);
			}
		}
		catch (Exception e)
		{
			Debug.Log("Conexion: no connection to the multiplayer server " + host + ":" + port + " (" + e.Message + ")");
		}
		lock (recibidos) recibidos.Enqueue("/DISCONNECTED");
	}

	public virtual void Update()
	{
		while (true)
		{
			string linea;
			lock (recibidos)
			{
				if (recibidos.Count == 0) break;
				linea = recibidos.Dequeue();
			}
			Procesar(linea.Split('#'));
		}
		if (inRace && jetBee && jugadores.Length > miNumPlayer && Time.realtimeSinceStartup - last_pos >= pos_interval)
		{
			last_pos = Time.realtimeSinceStartup;
			enviar("/POS#" + Num(jetBee.position.x) + "#" + Num(jetBee.position.y) + "#" + Num(jetBeeVelocity) + "#" + Num(jetBee.rigidbody.velocity.x) + "#" + (jugadores[miNumPlayer].bif_Flying ? "1" : "0") + "#" + jetBeePlayer.ObtenerZonaActual());
		}
	}

	private void Procesar(string[] m)
	{
		MainMenu mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
		switch (m[0])
		{
			case "/CONNECTED":
				conectado = true;
				lanzar_login();
				break;
			case "/DISCONNECTED":
				conectado = false;
				break;
			case "/LOGIN":
				if (m[1] != "OK")
				{
					Debug.Log("Conexion: login refused");
					EndStream();
				}
				else if (!logueado)
				{
					logueado = true;
					info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
					if (mainMenu) mainMenu.StartCoroutine(mainMenu.GoToMenu("MultiplayerChooseType"));
				}
				break;
			case "/TYPE":
				typeGame = m[1];
				info.setDestiniLoad(typeGame == "VIP" ? TiposPantallas.MenuMultiplayerVIP : TiposPantallas.MenuMultiplayerOpen);
				if (mainMenu) mainMenu.StartCoroutine(mainMenu.GoToMenu(typeGame == "VIP" ? "MultiplayerTournamentVip" : "MultiplayerTournamentOpen"));
				break;
			case "/PLAYERS":
				nuevos = new Jugador[int.Parse(m[1])];
				break;
			case "/PLAYER":
			{
				int num = int.Parse(m[1]);
				Jugador jugador = new Jugador();
				jugador.numPlayer = num;
				jugador.id = int.Parse(m[2]);
				jugador.nombre = m[3];
				jugador.level = int.Parse(m[4]);
				jugador.codCountry = int.Parse(m[5]);
				jugador.skin = m[6];
				jugador.trail = m[7];
				jugador.points = int.Parse(m[8]);
				jugador.powerUp = new UnityScript.Lang.Array();
				if (num < jugadores.Length && jugadores[num] != null) jugador.race_time = jugadores[num].race_time;
				nuevos[num] = jugador;
				if (Array.IndexOf(nuevos, null) < 0) jugadores = nuevos;
				if (jugador.id == info.usuario.idUser) miNumPlayer = num;
				break;
			}
			case "/PARTIDA":
				if (mainMenu)
				{
					mainMenu.coolddownStart();
					Transform bt_acept = mainMenu.transform.FindChild("mainmenu_modeTournament/bt_acept_multiplayer");
					if (bt_acept) LocalInfo.MutantSetActiveRecursively(bt_acept.gameObject, true);
				}
				break;
			case "/START":
				multi_cup_selected = int.Parse(m[1]);
				multi_race_selected = int.Parse(m[2]);
				foreach (Jugador jugador in jugadores) jugador.race_time = 0;
				break;
			case "/GO":
				RaceStart raceStart = (RaceStart)GameObject.Find("RaceStart").GetComponent(typeof(RaceStart));
				raceStart.StartCoroutine(raceStart.StartCountdown());
				break;
			case "/POS":
			{
				Jugador jugador = jugadores[int.Parse(m[1])];
				jugador.posicion = new Vector3(Num(m[2]), Num(m[3]), jugador.posicion.z);
				jugador.velocidad = Num(m[4]);
				jugador.last_tilt = Num(m[5]);
				jugador.bif_Flying = m[6] == "1";
				jugador.zonaActual = int.Parse(m[7]);
				jugador.timePos = Time.time;
				jugador.timeInput = Time.time;
				jugador.actualizar = true;
				break;
			}
			case "/POWERUP":
			{
				NetPowerUp powerUp = new NetPowerUp();
				powerUp.tipo = m[2];
				powerUp.activo = m[3] != "N";
				jugadores[int.Parse(m[1])].powerUp.Push(powerUp);
				break;
			}
			case "/GOAL":
				if (Num(m[2]) < 0) break;
				jugadores[int.Parse(m[1])].race_time = Num(m[2]);
				Camara camara = FindObjectOfType(typeof(Camara)) as Camara;
				if (camara) camara.StartMuerteSubita();
				break;
			case "/FRIEND":
			{
				Dictionary<string, object> json = MiniJSON.Json.Deserialize(string.Join("#", m, 1, m.Length - 1)) as Dictionary<string, object>;
				MenuMultiFriends friends = FindObjectOfType(typeof(MenuMultiFriends)) as MenuMultiFriends;
				if (friends) friends.StartCoroutine(friends.StartLoad(json));
				else if (mainMenu)
				{
					info.setDestiniLoad(TiposPantallas.MenuMultiplayerFriendList);
					mainMenu.StartCoroutine(mainMenu.GoToMenu("MultiplayerTournamentFriends"));
				}
				break;
			}
		}
	}

	public virtual void enviar(string mensaje)
	{
		if (!conectado)
		{
			Debug.Log("Conexion: not connected, not sent: " + mensaje);
			return;
		}
		try
		{
			lock (escritor) escritor.WriteLine(mensaje);
		}
		catch (Exception e)
		{
			Debug.Log("Conexion: lost connection (" + e.Message + ")");
			conectado = false;
		}
	}

	public virtual void lanzar_login()
	{
		Usuario usuario = info.usuario;
		enviar("/LOGIN#" + usuario.idUser + "#" + usuario.name + "#" + usuario.level + "#" + usuario.codCountry + "#" + usuario.custom_body + "#" + usuario.custom_trail + "#" + usuario.puntos_online);
	}

	public virtual void startRace()
	{
		inRace = true;
	}

	public virtual void endRace()
	{
		inRace = false;
		jugadores[miNumPlayer].race_time = jetBeePlayer.bee_info.race_time;
	}

	// Abandona la carrera en curso
	public virtual void finishGame()
	{
		inRace = false;
		enviar("/SALIR#RACE");
	}

	// Sale de la sala de juego
	public virtual void exitGame()
	{
		inRace = false;
		typeGame = string.Empty;
		jugadores = new Jugador[0];
		enviar("/SALIR#GAME");
	}

	// Cierra la conexion con el servidor
	public virtual void EndStream()
	{
		enviar("/EXIT");
		conectado = false;
		inRace = false;
		lock (recibidos)
		{
			if (cliente != null) cliente.Close();
			cliente = null;
		}
	}

	public virtual void OnDestroy()
	{
		if (cliente != null) EndStream();
	}

	// Carga la imagen del jugador (url) en el hueco de la sala
	public virtual IEnumerator UpdatePlayerThumb(GameObject slot, string img)
	{
		GameObject player_img = slot.transform.FindChild("player_img").gameObject;
		WWW www = new WWW(img);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) player_img.renderer.material.mainTexture = www.texture;
		LocalInfo.MutantSetActiveRecursively(player_img, true);
	}

	private static string Num(float valor)
	{
		return valor.ToString(CultureInfo.InvariantCulture);
	}

	private static float Num(string valor)
	{
		return float.Parse(valor, CultureInfo.InvariantCulture);
	}
}
