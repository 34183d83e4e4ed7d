using UnityEngine;

[System.Serializable]
public class FlechaTutorial : MonoBehaviour 
{
	Vector3 orig_pos;
	// Use this for initialization
	void Start () 
	{
		orig_pos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Real time keeps it bobbing while paused. The offset swings from 0 to .5 along its own
		// down axis.
		transform.localPosition = orig_pos - transform.rotation * Vector3.up * 
				Mathf.PingPong(Time.realtimeSinceStartup*2 , .5f);
	}
}
