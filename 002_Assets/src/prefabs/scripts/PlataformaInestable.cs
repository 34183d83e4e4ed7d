/*
 * Makes an unstable platform fall. When the player lands on top, it waits the platform's delay and
 * then switches the parent Platform's action to "Cayendo".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlataformaInestable : MonoBehaviour
{
	Platform platform=null;
	
	public void Start()
	{
		platform = (Platform)transform.parent.GetComponent("Platform");
	}

    public IEnumerator OnCollisionEnter(Collision other)
    {
        if (other.gameObject.name == "Player")
        {
            Vector3 line2 = transform.parent.position + transform.parent.transform.rotation * Vector3.right;
            float line_side = LineSide2D(other.transform.position, transform.parent.transform.position, line2);

            // Requires the player to be on or above the line (side ≥ 0) and not rising.
            if (line_side >= 0 && other.rigidbody.velocity.y < 0.01f ) {
                if (platform.ObtenerEsInestable()) {
                    yield return new WaitForSeconds(platform.ObtenerEsperaInestable());
                    platform.CambiarAccion("Cayendo");
                }
            }
        }
    }
	
	/// <summary>
	/// 2D cross product of the line direction and the point's offset; for the line (0,0)-(1,0),
	/// point (0,2) gives 2, positive to the left of the direction, which is above an unrotated
	/// platform.
	/// </summary>
	public float LineSide2D( Vector3 p, Vector3 l, Vector3 l_2 )
	{		
		return (l_2.x - l.x) * (p.y - l.y) - (l_2.y - l.y) * (p.x - l.x);
	}
}
