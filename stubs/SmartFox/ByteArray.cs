// Stand-in for SmartFoxServer 2X client's ByteArray (Sfs2X.Util): a byte buffer with zlib Compress/Uncompress in place.
using System.IO;
using System.IO.Compression;

namespace Sfs2X.Util
{
	public class ByteArray
	{
		byte[] mBytes;

		public ByteArray()
		{
			mBytes = new byte[0];
		}

		public ByteArray(byte[] buf)
		{
			mBytes = buf ?? new byte[0];
		}

		public byte[] Bytes
		{
			get { return mBytes; }
		}

		public int Length
		{
			get { return mBytes.Length; }
		}

		/// <summary>Replaces the content by its zlib stream.</summary>
		public void Compress()
		{
			using (var outMs = new MemoryStream())
			{
				using (var z = new ZLibStream(outMs, CompressionLevel.Optimal, true))
					z.Write(mBytes, 0, mBytes.Length);
				mBytes = outMs.ToArray();
			}
		}

		/// <summary>Replaces the zlib stream by its content; throws on data that is no zlib stream (an empty buffer included).</summary>
		public void Uncompress()
		{
			if (mBytes.Length < 2)
				throw new InvalidDataException("ByteArray holds no zlib data");
			using (var inMs = new MemoryStream(mBytes))
			using (var z = new ZLibStream(inMs, CompressionMode.Decompress))
			using (var outMs = new MemoryStream())
			{
				z.CopyTo(outMs);
				mBytes = outMs.ToArray();
			}
		}

		internal ByteArray Copy()
		{
			return new ByteArray((byte[])mBytes.Clone());
		}
	}
}
