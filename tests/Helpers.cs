using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

// The tests drive windows on one thread at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
	// Runs one of the program's own private methods or handlers, as its window does.
	public static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	public static void Click(object target, string handler)
	{
		Call(target, handler, null, EventArgs.Empty);
	}

	// Clicks a handler that opens modal windows, and answers them as the user does: Proceed in
	// the pack dialog, OK in each message box.
	public static void ClickThrough(Form form, string handler)
	{
		bool proceeded = false;
		using (Timer timer = new Timer())
		{
			timer.Interval = 200;
			timer.Tick += delegate
			{
				Form top = Application.OpenForms[Application.OpenForms.Count - 1];
				if (!(top is mboxPack.mboxPack))
				{
					if (top != form)
						top.Close();
				}
				else if (!proceeded)
				{
					proceeded = true;
					top.BeginInvoke(new MethodInvoker(delegate { Click(top, "button1_Click"); }));
				}
			};
			timer.Start();
			Click(form, handler);
		}
	}

	public static string NewFolder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
	}
}
