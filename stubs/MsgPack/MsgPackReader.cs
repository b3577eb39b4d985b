// Stand-in for the old msgpack library's MsgPackReader and TypePrefixes (called by BoxingPacker):
// reads classic msgpack one value header at a time; raw bodies are read with ReadValueRaw.
using System;
using System.IO;

namespace MsgPack
{
    public enum TypePrefixes : byte
    {
        PositiveFixNum = 0x00, FixMap = 0x80, FixArray = 0x90, FixRaw = 0xa0,
        Nil = 0xc0, False = 0xc2, True = 0xc3, Float = 0xca, Double = 0xcb,
        UInt8 = 0xcc, UInt16 = 0xcd, UInt32 = 0xce, UInt64 = 0xcf,
        Int8 = 0xd0, Int16 = 0xd1, Int32 = 0xd2, Int64 = 0xd3,
        Raw16 = 0xda, Raw32 = 0xdb, Array16 = 0xdc, Array32 = 0xdd, Map16 = 0xde, Map32 = 0xdf,
        NegativeFixNum = 0xe0,
    }

    public class MsgPackReader
    {
        Stream strm;
        long v; // the value's bits: integers, float and double

        public MsgPackReader(Stream strm) { this.strm = strm; }

        public TypePrefixes Type { get; private set; }
        public uint Length { get; private set; }
        public int ValueSigned { get { return (int)v; } }
        public long ValueSigned64 { get { return v; } }
        public uint ValueUnsigned { get { return (uint)v; } }
        public ulong ValueUnsigned64 { get { return (ulong)v; } }
        public float ValueFloat { get { return BitConverter.Int32BitsToSingle((int)v); } }
        public double ValueDouble { get { return BitConverter.Int64BitsToDouble(v); } }

        // Reads the next value's prefix and fixed-size part; false at the end of the stream.
        public bool Read()
        {
            int b = strm.ReadByte();
            if (b < 0)
                return false;
            v = 0;
            Length = 0;
            if (b < 0x80) { Type = TypePrefixes.PositiveFixNum; v = b; }
            else if (b >= 0xe0) { Type = TypePrefixes.NegativeFixNum; v = (sbyte)b; }
            else if (b < 0x90) { Type = TypePrefixes.FixMap; Length = (uint)b & 0xf; }
            else if (b < 0xa0) { Type = TypePrefixes.FixArray; Length = (uint)b & 0xf; }
            else if (b < 0xc0) { Type = TypePrefixes.FixRaw; Length = (uint)b & 0x1f; }
            else
            {
                Type = (TypePrefixes)b;
                switch (Type)
                {
                    case TypePrefixes.Nil: case TypePrefixes.False: case TypePrefixes.True: break;
                    case TypePrefixes.UInt8: v = BigEndian(1); break;
                    case TypePrefixes.UInt16: v = BigEndian(2); break;
                    case TypePrefixes.UInt32: case TypePrefixes.Float: v = BigEndian(4); break;
                    case TypePrefixes.UInt64: case TypePrefixes.Int64: case TypePrefixes.Double: v = BigEndian(8); break;
                    case TypePrefixes.Int8: v = (sbyte)BigEndian(1); break;
                    case TypePrefixes.Int16: v = (short)BigEndian(2); break;
                    case TypePrefixes.Int32: v = (int)BigEndian(4); break;
                    case TypePrefixes.Raw16: case TypePrefixes.Array16: case TypePrefixes.Map16: Length = (uint)BigEndian(2); break;
                    case TypePrefixes.Raw32: case TypePrefixes.Array32: case TypePrefixes.Map32: Length = (uint)BigEndian(4); break;
                    default: throw new FormatException("msgpack prefix 0x" + b.ToString("x2") + " is not classic");
                }
            }
            return true;
        }

        public int ReadValueRaw(byte[] buf, int offset, int count)
        {
            for (int n = 0; n < count; )
            {
                int r = strm.Read(buf, offset + n, count - n);
                if (r <= 0)
                    throw new FormatException("msgpack data ends inside a raw value");
                n += r;
            }
            return count;
        }

        long BigEndian(int size)
        {
            byte[] buf = new byte[size];
            ReadValueRaw(buf, 0, size);
            long x = 0;
            foreach (byte b in buf)
                x = (x << 8) | b;
            return x;
        }
    }
}
