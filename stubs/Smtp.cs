// Plain stand-in for the commercial mail library's Smtp component, which is not served here.
// Form1's designer makes it and sets its properties; nothing sends mail, and it opens no
// connection.
using System.ComponentModel;

namespace Dart.PowerTCP.Mail
{
	public class Smtp : Component
	{
		public Smtp(IContainer container)
		{
			container.Add(this);
		}

		public object Editor { get; set; }

		public string HelloName { get; set; }

		public string MailFrom { get; set; }
	}
}
