/*
 * Drives a Form1 through its private handlers via Helpers and checks the trial title on load, the
 * colouring of the folder boxes, the default-location button, the choice of a free .sbd name and a
 * full Go run whose dialogs are answered automatically. Each test works in its own temporary
 * folders.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

public class Form1Tests
{
	[Fact]
	public void LoadShowsTheTrialTitle()
	{
		using (Form1 form = new Form1())
		{
			// The form is never shown, so its load handler is called directly.
			Helpers.Click(form, "Form1_Load_1");
			Assert.Equal("mboxPack 1.1 Trial - Not Registered", form.Text);
			Assert.True(form.MenuItem6.Visible);
			Assert.NotNull(form.btnGo.Image);
		}
	}

	[Fact]
	public void FolderBoxTurnsRedWhileItsFolderIsMissing()
	{
		string folder = Helpers.NewFolder();
		using (Form1 form = new Form1())
		{
			form.txtInputFolder.Text = folder + "/missing";
			form.txtOutputFolder.Text = folder + "/missing";
			// Setting Text alone recolours each box, so the colour tracks every text change.
			Assert.Equal(Color.Red, form.txtInputFolder.ForeColor);
			Assert.Equal(Color.Red, form.txtOutputFolder.ForeColor);

			form.txtInputFolder.Text = folder;
			form.txtOutputFolder.Text = folder;
			Assert.Equal(Color.Black, form.txtInputFolder.ForeColor);
			Assert.Equal(Color.Black, form.txtOutputFolder.ForeColor);
		}
	}

	[Fact]
	public void DefaultLocationIsTheThunderbirdProfilesLocalFolders()
	{
		string appdata = Helpers.NewFolder();
		string saved = Environment.GetEnvironmentVariable("APPDATA");
		try
		{
			using (Form1 form = new Form1())
			{
				// APPDATA is changed after the form exists and restored in finally. With no
				// profile folder under it, the button leaves the box unchanged.
				Environment.SetEnvironmentVariable("APPDATA", appdata);
				form.txtOutputFolder.Text = "unchanged";
				Helpers.Click(form, "button1_Click");
				Assert.Equal("unchanged", form.txtOutputFolder.Text);

				Directory.CreateDirectory(appdata + "/Thunderbird/Profiles/ab12.default/Mail/Local Folders");
				Helpers.Click(form, "button1_Click");
				Assert.StartsWith(appdata, form.txtOutputFolder.Text);
				// The found path is built with backslashes and ends in one.
				Assert.EndsWith("ab12.default\\Mail\\Local Folders\\", form.txtOutputFolder.Text);
				Assert.True(Directory.Exists(form.txtOutputFolder.Text));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("APPDATA", saved);
		}
	}

	[Fact]
	public void GoNamesTheNextFreeSbdFolder()
	{
		string output = Helpers.NewFolder() + "\\";
		using (Form1 form = new Form1())
		{
			// A free name comes back unchanged; with the base and -1 taken, the next is -2.
			Assert.Equal("mboxPack.sbd", Helpers.Call(form, "GetFreeDirName", output, "mboxPack.sbd"));
			Directory.CreateDirectory(output + "mboxPack.sbd");
			Directory.CreateDirectory(output + "mboxPack-1.sbd");
			Assert.Equal("mboxPack-2.sbd", Helpers.Call(form, "GetFreeDirName", output, "mboxPack.sbd"));
		}
	}

	[Fact]
	public void GoPacksInTheOutputFolderAndAnAbortLeavesTheWindowUsable()
	{
		string input = Helpers.NewFolder();
		File.WriteAllText(input + "/a.eml", "Subject: A\r\n\r\nBody one.\r\n");
		string output = Helpers.NewFolder() + "/Inbox.sbd";
		Directory.CreateDirectory(output);
		// The run deletes the stale .msf beside the mailbox it writes.
		File.WriteAllText(output + "/mboxPack.msf", "stale");
		using (Form1 form = new Form1())
		{
			form.txtInputFolder.Text = input;
			form.txtOutputFolder.Text = output;
			Helpers.ClickThrough(form, "btnGo_Click_1");
			Assert.Contains("Body one.", File.ReadAllText(output + "/mboxPack"));
			Assert.False(File.Exists(output + "/mboxPack.msf"));

			// A plain file in the way of the new folder aborts the run, and the window stays usable.
			File.WriteAllText(output + "/mboxPack-1.sbd", "");
			Helpers.ClickThrough(form, "btnGo_Click_1");
			// After the abort, the button, menu and status bar are no longer in their working
			// state.
			Assert.True(form.btnGo.Enabled);
			Assert.True(form.MenuItem1.Enabled);
			Assert.NotEqual("Working ....", form.StatusBar1.Text);
		}
	}
}
