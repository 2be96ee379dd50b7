/*
 * Connects to the server in Start and runs a background thread that reads length-prefixed frames
 * and queues them. Update drains the queue on the main thread and passes each message to
 * MessageLogic.DealMessage, so game code does not run on the reader thread. The queue is the only
 * state the two threads share, and every access to it locks it. Sending goes through a static
 * stream set by the latest started instance and writes on the caller's thread.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// 网络: Start 连接服务器, 读线程把整帧放进队列, Update 在主线程交给 MessageLogic.
/// </summary>
public class MessageManage : MonoBehaviour
{
    public string Host = "127.0.0.1";
    public int Port;

    //发送用的连接 (最近一次连上的)
    private static Stream conn = null;

    private Stream input;
    private Queue<MessageDate> arrived = new Queue<MessageDate>();

    void Start()
    {
        // The constructor connects synchronously, so Start blocks until connected; if it throws,
        // no reader thread is started.
        TcpClient client = new TcpClient(Host, Port);
        //小帧马上发出, 不等对方确认
        client.NoDelay = true;
        input = client.GetStream();
        conn = input;
        Thread reader = new Thread(new ThreadStart(ReadLoop));
        reader.IsBackground = true;
        reader.Start();
    }

    void Update()
    {
        while (true)
        {
            MessageDate msg;
            lock (arrived)
            {
                if (arrived.Count == 0)
                {
                    // Returning only once the queue is empty lets one Update deliver every message
                    // queued so far.
                    return;
                }
                msg = arrived.Dequeue();
            }
            MessageLogic.DealMessage(msg);
        }
    }

    void ReadLoop()
    {
        try
        {
            MessageDate msg = ReadFrame(input);
            while (msg != null)
            {
                lock (arrived)
                {
                    arrived.Enqueue(msg);
                }
                msg = ReadFrame(input);
            }
        }
        catch (IOException)
        {
            //连接断开
        }
    }

    /// <summary>
    /// 读一整帧; 连接关闭时返回 null
    /// </summary>
    public static MessageDate ReadFrame(Stream stream)
    {
        byte[] head = new byte[4];
        if (!ReadAll(stream, head))
        {
            return null;
        }
        // The length is little-endian: 0A 00 00 00 gives a 10-byte body of cmd, scmd and 8 payload
        // bytes.
        byte[] frame = new byte[head[0] | head[1] << 8 | head[2] << 16 | head[3] << 24];
        if (!ReadAll(stream, frame))
        {
            return null;
        }
        return new MessageDate(frame);
    }

    //一次 Read 可能只拿到一部分
    static bool ReadAll(Stream stream, byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = stream.Read(buf, got, buf.Length - got);
            if (n <= 0)
            {
                return false;
            }
            got += n;
        }
        return true;
    }

    public static void InitMessageHead(MessageDate msg, byte cmd, byte scmd)
    {
        msg.MessageCmd = cmd;
        msg.MessageSCmd = scmd;
    }

    public static void SendMessage(MessageDate msg)
    {
        byte[] frame = msg.GetFrame();
        conn.Write(frame, 0, frame.Length);
    }
}
