// Stand-in for Unity's built-in components (Unity engine): they hold the state that the game sets
// and reads; nothing is drawn or played.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial;
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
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

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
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
    }

    public class Animation : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
    }
}

namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text;
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : System.Attribute
    {
    }
}
