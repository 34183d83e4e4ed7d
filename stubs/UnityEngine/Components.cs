// Stand-in for Unity's built-in components (Unity engine): they hold the state that the game sets
// and reads; nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial;
        public Material[] materials = new Material[0];

        // A unit quad scaled by the transform, as the game's sprites are.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        // Inside the main camera's view.
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || cam == null) return false;
                float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
                Vector3 c = cam.transform.position, p = bounds.center, e = bounds.extents;
                return Mathf.Abs(p.x - c.x) <= w + Mathf.Abs(e.x) && Mathf.Abs(p.y - c.y) <= h + Mathf.Abs(e.y);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The box that physics tests against: a unit box scaled by the transform, unless the shape says otherwise.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Abs(transform.lossyScale)); }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size))); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                if (direction == 0) size.x = Mathf.Max(height, size.x);
                else if (direction == 1) size.y = Mathf.Max(height, size.y);
                else size.z = Mathf.Max(height, size.z);
                return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size)));
            }
        }
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    // Moves its object by its velocity each frame (Physics.Simulate), under gravity and drag, up to the solid colliders that it meets.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force * (1f / mass); break;
                default: velocity += force; break;
            }
            Freeze();
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Only Force mode scales the torque here, by fixedDeltaTime over mass, while every
            // other mode adds it unchanged. Unity instead divides Force and Impulse torque by the
            // body's inertia tensor rather than its mass, and multiplies Acceleration by the time
            // step.
            angularVelocity += mode == ForceMode.Force ? torque * (Time.fixedDeltaTime / mass) : torque;
        }

        /// <summary>
        /// The body is empty because nothing in this stub ever sleeps. In Unity, WakeUp makes a
        /// sleeping body take part in the simulation again.
        /// </summary>
        public void WakeUp()
        {
        }

        internal void Freeze()
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
        }

        internal void Move(float dt, Collider[] colliders)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity = velocity * Mathf.Clamp01(1f - drag * dt);
            Freeze();
            Collider own = GetComponent<Collider>() ?? (Collider)GetComponentInChildren(typeof(Collider));   // or its children's (a compound body)
            Vector3 step = velocity * dt;
            transform.position += own != null && own.enabled && !own.isTrigger ? Physics.Blocked(own, colliders, step, ref velocity) : step;
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    // Holds what is played; no sound comes out. A clip plays for its length.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        float startedAt = -1f;

        public bool isPlaying
        {
            get { return startedAt >= 0f && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public float time
        {
            get { return isPlaying ? (Time.time - startedAt) % Mathf.Max(clip.length, 0.0001f) : 0f; }
            set { startedAt = Time.time - value; }
        }

        public void Play()
        {
            startedAt = Time.time;
        }

        public void Stop()
        {
            startedAt = -1f;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        // An orthographic camera looking down +z, as the game's 2D cameras are.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                origin.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, origin.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(p, new Vector3(0f, 0f, 1f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(((position.x - origin.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
                ((position.y - origin.y) / orthographicSize + 1f) / 2f * Screen.height, position.z - origin.z);
        }

        public static Camera main
        {
            get
            {
                // the first enabled Camera of an active object tagged MainCamera
                return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class AnimationState
    {
        public float time;
    }

    // Keeps the state of each named clip; the clips themselves are art, not here.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>
        /// A name with no state gets a new, empty state in this stub. Unity returns null for a name
        /// that the Animation does not hold.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        /// <summary>
        /// This stub always returns true and only resets the state's time to zero. Unity returns
        /// false when it has no clip of that name, and otherwise starts the clip playing.
        /// </summary>
        public bool Play(string animation)
        {
            this[animation].time = 0f;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// The body is empty because this stub keeps no particles. Unity removes every live
        /// particle of the system.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }
}

namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text;
        public TextAnchor anchor;
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : System.Attribute
    {
    }
}
