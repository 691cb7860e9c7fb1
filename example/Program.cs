// The start: plays Unity's part for the game's scripts on the stand-ins. It boots the game, presses Start on the
// title as a first launch, registers on the Init level against the stand-in server, and stops when the Story loads.
using System;
using System.Diagnostics;
using System.Threading;
using GameServerStub;
using UnityEngine;

static class Program
{
    static SceneMove sceneMove;

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    // The objects that the level's scripts look up; scenes are not written. The UI Root's children that SystemCtrl
    // and Communicate show (dialogs and input-blocking colliders) start hidden.
    static void PutLevel(string level)
    {
        Console.WriteLine("Level: " + level);
        if (level == "First") {
            Make("FirstCtrl", null).AddComponent<FirstCtrl>();
        } else if (level == "Title" || level == "Init") {
            GameObject uiRoot = Make("UI Root", null);
            Make("DialogLabel", Make("Dialog", uiRoot)).AddComponent<UILabel>();
            Make("ErrorLabel", Make("Error", uiRoot)).AddComponent<UILabel>();
            Make("DialogCollider", uiRoot);
            Make("Collider", uiRoot);
            for (int i = 0; i < uiRoot.transform.childCount; i++) {
                uiRoot.transform.GetChild(i).gameObject.SetActive(false);
            }
            sceneMove = Make("SceneMove", null).AddComponent<SceneMove>();
        }
    }

    // A tap on a button whose click calls the handler, as NGUI delivers it.
    static void Press(EventDelegate.Callback handler)
    {
        GameObject button = new GameObject("Button");
        EventDelegate.Add(button.AddComponent<UIButton>().onClick, handler);
        button.SendMessage("OnClick");
    }

    static int Main()
    {
        using (GameServer server = new GameServer()) {
            Communicate.serverUrl = server.Url;
            Engine.levelLoaded = PutLevel;
            Application.LoadLevel("First");

            string pressed = null;
            Stopwatch clock = Stopwatch.StartNew();
            while (Application.loadedLevelName != "Story") {
                if (clock.Elapsed.TotalSeconds > 30) {
                    Console.WriteLine("The Story level did not come within 30 s; stopped in " + Application.loadedLevelName);
                    return 1;
                }
                Engine.Step(1f / 30f);
                Thread.Sleep(1);
                string level = Application.loadedLevelName;
                if (pressed != level && (level == "Title" || level == "Init")) {
                    pressed = level;
                    Engine.Step(1f / 30f);
                    Press(level == "Title" ? sceneMove.pressStart : sceneMove.pressInit);
                }
            }
            Console.WriteLine("Registered: guid " + SystemCtrl.instance.GetGuid() + ", user id " + Communicate.instance.GetUserID());
            return Engine.exceptions.Count == 0 ? 0 : 1;
        }
    }
}
