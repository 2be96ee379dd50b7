// Plain stand-in for the game server, no game rules: args PORT SCRIPT; sends the script's frames
// ("cmd scmd" then b5 byte, i5 int32, l5 int64, s"text"), "expect cmd scmd", "wait s"; prints what the table sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Accepts one client on the loopback port and walks the script line by line, skipping blank and #
/// lines. A failed expect means the client is gone, which stops the script, and the main thread
/// then waits for the reader thread to end. Expect searches only the frames after the last match,
/// so two expects for the same command need two such frames.
/// </summary>
class GameServer
{
    static NetworkStream stream;
    static List<string> received = new List<string>(); //"cmd scmd" of each frame from the table
    static int matched = 0;                            //frames already passed by expect
    static bool closed = false;

    static void Main(string[] args)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        stream = listener.AcceptTcpClient().GetStream();
        Print("connected");
        Thread reader = new Thread(new ThreadStart(ReadLoop));
        reader.Start();

        foreach (string raw in File.ReadAllLines(args[1]))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string[] parts = line.Split(' ');
            if (parts[0] == "wait")
            {
                Thread.Sleep((int)(float.Parse(parts[1], CultureInfo.InvariantCulture) * 1000));
            }
            else if (parts[0] == "expect")
            {
                if (!Expect(parts[1] + " " + parts[2]))
                {
                    break;
                }
            }
            else
            {
                Send(line);
            }
        }
        reader.Join();
    }

    static void Print(string text)
    {
        Console.WriteLine(text);
        Console.Out.Flush();
    }

    // waits for that frame among those not yet passed; false if the table disconnected
    static bool Expect(string key)
    {
        lock (received)
        {
            while (true)
            {
                int at = received.IndexOf(key, matched);
                if (at >= 0)
                {
                    matched = at + 1;
                    return true;
                }
                if (closed)
                {
                    return false;
                }
                Monitor.Wait(received);
            }
        }
    }

    static void Send(string line)
    {
        List<string> tokens = new List<string>();
        int pos = 0;
        while (pos < line.Length)
        {
            if (line[pos] == ' ')
            {
                pos++;
                continue;
            }
            int end = line[pos] == 's' ? line.IndexOf('"', pos + 2) + 1 : line.IndexOf(' ', pos);
            if (end <= 0)
            {
                end = line.Length;
            }
            tokens.Add(line.Substring(pos, end - pos));
            pos = end;
        }

        List<byte> frame = new List<byte>();
        frame.Add(byte.Parse(tokens[0]));
        frame.Add(byte.Parse(tokens[1]));
        for (int i = 2; i < tokens.Count; i++)
        {
            string val = tokens[i].Substring(1);
            switch (tokens[i][0])
            {
                case 'b': frame.Add(byte.Parse(val)); break;
                case 'i': Put(frame, int.Parse(val), 4); break;
                case 'l': Put(frame, long.Parse(val), 8); break;
                case 's':
                    byte[] text = Encoding.UTF8.GetBytes(val.Trim('"'));
                    Put(frame, text.Length, 2);
                    frame.AddRange(text);
                    break;
                default: throw new FormatException("bad value " + tokens[i] + " in: " + line);
            }
        }
        List<byte> all = new List<byte>();
        Put(all, frame.Count, 4);
        all.AddRange(frame);
        stream.Write(all.ToArray(), 0, all.Count);
    }

    static void Put(List<byte> list, long val, int size)
    {
        for (int i = 0; i < size; i++)
        {
            list.Add((byte)(val >> (8 * i)));
        }
    }

    static void ReadLoop()
    {
        byte[] head = new byte[4];
        try
        {
            while (ReadAll(head))
            {
                byte[] frame = new byte[head[0] | head[1] << 8 | head[2] << 16 | head[3] << 24];
                if (!ReadAll(frame))
                {
                    break;
                }
                StringBuilder text = new StringBuilder("<- " + frame[0] + " " + frame[1]);
                for (int i = 2; i < frame.Length; i++)
                {
                    text.Append(" " + frame[i]);
                }
                Print(text.ToString());
                lock (received)
                {
                    received.Add(frame[0] + " " + frame[1]);
                    Monitor.PulseAll(received);
                }
            }
        }
        catch (IOException)
        {
        }
        lock (received)
        {
            closed = true;
            Monitor.PulseAll(received);
        }
    }

    // 读满 buf; 连接关闭时 false
    static bool ReadAll(byte[] buf)
    {
        return stream.ReadAtLeast(buf, buf.Length, false) == buf.Length;
    }
}
