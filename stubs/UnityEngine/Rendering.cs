// A plain stand-in for the Unity engine's rendering side, not a renderer: it keeps what the scripts
// set on materials and text so the host can read it, and answers isVisible from positions alone.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
        public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
        public Vector2 GetTextureOffset(string propertyName) => offsets.GetValueOrDefault(propertyName);
        public Vector2 GetTextureScale(string propertyName) => scales.GetValueOrDefault(propertyName, new Vector2(1, 1));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }

        /// <summary>Off with the object or the renderer, and when the object's box lies wholly behind the main camera.</summary>
        public bool isVisible
        {
            get
            {
                Camera camera = Camera.main;
                return enabled && gameObject.activeInHierarchy && camera
                    && transform.position.z + transform.localScale.z / 2 >= camera.transform.position.z;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animation : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Animation.Play: " + name);
        }
    }

    /// <summary>Looks along +z; a screen point is 100 pixels a world unit from the centre of a 960 x 640 screen.</summary>
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + (position.x - 480) / 100, p.y + (position.y - 320) / 100, p.z), new Vector3(0, 0, 1));
        }

        /// <summary>The inverse of ScreenPointToRay, for the host; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) * 100 + 480, (position.y - p.y) * 100 + 320, position.z - p.z);
        }
    }
}
