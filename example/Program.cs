// The host's part: a console program in Unity's place. It lays out the scenes (scenes are not
// written), runs frames and reads commands, one a line, from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JALMEDEX;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Length of one simulated frame, 1/30 s (about 0.0333 s). Every Host.Frame call here advances
    /// by it, so "wait 1" runs 30 frames.
    /// </summary>
    public const float FrameTime = 1.0f / 30.0f;

    /// <summary>
    /// The launcher scene; the game scene is laid out when it loads
    /// </summary>
    public static void LayOutLauncher()
    {
        // The handler is attached before the launcher exists, so a scene load that the launcher
        // starts on a later frame is already caught.
        SceneManager.sceneLoaded += OnSceneLoaded;
        new GameObject("Launcher").AddComponent<ResourceLauncher>();
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only a scene named "game" is laid out. The handler is never removed here, so each load
        // of "game" builds its objects again.
        if (scene.name == "game")
        {
            LayOutGame();
        }
    }

    public static void LayOutGame()
    {
        // Show finds the camera through the MainCamera tag, using FindWithTag, to print the camera
        // line.
        GameObject camObj = new GameObject("Main Camera");
        camObj.tag = "MainCamera";
        camObj.transform.position = new Vector3(0, 0, -10);
        Camera cam = camObj.AddComponent<Camera>();

        // The colour system gets the camera and six surface colours, each with alpha 1, before any
        // frame runs.
        GameColorSys colorSys = new GameObject("GameColorSys").AddComponent<GameColorSys>();
        colorSys.m_cam = cam;
        colorSys.m_surfaceColorArray.AddRange(new Color[]
        {
            new Color(0.55f, 0.8f, 0.95f, 1f), new Color(0.6f, 0.9f, 0.6f, 1f), new Color(0.95f, 0.85f, 0.5f, 1f),
            new Color(0.95f, 0.6f, 0.55f, 1f), new Color(0.75f, 0.6f, 0.95f, 1f), new Color(0.9f, 0.9f, 0.9f, 1f),
        });

        new GameObject("PRISABEXManager").AddComponent<PRISABEXManager>();
        new GameObject("GameManager").AddComponent<GameManager>();

        // Test UI: two buttons and a fever slider as named children of TestCanvas, so PathOf
        // prints them as, for example, "TestCanvas/Slider_Fever".
        GameObject canvas = new GameObject("TestCanvas");
        canvas.AddComponent<Canvas>();
        GameColorChangeSystemTest colorTest = canvas.AddComponent<GameColorChangeSystemTest>();
        colorTest.m_preBtn = UiChild<Button>(canvas, "Button_PreColor");
        colorTest.m_nextBtn = UiChild<Button>(canvas, "Button_NextColor");
        UiChild<Slider>(canvas, "Slider_Fever").gameObject.AddComponent<FeverTestSlider>();
    }

    public static void LayOutAds()
    {
        // Resources.Load gives null when there is no "AdvSystem" resource, and the next line would
        // then throw. The clone is renamed to the prefab's name because Instantiate appends
        // "(Clone)".
        GameObject prefab = Resources.Load("AdvSystem") as GameObject;
        UnityEngine.Object.Instantiate(prefab).name = prefab.name;
    }

    private static T UiChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new child's local transform as it is when it is parented.
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}

public static class Commands
{
    /// <summary>
    /// Handler for the "ad" command; while it is null, "ad" is reported as an unknown command.
    /// </summary>
    public static Action<string> Ad;

    /// <summary>
    /// Frames at the pace of the clock, for a scene that waits on real answers (the ad server)
    /// </summary>
    public static bool RealTime;

    /// <summary>
    /// Runs one command line; false when the program should end
    /// </summary>
    public static bool Run(string line)
    {
        // Words are split on spaces with empty entries dropped, so "click   X" still gives two
        // words and a blank line does nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "wait":
                // Argument words are read without length checks, so a command missing its argument
                // throws IndexOutOfRangeException. Numbers use the invariant culture, so "0.5"
                // parses the same in every locale.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Report(Host.Click(words[1]), words[1]);
                break;
            case "press":
                GameObject pressed = Host.Find(words[1]);
                // && stops before Press when the name is not found, and "not found" is printed for
                // either failure.
                Report(pressed != null && Host.Press(pressed), words[1]);
                break;
            case "touch":
                // Any word other than "down" counts as a release.
                Host.Touch(words[1] == "down");
                break;
            case "slide":
                GameObject sliderObj = Host.Find(words[1]);
                Slider slider = sliderObj == null ? null : sliderObj.GetComponent<Slider>();
                Report(slider != null, words[1]);
                if (slider != null)
                {
                    slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                }
                break;
            case "java":
                // The words after the method name are passed as strings. For example, "java
                // onResult 200 ok none" calls onResult with {"200", "ok", "none"}.
                AndroidJavaProxy proxy = LastProxyWith(words[1]);
                Report(proxy != null, "proxy");
                if (proxy != null)
                {
                    object[] args = new object[words.Length - 2];
                    Array.Copy(words, 2, args, 0, args.Length);
                    proxy.Invoke(words[1], args);
                }
                break;
            case "show":
                Show();
                break;
            // The break is inside the if, so with no handler this case goes on to print the
            // unknown-command message.
            case "ad":
                if (Ad != null)
                {
                    Ad(words[1]);
                    break;
                }
                Console.WriteLine("unknown command: " + line);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        // Every command except "quit" ends here, so a quit requested by the scene during the
        // command also stops the loop.
        return !Host.QuitRequested;
    }

