// Plain stand-in for the game engine: not the engine. Base object, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Object
{
    public string name;

    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    public static Object Instantiate(Object original)
    {
        GameObject source = original as GameObject;
        if (source == null) { source = ((Component)original).gameObject; }
        Dictionary<object, object> map = new Dictionary<object, object>();
        GameObject copy = CopyTree(source, map);
        // 先建好全部对象, 再拷字段, 子树内的引用才能换成副本
        foreach (KeyValuePair<object, object> pair in map)
        {
            if (pair.Key is Component && !(pair.Key is Transform)) { CopyFields(pair.Key, pair.Value, map); }
        }
        // The copy's root is always active and keeps the source's name, unlike Unity, which keeps
        // the source's active state and adds "(Clone)" to the name.
        copy.activeSelf = true;
        return (Object)map[original];
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        Object copy = Instantiate(original);
        Transform root = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
        root.localPosition = position;
        root.rotation = rotation;
        return copy;
    }

    public static void Destroy(Object o)
    {
        // Only GameObjects are accepted, and they are removed at once. Unity also destroys
        // components and assets, and delays removal until the end of the frame.
        GameObject g = (GameObject)o;
        g.transform.parent = null;
        Engine.Remove(g);
    }

    public static void Destroy(Object o, float t)
    {
        Engine.DestroyLater(o, Time.time + t);
    }

    private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
    {
        GameObject copy = new GameObject(source.name);
        copy.activeSelf = source.activeSelf;
        map[source] = copy;
        map[source.transform] = copy.transform;
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localScale = source.transform.localScale;
        copy.transform.rotation = source.transform.rotation;
        foreach (Component c in source.components)
        {
            if (!(c is Transform)) { map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType())); }
        }
        for (int i = 0; i < source.transform.childCount; i++)
        {
            CopyTree(source.transform.GetChild(i).gameObject, map).transform.parent = copy.transform;
        }
        return copy;
    }

    // 拷所有实例字段 (含私有和基类的), 引擎自己的 Object/Component 字段除外
    private static void CopyFields(object from, object to, Dictionary<object, object> map)
    {
        for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Engine.Declared))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }
    }

    private static object Remap(object value, Dictionary<object, object> map)
    {
        if (value == null) { return null; }
        object found;
        if (map.TryGetValue(value, out found)) { return found; }
        Array array = value as Array;
        if (array != null)
        {
            Array newArray = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) { newArray.SetValue(Remap(array.GetValue(i), map), i); }
            return newArray;
        }
        IList list = value as IList;
        if (list != null && value.GetType().IsGenericType)
        {
            IList newList = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) { newList.Add(Remap(item, map)); }
            return newList;
        }
        return value;
    }
}

}
