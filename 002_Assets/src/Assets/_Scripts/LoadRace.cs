using UnityEngine;
using System;
using System.IO;
using System.Collections;

[System.Serializable]
public class LoadRace : MonoBehaviour {
	
	/** Objeto de prefab para meta */
	public GameObject pre_goal;

	/** Comportamiento para ajustar el tamaño de la cámara general del juego */
	public void Awake()
	{
		( (Camera)this.GetComponent(typeof(Camera))).orthographicSize = 5f * Screen.height / Screen.width;
		( (Camera)this.GetComponent(typeof(Camera))).nearClipPlane = -10.0001f;
	}
	
	/** Carga el Bundle del nivel */
	public IEnumerator Start()
	{
		LocalInfo info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent( "LocalInfo" );
		int copaActual = info.usuario.last_cup_selected;
		// The race number in the file name is one-based. Cup 2 with race index 0 loads
		// Nivel-2-1.unity3d.
		int carreraActual = info.usuario.last_race_selected + 1;
		// In a multiplayer session, the connection's cup and race take precedence over the user's
		// choice.
		if( GameObject.Find( "multiplayerConnection" ) != null )
		{
			Conexion conexion = (Conexion)GameObject.Find( "multiplayerConnection" ).GetComponent( typeof(Conexion) );
			copaActual = conexion.multi_cup_selected;
			carreraActual = conexion.multi_race_selected + 1;
		}
		
		// Instanciamos la meta del nivel
		GameObject goal = (GameObject)Instantiate( pre_goal );
		goal.name = "Goal";
		
		AssetBundle nivelAsset = null;
	
		// Cargamos el Bundle correspondiente
		String file_bundle = Application.persistentDataPath + "/asset_bundles/Niveles/" + info.folder_version + "/Nivel-" + copaActual + "-" + carreraActual + ".unity3d";
		// If the file is missing, only the goal is created. The flag is still cleared and this
		// object destroyed.
		if( File.Exists( file_bundle ) )
		{
			WWW www = new WWW( "file:///" + file_bundle );
			yield return www;
			nivelAsset = www.assetBundle;
		}
		
		// Si está disponible el AssetBundle instanciamos los objetos
		if( nivelAsset )
		{
			// Instanciamos el objeto principal que controla los niveles ( Puntos, monedas, multiplicadores, creación de layers, etc... )
			GameObject zonas = (GameObject)Instantiate( (GameObject)nivelAsset.Load( "Zonas", typeof(GameObject) ) );
			zonas.name = "Zonas";
			
			// Instanciamos el objeto de cámaras
			GameObject camara = (GameObject)Instantiate( (GameObject)nivelAsset.Load( "Camara", typeof(GameObject) ) );
			camara.name = "Camara";
			
			// Descargamos el Bundle sin destruir los objetos ya instanciados
            nivelAsset.Unload( false );
			
			// Destruimos la cámara fantasma que cargó anteriormente
			Destroy( (Camera)this.GetComponent(typeof(Camera)) );
			
			// Comprobamos y mostramos el Loading Screen en el caso de que existiera
			if( info.loading_screen != null )
			{
				// The loading screen follows the new camera and sits 0.4 units in front of it.
				info.loading_screen.transform.parent = camara.transform;
				info.loading_screen.transform.localPosition = new Vector3( 0, 0, 0.4f );
			}
		}
		
		// Indicamos que ya no hay ningún nivel pendiente de cargar
		info.level_should_load = string.Empty;
		
		// Destruimos el objeto que tenía el script LoadRace
		Destroy( this.gameObject );
	}
}
