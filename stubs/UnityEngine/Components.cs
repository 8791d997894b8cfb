// Stand-in for the Unity engine: camera, renderer, audio, particles, animation, GUI texture and skin (state only).
namespace UnityEngine
{
    // Screen/world conversions are orthographic: the screen centre is the camera's position,
    // half the screen height is orthographicSize world units.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        float aspectRatio = -1f;

        public float aspect
        {
            get { return aspectRatio > 0f ? aspectRatio : Screen.width / (float)Screen.height; }
            set { aspectRatio = value; }
        }

        /// <summary>
        /// The orthographic field is never read: the conversion stays orthographic even when it is
        /// false, unlike Unity, which projects in perspective for such a camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfW,
                (position.y / Screen.height * 2f - 1f) * halfH,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / halfW + 1f) * 0.5f * Screen.width,
                (local.y / halfH + 1f) * 0.5f * Screen.height,
                local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, transform.forward);
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class AudioClip : Object
    {
    }

    // Play state only: clips have no length, so a source plays until stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        bool playing;
        bool paused;

        public bool isPlaying
        {
            get { return playing && !paused && clip != null; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (playing)
                paused = true;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }

        public void Stop() { playing = false; }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Plays nothing and gives true every time, unlike Unity, which gives false when there is
        /// no clip to play.
        /// </summary>
        public bool Play()
        {
            return true;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored, and the texture keeps no size or pixels, unlike Unity's.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }
}
