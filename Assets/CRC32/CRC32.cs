using System.IO;

namespace CRC32
{
	public class Crc32
	{
		/// <summary>
		/// The standard CRC-32 of the stream's bytes from its current position to the end.
		/// </summary>
		public static uint GetStreamCRC32(Stream stream)
		{
			System.IO.Hashing.Crc32 crc = new System.IO.Hashing.Crc32();
			crc.Append(stream);
			return crc.GetCurrentHashAsUInt32();
		}
	}
}
