// Stand-in for the commercial socket library's SegmentedStream, which is not served here: a
// stream over another stream that reads up to a delimiter and writes with a find/replace. Only
// the members that ByteUtil calls, written from its callers.
using System;
using System.IO;

namespace Dart.PowerTCP.Sockets
{
	public class SegmentedStream : Stream
	{
		private Stream inner;
		private byte[] ahead = new byte[4096];
		private int aheadStart;
		private int aheadEnd;

		public SegmentedStream(Stream inner)
		{
			this.inner = inner;
		}

		/// <summary>
		/// Bytes read ahead from the inner stream and not yet handed out.
		/// </summary>
		public int Available
		{
			get { return aheadEnd - aheadStart; }
		}

		public override bool CanRead { get { return inner.CanRead; } }
		public override bool CanSeek { get { return inner.CanSeek; } }
		public override bool CanWrite { get { return inner.CanWrite; } }
		public override long Length { get { return inner.Length; } }

		public override long Position
		{
			get { return inner.Position; }
			set { inner.Position = value; aheadStart = aheadEnd = 0; }
		}

		public override void Flush()
		{
			aheadStart = aheadEnd = 0;
			inner.Flush();
		}

		private int ReadByteAhead()
		{
			if (aheadStart == aheadEnd)
			{
				aheadStart = 0;
				aheadEnd = inner.Read(ahead, 0, ahead.Length);
				if (aheadEnd <= 0)
				{
					aheadEnd = 0;
					return -1;
				}
			}
			return ahead[aheadStart++];
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int n = 0;
			int b;
			while (n < count && (b = ReadByteAhead()) >= 0)
				buffer[offset + n++] = (byte) b;
			return n;
		}

		/// <summary>
		/// Copies into buffer, from index 0, the bytes up to and including the next delimiter and
		/// returns their count. When the stream ends first, found is false and the count of what
		/// was left less delimiter.Length - 1 is returned.
		/// </summary>
		public int Read(byte[] buffer, byte[] delimiter, ref bool found)
		{
			int n = 0;
			int b;
			while ((b = ReadByteAhead()) >= 0)
			{
				buffer[n++] = (byte) b;
				if (delimiter.Length > 0 && EndsWith(buffer, n, delimiter))
				{
					found = true;
					return n;
				}
			}
			found = false;
			return n - (delimiter.Length - 1);
		}

		private static bool EndsWith(byte[] buffer, int end, byte[] token)
		{
			if (end < token.Length)
				return false;
			for (int i = 0; i < token.Length; i++)
				if (buffer[end - token.Length + i] != token[i])
					return false;
			return true;
		}

		/// <summary>
		/// Writes count bytes of buffer from offset, each occurrence of find written as replace.
		/// </summary>
		public void Write(byte[] buffer, byte[] find, byte[] replace, int offset, int count)
		{
			int end = offset + count;
			int start = offset;
			for (int i = offset; i < end; i++)
			{
				if (find.Length > 0 && i + find.Length <= end && EndsWith(buffer, i + find.Length, find))
				{
					inner.Write(buffer, start, i - start);
					inner.Write(replace, 0, replace.Length);
					i += find.Length - 1;
					start = i + 1;
				}
			}
			inner.Write(buffer, start, end - start);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			inner.Write(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
}
