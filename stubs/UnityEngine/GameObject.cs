// Plain stand-in for the game engine: not the engine. Scene objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool destroyed;
    public bool activeSelf = true;
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(new Transform());
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy
    {
        get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public bool active
    {
        get { return activeInHierarchy; }
        set { SetActive(value); }
    }

    /// <summary>
    /// Only the flag changes; no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value) { activeSelf = value; }

    public void SetActiveRecursively(bool value)
    {
        activeSelf = value;
        for (int i = 0; i < transform.childCount; i++) { transform.GetChild(i).gameObject.SetActiveRecursively(value); }
    }

    public T GetComponent<T>() where T : Component
    {
        foreach (Component c in components)
        {
            if (c is T) { return (T)c; }
        }
        return null;
    }

    public T[] GetComponents<T>() where T : Component
    {
        List<T> found = new List<T>();
        foreach (Component c in components)
        {
            if (c is T) { found.Add((T)c); }
        }
        return found.ToArray();
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    // 像引擎的序列化那样, 空的公有 List<> 字段给一个空表
    public Component AddComponent(Type type)
    {
        Component c = (Component)Activator.CreateInstance(type);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
            {
                f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
        return Attach(c);
    }

    internal Component Attach(Component c)
    {
        c.go = this;
        // Components take the object's name when attached and keep it if the object is renamed. In
        // Unity a component's name is always its object's name.
        c.name = name;
        components.Add(c);
        return c;
    }

    public void SendMessage(string method) { SendMessage(method, null); }

    public void SendMessage(string method, object value)
    {
        foreach (Component c in components.ToArray())
        {
            MethodInfo m = Engine.FindMethod(c, method);
            if (m == null) { continue; }
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    // "Root/child/child", 从根对象按名字找
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject g in Engine.objects)
        {
            // Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
            // active ones.
            if (g.transform.parent != null || g.name != names[0]) { continue; }
            Transform t = g.transform;
            for (int i = 1; i < names.Length && t != null; i++) { t = t.FindChild(names[i]); }
            if (t != null) { return t.gameObject; }
        }
        return null;
    }
}

}
