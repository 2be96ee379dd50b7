// The host's part, no more: args host port [width height]; loads the table scene on a screen of that size
// (1024x768 if none), runs its frames at 30 a second and takes commands from standard input: send PATH METHOD [arg], call PATH Type.Method args, show PATH, wait SECONDS, quit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;

public class Program
{
    /// <summary>
    /// Filled by the reader thread and emptied by the main loop; every access locks on the queue
    /// itself.
    /// </summary>
    static Queue<string> lines = new Queue<string>();

    public static void Main(string[] args)
    {
        // Width and height are used only when both are given; with three arguments the third is
        // ignored.
        if (args.Length > 3) { Screen.SetResolution(int.Parse(args[2]), int.Parse(args[3]), false); }
        GameScene.Load(args[0], int.Parse(args[1]));
        Thread reader = new Thread(ReadInput);
        // A background thread does not keep the process alive once Main returns after quit.
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        long frame = 0;
        float waitUntil = 0;
        while (true)
        {
            // Each frame advances the engine by a fixed 1/30 second, whatever the real time taken.
            Engine.Step(1f / 30f);
            frame++;
            string line = null;
            lock (lines)
            {
                // At most one command runs per frame, and none while Time.time is short of
                // waitUntil; the rest stay queued. Example: wait 2 at Time.time 5 holds the queue
                // until 7.
                if (Time.time >= waitUntil && lines.Count > 0) { line = lines.Dequeue(); }
            }
            if (line != null)
            {
                string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && words[0] == "quit") { break; }
                // A wait with no number falls through to Run, which reports no object.
                if (words.Length > 1 && words[0] == "wait") { waitUntil = Time.time + float.Parse(words[1]); }
                else if (words.Length > 0) { Run(words); }
            }
            // Frame n should end at n * 1000 / 30 ms. Example: frame 3 is due at 100 ms; at 90 ms
            // elapsed it sleeps 10. When behind, it does not sleep, so frames run back to back
            // until caught up.
            int sleep = (int)(frame * 1000 / 30 - clock.ElapsedMilliseconds);
            if (sleep > 0) { Thread.Sleep(sleep); }
        }
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            lock (lines) { lines.Enqueue(line); }
        }
        // At end of input, quit is queued after every earlier line, so those commands still run
        // first.
        lock (lines) { lines.Enqueue("quit"); }
    }

    static void Run(string[] words)
    {
        try
        {
            // Every command needs PATH as its second word; a missing or unfound path prints no
            // object.
            GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            if (target == null) { Console.WriteLine("no object: " + Joined(words)); return; }
            // show writes the render without a newline.
            if (words[0] == "show") { Console.Write(Engine.Render(target)); }
            else if (words[0] == "send" && words.Length == 3) { target.SendMessage(words[2]); }
            else if (words[0] == "send" && words.Length > 3) { target.SendMessage(words[2], Parse(words[3])); }
            else if (words[0] == "call" && words.Length > 2) { Call(target, words); }
            else { Console.WriteLine("unknown command: " + Joined(words)); }
        }
        catch (Exception e)
        {
            // Invoke wraps the method's own exception, so one level is unwrapped to report it.
            if (e is TargetInvocationException) { e = e.InnerException; }
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    static string Joined(string[] words)
    {
        return string.Join(" ", words);
    }

    static object Parse(string word)
    {
        bool flag;
        int number;
        // Example: true or False becomes a bool, 5 an int, 1.5 stays a string.
        if (bool.TryParse(word, out flag)) { return flag; }
        if (int.TryParse(word, out number)) { return number; }
        return word;
    }

    // call PATH Type.Method args: a public method of that component, the args turned into its parameter types.
    static void Call(GameObject target, string[] words)
    {
        // A word without a dot makes names[1] throw once methods are checked; Run reports it as an
        // error.
        string[] names = words[2].Split('.');
        Component component = null;
        foreach (Component c in target.GetComponents<Component>())
        {
            // There is no break, so when several components share a type name the last one wins.
            if (c.GetType().Name == names[0]) { component = c; }
        }
        if (component == null) { Console.WriteLine("no component: " + names[0]); return; }
        foreach (MethodInfo method in component.GetType().GetMethods())
        {
            ParameterInfo[] parameters = method.GetParameters();
            // The first public method, static or instance, inherited ones included, whose name and
            // parameter count match is used, in GetMethods order.
            if (method.Name != names[1] || parameters.Length != words.Length - 3) { continue; }
            object[] values = new object[parameters.Length];
            for (int i = 0; i < values.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                // Enum values go by member name; others go through Convert.ChangeType, e.g. "3" to
                // int 3. A failed conversion throws and Run reports it.
                values[i] = type.IsEnum ? Enum.Parse(type, words[i + 3]) : Convert.ChangeType(words[i + 3], type);
            }
            object result = method.Invoke(component, values);
            // Only non-void methods print a result; null prints as null.
            if (method.ReturnType != typeof(void)) { Console.WriteLine(result == null ? "null" : result.ToString()); }
            return;
        }
        Console.WriteLine("no method: " + words[2]);
    }
}
