// Stand-in for the Unity engine (UnityEngine): the player's driver, for the host program and the tests (outside namespace UnityEngine).
namespace UnityEngine.StandIn {
    public static class Player {
        public static bool IsQuit => Engine.quit;
        public static int Frame => Time.frameCount;
        public static void LoadFirstScene() => Load("logo");
        public static void Load(string scene) => Engine.LoadScene(scene, false);
        public static void Step() => Engine.Step();
        // Sends OnApplicationPause(paused) to every script, as a device does when the app goes to or comes back from the background.
        public static void Pause(bool paused) {
            foreach (UnityEngine.MonoBehaviour mb in Engine.behaviours.ToArray()) if (!mb.destroyed) Engine.Invoke(mb, "OnApplicationPause", paused, true);
        }
        // The phone's platform makes another local player (as after the app's data is cleared), which it signs in from now on.
        public static void NewLocalPlayer() => AndroidDevice.NewLocalPlayer();
        // Runs frames until Application.Quit or the frame limit; answers the number of frames run.
        public static int Run(int maxFrames) {
            int n = 0;
            for (; n < maxFrames && !Engine.quit; n++) Engine.Step();
            return n;
        }
        // Network transfers in flight (WWW, the HTTP plug-in): each frame first waits for them (10 s at most each),
        // so an answer always arrives in the frame after its request and runs repeat exactly, whatever the wall clock.
        static readonly System.Collections.Generic.List<System.Threading.Tasks.Task> transfers = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
        public static void Track(System.Threading.Tasks.Task transfer) { lock (transfers) transfers.Add(transfer); }
        internal static void WaitForTransfers() {
            System.Threading.Tasks.Task[] all;
            lock (transfers) { all = transfers.ToArray(); transfers.Clear(); }
            foreach (var t in all) t.Wait(System.TimeSpan.FromSeconds(10));
        }
        // Scenes and prefabs are Unity assets and are not written: a loaded scene is its root script only, a prefab with no file
        // a blank placeholder. A driver (a test) lays here what the asset would hold:
        // SceneLoading: the scene's name and its root script (null when it has none), before anything of the scene wakes;
        public static event System.Action<string, MonoBehaviour> SceneLoading;
        internal static void OnSceneLoading(string scene, MonoBehaviour root) => SceneLoading?.Invoke(scene, root);
        // PlaceholderLoaded: the asset's path and its placeholder, when Resources or an asset bundle first makes it;
        public static event System.Action<string, GameObject> PlaceholderLoaded;
        internal static void OnPlaceholderLoaded(string path, GameObject placeholder) => PlaceholderLoaded?.Invoke(path, placeholder);
        // Laid: the driver laid all a prefab holds on its placeholder; it and its parts then add no script that GetComponent asks for.
        public static void Laid(GameObject prefab) => prefab.Lay();
        // Destroys every object and clears time, scene, PlayerPrefs (in memory) and caches, so that runs in one process start alike.
        public static void Reset() { SceneLoading = null; PlaceholderLoaded = null; Engine.Reset(); }
    }
}
