// Stand-in for the Unity engine, which cannot run here: only the members that the game and its
// player call, and a small frame loop (Awake, Start, Update, InvokeRepeating, delayed Destroy and
// the scene switch at the end of a frame). Sounds and animations have no device: they print a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

/// <summary>
/// This stub's Object has no == overload, so a destroyed object still compares unequal to null,
/// unlike Unity, where it compares equal.
/// </summary>
public class Object
{
    public string name;

    // Copies a game object with its children and components. References inside the copy point
    // into the copy, and its events have no listeners.
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Clone((GameObject)(Object)original, map);
        copy.transform.SetParent(parent);
        foreach (Component component in map.Values.OfType<Component>()) {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                object value = field.GetValue(component);
                if (value is Object reference && map.TryGetValue(reference, out Object mapped)) {
                    field.SetValue(component, mapped);
                } else if (value is UnityEventBase) {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
        }
        return (T)(Object)copy;
    }

    static GameObject Clone(GameObject source, Dictionary<Object, Object> map) {
        GameObject copy = new GameObject(source.name) { active = source.active };
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (Component component in source.components.Skip(1)) {
            Component componentCopy = (Component)component.MemberwiseClone();
            componentCopy.gameObject = copy;
            copy.components.Add(componentCopy);
            map[component] = componentCopy;
        }
        foreach (Transform child in source.transform.children) {
            Clone(child.gameObject, map).transform.SetParent(copy.transform);
        }
        return copy;
    }

    // Removes a game object with its children at the end of the frame, or after t seconds.
    public static void Destroy(Object obj, float t = 0f) => Engine.Schedule((GameObject)obj, t, 0f, ((GameObject)obj).Remove);

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    // The loaded scene's objects, in the order they were made.
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true, destroyed;

    public GameObject(string name) {
        this.name = name;
        AddComponent<Transform>();
        all.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Setting an object active does not run its Awake here, unlike Unity, where activation calls
    /// Awake at once if it has not run yet.
    /// </summary>
    public void SetActive(bool value) => active = value;

    /// <summary>
    /// Awake is not called here, unlike Unity, which runs it inside AddComponent on an active
    /// object; in this stub it waits for the next lifecycle pass.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    internal void Remove() {
        destroyed = true;
        all.Remove(this);
        foreach (Transform child in transform.children) {
            child.gameObject.Remove();
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }
    public Vector3 localScale = new Vector3(1, 1, 1);

    public void SetParent(Transform newParent) {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    // 0 before Awake, 1 before Start, 2 once started.
    internal int stage;

    public static void print(object message) => Console.WriteLine(message);

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Engine.Schedule(gameObject, time, repeatRate, () => Engine.Call(this, methodName));
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
}

public class Canvas : Component { }

public class AudioClip : Object { }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("Sound: " + clip.name + " at volume " + volumeScale);
}

public class Animator : Component
{
    public void Play(string stateName) => Console.WriteLine("Animation: " + gameObject.name + " plays " + stateName);
}

public enum KeyCode { Escape }

public static class Input
{
    internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

    // Not Unity's own: the player holds a key down for the next frame.
    public static void Press(KeyCode key) => down.Add(key);

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

    public static void SetInt(string key, int value) => ints[key] = value;
}

public static class Random
{
    static System.Random random = new System.Random();

    /// <summary>
    /// The seed feeds System.Random, so the same seed gives different numbers than Unity's Random
    /// does.
    /// </summary>
    public static void InitState(int seed) => random = new System.Random(seed);

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

// Not Unity's own: the clock and the frame, which the player drives.
public static class Engine
{
    static float time;
    static readonly List<(float due, float rate, GameObject owner, Action action)> timers = new List<(float, float, GameObject, Action)>();

    internal static void Schedule(GameObject owner, float delay, float rate, Action action) => timers.Add((time + delay, rate, owner, action));

    internal static void Call(MonoBehaviour behaviour, string method) =>
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

    static void Each(int stage, string method) {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
            if (behaviour.stage == stage && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy) {
                behaviour.stage = Math.Min(stage + 1, 2);
                Call(behaviour, method);
            }
        }
    }

    internal static void Lifecycle() {
        Each(0, "Awake");
        Each(1, "Start");
    }

    public static void Frame(float deltaTime) {
        time += deltaTime;
        Lifecycle();
        Each(2, "Update");
        for (int i = 0; i < timers.Count; i++) {
            var timer = timers[i];
            if (timer.owner.destroyed) {
                timers.RemoveAt(i--);
            } else if (timer.due <= time) {
                if (timer.rate > 0) {
                    timers[i] = (timer.due + timer.rate, timer.rate, timer.owner, timer.action);
                } else {
                    timers.RemoveAt(i--);
                }
                timer.action();
            }
        }
        Input.down.Clear();
        SceneManager.Switch();
    }
}
