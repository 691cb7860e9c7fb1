using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using GameServerStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a coroutine for a test, as any script would.</summary>
class Runner : MonoBehaviour
{
    public bool done;

    public IEnumerator Run(IEnumerator routine)
    {
        yield return StartCoroutine(routine);
        done = true;
    }
}

/// <summary>A test fails when a script threw on the way (Unity would only have logged it).</summary>
public abstract class GameTest : IDisposable
{
    public void Dispose()
    {
        Assert.Empty(Engine.exceptions);
    }
}

/// <summary>
/// The tests' host: resets the engine, PlayerPrefs and the singletons, makes the objects a level's scripts look up,
/// runs frames, and starts the stand-in server.
/// </summary>
static class Game
{
    public const float Dt = 0.1f;
    static GameServer server;
    static StringWriter log = new StringWriter();

    public static GameServer Server
    {
        get { return server; }
    }

    /// <summary>What the game printed since the reset.</summary>
    public static string Log
    {
        get { return log.ToString(); }
    }

    /// <summary>
    /// A clean engine, billing and server; <paramref name="prefs"/> runs before SystemCtrl reads the saved values, then the
    /// ads are set up as the boot does (unless <paramref name="boot"/> is false).
    /// </summary>
    public static void Reset(Action prefs = null, bool boot = true, bool newServer = true)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        foreach (Type t in new[] { typeof(SystemCtrl), typeof(SoundPlayer), typeof(Communicate), typeof(LAppLive2DManager) }) {
            typeof(Singleton<>).MakeGenericType(t).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        foreach (string e in new[] { "purchaseSucceededEvent", "purchaseFailedEvent", "queryInventorySucceededEvent" }) {
            typeof(GoogleIABManager).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        foreach (string products in new[] { "paid", "owned" }) {
            object set = typeof(GoogleIAB).GetField(products, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            set.GetType().GetMethod("Clear").Invoke(set, null);
        }
        if (newServer || server == null) {
            if (server != null) {
                server.Dispose();
            }
            server = new GameServer();
        }
        Communicate.serverUrl = server.Url;
        log = new StringWriter();
        Console.SetOut(log);
        if (prefs != null) {
            prefs();
        }
        if (boot) {
            SystemCtrl.instance.adInit();
        }
    }

    /// <summary>An object in the level (under the parent, if one is given) with these components.</summary>
    public static GameObject Make(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.parent = parent.transform;
        }
        foreach (Type t in components) {
            go.AddComponent(t);
        }
        return go;
    }

    public static GameObject Make(string name, params Type[] components)
    {
        return Make(null, name, components);
    }

    public static T Make<T>(string name) where T : Component
    {
        return Make(name, typeof(T)).GetComponent<T>();
    }

    /// <summary>Like Make, switched off: what the scripts show later.</summary>
    public static GameObject Hidden(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Make(parent, name, components);
        go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Engine.Prefab(name);
        foreach (Type t in components) {
            go.AddComponent(t);
        }
        return go;
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static T Child<T>(GameObject parent, string name)
    {
        return parent.transform.FindChild(name).gameObject.GetComponent<T>();
    }

    /// <summary>"UI Root" with what SystemCtrl and Communicate look for under it, hidden: Collider, Dialog, DialogCollider, Error.</summary>
    public static GameObject UiRoot()
    {
        GameObject root = Make("UI Root", typeof(UIRoot));
        Hidden(root, "Collider");
        Hidden(root, "DialogCollider");
        Make(Hidden(root, "Dialog"), "DialogLabel", typeof(UILabel));
        Make(Hidden(root, "Error"), "ErrorLabel", typeof(UILabel));
        return root;
    }

    /// <summary>Whether the child of that name under the parent is switched on.</summary>
    public static bool Shown(GameObject parent, string name)
    {
        return parent.transform.FindChild(name).gameObject.activeSelf;
    }

    public static string Error(GameObject uiRoot)
    {
        Transform error = uiRoot.transform.FindChild("Error");
        return error.gameObject.activeSelf ? error.FindChild("ErrorLabel").GetComponent<UILabel>().text : null;
    }

    /// <summary>Loads the level; <paramref name="put"/> puts its objects in, as the scene would.</summary>
    public static void Load(string level, Action put = null)
    {
        Engine.levelLoaded = name => {
            if (name == level && put != null) {
                put();
            }
        };
        Application.LoadLevel(level);
        Engine.Step(Dt);
    }

    public static void Frames(float seconds, float dt = Dt)
    {
        for (int i = (int)Math.Round(seconds / dt); i > 0; i--) {
            Engine.Step(dt);
        }
    }

    /// <summary>Runs frames until the condition holds (false after the limit); the server answers in real time.</summary>
    public static bool RunUntil(Func<bool> done, int maxFrames = 3000, float dt = Dt)
    {
        for (int i = 0; i < maxFrames && !done(); i++) {
            Engine.Step(dt);
            Thread.Sleep(1);
        }
        return done();
    }

    public static void Run(IEnumerator routine)
    {
        Runner runner = Make<Runner>("Runner");
        runner.StartCoroutine(runner.Run(routine));
        Assert.True(RunUntil(() => runner.done));
    }

    /// <summary>A player registered on the server, its guid saved: as registration leaves it. Needs UiRoot.</summary>
    public static void Register()
    {
        Run(Communicate.instance.Resist());
        SystemCtrl.instance.SetInit();
        SystemCtrl.instance.SetGuid(Communicate.instance.GetGuid());
    }

    /// <summary>Another registered player with this score on the server; register the player after it. Needs UiRoot.</summary>
    public static void Rival(ulong score)
    {
        Register();
        Run(Communicate.instance.Login(0));
        Communicate.instance.SetScoreValue(score);
        Run(Communicate.instance.SetScore());
    }

    /// <summary>The host's tap on a point of the screen.</summary>
    public static void Tap(float x, float y)
    {
        Drag(x, y, x, y);
    }

    public static void Drag(float x0, float y0, float x1, float y1)
    {
        Input.mousePosition = new Vector3(x0, y0, 0f);
        Input.SetMouseButton(0, true);
        Engine.Step(Dt);
        Input.mousePosition = new Vector3(x1, y1, 0f);
        Engine.Step(Dt);
        Input.SetMouseButton(0, false);
        Engine.Step(Dt);
    }

    /// <summary>A loopback HTTP server on a free port that answers every request with this body; dispose it to stop.</summary>
    public static HttpListener Serve(string body, out string url)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() => {
            try {
                while (true) {
                    HttpListenerContext context = listener.GetContext();
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            } catch (Exception) {
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
