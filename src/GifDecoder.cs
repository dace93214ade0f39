/*
 * Decodes the first image of a GIF byte array into a Unity texture. Decode reads the header and
 * global palette, then walks the block stream. It keeps the latest graphic control extension,
 * skips comment, plain text and application extensions, and stops at the trailer or the first
 * image descriptor. Each reader advances one offset passed by ref and calls IsRead before every
 * access, so truncated input ends in an exception. The chosen palette and the LZW-decoded index
 * bytes are written pixel by pixel into a Texture2D, and any exception is logged and turned into a
 * null result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using UnityEngine;

public class GifDecoder
{
	/// <summary>
	/// Base class for the block records. ToString uses reflection to list every public instance
	/// field as one "name : value" line, for logging.
	/// </summary>
	class GIF_Common
	{
		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder ();
			FieldInfo[] fieldInfos = this.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public);
			for (int i = 0; i < fieldInfos.Length; i++)
			{
				if (i != 0)
				{
					sb.Append ("\n");
				}
				sb.AppendFormat ("{0} : {1}", fieldInfos [i].Name, fieldInfos [i].GetValue (this));
			}
			return sb.ToString ();
		}
	}

	class GIF_Header : GIF_Common
	{
		public string signature;
		public string version;
		public short logical_screen_width;
		public short logical_screen_height;
		public byte size_of_global_color_table;
		public byte sort_flag_to_global_color_table;
		public byte color_resolution;
		public byte global_color_table_flag;
		public byte background_color_index;
		public byte pixel_aspect_ratio;
		public Color32[] global_color_table;
	}
	class GIF_ImageBlock : GIF_Common
	{
		public short image_left_position;
		public short image_top_position;
		public short image_width;
		public short image_height;
		public byte size_of_local_color_table;
		public byte reserved;
		public byte sort_flag;
		public byte interlace_flag;
		public byte local_color_table_flag;
		public Color32[] local_color_table;
		public byte lzw_minimum_code_size;
		public byte[] image_data;
	}
	class GIF_GraphicControlExtensionBlock : GIF_Common
	{
		public byte transparent_color_flag;
		public byte user_input_flag;
		public byte disposal_method;
		public byte reserved;
		public short delay_time;
		public byte transparent_color_index;
	}
	class GIF_CommentExtensionBlock : GIF_Common
	{
		public List<string> comment_data;
	}
	class GIF_PlainTextExtensionBlock : GIF_Common
	{
		public short text_grid_left_position;
		public short text_grid_top_position;
		public short text_grid_width;
		public short text_grid_height;
		public byte character_cell_width;
		public byte character_cell_height;
		public byte text_foreground_color_index;
		public byte text_background_color_index;
		public List<string> plain_text_data;
	}
	class GIF_ApplicationExtensionBlock : GIF_Common
	{
		public string application_identifire;
		public string application_authentication_code;
		public List<byte[]> application_data;
	}

	/// <summary>
	/// Throws when fewer than count bytes remain at offset and otherwise returns true, so callers
	/// use it only for its exception. The message carries the failing offset.
	/// </summary>
	static bool IsRead (byte[] data, int offset, int count)
	{
		if (data.Length < offset + count)
		{
			throw new Exception ("Failed to read GIF (" + offset + ")");
		}
		return true;
	}
	/// <summary>
	/// Reads the fixed 13-byte screen descriptor and, when flagged, the global palette, leaving
	/// offset on the first block label.
	/// </summary>
	static GIF_Header ReadHeader (byte[] data, ref int offset)
	{
		GIF_Header header = null;
		try
		{
			header = new GIF_Header ();

			IsRead (data, offset, 3);
			header.signature = Encoding.UTF8.GetString (data, offset, 3);
			offset += 3;

			IsRead (data, offset, 3);
			header.version = Encoding.UTF8.GetString (data, offset, 3);
			offset += 3;

			IsRead (data, offset, 2);
			header.logical_screen_width = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			header.logical_screen_height = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 1);
			byte flags = data [offset];
			offset += 1;
			// Packed byte, read from the low bit up: bits 0-2 hold the table size exponent, bit 3
			// the sort flag, bits 4-6 the color resolution and bit 7 the global table flag.
			header.size_of_global_color_table = (byte)(flags & 0x07);
			flags >>= 3;
			header.sort_flag_to_global_color_table = (byte)(flags & 0x01);
			flags >>= 1;
			header.color_resolution = (byte)(flags & 0x07);
			flags >>= 3;
			header.global_color_table_flag = flags;

			IsRead (data, offset, 1);
			header.background_color_index = data [offset];
			offset += 1;

			IsRead (data, offset, 1);
			header.pixel_aspect_ratio = data [offset];
			offset += 1;

			if (header.global_color_table_flag == 0x01)
			{
				// The table holds 2^(n+1) RGB triples, so an exponent of 7 gives 256 colors and
				// 768 bytes. Every entry gets full alpha.
				int global_color_table_size = 3 * (int)Mathf.Pow (2, (header.size_of_global_color_table + 1));
				IsRead (data, offset, global_color_table_size);
				header.global_color_table = new Color32[global_color_table_size / 3];
				for (int i = 0, j = offset; i < header.global_color_table.Length; i++, j += 3)
				{
					header.global_color_table [i] = new Color32 (data [j], data [j + 1], data [j + 2], 255);
				}
				offset += global_color_table_size;
			}
		} catch (Exception e)
		{
			throw e;
		}
		return header;
	}
	/// <summary>
	/// Reads an image descriptor that follows its label byte, an optional local palette and the LZW
	/// code size. It then passes the compressed data to LZWDecoder to get the index bytes.
	/// </summary>
	static GIF_ImageBlock ReadImageBlock (byte[] data, ref int offset)
	{
		GIF_ImageBlock block = null;
		try
		{
			block = new GIF_ImageBlock ();

			IsRead (data, offset, 2);
			block.image_left_position = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			block.image_top_position = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			block.image_width = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			block.image_height = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 1);
			byte flags = data [offset];
			offset += 1;
			// Bits 0-2 hold the local table size exponent, bits 3-4 are reserved, bit 5 is the
			// sort flag, bit 6 interlace and bit 7 the local table flag.
			block.size_of_local_color_table = (byte)(flags & 0x07);
			flags >>= 3;
			block.reserved = (byte)(flags & 0x03);
			flags >>= 2;
			block.sort_flag = (byte)(flags & 0x01);
			flags >>= 1;
			block.interlace_flag = (byte)(flags & 0x01);
			flags >>= 1;
			block.local_color_table_flag = flags;

			if (block.local_color_table_flag == 0x01)
			{
				int local_color_table_size = 3 * (int)Mathf.Pow (2, (block.size_of_local_color_table + 1));
				IsRead (data, offset, local_color_table_size);
				block.local_color_table = new Color32[local_color_table_size / 3];
				for (int i = 0, j = offset; i < block.local_color_table.Length; i++, j += 3)
				{
					block.local_color_table [i] = new Color32 (data [j], data [j + 1], data [j + 2], 255);
				}
				offset += local_color_table_size;
			}

			IsRead (data, offset, 1);
			block.lzw_minimum_code_size = data [offset];
			offset += 1;

			// offset is passed by ref so the decoder can move it past the image data. The result
			// holds one palette index per pixel, which GetTexture reads in order.
			block.image_data = LZWDecoder.DecodeImageData (data, ref offset, block.image_width, block.image_height, block.lzw_minimum_code_size);

		} catch (Exception e)
		{
			throw e;
		}
		return block;
	}
	/// <summary>
	/// The fixed part is four bytes after its size byte and is followed by a zero terminator. Any
	/// other size or terminator throws.
	/// </summary>
	static GIF_GraphicControlExtensionBlock ReadGraphicControlExtensionBlock (byte[] data, ref int offset)
	{
		GIF_GraphicControlExtensionBlock block = null;
		try
		{
			block = new GIF_GraphicControlExtensionBlock ();

			IsRead (data, offset, 1);
			byte block_size = data [offset];
			offset += 1;
			if (block_size != 4)
			{
				throw new Exception ("Wrong Graphic Control Extension Block Size");
			}

			IsRead (data, offset, 1);
			byte flags = data [offset];
			offset += 1;

			// Bit 0 is the transparency flag, bit 1 user input, bits 2-4 the disposal method, and
			// the top three bits are reserved.
			block.transparent_color_flag = (byte)(flags & 0x01);
			flags >>= 1;
			block.user_input_flag = (byte)(flags & 0x01);
			flags >>= 1;
			block.disposal_method = (byte)(flags & 0x07);
			flags >>= 3;
			block.reserved = flags;

			IsRead (data, offset, 2);
			block.delay_time = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 1);
			block.transparent_color_index = data [offset];
			offset += 1;

			IsRead (data, offset, 1);
			byte block_terminator = data [offset];
			offset += 1;
			if (block_terminator != 0x00)
			{
				throw new Exception ("Wrong Graphic Control Extension Block Terminator Code");
			}
		} catch (Exception e)
		{
			throw e;
		}
		return block;
	}
	/// <summary>
	/// Collects each data sub-block as an ASCII string until a zero-length sub-block ends the
	/// chain.
	/// </summary>
	static GIF_CommentExtensionBlock ReadCommentExtensionBlock (byte[] data, ref int offset)
	{
		GIF_CommentExtensionBlock block = null;
		try
		{
			block = new GIF_CommentExtensionBlock ();
			block.comment_data = new List<string> ();

			while (true)
			{
				IsRead (data, offset, 1);
				byte block_size = data [offset];
				offset += 1;
				if (block_size == 0x00)
				{
					break;
				}

				IsRead (data, offset, block_size);
				block.comment_data.Add (Encoding.ASCII.GetString (data, offset, block_size));
				offset += block_size;
			}
		} catch (Exception e)
		{
			throw e;
		}
		return block;
	}
	/// <summary>
	/// Makes the same sub-block walk as ReadCommentExtensionBlock but only advances offset. Decode
	/// calls this form.
	/// </summary>
	static void SkipCommentExtensionBlock (byte[] data, ref int offset)
	{
		while (true)
		{
			IsRead (data, offset, 1);
			byte block_size = data [offset];
			offset += 1;
			if (block_size == 0x00)
			{
				break;
			}

			IsRead (data, offset, block_size);
			offset += block_size;
		}
	}
	/// <summary>
	/// Requires a 12-byte fixed part before the text sub-blocks: grid position and size, cell size
	/// and two color indices.
	/// </summary>
	static GIF_PlainTextExtensionBlock ReadPlainTextExtensionBlock (byte[] data, ref int offset)
	{
		GIF_PlainTextExtensionBlock block = null;
		try
		{
			block = new GIF_PlainTextExtensionBlock ();

			IsRead (data, offset, 1);
			byte block_size = data [offset];
			offset += 1;
			if (block_size != 12)
			{
				throw new Exception ("Wrong Plain Text Extension Block Size");
			}

			IsRead (data, offset, 2);
			block.text_grid_left_position = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			block.text_grid_top_position = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			block.text_grid_width = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 2);
			block.text_grid_height = BitConverter.ToInt16 (data, offset);
			offset += 2;

			IsRead (data, offset, 1);
			block.character_cell_width = data [offset];
			offset += 1;

			IsRead (data, offset, 1);
			block.character_cell_height = data [offset];
			offset += 1;

			IsRead (data, offset, 1);
			block.text_foreground_color_index = data [offset];
			offset += 1;

			IsRead (data, offset, 1);
			block.text_background_color_index = data [offset];
			offset += 1;


			block.plain_text_data = new List<string> ();
			while (true)
			{
				IsRead (data, offset, 1);
				byte data_block_size = data [offset];
				offset += 1;
				if (data_block_size == 0x00)
				{
					break;
				}

				IsRead (data, offset, data_block_size);
				block.plain_text_data.Add (Encoding.ASCII.GetString (data, offset, data_block_size));
				offset += data_block_size;
			}
		} catch (Exception e)
		{
			throw e;
		}
		return block;
	}
	/// <summary>
	/// Checks the fixed size of 12, jumps over those bytes without parsing them, then skips the
	/// sub-block chain.
	/// </summary>
	static void SkipPlainTextExtensionBlock (byte[] data, ref int offset)
	{
		IsRead (data, offset, 1);
		byte block_size = data [offset];
		offset += 1;
		if (block_size != 12)
		{
			throw new Exception ("Wrong Plain Text Extension Block Size");
		}

		IsRead (data, offset, block_size);
		offset += block_size;

		while (true)
		{
			IsRead (data, offset, 1);
			byte data_block_size = data [offset];
			offset += 1;
			if (data_block_size == 0x00)
			{
				break;
			}

			IsRead (data, offset, data_block_size);
			offset += data_block_size;
		}
	}
	/// <summary>
	/// The 11-byte fixed part is an 8-character identifier and a 3-character authentication code.
	/// Each data sub-block is copied into its own array.
	/// </summary>
	static GIF_ApplicationExtensionBlock ReadApplicationExtensionBlock (byte[] data, ref int offset)
	{
		GIF_ApplicationExtensionBlock block = null;
		try
		{
			block = new GIF_ApplicationExtensionBlock ();

			IsRead (data, offset, 1);
			byte block_size = data [offset];
			offset += 1;
			if (block_size != 11)
			{
				throw new Exception ("Wrong Application Extension Block Size");
			}

			IsRead (data, offset, 8);
			block.application_identifire = Encoding.ASCII.GetString (data, offset, 8);
			offset += 8;

			IsRead (data, offset, 3);
			block.application_authentication_code = Encoding.ASCII.GetString (data, offset, 3);
			offset += 3;


			block.application_data = new List<byte[]> ();
			while (true)
			{
				IsRead (data, offset, 1);
				byte data_block_size = data [offset];
				offset += 1;
				if (data_block_size == 0x00)
				{
					break;
				}

				IsRead (data, offset, data_block_size);
				byte[] buffer = new byte[data_block_size];
				Array.Copy (data, offset, buffer, 0, data_block_size);
				offset += data_block_size;
				block.application_data.Add (buffer);
			}
		} catch (Exception e)
		{
			throw e;
		}
		return block;
	}
	/// <summary>
	/// Skips an application extension the same way: the fixed 11 bytes, then sub-blocks up to the
	/// zero terminator.
	/// </summary>
	static void SkipApplicationExtensionBlock (byte[] data, ref int offset)
	{
		IsRead (data, offset, 1);
		byte block_size = data [offset];
		offset += 1;
		if (block_size != 11)
		{
			throw new Exception ("Wrong Application Extension Block Size");
		}

		IsRead (data, offset, block_size);
		offset += block_size;

		while (true)
		{
			IsRead (data, offset, 1);
			byte data_block_size = data [offset];
			offset += 1;
			if (data_block_size == 0x00)
			{
				break;
			}

			IsRead (data, offset, data_block_size);
			offset += data_block_size;
		}
	}
	/// <summary>
	/// Writes one palette color per index byte into an ARGB32 texture created without mipmaps and
	/// with the linear flag set.
	/// </summary>
	static Texture2D GetTexture (byte[] pixel, Color32[] pallet, bool interlace_flag, int width, int height)
	{
		Texture2D gifTexture = new Texture2D (width, height, TextureFormat.ARGB32, false, true);

		for (int i = 0; i < pixel.Length; i++)
		{
			// GIF rows run top to bottom, while Texture2D row 0 is the bottom, so row r lands at y
			// = height-1-r. With width 4, index 5 becomes x 1, row 1, y height-2.
			int row = interlace_flag ? InterlacedRow (i / width, height) : (i / width);
			gifTexture.SetPixel (i % width, (height - 1) - row, pallet [pixel [i]]);
		}
		// Apply uploads the SetPixel writes. Without it the changes never reach the rendered
		// texture.
		gifTexture.Apply ();
		return gifTexture;
	}

	/// <summary>
	/// Maps the n-th stored row of an interlaced image to its display row: every 8th row from 0,
	/// every 8th from 4, every 4th from 2, then every 2nd from 1.
	/// </summary>
	private static int InterlacedRow (int r, int height)
	{
		// Pass sizes are row counts rounded up. Height 10 gives 2 rows in pass one (0, 8), 1 in
		// pass two (4), 2 in pass three (2, 6) and 5 in pass four (1, 3, 5, 7, 9). Stored row 3
		// falls in pass three and maps to display row 2.
		int c1 = (height + 7) / 8;
		if (r < c1)
		{
			return r * 8;
		}
		r -= c1;
		int c2 = (height + 3) / 8;
		if (r < c2)
		{
			return 4 + r * 8;
		}
		r -= c2;
		int c3 = (height + 1) / 4;
		if (r < c3)
		{
			return 2 + r * 4;
		}
		r -= c3;
		return 1 + r * 2;
	}

	public static Texture2D Decode (byte[] gifBuffers)
	{
		try
		{
			int offset = 0;
			// offset is the single read cursor, and every reader below continues where the
			// previous one stopped.
			GIF_Header header = ReadHeader (gifBuffers, ref offset);

			GIF_ImageBlock image_block = null;
			GIF_GraphicControlExtensionBlock graphic_control_block = null;
			// Each pass consumes one block label, and the loop ends on the first image, so later
			// frames are never read.
			while (true)
			{
				IsRead (gifBuffers, offset, 1);
				byte block_label = gifBuffers [offset];
				offset += 1;
				if (block_label == 0x3B)
				{// trailer
					break;
				} else if (block_label == 0x2C)
				{ // Image Block
					image_block = ReadImageBlock (gifBuffers, ref offset);
					break;
				} else if (block_label == 0x21)
				{ // Extension Block
					IsRead (gifBuffers, offset, 1);
					byte extension_label = gifBuffers [offset];
					offset += 1;

					switch (extension_label)
					{
					case 0xF9:
						{
							// A later graphic control block replaces an earlier one, so the one
							// closest before the image applies.
							graphic_control_block = ReadGraphicControlExtensionBlock (gifBuffers, ref offset);
							break;
						}
					case 0xFE:
						{
							SkipCommentExtensionBlock (gifBuffers, ref offset);
							break;
						}
					case 0x01:
						{
							SkipPlainTextExtensionBlock (gifBuffers, ref offset);
							break;
						}
					case 0xFF:
						{
							SkipApplicationExtensionBlock (gifBuffers, ref offset);
							break;
						}
					}
				}
			}

			// A local palette takes precedence over the global one.
			Color32[] pallet = (image_block.local_color_table != null) ? image_block.local_color_table : header.global_color_table;
			if (graphic_control_block != null && graphic_control_block.transparent_color_flag == 0x01)
			{
				// The transparent entry is cleared to zero alpha in the palette array itself, so
				// every pixel with that index becomes fully transparent.
				pallet [graphic_control_block.transparent_color_index] = new Color32 (0, 0, 0, 0);
			}
			Texture2D texture = GetTexture (image_block.image_data, pallet, image_block.interlace_flag == 0x01, image_block.image_width, image_block.image_height);
			return texture;
		} catch (Exception e)
		{
			// Failures in any reader or in the palette lookups end here, so callers must handle a
			// null texture.
			Debug.LogError (e.ToString (), LogFilter.SYSTEM);
			return null;
		}
	}
}
