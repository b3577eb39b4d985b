// Stand-in for the old msgpack library's MsgPackWriter (called by BoxingPacker and ObjectPacker):
// writes classic msgpack (raw strings and bytes, no str8/bin/ext) through MsgPack.Cli's Packer.
using System.IO;

namespace MsgPack
{
    public class MsgPackWriter
    {
        Packer packer;

        public MsgPackWriter(Stream strm)
        {
            // The caller owns the stream: the packer leaves it open.
            packer = Packer.Create(strm, PackerCompatibilityOptions.Classic, false);
        }

        public void WriteNil() { packer.PackNull(); }
        public void Write(bool x) { packer.Pack(x); }
        public void Write(byte x) { packer.Pack(x); }
        public void Write(sbyte x) { packer.Pack(x); }
        public void Write(short x) { packer.Pack(x); }
        public void Write(ushort x) { packer.Pack(x); }
        public void Write(int x) { packer.Pack(x); }
        public void Write(uint x) { packer.Pack(x); }
        public void Write(long x) { packer.Pack(x); }
        public void Write(ulong x) { packer.Pack(x); }
        public void Write(float x) { packer.Pack(x); }
        public void Write(double x) { packer.Pack(x); }
        public void Write(string x) { packer.PackString(x); }
        public void Write(byte[] x) { packer.PackRaw(x); }
        public void WriteArrayHeader(int count) { packer.PackArrayHeader(count); }
        public void WriteMapHeader(int count) { packer.PackMapHeader(count); }
    }
}
