/*
 * Calls the pack dialog's Proceed handler on temporary input folders and reads back the mailbox it
 * writes. The tests check the separator line, header rewriting, nested folders, line-end handling,
 * skipping of unparsable files and the trial message limit.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

public class PackTests
{
	/// <summary>
	/// One CRLF message; the mailbox's first separator line is built from its Date value.
	/// </summary>
	const string Crlf = "From: Ann <ann@example.com>\r\nSubject: First\r\nDate: Tue, 01 Dec 2026 10:00:00 +0000\r\nX-Mozilla-Status: 0009\r\n\r\nBody one.\r\n";

	// Packs input as Form1 hands it to the pack dialog, through the dialog's Proceed handler;
	// returns the mailbox the dialog writes.
	static string Pack(string input, string output, int limit, string log)
	{
		string mailbox = output + "\\mboxPack";
		using (mboxPack.mboxPack dialog = new mboxPack.mboxPack(log, input, mailbox, mailbox, new StatusBar(), limit, false, "mboxPack", "Please register."))
		{
			Helpers.Click(dialog, "button1_Click");
		}
		return mailbox;
	}

	[Fact]
	public void ProceedWritesOneMailboxPerFolder()
	{
		string input = Helpers.NewFolder();
		string output = Helpers.NewFolder();
		File.WriteAllText(input + "/a.eml", Crlf);
		Directory.CreateDirectory(input + "/sub/deeper");
		File.WriteAllText(input + "/sub/deeper/d.eml", "Subject: Deep\r\n\r\nDeep body, Grüße.\r\n");

		string mailbox = File.ReadAllText(Pack(input, output, 999, null));

		Assert.StartsWith("From - Tue, 01 Dec 2026 10:00:00 +0000", mailbox);
		// The subject gains a trial prefix, and the status header is rewritten to a new value.
		Assert.Contains("Subject:(Trial Version) First\r\n", mailbox);
		Assert.Contains("X-Mozilla-Status: 0001\r\n", mailbox);
		Assert.DoesNotContain("0009", mailbox);
		// Each folder becomes a mailbox file under a .sbd folder, even sub, which holds no message
		// of its own.
		Assert.True(File.Exists(output + "/mboxPack.sbd/sub"));
		Assert.Contains("Deep body, Grüße.\r\n", File.ReadAllText(output + "/mboxPack.sbd/sub.sbd/deeper"));
	}

	[Fact]
	public void LineEndsBecomeCrlfOnlyWhenTheFileHasNone()
	{
		string input = Helpers.NewFolder();
		File.WriteAllText(input + "/cr.eml", "Subject: Cr\r\rCr one.\rCr two.\r");
		File.WriteAllText(input + "/lf.eml", "Subject: Lf\n\nLf one.\nLf two.\n");
		File.WriteAllText(input + "/mixed.eml", "Subject: Mixed\r\n\r\nMixed one.\nMixed two.\r\n");

		// Files with only CR or only LF ends become CRLF, but a file with any CRLF is left as it
		// is, lone LF included.
		string mailbox = File.ReadAllText(Pack(input, Helpers.NewFolder(), 5, null));

		Assert.Contains("Cr one.\r\nCr two.\r\n", mailbox);
		Assert.Contains("Lf one.\r\nLf two.\r\n", mailbox);
		Assert.Contains("Mixed one.\nMixed two.\r\n", mailbox);
		Assert.DoesNotContain("\r\r", mailbox);
	}

	[Fact]
	public void FileThatIsNoMessageIsLoggedAndSkipped()
	{
		string input = Helpers.NewFolder();
		string log = Helpers.NewFolder() + "/pack.log";
		File.WriteAllText(input + "/a.eml", Crlf);
		File.WriteAllText(input + "/b.eml", "this is not a message\r\n");

		string mailbox = File.ReadAllText(Pack(input, Helpers.NewFolder(), 5, log));

		// The unparsable file adds no separator, yet the run continues and logs both outcomes.
		Assert.Single(Regex.Matches(mailbox, "^From - ", RegexOptions.Multiline));
		Assert.Contains("Body one.", mailbox);
		Assert.Contains("*ERRROR* ", File.ReadAllText(log));
		Assert.Contains("Completed: First", File.ReadAllText(log));
	}

	[Fact]
	public void TrialLimitKeepsTheMessageThatCrossesIt()
	{
		string input = Helpers.NewFolder();
		for (int i = 0; i < 8; i++)
			File.WriteAllText(input + "/m" + i + ".eml", Crlf);
		Directory.CreateDirectory(input + "/sub");
		File.WriteAllText(input + "/sub/s.eml", Crlf);
		string output = Helpers.NewFolder();

		string mailbox = File.ReadAllText(Pack(input, output, 5, null));

		// Eight messages against a limit of 5 give 6, since the one crossing the limit is kept,
		// and the run stops before the subfolder.
		Assert.Equal(6, Regex.Matches(mailbox, "^From - ", RegexOptions.Multiline).Count);
		Assert.False(File.Exists(output + "/mboxPack.sbd/sub"));
	}
}
