/*
 * Collects bytes one at a time in an in-memory stream and returns everything written so far as a
 * new array.
 */
using System.IO;

public class ByteArray
{
    System.IO.MemoryStream stream;
    BinaryWriter writer;
    public ByteArray()
    {
         stream = new MemoryStream();
         writer = new BinaryWriter(stream);
    }
    public void  writeByte(byte value)
    {
        writer.Write(value);
    }
    public byte[] GetAllBytes()
    {
        byte[] all = new byte[stream.Length];
        // Writing leaves the position at the end, so it must be rewound before reading; the read
        // then moves it back to the end, and later writes still append.
        stream.Position = 0;
        stream.Read(all, 0, all.Length);
        return all;
    }
}
