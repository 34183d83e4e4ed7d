// Stand-in for Unity's physics types (Unity engine): collisions as the game receives them, and joints
// that hold the settings the game changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public enum JointDriveMode
    {
        None,
        Position,
        Velocity,
        PositionAndVelocity
    }

    public struct JointDrive
    {
        public JointDriveMode mode;
    }

    public class ConfigurableJoint : Component
    {
        public JointDrive angularXDrive;
    }
}
