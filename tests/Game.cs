using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The program as the tests run it: the game server stand-in in-process on a free 127.0.0.1 port,
/// the shipped data files, and the engine's frames from scene "logo" on. Dispose resets the game's
/// statics and the engine and stops the server, so the next test starts alike.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly GameServer.WebServer Server;

    /// <summary>
    /// Statics the game forgets only on a new start of the program, with the values a start finds (plain values and those
    /// null at the start): the options it reads once from PlayerPrefs (which the engine's reset empties), the server data and
    /// patch URL of the last server, the platform plug-ins, the server time's base, the battle's mode, result and pressed
    /// attack button, the mission alarm's lock, the loading screen's next scene, the last tabs and preview of screens, and
    /// NGUI's touch state (its touch lock runs to a time of the engine's clock, which the engine's reset sets back to 0).
    /// </summary>
    static readonly (FieldInfo, object)[] Kept = new[] { typeof(ConfigUI), typeof(PatchSystem), typeof(ServerInfo), typeof(Plugins),
            typeof(WWWUtil), typeof(LevelPlayData), typeof(ClickSkill), typeof(MissionAlarmUI), typeof(SceneLoading),
            typeof(StageListNormalMission), typeof(SceneHeroInfo_Intergration), typeof(SceneComicsCard), typeof(LobbyPreviewManager),
            typeof(UICamera) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string) || f.GetValue(null) == null))
        .Select(f => (f, f.GetValue(null))).ToArray();

    [ModuleInitializer]   // before any test runs the game
    internal static void TakeKept() => RuntimeHelpers.RunClassConstructor(typeof(Game).TypeHandle);

    Game()
    {
        Server = new GameServer.WebServer(FreePort());
        Server.Start();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Top(), "Assets"));
        Player.Reset();
        Player.SceneLoading += (name, root) => { if (root != null) Lists(root); };   // and OnScene's, after its lay
        // The game's patch server setting, set before the title reads the shipped one.
        PatchSystem.custom_base_url = Server.Url;
    }

    /// <summary>Starts the program from scene "logo" and runs it into the lobby.</summary>
    /// <param name="starting">sets up the player's state as the game server stand-in creates it, before the sign-in reads it</param>
    /// <param name="laying">lays what the scenes on the way hold (OnScene's hooks), before the program starts</param>
    /// <param name="chat">the chat server stand-in the server data file names, where the test runs one</param>
    public static Game ToLobby(Action<GameServer.Player> starting = null, Action laying = null, ChatService chat = null)
    {
        var game = new Game();
        game.Server.Starting = starting;
        if (chat != null)
            game.Server.ChatPort = chat.Port;
        laying?.Invoke();
        Player.Load("logo");
        game.StepUntil(() => Application.loadedLevelName == "lobby" && Global.me.userId != 0, 3000);
        return game;
    }

    /// <summary>Runs frames until done holds (at most frames of them), and asserts that it does.</summary>
    public void StepUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done() && !Player.IsQuit; i++)
            Player.Step();
        Assert.True(done());
    }

    public void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            Player.Step();
    }

    public void Dispose()
    {
        // A new start of the program finds the game's statics fresh, but the tests share one process: what the game keeps
        // in statics past a return to the title (which runs LevelLoader.Reset(true)) is cleared here, by its own wipes ...
        LevelPlayData.Restart();
        AssetBundleLoader.ClearCacheAll();
        SceneAlliance.ClearRefreshTime();
        EffectController.Clear();
        Plugins.Destroy();
        Global.BeAppStartedAndSignIn = false;
        // ... and where it has none, by setting back the values a start finds (see Kept).
        foreach ((FieldInfo field, object value) in Kept)
            field.SetValue(null, value);
        InControl.InputManager.ActiveDevice.Direction.Vector = Vector2.zero;   // the pad's stick let go
        Player.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
        Server.Stop();
    }

    /// <summary>The screen shown now, when it carries T (asked without a placeholder's answer, which would add T).</summary>
    public static T Screen<T>() where T : Component
    {
        GameObject scene = Global.sceneMgr?.GetCurrentScene();
        return scene != null && scene.activeInHierarchy ? scene.GetComponents<T>().FirstOrDefault() : null;
    }

    /// <summary>Runs frames until screen T is shown and a few more (its Start and first answers); returns it.</summary>
    public T Shown<T>(int frames = 300) where T : Component
    {
        StepUntil(() => Screen<T>() != null, frames);
        Step(5);
        return Screen<T>();
    }

    /// <summary>Switches to the scene as the lobby's menus do, and waits until its screen T is shown.</summary>
    public T Open<T>(SCENE scene) where T : Component
    {
        Global.sceneMgr.SwitchScene(scene);
        return Shown<T>();
    }

    // --- What scene and prefab assets hold: the stand-in doesn't write them, the tests lay it through the engine's hooks.

    /// <summary>
    /// As a scene with root script T loads, before anything of it wakes, lay sets what the scene asset holds.
    /// scene: a scene whose root script's name the scene's own doesn't tell, the only one laid; its root T is made here.
    /// </summary>
    public static void OnScene<T>(Action<T> lay, string scene = null) where T : MonoBehaviour
    {
        Player.SceneLoading += (name, root) =>
        {
            GameObject made = root == null && name == scene ? Part(null, typeof(T).Name) : null;
            if (made != null)   // woken once laid, as the scene's own root
            {
                made.SetActive(false);
                (made.name, root) = (typeof(T).Name, made.GetComponent<T>());
            }
            if (!(root is T t) || scene != null && name != scene)
                return;
            lay(t);
            Lists(t);
            made?.SetActive(true);
        };
    }

    /// <summary>A blank placeholder object (a part of a scene or prefab asset) under parent.</summary>
    public static GameObject Part(Component parent, string name)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("part/" + name));
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    public static T Part<T>(Component parent, string name = null) where T : Component => Part(parent, name ?? typeof(T).Name).GetComponent<T>();

    /// <summary>Gives owner's array or list field n items: parts under owner, or fresh records of a plain class.</summary>
    public static void Fill(Component owner, string field, int n)
    {
        FieldInfo f = owner.GetType().GetField(field);
        Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        IList items = t.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
        for (int i = 0; i < n; i++)
        {
            object item = e == typeof(GameObject) ? Part(owner, field)
                : typeof(Component).IsAssignableFrom(e) ? Part(owner, field).GetComponent(e) : Activator.CreateInstance(e);
            if (t.IsArray) items[i] = item; else items.Add(item);
        }
        f.SetValue(owner, items);
    }

    /// <summary>Gives each empty array of objects of c, and of the scripts in its fields, n parts.</summary>
    public static void FillAll(Component c, int n, int depth = 0)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type e = f.FieldType.GetElementType();
            if (f.GetValue(c) is Array a && a.Length == 0 && (e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e)))
                Fill(c, f.Name, n);
            else if (depth < 1 && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Component part && part != null)
                FillAll(part, n, depth + 1);
        }
    }

    /// <summary>The cell size and line count a scene sets on the lists under root, where they have none.</summary>
    public static void Lists(Component root)
    {
        foreach (UIReuseScrollView list in root.GetComponentsInChildren<UIReuseScrollView>(true))
            if (list.CellWidth == 0)
                (list.CellWidth, list.CellHeight, list.LineCount) = (100, 100, 1);
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static string Top([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));
}
