/*
 * Supplies a per-frame delta and a timestamp taken from Time.realtimeSinceStartup, so pausing
 * through Time.timeScale does not affect them. A hidden persistent GameObject is created on first
 * use and keeps both values updated.
 */
using UnityEngine;

[System.Serializable]
public class MutantTime : MonoBehaviour {

	private static MutantTime _instance;
	
	private static float _dt;
	private static float _lastUpdate;
	
	public static void Initialize() {
		// Outside play mode no object is created, so dt() keeps returning the static value already
		// held.
		if ( ! _instance && Application.isPlaying ) {
			_instance = (MutantTime) new GameObject( "MutantTimer" ).AddComponent( typeof( MutantTime ) );
			DontDestroyOnLoad( _instance );
		}
	}
 
	public static float dt() { 
		if ( ! _instance ) Initialize(); 
		return _dt; 
	}
 
	public static float time() { 
		if ( ! _instance ) Initialize(); 
		return _lastUpdate; 
	}
	public void Awake () 
	{ _dt = 0; _lastUpdate = Time.realtimeSinceStartup; }
	
	public void Update() { 

		_dt = Time.realtimeSinceStartup - _lastUpdate;
		_lastUpdate = Time.realtimeSinceStartup;
	}
	public void Main() {}
}
