// Plain stand-in for the game engine: not the engine. Runs frames of the scene and draws it as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine {

public static class Engine
{
    private class Pending
    {
        public MonoBehaviour owner;
        public Object target;
        public string method;
        public float time, rate;
    }

    internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static List<GameObject> objects = new List<GameObject>();
    private static List<Coroutine> routines = new List<Coroutine>();
    private static List<Pending> invokes = new List<Pending>();
    private static List<Pending> destroys = new List<Pending>();
    private static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
    private static int frame;
    public static List<Exception> Errors = new List<Exception>();

    public static void Reset()
    {
        objects.Clear();
        routines.Clear();
        invokes.Clear();
        destroys.Clear();
        Errors.Clear();
    }

    public static void Step(float seconds)
    {
        frame++;
        Time.time += seconds;
        bool started = true;
        while (started)
        {
            started = false;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || !Live(b)) { continue; }
                b.started = started = true;
                // Awake and OnEnable are never called here, unlike Unity, which calls them before
                // Start.
                Call(b, "Start");
            }
        }
        foreach (MonoBehaviour b in Behaviours())
        {
            if (b.started && Live(b)) { Call(b, "Update"); }
        }
        foreach (Coroutine r in routines.ToArray())
        {
            if (r.owner.go.destroyed) { routines.Remove(r); }
            // A coroutine whose owner is disabled or inactive is only paused and resumes later. In
            // Unity, disabling the script leaves it running, and deactivating the object stops it.
            if (routines.Contains(r) && r.frame < frame && Time.time >= r.until && Live(r.owner)) { Resume(r); }
        }
        foreach (Pending p in invokes.ToArray())
        {
            if (p.owner.go.destroyed) { invokes.Remove(p); }
            else if (Time.time >= p.time && p.owner.gameObject.activeInHierarchy) { p.time += p.rate; Call(p.owner, p.method); }
        }
        foreach (Pending p in destroys.ToArray())
        {
            if (Time.time >= p.time) { destroys.Remove(p); Object.Destroy(p.target); }
        }
        foreach (GameObject g in objects.ToArray())
        {
            Camera camera = g.GetComponent<Camera>();
            if (camera == null || !camera.enabled || !g.activeInHierarchy) { continue; }
            foreach (MonoBehaviour b in Behaviours(g)) { Call(b, "OnPreRender"); }
            // Nothing is drawn between the two calls, unlike Unity, which renders the camera's
            // view in between, so OnPostRender sees settings exactly as OnPreRender left them.
            foreach (MonoBehaviour b in Behaviours(g)) { Call(b, "OnPostRender"); }
        }
    }

    private static bool Live(MonoBehaviour b)
    {
        return b.enabled && !b.go.destroyed && b.gameObject.activeInHierarchy;
    }

    // 脚本按对象创建顺序; 给了对象就只要它上面启用的
    private static List<MonoBehaviour> Behaviours(params GameObject[] only)
    {
        List<MonoBehaviour> list = new List<MonoBehaviour>();
        foreach (GameObject g in only.Length > 0 ? only : objects.ToArray())
        {
            foreach (Component c in g.components)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && (only.Length == 0 || b.enabled)) { list.Add(b); }
            }
        }
        return list;
    }

    internal static MethodInfo FindMethod(Component target, string name)
    {
        if (!(target is MonoBehaviour)) { return null; }
        Dictionary<string, MethodInfo> cache;
        if (!methods.TryGetValue(target.GetType(), out cache)) { methods[target.GetType()] = cache = new Dictionary<string, MethodInfo>(); }
        MethodInfo found;
        if (cache.TryGetValue(name, out found)) { return found; }
        for (Type t = target.GetType(); t != null && found == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(Declared))
            {
                if (m.Name == name) { found = m; break; }
            }
        }
        cache[name] = found;
        return found;
    }

    private static void Call(Component target, string name)
    {
        MethodInfo m = FindMethod(target, name);
        if (m == null) { return; }
        try { m.Invoke(target, null); }
        catch (TargetInvocationException e) { Report(e.InnerException); }
    }

    // 像引擎那样记下脚本的异常, 这一帧照常进行
    private static void Report(Exception e)
    {
        Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        Errors.Add(e);
    }

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
    {
        Coroutine r = new Coroutine();
        r.owner = owner;
        r.routine = routine;
        routines.Add(r);
        Resume(r);
        return r;
    }

    // 跑到下一个 yield; WaitForSeconds 等那么久, 其他值等一帧
    private static void Resume(Coroutine r)
    {
        bool more = false;
        try { more = r.routine.MoveNext(); }
        catch (Exception e) { Report(e); }
        if (!more) { routines.Remove(r); return; }
        r.frame = frame;
        // A yielded Coroutine is waited on for one frame only, unlike Unity, which waits until it
        // finishes.
        WaitForSeconds wait = r.routine.Current as WaitForSeconds;
        r.until = wait == null ? float.MinValue : Time.time + wait.seconds;
    }

    internal static void Stop(MonoBehaviour owner)
    {
        foreach (Coroutine r in routines.ToArray())
        {
            if (r.owner == owner) { routines.Remove(r); }
        }
    }

    internal static void Repeat(MonoBehaviour owner, string method, float delay, float rate)
    {
        Pending p = new Pending();
        p.owner = owner;
        p.method = method;
        p.time = Time.time + delay;
        p.rate = rate;
        invokes.Add(p);
    }

    internal static void DestroyLater(Object target, float time)
    {
        Pending p = new Pending();
        p.target = target;
        p.time = time;
        destroys.Add(p);
    }

    // 像引擎那样先给开始过的脚本发 OnDestroy
    internal static void Remove(GameObject g)
    {
        foreach (Component c in g.components.ToArray())
        {
            if (c is MonoBehaviour && ((MonoBehaviour)c).started) { Call(c, "OnDestroy"); }
        }
        g.destroyed = true;
        objects.Remove(g);
        for (int i = 0; i < g.transform.childCount; i++) { Remove(g.transform.GetChild(i).gameObject); }
    }

    // 文字画面: 每个对象一行 (按深度缩进), 其下每个组件一行, 只列简单值
    public static string Render(GameObject root)
    {
        StringBuilder text = new StringBuilder();
        Render(root, "", text);
        return text.ToString();
    }

    private static void Render(GameObject g, string indent, StringBuilder text)
    {
        // 缩放不是 1 时写在对象行上 (界面的比例和底板宽度)
        string scale = g.transform.localScale == Vector3.one ? "" : " scale=" + g.transform.localScale;
        text.Append(indent + g.name + (g.activeSelf ? " [on]" : " [off]") + scale + "\n");
        foreach (Component c in g.components)
        {
            if (c is Transform) { continue; }
            text.Append(indent + "  " + c.GetType().Name);
            if (c is Behaviour) { text.Append(" enabled=" + ((Behaviour)c).enabled); }
            // 组件自己的类型和非引擎的基类
            for (Type t = c.GetType(); t == c.GetType() || t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) { Append(text, f.Name, f.GetValue(c)); }
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    try { if (p.CanRead && p.GetIndexParameters().Length == 0) { Append(text, p.Name, p.GetValue(c, null)); } }
                    catch (TargetInvocationException) { }
                }
            }
            text.Append("\n");
        }
        for (int i = 0; i < g.transform.childCount; i++) { Render(g.transform.GetChild(i).gameObject, indent + "  ", text); }
    }

    private static void Append(StringBuilder text, string name, object value)
    {
        if (value is string) { text.Append(" " + name + "=\"" + value + "\""); }
        else if (value is float) { text.Append(" " + name + "=" + Mathf.Show((float)value)); }
        else if (value is Object) { text.Append(" " + name + "=" + ((Object)value).name); }
        else if (value is bool || value is Enum || value is Vector2 || value is Vector3 || value is Color32 || (value != null && value.GetType().IsPrimitive))
        {
            text.Append(" " + name + "=" + value);
        }
    }
}

}
