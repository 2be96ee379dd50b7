/*
 * Holds one protocol message as a byte list plus a read cursor. Building a message appends
 * little-endian numbers to the list, and GetFrame puts a four-byte length and the two command
 * bytes in front of it. The received-frame constructor copies the whole frame and starts reading
 * after the command bytes. Every read moves the same cursor, so fields must be read in the order
 * the sender wrote them.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 一条消息: 命令, 子命令和数据. 数字小端, 字符串是 int16 字节数加 UTF-8.
/// 帧: int32 后面的长度, byte cmd, byte scmd, 数据.
/// </summary>
public class MessageDate
{
    public byte MessageCmd;
    public byte MessageSCmd;

    private List<byte> data = new List<byte>();
    private int readPos = 0;

    public MessageDate()
    {
    }

    /// <summary>
    /// 收到的一帧 (长度之后的部分: cmd, scmd, 数据)
    /// </summary>
    public MessageDate(byte[] frame)
    {
        MessageCmd = frame[0];
        MessageSCmd = frame[1];
        data.AddRange(frame);
        // The cursor starts at 2 because data also holds cmd and scmd; reading past the end throws
        // from the list indexer.
        readPos = 2;
    }

    /// <summary>
    /// 要发送的整帧, 带长度
    /// </summary>
    public byte[] GetFrame()
    {
        List<byte> frame = new List<byte>();
        PutNumber(frame, data.Count + 2, 4);
        frame.Add(MessageCmd);
        frame.Add(MessageSCmd);
        frame.AddRange(data);
        return frame.ToArray();
    }

    public void WriteDate(byte val)
    {
        data.Add(val);
    }

    public void WriteDate(int val)
    {
        PutNumber(data, val, 4);
    }

    public byte ReadByte()
    {
        return data[readPos++];
    }

    public int ReadInt32()
    {
        return (int)ReadNumber(4);
    }

    public long ReadInt64()
    {
        return ReadNumber(8);
    }

    /// <summary>
    /// 读满整个数组
    /// </summary>
    public void ReadDate(ref byte[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i] = ReadByte();
        }
    }

    public string ReadString()
    {
        int len = (int)ReadNumber(2);
        string str = Encoding.UTF8.GetString(data.GetRange(readPos, len).ToArray());
        readPos += len;
        return str;
    }

    private long ReadNumber(int size)
    {
        long val = 0;
        for (int i = 0; i < size; i++)
        {
            // Byte i fills bits 8*i upward, so the bytes 01 02 read as 0x0201 = 513.
            val |= (long)ReadByte() << (8 * i);
        }
        return val;
    }

    private static void PutNumber(List<byte> list, long val, int size)
    {
        for (int i = 0; i < size; i++)
        {
            list.Add((byte)(val >> (8 * i)));
        }
    }
}
