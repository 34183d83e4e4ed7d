/*
 * Frees the parent's ConfigurableJoint angular X drive while any Player-tagged body touches the
 * flipper, and restores the position drive once num_pushers shows all have left.
 */
using UnityEngine;

[System.Serializable]
public class FlipperController : MonoBehaviour 
{
	ConfigurableJoint _joint;
	int num_pushers;
	// Use this for initialization
	void Start () 
	{
		_joint = (ConfigurableJoint)transform.parent.GetComponent(typeof(ConfigurableJoint));
	}
	
	public virtual void OnCollisionEnter (Collision colision) 
	{
		if(colision.gameObject.CompareTag("Player"))
			num_pushers++;
		if(num_pushers > 0)
		if(_joint.angularXDrive.mode != JointDriveMode.None)
		{
			// angularXDrive is a struct, so it is copied, changed and assigned back.
			var temp = _joint.angularXDrive;
			temp.mode = JointDriveMode.None;
			_joint.angularXDrive = temp;
		}
	}
	
	public virtual void OnCollisionExit (Collision colision) 
	{
		if(colision.gameObject.CompareTag("Player"))
			num_pushers--;
		if(num_pushers <= 0)
		if(_joint.angularXDrive.mode != JointDriveMode.Position)
		{
			var temp = _joint.angularXDrive;
			temp.mode = JointDriveMode.Position;
			_joint.angularXDrive = temp;
		}
	}
}
