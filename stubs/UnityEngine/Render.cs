// Stand-in for UnityEngine's rendering, animation and audio components, without pixels or sound: Canvas, Camera
// (orthographic projection on a 1136x640 screen), Renderer/SpriteRenderer/MeshRenderer/TrailRenderer, Material,
// ParticleSystem, Animation (plays nothing), Animator (plain state), AudioSource (remembers what it plays).

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100f;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first active, enabled camera tagged "MainCamera".
        static Camera cached;
        public static Camera main
        {
            get
            {
                if (IsMain(cached)) return cached;
                foreach (var c in Engine.ActiveComponents<Camera>()) if (IsMain(c)) return cached = c;
                return null;
            }
        }
        static bool IsMain(Camera c) => c != null && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera";

        float PixelsPerUnit => Screen.height / 2f / orthographicSize;

        /// <summary>
        /// Screen positions treat the camera as orthographic and unrotated in this stub, unlike
        /// Unity, which applies the camera's rotation and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / PixelsPerUnit, c.y + (s.y - Screen.height / 2f) / PixelsPerUnit, c.z + s.z);
        }
    }

    public sealed class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material material { get => _material ??= new Material { _name = "Material" }; set => _material = value; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
        public float startWidth = 1f;
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Emits nothing in this stub, unlike Unity, which starts the particle system.
        /// </summary>
        public void Play() { }
    }

    // Legacy animation: clips only change pixels, so the calls do nothing (Play answers true, as for a known clip).
    public sealed class Animation : Behaviour
    {
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void Stop() { }
        public void Stop(string name) { }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;
        public int nameHash => hash;
        public float normalizedTime => time;
    }

    // Every state lasts one second of game time and does not loop.
    public sealed class Animator : Behaviour
    {
        AnimatorStateInfo state = new AnimatorStateInfo { hash = StringToHash("Base Layer.") };
        public void Play(string stateName) => state = new AnimatorStateInfo { hash = StringToHash("Base Layer." + stateName) };
        /// <summary>
        /// layerIndex is ignored and one state serves every layer, unlike Unity, which keeps a
        /// state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
        internal void Tick(float dt) => state.time += dt;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name)
            {
                crc ^= ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop in this stub, unlike Unity, where it turns false when a
        /// clip that does not loop ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }
}
