using System;
using System.IO;
using System.Text;
using System.Collections;
using Dart.PowerTCP.Sockets;	// for segmented stream


/// <summary>
/// Byte helpers built on SegmentedStream. The string overloads use ASCII, so characters above 127
/// become '?'.
/// </summary>
public class ByteUtil
{
	public ByteUtil()
	{
	}

	/// <summary>
	/// replace out all occurances of <find> in <source> with <replace> 
	/// </summary>
	public static byte[] ByteReplace(byte[] Source, byte[] Find, byte[] Replace)
	{
		// Writes into a new stream and returns a new array; Source is not modified.
		SegmentedStream streamSource = new SegmentedStream(new MemoryStream());

		streamSource.Write(Source, Find, Replace, 0, Source.Length);
		streamSource.Flush();
		streamSource.Position = 0;

		byte[] result = new byte[streamSource.Length];
		streamSource.Read(result, 0, result.Length);

		return result;
	}


	/// <summary>
	/// replace out all occurances of <find> in <source> with <replace> 
	/// </summary>
	public static byte[] ByteReplace(byte[] Bytes, string Find, string Replace)
	{
		byte[] find = Encoding.ASCII.GetBytes(Find);
		byte[] replace = Encoding.ASCII.GetBytes(Replace);
		return  ByteReplace(Bytes, find, replace);

	}

	/// <summary>
	/// replace out all occurances of <find> in string <source> with <replace> 
	/// returns a new string (does not over-write Source)
	/// </summary>
	public static string ByteReplace(string Source, string Find, string Replace)
	{
		byte[] find = Encoding.ASCII.GetBytes(Find);
		byte[] replace = Encoding.ASCII.GetBytes(Replace);
		byte[] source = Encoding.ASCII.GetBytes(Source);

		return Encoding.ASCII.GetString(ByteReplace(source, find, replace));
	}
		  

	/// <summary>
	/// Returns an ArrayList of byte arrays. Limit 0 or an empty Source returns null, not an empty
	/// list. Limit 1 or an empty Token returns Source as the only item. A negative Limit means no
	/// cap.
	/// </summary>
	public static ArrayList ByteSplit(byte[] Source, byte[] Token, int Limit)
	{
		byte[] buffer= new byte[Source.Length];


		//Create a SegmentedStream based on the byte array.
		SegmentedStream ss = new SegmentedStream(new MemoryStream(Source));

		ArrayList result = null;

		if (Limit == 0 || Source.Length == 0)
			return result;

		if (Limit == 1  || Token.Length == 0 )
		{
			result = new ArrayList();
			result.Add	(Source);
			return	result;
		}

		if (Limit <0)
		Limit = Source.Length;

		
		MemoryStream answer;
		result = new ArrayList();
		bool Found = true;
		//Read all data (a ReadByte() would also work).
		while (Found)
		{

			int readCount = ss.Read(buffer,Token, ref Found);


			if (Found)
			{
				answer = new MemoryStream(buffer, 0, readCount- Token.Length);
			}
			else
			{
				answer = new MemoryStream(buffer, 0, readCount + (Token.Length-1));
			}
			result.Add ( answer.ToArray() );

			// Once Limit-1 pieces are collected, all unread bytes become one last piece, so no
			// more than Limit items are returned.
			if (result.Count == Limit-1)
			{
				ss.Position = ss.Position - ss.Available;
				if ( ss.Position != ss.Length )
				{
					long	remaining = ss.Length - ss.Position ;
					ss.Flush();
					byte[] rest= new byte[remaining];
					ss.Read(rest,0,rest.Length);
					result.Add(rest);
				}
				Found = false;
			}
		}

		return result;
	}
	public static ArrayList ByteSplit(byte[] Source, string Token, int Limit)
	{
		byte[] token = Encoding.ASCII.GetBytes(Token);
		return  ByteSplit(Source, token, Limit);

	}

	public static string[] ByteSplit (string Source, string Token, int Limit)
	{
			
		byte[] token = Encoding.ASCII.GetBytes(Token);
		byte[] source = Encoding.ASCII.GetBytes(Source);
		ArrayList ans = ByteSplit(source,token,Limit);


		string[] answer = new string[ans == null ? 0 : ans.Count];
		for (int counter = 0; counter < answer.Length; counter ++)
			answer[counter] = Encoding.ASCII.GetString((byte[])ans[counter]);

		return answer;
	}


	public static byte[] ByteCat (byte[] Destination, byte[] Source)
	{
		byte[] retbuff = new byte[Destination.Length + Source.Length];
		Destination.CopyTo(retbuff,0);
		Source.CopyTo(retbuff,Destination.Length);
		return retbuff;
	}

	/// <summary>
	/// Sizing by Source.Length works because ASCII gives exactly one byte per character.
	/// </summary>
	public static byte[] ByteCat (byte[] Destination, string Source)
	{
			
		byte[] newdest  = new byte[Destination.Length + Source.Length];
		Destination.CopyTo(newdest, 0);
		Encoding.ASCII.GetBytes(Source).CopyTo(newdest,Destination.Length);
		return newdest;
	}
	public static byte[] GetAsciiBytes (string Data)
	{
		return Encoding.ASCII.GetBytes(Data);
	}
	/// <summary>
	/// Returns the value from the stream read, or -1 when Token is not found.
	/// </summary>
	public static long ByteFind (byte[] Bytes, byte[] Token)
	{

				
		bool Found = false;

		//Create a SegmentedStream based on the byte array.
		SegmentedStream ss = 
			new SegmentedStream(new MemoryStream(Bytes));

		//Read all data (a ReadByte() would also work).
		long answer =  ss.Read(Bytes, Token, ref Found);

		if (Found==false)
			return -1;
		return answer;


	}
	public static long ByteFind (byte[] Bytes, string Token)
	{
			
		byte[] token = Encoding.ASCII.GetBytes(Token);
		return ByteFind(Bytes, token);

	}
	/// <summary>
	/// Reads up to Count token-delimited segments and returns that many leading bytes of Bytes.
	/// Returns null when Count is below 1, Token is empty, or nothing is read.
	/// </summary>
	public static byte[] BytesUpToToken(byte[] Bytes, string Token, long Count)
	{
		byte[] retBytes = new byte[Bytes.Length];
		bool Found = true;

		//Create a SegmentedStream based on the byte array.
		SegmentedStream ss = new SegmentedStream(new MemoryStream(Bytes));
		int retcount = 0;

		//Read all data (a ReadByte() would also work).
		if (Count >=1 && Token.Length>0)
			while (Count > 0 && Found)
			{
				retcount += ss.Read(retBytes, GetAsciiBytes(Token), ref Found);
				Count --;
			}

		if (retcount == 0)
			return null;

		return ByteUtil.ByteTrunc( Bytes, retcount );

	}
	/// <summary>
	/// Count must not exceed Bytes.Length, or Array.Copy throws.
	/// </summary>
	public static byte[] ByteTrunc (byte[] Bytes, long Count)
	{
		byte[] answer  = new byte[Count];
		System.Array.Copy(Bytes, answer, answer.Length);
		return answer;
	}

}
