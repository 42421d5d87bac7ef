using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests share: a fresh scene, frames, and the Inspector's fields.</summary>
static class Scene
{
    /// <summary>Loads an empty scene, so the objects a test makes stand alone.</summary>
    public static void New()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.AddScene(() => { }));
    }

    public static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++) Engine.Frame(deltaTime);
    }

    public static T Add<T>(string name, string tag = "Untagged") where T : Component =>
        new GameObject(name) { tag = tag }.AddComponent<T>();

    /// <summary>What the scripts write to the console while the action runs.</summary>
    public static string Console(System.Action action)
    {
        var old = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try { action(); } finally { System.Console.SetOut(old); }
        return log.ToString();
    }

    public static GameObject Switched(string name, bool active)
    {
        var obj = new GameObject(name);
        obj.SetActive(active);
        return obj;
    }

    public static GameObject Prefab(string tag)
    {
        var prefab = GameObject.Prefab(tag);
        prefab.tag = tag;
        return prefab;
    }

    /// <summary>Sets a serialized field, as the Inspector does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
