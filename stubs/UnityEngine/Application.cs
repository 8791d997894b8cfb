// Stand-in for the Unity engine: Application (build list, scene loading), Resources, TextAsset, Handheld.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<string> buildList = new List<string>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<int, AsyncOperation>> pendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
        internal static int level;
        internal static string levelName = "";
        internal static SystemLanguage language = SystemLanguage.English;

        public static int loadedLevel { get { return level; } }
        public static string loadedLevelName { get { return levelName; } }
        /// <summary>
        /// English by default in this stub, unlike Unity, which gives the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return language; } }
        public static int targetFrameRate { get; set; } = -1;

        internal static void Reset()
        {
            buildList.Clear();
            builders.Clear();
            pendingLoads.Clear();
            level = 0;
            levelName = "";
            language = SystemLanguage.English;
            targetFrameRate = -1;
        }

        // A load asked for during a frame (or a host delivery) runs at the end of it, as Unity 4;
        // asked for by the host itself (starting the game) it runs at once.
        public static void LoadLevel(int index)
        {
            if (!Check(index))
                return;
            if (World.inFrame)
                pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, null));
            else
                World.HostCall(() => Load(index));
        }

        public static void LoadLevel(string name)
        {
            LoadLevel(IndexOf(name));
        }

        // Done on a later frame: the load runs at the end of the current (or next) frame.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            int index = IndexOf(name);
            AsyncOperation op = new AsyncOperation();
            if (Check(index))
                pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        static int IndexOf(string name)
        {
            int i = buildList.IndexOf(name);
            if (i < 0)
                World.Report(new ArgumentException("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."));
            return i;
        }

        static bool Check(int index)
        {
            if (index >= 0 && index < buildList.Count)
                return true;
            if (index >= 0)
                World.Report(new ArgumentException("Level " + index + " couldn't be loaded because it has not been added to the build settings."));
            return false;
        }

        internal static void RunPendingLoads()
        {
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<int, AsyncOperation> p = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(p.Key);
                if (p.Value != null)
                    p.Value.done = true;
            }
        }

        // Destroys what isn't kept, runs the scene's builder, then sends OnLevelWasLoaded(index).
        static void Load(int index)
        {
            World.ProcessDestroys();
            foreach (GameObject go in World.LiveObjects())
                if (go.transform.parentTransform == null && !go.keepOnLoad && !go.isAsset)
                    World.DestroyNow(go);
            level = index;
            levelName = buildList[index];
            if (builders.TryGetValue(levelName, out Action builder))
            {
                try
                {
                    builder();
                }
                catch (Exception e)
                {
                    World.Report(e);
                }
            }
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
                if (!mb.destroyed && mb.owner.activeInHierarchy)
                    World.Message(mb, "OnLevelWasLoaded", true, index);
        }
    }

    public class TextAsset : Object
    {
        internal string content = "";

        public string text { get { return content; } }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // A prefab the host registered, else a TextAsset from the Resources folder beside the assemblies.
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab) && prefab != null)
                return prefab;
            // Apart from registered prefabs, only text from a .txt file is found; any other asset
            // gives null, unlike Unity, which also loads textures, clips and other asset types.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
                return null;
            TextAsset asset = new TextAsset();
            asset.name = Path.GetFileName(path);
            asset.content = File.ReadAllText(file);
            return asset;
        }

        /// <summary>
        /// Frees nothing and comes back already done, unlike Unity, which unloads unused assets
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done = true };
        }
    }

    /// <summary>
    /// Two of Unity's four modes; Minimal and Hidden are missing in this stub.
    /// </summary>
    public enum FullScreenMovieControlMode
    {
        Full = 0,
        CancelOnInput = 2
    }

    // Nothing is played: the movie's name is recorded in Host.MoviesPlayed.
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Host.MoviesPlayed.Add(path);
            return true;
        }
    }
}
