using UnityEngine;

/// <summary>
/// Has no behaviour of its own; both Unity callbacks are empty.
/// </summary>
public class FacebookSingUp : MonoBehaviour {
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
