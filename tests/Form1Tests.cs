using System;
using System.Reflection;
using Xunit;

public class Form1Tests
{
	// Raises one of Form1's own handlers, as the window does.
	static void Raise(object form, string handler)
	{
		form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
	}

	[Fact]
	public void LoadShowsTheTrialTitle()
	{
		using (Form1 form = new Form1())
		{
			Raise(form, "Form1_Load_1");
			Assert.Equal("mboxPack 1.1 Trial - Not Registered", form.Text);
			Assert.True(form.MenuItem6.Visible);
			Assert.NotNull(form.btnGo.Image);
		}
	}
}
