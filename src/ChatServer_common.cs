using System;
using System.Collections.Generic;

using Nettention.Proud;


public class PktChatData
{
    public string /* @ 1:M*/			uID;
    public string /* @ 1:M*/			nick;
    public string /* @ 2:M*/			chat_type;
    public string /* @ 2:M*/			chat_msg;
    public int /* @ 3:M*/			chat_time;
    public int /* @ 3:M*/			hero_id;
    public string /* @ 4:M*/			guild_name;
};

public class ppmar : Marshaler
{

	public static bool Read(Message msg , out PktChatData outVal)
	{
		bool ok = true;

		// Fields are read in declaration order and must match Write below exactly; the stream
		// carries no tags, so reordering either side shifts every later field. The individual Read
		// results are not checked, so this always returns true.
		outVal = new PktChatData();
		msg.Read(out outVal.uID /* C# type: String */);
		msg.Read(out outVal.nick /* C# type: String */);
		msg.Read(out outVal.chat_type /* C# type: String */);
		msg.Read(out outVal.chat_msg /* C# type: String */);
		msg.Read(out outVal.chat_time /* C# type: Int32 */);
		msg.Read(out outVal.hero_id /* C# type: Int32 */);
		msg.Read(out outVal.guild_name /* C# type: String */);

		return ok;
	}

	public static void Write(Message msg , PktChatData inVal)
	{
		msg.Write(inVal.uID /* C# type: String */);
		msg.Write(inVal.nick /* C# type: String */);
		msg.Write(inVal.chat_type /* C# type: String */);
		msg.Write(inVal.chat_msg /* C# type: String */);
		msg.Write(inVal.chat_time /* C# type: Int32 */);
		msg.Write(inVal.hero_id /* C# type: Int32 */);
		msg.Write(inVal.guild_name /* C# type: String */);
	}

	/// <summary>
	/// The list is prefixed with a UInt16 count, so at most 65535 records fit. An empty list is
	/// just the count 0 with no records following.
	/// </summary>
	public static bool	Read(Message msg, out List<PktChatData> outVal)
	{
		outVal = new List<PktChatData>();
		UInt16 count = 0;
		msg.Read(out count);
		for (int i=0; i<count; i++)
		{
			PktChatData newVal = new PktChatData();
			Read(msg, out newVal);
			outVal.Add(newVal);
		}
		return true;
	}

	public static void Write(Message msg, List<PktChatData> inVal)
	{
		// The cast keeps only the low 16 bits, so a list longer than 65535 writes a wrong count
		// while still writing every record, and the reader then falls out of step.
		UInt16 count = (UInt16)inVal.Count;
		msg.Write(count);
		foreach (var val in inVal)
			Write(msg, val);
	}

	public static bool	Read(Message msg, out List<string/* C# type: String */> outVal)
	{
		outVal = new List<string/* C# type: String */>();
		UInt16 count = 0;
		msg.Read(out count);
		for (int i=0; i<count; i++)
		{
			string/* C# type: String */ newVal = string.Empty;
			// Unlike the record list above, a failed string read stops here and returns false,
			// leaving outVal holding only the strings read so far.
			if(msg.Read(out newVal) == false)
				return false;
			outVal.Add(newVal);
		}
		return true;
	}

	public static void Write(Message msg, List<string/* C# type: String */> inVal)
	{
		UInt16 count = (UInt16)inVal.Count;
		msg.Write(count);
		foreach (string/* C# type: String */ val in inVal)
		msg.Write(val);
	}
}
