// Stand-in for the Unity engine: the host part (not Unity's API) that the example and tests drive it through.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        public static Dictionary<string, float> ClipLengths = new Dictionary<string, float>();
        public static HashSet<string> LoopedClips = new HashSet<string>();
        public static List<string> MoviesPlayed = new List<string>();

        // Called at the end of each CharacterController.Move, where the host plays that move's
        // contacts (grounded state, controller hits).
        public static Action<CharacterController> Moved;

        // Exceptions thrown by game code during callbacks and engine errors (Unity logs them and goes on).
        public static List<Exception> Errors { get { return World.errors; } }

        public static void Reset()
        {
            World.Clear();
            Resources.prefabs.Clear();
            Application.Reset();
            Time.Reset();
            Physics.Reset();
            Input.touchList.Clear();
            Input.keysDown.Clear();
            Input.accel = Vector3.zero;
            Screen.w = 960;
            Screen.h = 640;
            PlayerPrefs.file = null;
            PlayerPrefs.Clear();
            AudioListener.pause = false;
            ClipLengths.Clear();
            LoopedClips.Clear();
            MoviesPlayed.Clear();
            Moved = null;
        }

        public static void SetBuildList(params string[] sceneNames)
        {
            Application.buildList.Clear();
            Application.buildList.AddRange(sceneNames);
        }

        public static void RegisterScene(string name, Action builder)
        {
            Application.builders[name] = builder;
        }

        // The prefab is an asset: outside the scene (inactive, never updated or found) and kept
        // across loads; its clones come out active.
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.isAsset = true;
            prefab.activeFlag = true;
            World.SyncTree(prefab);
            Resources.prefabs[path] = prefab;
        }

        // Frames of 0.02 s real time (Time.deltaTime = 0.02 * timeScale).
        public static void Step(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameLength - 1e-4);
            for (int i = 0; i < frames; i++)
                World.Frame();
        }

        public static void Frame()
        {
            World.Frame();
        }

        public static void Trigger(GameObject a, GameObject b)
        {
            if (Ignored(a, b))
                return;
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            Deliver(() =>
            {
                Send(a, "OnTriggerEnter", cb);
                Send(b, "OnTriggerEnter", ca);
            });
        }

        public static void Collide(GameObject a, GameObject b)
        {
            if (Ignored(a, b))
                return;
            Deliver(() =>
            {
                Send(a, "OnCollisionEnter", new Collision { other = b });
                Send(b, "OnCollisionEnter", new Collision { other = a });
            });
        }

        // moveDirection is taken as -normal (a side hit moves right or left, a landing moves down).
        public static void ControllerHit(GameObject player, GameObject hit, Vector3 normal)
        {
            if (Ignored(player, hit))
                return;
            Collider theirs = hit.GetComponent<Collider>();
            ControllerColliderHit h = new ControllerColliderHit();
            h.hitCollider = theirs;
            h.hitObject = hit;
            h.hitDirection = Vector3.zero - normal.normalized;
            h.hitPoint = theirs != null ? theirs.ClosestPoint(player.transform.position) : hit.transform.position;
            Deliver(() => Send(player, "OnControllerColliderHit", h));
        }

        public static void Ground(GameObject player, bool grounded)
        {
            CharacterController cc = player.GetComponent<CharacterController>();
            if (cc == null)
                throw new ArgumentException(player.name + " has no CharacterController");
            cc.hostGrounded = grounded;
            cc.flags = grounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        // Its tk2dButton (if enabled and active): the target gets messageName(messageParameter).
        public static void Press(GameObject button)
        {
            tk2dButton b = button.GetComponent<tk2dButton>();
            if (b == null || !b.enabled || !button.activeInHierarchy || b.targetObject == null || string.IsNullOrEmpty(b.messageName))
                return;
            Deliver(() =>
            {
                if (string.IsNullOrEmpty(b.messageParameter))
                    b.targetObject.SendMessage(b.messageName, SendMessageOptions.DontRequireReceiver);
                else
                    b.targetObject.SendMessage(b.messageName, b.messageParameter, SendMessageOptions.DontRequireReceiver);
            });
        }

        public static void Touch(params Touch[] touches)
        {
            Input.touchList.Clear();
            Input.touchList.AddRange(touches);
        }

        public static void KeyDown(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void Tilt(Vector3 acceleration)
        {
            Input.accel = acceleration;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.w = width;
            Screen.h = height;
        }

        public static SystemLanguage SystemLanguage
        {
            get { return Application.language; }
            set { Application.language = value; }
        }

        public static string PrefsFile
        {
            get { return PlayerPrefs.file; }
            set
            {
                PlayerPrefs.file = value;
                PlayerPrefs.Load();
            }
        }

        static bool Ignored(GameObject a, GameObject b)
        {
            return Physics.GetIgnoreLayerCollision(a.layer, b.layer);
        }

        static void Send(GameObject go, string message, object arg)
        {
            World.SendMessage(go, message, true, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Deliver(Action deliver)
        {
            World.HostCall(deliver);
        }
    }
}
