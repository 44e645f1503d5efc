// The host's part, as the Unity player does it: the scenes SceneLaunch and SceneLogin, the frames,
// and input from standard input (click PATH, wait N, quit). Prints each Text whose content changes.
// Usage: Player <persistent data folder> <package folder>
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each Text made through Add&lt;T&gt; is listed in texts, and PrintChangedTexts walks that list in
/// order of creation. shown keeps the last content printed for each Text.
/// </summary>
public static class Player
{
    static Dictionary<Text, string> shown = new Dictionary<Text, string>();
    static List<Text> texts = new List<Text>();

    /// <summary>
    /// A null parent leaves the object at the scene root. The active flag is set right away, so the
    /// dialogs below start hidden.
    /// </summary>
    static GameObject Add(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        // Only Text components are tracked; the Images and Buttons made here are never printed.
        T c = Add(name, parent).AddComponent<T>();
        if (c is Text)
            texts.Add(c as Text);
        return c;
    }

    static void BuildSceneLaunch()
    {
        Transform canvas = Add("Canvas", null).transform;
        Transform progress = Add("goProgress", canvas).transform;
        Add<Text>("txtProgress", progress);
        Add<Image>("imgProgressFg", progress);
        Add<Text>("txtStatus", canvas);
        Add<Image>("imgCover", canvas);
        Add<Text>("txtVersion", canvas);
        // Both dialogs are built the same way: inactive, with a content Text and a btnOk Button.
        // Only the Text's name differs.
        foreach (string dialog in new[] { "goDialog", "goAnnounce" })
        {
            Transform t = Add(dialog, canvas, false).transform;
            Add<Text>(dialog == "goDialog" ? "txtContent" : "txtAnnounce", t);
            Add<Button>("btnOk", t);
        }
        // The SceneLaunch component is added after the whole Canvas tree, so every object above
        // exists before it is created.
        Add("SceneLaunch", null).AddComponent<SceneLaunch>();
    }

    public static void RegisterScenes()
    {
        Engine.RegisterScene("SceneLaunch", BuildSceneLaunch);
        // SceneLogin builds no UI here, only the GameMain object.
        Engine.RegisterScene("SceneLogin", () => Add("GameMain", null).AddComponent<GameMain>());
    }

    static string PathOf(Transform t)
    {
        // Builds the path from the root down. For example, txtProgress under goProgress under
        // Canvas gives "Canvas/goProgress/txtProgress", which is the form Click accepts.
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    // The status line's trailing dots alone are no change.
    static void PrintChangedTexts()
    {
        foreach (Text text in texts)
        {
            // A null text counts as empty. Because trailing dots and spaces are trimmed,
            // "Loading..." and "Loading." both become "Loading" and are not printed again.
            string content = (text.text ?? "").TrimEnd('.', ' ');
            string last;
            if (shown.TryGetValue(text, out last) && last == content)
                continue;
            shown[text] = content;
            // last is null when the Text has not been seen, so a Text that starts empty prints
            // nothing. A Text that later becomes empty prints its path with nothing after it,
            // once.
            if (last != null || content != "")
                Console.WriteLine("{0}: {1}", PathOf(text.transform), content);
        }
    }

    public static void Main(string[] args)
    {
        // Both arguments are required; with fewer, indexing args throws before anything runs.
        Application.persistentDataPath = args[0];
        Application.dataPath = args[1];
        Application.isMobilePlatform = true;
        // The build's player settings.
        Application.identifier = "com.example.gameclient";
        Application.version = "1.0";
        RegisterScenes();
        SceneManager.LoadSceneAsync("SceneLaunch");

        BlockingCollection<string> input = new BlockingCollection<string>();
        // Standard input is read on its own thread so the frame loop never blocks. CompleteAdding
        // at the end of input lets the loop see IsCompleted and stop once the queue is drained.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        // command is kept across frames: a click whose Button is not yet active stays pending and
        // is retried after each frame until it succeeds.
        string command = null;
        DateTime waitUntil = DateTime.MinValue;
        while (!Engine.quitRequested)
        {
            Engine.Step();
            PrintChangedTexts();
            Thread.Sleep(15);
            // During a wait, frames keep running and texts keep printing, but no command is taken.
            if (DateTime.Now < waitUntil)
                continue;
            if (command == null && !input.TryTake(out command))
            {
                if (input.IsCompleted)
                    break;
                continue;
            }
            // The command splits at the first space, so "click Canvas/goDialog/btnOk" gives the
            // verb "click" and the path. An empty line or an unknown verb is dropped with no
            // effect.
            string[] words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            if (verb == "quit")
                break;
            if (verb == "click" && !Click(words[1]))
                continue;
            if (verb == "wait")
                waitUntil = DateTime.Now.AddSeconds(double.Parse(words[1]));
            command = null;
        }
        // The program exits with 0 after quit, after the end of input, or when the engine asks to
        // quit.
        Environment.Exit(0);
    }

    // Clicks the Button at PATH once it is active; false until then.
    static bool Click(string path)
    {
        // Only the first '/' splits the path. "Canvas/goDialog/btnOk" finds the root "Canvas" by
        // name, then "goDialog/btnOk" below it through Transform.Find.
        string[] parts = path.Split('/', 2);
        GameObject root = GameObject.Find(parts[0]);
        Transform t = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
        Button button = t == null ? null : t.GetComponent<Button>();
        // The dialogs start inactive, so their btnOk returns false here until the dialog is shown.
        if (button == null || !t.gameObject.activeInHierarchy)
            return false;
        button.onClick.Invoke();
        return true;
    }
}
