// Stand-in for the commercial mail library's MessageStream, which is not served here: a stream
// holding one message, parsed and written by MimeKit. Only the members that mboxPack calls.
using System.IO;
using MimeKit;

namespace Dart.PowerTCP.Mail
{
	public class MessageStream : MemoryStream
	{
		private MimeMessage message;

		/// <summary>
		/// An empty message to fill.
		/// </summary>
		public MessageStream()
		{
			message = new MimeMessage();
		}

		/// <summary>
		/// Reads the whole of stream and parses it before returning; throws when it is no message.
		/// </summary>
		public MessageStream(Stream stream)
		{
			stream.CopyTo(this);
			Position = 0;
			message = MimeMessage.Load(this);
		}

		public string Subject
		{
			get { return message.Subject; }
			set { message.Subject = value; }
		}

		/// <summary>
		/// The Date header as written, or "" when there is none.
		/// </summary>
		public string Date
		{
			get { return message.Headers[HeaderId.Date] ?? ""; }
			set { message.Headers[HeaderId.Date] = value; }
		}

		public InternetAddressList From
		{
			get { return message.From; }
			set { message.From.Clear(); message.From.AddRange(value); }
		}

		public InternetAddressList To
		{
			get { return message.To; }
			set { message.To.Clear(); message.To.AddRange(value); }
		}

		/// <summary>
		/// Sets the plain-text body.
		/// </summary>
		public string Text
		{
			set { message.Body = new TextPart("plain") { Text = value }; }
		}

		/// <summary>
		/// The whole message as text: headers, a blank line and the body, with CRLF line ends.
		/// </summary>
		public override string ToString()
		{
			FormatOptions options = FormatOptions.Default.Clone();
			options.NewLineFormat = NewLineFormat.Dos;
			using (MemoryStream output = new MemoryStream())
			{
				message.WriteTo(options, output);
				return System.Text.Encoding.ASCII.GetString(output.ToArray());
			}
		}
	}
}
