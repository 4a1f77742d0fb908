/*
 * Stand-in for Unity (not Unity itself): the plain components and assets that the scripts read
 * and write. Nothing is drawn or heard; they only hold their state.
 */
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite(string name = "") { this.name = name; } }
    public class Material : Object { public Material(string name = "") { this.name = name; } }
    public class Texture2D : Object { }
    public class AudioClip : Object { public AudioClip(string name = "") { this.name = name; } }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class ParticleSystem : Component { }
    public class TextMesh : Component { public string text = ""; }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal bool Holds(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y);
            return System.Math.Abs(point.x - c.x) <= System.Math.Abs(size.x * s.x) / 2
                && System.Math.Abs(point.y - c.y) <= System.Math.Abs(size.y * s.y) / 2;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing is heard. Once isPlaying is true, it turns false only through a Play with no
        /// clip, while in Unity it turns false when a clip that doesn't loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip one) { }
    }

    /// <summary>An orthographic camera: the screen's height spans twice orthographicSize.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                }
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class Resources
    {
        /// <summary>Reads Assets/Resources/PATH.txt beside the program as a TextAsset.</summary>
        public static Object Load(string path, System.Type systemTypeInstance = null)
        {
            // The type argument is ignored and only a .txt file is read, so any other asset gives
            // null, unlike Unity's Resources.Load.
            string file = Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }
    }
}
