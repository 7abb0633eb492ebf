// Stand-in for Unity's rendering, audio, particle and animation components: nothing is drawn or
// played; each holds what the scripts set. An Animator reaches every state at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here, unlike Unity, which returns null for a shader it
            // cannot find.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size of a PNG image; other data is kept as an empty texture.
        public bool LoadImage(byte[] data)
        {
            // JPG data gives false and a zero size here, while Unity's LoadImage also decodes JPG.
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            width = png ? (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19] : 0;
            height = png ? (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23] : 0;
            return png;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float emissionRate;
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
    }

    public struct AnimatorStateInfo
    {
        public float length { get { return 0f; } }

        public bool IsName(string name) { return true; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// <summary>
        /// Unlike Unity's stable hash, string.GetHashCode can differ between runs on .NET, so saved
        /// ids may not match later.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }

        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
