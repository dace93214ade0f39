using System;
using System.IO;

/// <summary>
/// The variable-length LZW decoding of a GIF image's data: colour indices, one byte a pixel, in the
/// order they are stored (row after row; interlaced images keep their pass order).
/// </summary>
public static class LZWDecoder
{
	const int MAX_CODES = 4096;

	/// <summary>
	/// offset points at the first data sub-block (a size byte, then that many bytes; a size of 0
	/// ends the data) and is left after the terminator. Pixels the data does not reach stay 0.
	/// </summary>
	public static byte[] DecodeImageData(byte[] data, ref int offset, int width, int height, int minimumCodeSize)
	{
		byte[] stream = ReadSubBlocks(data, ref offset);
		byte[] pixels = new byte[Math.Max(0, width * height)];

		int clearCode = 1 << minimumCodeSize;
		int endCode = clearCode + 1;
		short[] prefix = new short[MAX_CODES];
		byte[] suffix = new byte[MAX_CODES];
		byte[] stack = new byte[MAX_CODES + 1];
		for (int i = 0; i < clearCode && i < MAX_CODES; ++i)
			suffix[i] = (byte)i;

		int codeSize = minimumCodeSize + 1;
		int codeMask = (1 << codeSize) - 1;
		int nextCode = endCode + 1;
		int oldCode = -1;
		byte firstByte = 0;
		int bitBuffer = 0, bitCount = 0, readPos = 0, outPos = 0;

		while (outPos < pixels.Length)
		{
			while (bitCount < codeSize)
			{
				if (readPos >= stream.Length)
					return pixels;
				bitBuffer |= stream[readPos++] << bitCount;
				bitCount += 8;
			}
			int code = bitBuffer & codeMask;
			bitBuffer >>= codeSize;
			bitCount -= codeSize;

			if (code == clearCode)
			{
				codeSize = minimumCodeSize + 1;
				codeMask = (1 << codeSize) - 1;
				nextCode = endCode + 1;
				oldCode = -1;
				continue;
			}
			if (code == endCode || code > nextCode)
				break;

			if (oldCode < 0)
			{
				if (code >= clearCode)
					break;
				firstByte = suffix[code];
				pixels[outPos++] = firstByte;
				oldCode = code;
				continue;
			}

			// A code not yet in the table (only the next one can come) stands for the previous
			// string plus its own first byte.
			int inCode = code;
			int top = 0;
			if (code == nextCode)
			{
				stack[top++] = firstByte;
				code = oldCode;
			}
			while (code >= clearCode)
			{
				stack[top++] = suffix[code];
				code = prefix[code];
			}
			firstByte = suffix[code];
			stack[top++] = firstByte;

			if (nextCode < MAX_CODES)
			{
				prefix[nextCode] = (short)oldCode;
				suffix[nextCode] = firstByte;
				++nextCode;
				if (nextCode > codeMask && codeSize < 12)
				{
					++codeSize;
					codeMask = (1 << codeSize) - 1;
				}
			}
			oldCode = inCode;

			while (top > 0 && outPos < pixels.Length)
				pixels[outPos++] = stack[--top];
		}
		return pixels;
	}

	static byte[] ReadSubBlocks(byte[] data, ref int offset)
	{
		MemoryStream stream = new MemoryStream();
		while (true)
		{
			if (offset >= data.Length)
				throw new Exception("Failed to read GIF (" + offset + ")");
			int size = data[offset++];
			if (size == 0)
				break;
			if (offset + size > data.Length)
				throw new Exception("Failed to read GIF (" + offset + ")");
			stream.Write(data, offset, size);
			offset += size;
		}
		return stream.ToArray();
	}
}
