// Plain stand-in for the game engine: not the engine. Components and asset placeholders.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Component : Object
{
    internal GameObject go;
    internal bool started;
    // 引擎里已销毁的组件一碰就抛异常
    public GameObject gameObject { get { if (go.destroyed) { throw new MissingReferenceException(go.name); } return go; } }
    public Transform transform { get { return gameObject.transform; } }
    public Collider collider { get { return go.GetComponent<Collider>(); } }
    public Animation animation { get { return go.GetComponent<Animation>(); } }

    public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

    // 自己和子孙里的, 只要激活的
    public T[] GetComponentsInChildren<T>() where T : Component
    {
        List<T> found = new List<T>();
        Collect(transform, found);
        return found.ToArray();
    }

    private static void Collect<T>(Transform t, List<T> found) where T : Component
    {
        if (!t.gameObject.activeInHierarchy) { return; }
        foreach (Component c in t.gameObject.components)
        {
            if (c is T) { found.Add((T)c); }
        }
        for (int i = 0; i < t.childCount; i++) { Collect(t.GetChild(i), found); }
    }

    /// <summary>
    /// With no matching method this does nothing, unlike Unity, whose SendMessage logs an error by
    /// default when no receiver exists.
    /// </summary>
    public void SendMessage(string method) { go.SendMessage(method, null); }
    public void SendMessage(string method, object value) { go.SendMessage(method, value); }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine); }
    public void StopAllCoroutines() { Engine.Stop(this); }
    public void InvokeRepeating(string method, float delay, float rate) { Engine.Repeat(this, method, delay, rate); }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal float until;
}

public class Transform : Component
{
    private Transform parentTransform;
    private List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Quaternion localRotation;

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            // Reparenting keeps localPosition here, so the world position shifts, unlike Unity's
            // parent setter, which keeps the world position.
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = value;
            if (value != null) { value.children.Add(this); }
        }
    }

    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }

    public Transform FindChild(string childName)
    {
        foreach (Transform t in children)
        {
            if (t.gameObject.name == childName) { return t; }
        }
        return null;
    }

    public Vector3 position
    {
        // Only parent positions are added; parent rotation and scale are ignored, unlike Unity,
        // which applies the full parent transform.
        get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
        set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
    }

    // 不做旋转运算: rotation 与 localRotation 是同一个存值
    public Quaternion rotation
    {
        get { return localRotation; }
        set { localRotation = value; }
    }
}

public class Collider : Behaviour { }

public class AnimationState
{
    public float speed = 1;
}

public class Animation : Behaviour
{
    private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
    public string clip;
    public string lastPlayed;

    public bool Play()
    {
        if (clip != null) { lastPlayed = clip; }
        return lastPlayed != null;
    }

    public bool Play(string name)
    {
        clip = name;
        return Play();
    }

    public AnimationState this[string name]
    {
        get
        {
            AnimationState s;
            if (!states.TryGetValue(name, out s)) { s = new AnimationState(); states[name] = s; }
            return s;
        }
    }
}

public class Camera : Behaviour
{
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    public Shader replacementShader;
    public string replacementTag;

    public void SetReplacementShader(Shader shader, string tag)
    {
        replacementShader = shader;
        replacementTag = tag;
    }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public AudioClip lastPlayed;
    public float volume = 1;
    public bool loop;

    /// <summary>
    /// Records the clip in lastPlayed and plays nothing, unlike Unity, which starts playback.
    /// </summary>
    public void Play() { lastPlayed = clip; }
}

public class Shader : Object { }
public class Mesh : Object { }
public class Material : Object { }
public class AudioClip : Object { }

}
