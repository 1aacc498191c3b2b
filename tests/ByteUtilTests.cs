/*
 * Checks ByteUtil's helpers on small ASCII inputs: replacing, splitting with a piece limit,
 * finding, cutting up to the nth token, joining and truncating.
 */
using System.Text;
using Xunit;

public class ByteUtilTests
{
	static byte[] Ascii(string text)
	{
		return Encoding.ASCII.GetBytes(text);
	}

	[Fact]
	public void ByteHelpersGiveTheirResults()
	{
		Assert.Equal("a\r\nb\r\n", ByteUtil.ByteReplace("a\nb\n", "\n", "\r\n"));
		Assert.Equal(new[] { "a", "b", "c" }, ByteUtil.ByteSplit("a--b--c", "--", -1));
		// ByteFind reports 6 for a space at zero-based index 5, and -1 when the token is absent.
		Assert.Equal(6, ByteUtil.ByteFind(Ascii("hello world"), " "));
		Assert.Equal(Ascii("a,b,"), ByteUtil.BytesUpToToken(Ascii("a,b,c"), ",", 2));
		Assert.Equal(Ascii("abcd"), ByteUtil.ByteCat(Ascii("ab"), "cd"));
		Assert.Equal(Ascii("abcd"), ByteUtil.ByteCat(Ascii("ab"), Ascii("cd")));
		Assert.Equal(Ascii("ab"), ByteUtil.ByteTrunc(Ascii("abcd"), 2));
	}

	[Fact]
	public void SplitAndFindEdges()
	{
		Assert.Equal(new[] { "a", "b,c,d" }, ByteUtil.ByteSplit("a,b,c,d", ",", 2));
		Assert.Equal(new[] { "a", "b", "" }, ByteUtil.ByteSplit("a,b,", ",", -1));
		// A limit of 0 gives null, while empty input gives an empty array.
		Assert.Null(ByteUtil.ByteSplit(Ascii("a,b"), ",", 0));
		Assert.Empty(ByteUtil.ByteSplit("", ",", -1));
		Assert.Equal(-1, ByteUtil.ByteFind(Ascii("hello world"), "x"));
	}
}
