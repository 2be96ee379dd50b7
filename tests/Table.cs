using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The table as the host runs it (GameScene, frames of 1/30 s), joined to a socket that the test serves.
/// </summary>
public class Table : IDisposable
{
    TcpListener listener;
    NetworkStream stream;
    List<MessageDate> received = new List<MessageDate>();
    int arrived;

    public Table() : this(1024, 768)
    {
    }

    public Table(int width, int height)
    {
        ResetStatics();
        Engine.Reset();
        Screen.SetResolution(width, height, false);
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        MessageLogic.event_MessageArrivaled += Arrived;
        GameScene.Load(IPAddress.Loopback.ToString(), ((IPEndPoint)listener.LocalEndpoint).Port);
        Engine.Step(1f / 30f);
        TcpClient client = listener.AcceptTcpClient();
        // small frames go out at once (no wait for the delayed ack), so Send's sleep is enough
        client.NoDelay = true;
        stream = client.GetStream();
        Thread reader = new Thread(Read);
        reader.IsBackground = true;
        reader.Start();
    }

    // The game's singletons, events, flags and connection back to their first values, as in a new process.
    static void ResetStatics()
    {
        foreach (Type type in typeof(GameRun).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type kind = field.FieldType;
                if (!field.IsLiteral && !field.IsInitOnly && (kind.IsValueType || typeof(Delegate).IsAssignableFrom(kind)
                    || typeof(UnityEngine.Object).IsAssignableFrom(kind) || kind == typeof(Stream)))
                {
                    field.SetValue(null, kind.IsValueType ? Activator.CreateInstance(kind) : null);
                }
            }
        }
    }

    void Arrived(MessageDate msg)
    {
        arrived++;
    }

    void Read()
    {
        try
        {
            MessageDate msg;
            while ((msg = MessageManage.ReadFrame(stream)) != null)
            {
                lock (received) { received.Add(msg); }
            }
        }
        catch (Exception)
        {
            // the test closed the connection
        }
    }

    /// <summary>
    /// Sends one frame: values are byte, int, long or string, written as the wire format says.
    /// </summary>
    public void Send(int cmd, int scmd, params object[] values)
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(body);
        writer.Write((byte)cmd);
        writer.Write((byte)scmd);
        foreach (object value in values)
        {
            if (value is string)
            {
                byte[] text = Encoding.UTF8.GetBytes((string)value);
                writer.Write((short)text.Length);
                writer.Write(text);
            }
            else if (value is byte) { writer.Write((byte)value); }
            else if (value is long) { writer.Write((long)value); }
            else { writer.Write((int)value); }
        }
        byte[] frame = body.ToArray();
        stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
        stream.Write(frame, 0, frame.Length);
        // frames with no time passing until the table has handed this message on, then a few more
        int before = arrived;
        for (int wait = 0; arrived == before && wait < 2000; wait++)
        {
            Thread.Sleep(1);
            Engine.Step(0f);
        }
        Run(0.1f);
    }

    /// <summary>
    /// Lets the frames run for that many seconds of game time.
    /// </summary>
    public void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            Thread.Sleep(1);
            Engine.Step(1f / 30f);
        }
    }

    /// <summary>
    /// The frames of that kind the table has sent so far, oldest first.
    /// </summary>
    public List<MessageDate> Sent(int cmd, int scmd)
    {
        Thread.Sleep(20);
        return Sent(cmd, scmd, 0);
    }

    /// <summary>
    /// As Sent(cmd, scmd), once count of them have come: frames with no time passing meanwhile, up to ~2 s.
    /// </summary>
    public List<MessageDate> Sent(int cmd, int scmd, int count)
    {
        for (int wait = 0; ; wait++)
        {
            List<MessageDate> found = new List<MessageDate>();
            lock (received)
            {
                foreach (MessageDate msg in received)
                {
                    if (msg.MessageCmd == cmd && msg.MessageSCmd == scmd) { found.Add(msg); }
                }
            }
            if (found.Count >= count || wait == 2000) { return found; }
            Thread.Sleep(1);
            Engine.Step(0f);
        }
    }

    public static T Get<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public static bool Active(string path)
    {
        return GameObject.Find(path).activeInHierarchy;
    }

    public static Majiang Tile(string name)
    {
        return Get<Majiang>("GameRun/" + name);
    }

    /// <summary>
    /// The desk and four players as the room server seats them: this client at site 0.
    /// </summary>
    public void SeatFour(int deskType)
    {
        Send(2, 11, 1, 1, 0, "ok");
        Send(3, 2, (byte)4, (byte)0, deskType, 0, 10, 0, "desk");
        for (int site = 0; site < 4; site++)
        {
            Send(3, 3, (byte)site, (byte)1, 1000 + site, "p" + site, 5000L, 20L, 7000L, "head" + site, (byte)site, (byte)0);
        }
    }

    /// <summary>
    /// SeatFour(1), then 4_10 to this seat with that dealer as banker: dice 3 and 4, the first 14 tiles if it is the dealer, else 13; runs that long.
    /// </summary>
    public void Deal(int dealer, byte[] tiles, float seconds)
    {
        SeatFour(1);
        int count = dealer == 0 ? 14 : 13;
        List<object> values = new List<object>();
        foreach (byte b in new byte[] { (byte)dealer, (byte)dealer, 3, 4, 0, 0, 0, (byte)count }) { values.Add(b); }
        for (int i = 0; i < count; i++) { values.Add(tiles[i]); }
        Send(4, 10, values.ToArray());
        Run(seconds);
    }

    public void Dispose()
    {
        stream.Close();
        listener.Stop();
        Engine.Step(1f / 30f);
        Assert.Empty(Engine.Errors);
    }
}
