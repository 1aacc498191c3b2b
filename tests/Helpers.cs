using System;
using System.IO;
using System.Reflection;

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

	public static string NewFolder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
	}
}
