// Stand-in for the game engine's built-in components and assets, written for this project from
// what src/ calls; not the maker's code. Nothing is drawn or heard: animations and sounds print
// one line each.
using System.Globalization;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The first active camera on an object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray();
        }
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            System.Console.WriteLine("animation: " + name + " " + stateName);
        }

        public void SetTrigger(string name)
        {
            Play(name);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            string what = clip ? clip.name + " (" + clip.length.ToString("0.0", CultureInfo.InvariantCulture) + " s)" : "nothing";
            System.Console.WriteLine("sound: " + name + " plays " + what);
        }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Takes the image's size; nothing is decoded to pixels. Other bytes give false and leave
        /// the texture as it was.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            ImageInfo? info = ImageInfo.FromStream(new System.IO.MemoryStream(data));
            if (info == null)
                return false;
            tex.width = info.Value.Width;
            tex.height = info.Value.Height;
            return true;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Dropdown : Behaviour
    {
        public int value;
    }
}
