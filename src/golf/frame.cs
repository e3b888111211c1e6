using System;
using System.IO;

namespace golf
{
    // The wire's framing: each req is its JSON after a 4-byte big-endian length.
    public static class frame
    {
        public static byte[] Wrap(byte[] body)
        {
            byte[] framed = new byte[4 + body.Length];
            framed[0] = (byte)(body.Length >> 24);
            framed[1] = (byte)(body.Length >> 16);
            framed[2] = (byte)(body.Length >> 8);
            framed[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, framed, 4, body.Length);
            return framed;
        }

        public static byte[] Read(Stream stream)
        {
            byte[] header = new byte[4];
            stream.ReadExactly(header, 0, 4);
            byte[] body = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
            stream.ReadExactly(body, 0, body.Length);
            return body;
        }
    }
}