    public static void Wait(float seconds)
    {
        // The 0.0001 margin absorbs rounding in the summed float frame times. After 30 steps, t
        // may land just under 1, and without the margin "wait 1" could run a 31st frame. The loop
        // also stops early once a quit is requested.
        for (float t = 0; t < seconds - 0.0001f && !Host.QuitRequested; t += Scenes.FrameTime)
        {
            Host.Frame(Scenes.FrameTime);
            if (RealTime)
            {
                // (int) truncates 33.33 ms to 33 ms per frame.
                System.Threading.Thread.Sleep((int)(Scenes.FrameTime * 1000));
            }
        }
    }

    /// <summary>
    /// The last proxy handed to the Java side that has the method: the phone answers each call on its own proxy
    /// </summary>
    private static AndroidJavaProxy LastProxyWith(string method)
    {
        // Searches the newest recorded call first, then each call's arguments in order. The first
        // proxy whose type has a public method of that name wins, so an older request's proxy is
        // reached only when no later call passed one with that method.
        for (int i = AndroidJavaObject.Calls.Count - 1; i >= 0; i--)
        {
            foreach (object arg in AndroidJavaObject.Calls[i].Args)
            {
                if (arg is AndroidJavaProxy proxy && proxy.GetType().GetMethods().Any(m => m.Name == method))
                {
                    return proxy;
                }
            }
        }
        return null;
    }

    private static void Report(bool found, string name)
    {
        if (!found)
        {
            Console.WriteLine("not found: " + name);
        }
    }

    private static void Show()
    {
        // Values are printed with "0.##", at most two decimals. For example, a camera at (0, 0,
        // -10) prints as "(0, 0, -10)" and 0.333 prints as "0.33".
        GameObject cam = GameObject.FindWithTag("MainCamera");
        if (cam != null)
        {
            Vector3 p = cam.transform.position;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "camera: ({0:0.##}, {1:0.##}, {2:0.##}) background ", p.x, p.y, p.z)
                + RGB(cam.GetComponent<Camera>().backgroundColor));
        }
        foreach (GameObject go in Host.Objects)
        {
            // Inactive objects are skipped by each of the three checks.
            Text text = go.GetComponent<Text>();
            if (text != null && go.activeInHierarchy)
            {
                Console.WriteLine(PathOf(go.transform) + ": " + text.text);
            }
            // the colour test scripts' effects: the skier's texture and the landscape's fever blend
            MeshRenderer mesh = go.GetComponent<MeshRenderer>();
            if (mesh != null && go.activeInHierarchy && mesh.sharedMaterial != null && mesh.sharedMaterial.mainTexture != null)
            {
                Console.WriteLine(PathOf(go.transform) + ": texture " + mesh.sharedMaterial.mainTexture.name);
            }
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            // Only sprites tagged LandscapeTag are printed.
            if (sprite != null && go.activeInHierarchy && go.tag == "LandscapeTag")
            {
                Console.WriteLine(PathOf(go.transform) + ": colour " + RGB(sprite.color));
            }
        }
    }

    private static string RGB(Color c)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", c.r, c.g, c.b);
    }

    private static string PathOf(Transform t)
    {
        string path = t.name;
        // Walks up to the root, putting each parent's name in front. For example, Button_NextColor
        // under TestCanvas gives "TestCanvas/Button_NextColor".
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        return path;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // "ads" as the first argument starts the ad scene instead of the launcher. One frame then
        // runs, so the scene has had a frame before the first command is read.
        if (args.Length > 0 && args[0] == "ads")
        {
            AdScene.Start();
        }
        else
        {
            Scenes.LayOutLauncher();
        }
        Host.Frame(Scenes.FrameTime);
        string line;
        // Input ends at the end of the stream, or when Run returns false.
        while ((line = Console.ReadLine()) != null && Commands.Run(line))
        {
        }
        // AdScene.Stop is called on both paths, the launcher path included.
        AdScene.Stop();
    }
}
