/*
 * Copies every message file in an input folder into one mbox-style output file, then does the same
 * for each subfolder, writing it into a ".sbd" folder named after the output path. Clicking the
 * button starts doThunderReStor on the folders and file given to the constructor. For each file it
 * parses headers with MessageStream, re-reads the raw bytes, normalizes line endings, rewrites
 * some header text with ByteUtil.ByteReplace, and appends a "From - date" line followed by the
 * bytes. Progress goes to the status bar and, optionally, to an appended log file. m_MessageCount
 * and the registration flag decide whether a trial limit stops the copying or a reminder message
 * is added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace mboxPack
{
	/// <summary>
	/// Summary description for mboxPack.
	/// </summary>
	public class mboxPack : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox textBox3;
		private string m_LogFileName;
		private System.Windows.Forms.StatusBar m_statusBar1;
		private System.IO.StreamWriter m_logsw;
		/// <summary>
		/// Never reset between folders, so in the recursive calls the trial limit counts all
		/// messages copied so far in the run, not per folder.
		/// </summary>
		private int m_MessageCount;
		private int m_max_messages;
		private bool m_isRegistered;
		private string m_inputfolder;
		private string m_outputfolder;
		private System.Windows.Forms.Button button1;
		private string m_outputfile;
		private string m_CallingProgramName;
		private string m_DoRegisterString;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public mboxPack(
			string LogFileName
			, string inputfolder
			, string outputfolder
			, string outputfile
			, System.Windows.Forms.StatusBar statusBar1
			, int max_messages
			, bool isRegistered
			, string CallingProgramName
			, string DoRegisterString
		)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.m_LogFileName = LogFileName;
			this.m_statusBar1 = statusBar1;
			this.m_max_messages = max_messages;
			this.m_MessageCount = 0;
			this.m_isRegistered = isRegistered;
			this.m_inputfolder = inputfolder;
			this.m_outputfolder = outputfolder;
			this.m_outputfile = outputfile;
			this.m_CallingProgramName = CallingProgramName;
			this.m_DoRegisterString = DoRegisterString;
		}

		/// <summary>
		/// Updates the status bar first, so the message is shown even when no log file is set.
		/// </summary>
		private void RecordToLog (string outline)
		{ 
			m_statusBar1.Text = outline;


			// The literal text "null" is treated the same as a null reference: no file logging.
			if (m_LogFileName == "null" || m_LogFileName == null)
				return;

			// The file is opened in append mode and closed again on every call, so no handle stays
			// open between log lines.
			m_logsw = new StreamWriter( m_LogFileName, true );
			m_logsw.WriteLine( outline );                				
			m_logsw.Close( );
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 56);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Input Location";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.textBox2);
			this.groupBox2.Location = new System.Drawing.Point(16, 84);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(440, 56);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Output Location";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.textBox3);
			this.groupBox3.Location = new System.Drawing.Point(16, 152);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(440, 56);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Working on eml";
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(16, 24);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(408, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "Input Location";
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// textBox2
			// 
			this.textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox2.Location = new System.Drawing.Point(16, 24);
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.Size = new System.Drawing.Size(408, 20);
			this.textBox2.TabIndex = 0;
			this.textBox2.Text = "Output Location";
			// 
			// textBox3
			// 
			this.textBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox3.Location = new System.Drawing.Point(16, 24);
			this.textBox3.Name = "textBox3";
			this.textBox3.ReadOnly = true;
			this.textBox3.Size = new System.Drawing.Size(408, 20);
			this.textBox3.TabIndex = 0;
			this.textBox3.Text = "Working on eml";
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button1.Location = new System.Drawing.Point(16, 224);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(440, 40);
			this.button1.TabIndex = 3;
			this.button1.Text = "Proceed with email Transfer and Packaging";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// mboxPack
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 276);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "mboxPack";
			this.Text = "mboxPack";
			this.Load += new System.EventHandler(this.mboxPack_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Shows the three paths in the read-only boxes, then repaints at once.
		/// </summary>
		private void mboxPack_Load(object sender, System.EventArgs e)
		{
			this.textBox1.Text = m_inputfolder;
			this.textBox2.Text = m_outputfolder;
			this.textBox3.Text = m_outputfile;
			Update();
		}
		private void doThunderReStor(string thisInputFolder , string thisOutputFolder, string thisOutputFile)
		{
			// Runs on entry to every call, including subfolder calls: once the count is over the
			// limit for an unregistered copy, the call returns and skips this folder and all of
			// its subfolders. A limit of 999 skips this check.
			if (m_max_messages != 999)
				if (m_MessageCount > m_max_messages )
				if (this.m_isRegistered == false )
				{
					RecordToLog("*ERRROR* exceeded trial limit" + Convert.ToString(m_MessageCount) );         
					return ;
				}
	

			DirectoryInfo di = new DirectoryInfo (thisInputFolder );

			try 
			{
				FileInfo[] files = di.GetFiles();
				// A blank output name becomes the file "BadFileName", relative to the working
				// directory.
				if (thisOutputFile.Trim().Length == 0)
					thisOutputFile = "BadFileName";
				// Opened for append, so running again adds to an existing mailbox instead of
				// replacing it.
				StreamWriter sw = new StreamWriter(thisOutputFile, true);

				foreach (FileInfo fi in files)              
				{
					FileStream mystream = null;
					try 
					{
						mystream =
							new FileStream(fi.FullName,FileMode.Open,FileAccess.Read);

						Dart.PowerTCP.Mail.MessageStream mymessage =
							new Dart.PowerTCP.Mail.MessageStream(mystream);
						mystream.Close();
  

						RecordToLog(".......................................................................................");
						RecordToLog("Starting: " + mymessage.Subject);
	
						if (mymessage.CanRead)
						{
							button1.Text = "started:" + fi.Name;
							Update();						

							String mydate = mymessage.Date;
						 
							mystream =
								new FileStream(fi.FullName,FileMode.Open,FileAccess.Read);

 
							byte[] messageBytes= new byte[mystream.Length ];
						 

							mystream.Read(messageBytes,0,messageBytes.Length);
							mystream.Close();
							

							// Example: "a\rb" has no CRLF, so it becomes "a\r\nb". For "a\nb" the
							// first replace does nothing, so the next check still finds no CRLF
							// and turns it into "a\r\nb".
							if (Encoding.ASCII.GetString(messageBytes).IndexOf("\r\n") <0 )
								messageBytes = ByteUtil.ByteReplace(messageBytes, "\r","\r\n");

							if (Encoding.ASCII.GetString(messageBytes).IndexOf("\r\n") <0 )
								messageBytes = ByteUtil.ByteReplace(messageBytes, "\n","\r\n");

							messageBytes = ByteUtil.ByteReplace(messageBytes, "X-Mozilla-Status: 0009", "X-Mozilla-Status: 0001");

							if (m_isRegistered == false)
								messageBytes = ByteUtil.ByteReplace(messageBytes, "Subject:", "Subject:(Trial Version)");

							if (thisOutputFile.Length > 250 )
							{
								System.Windows.Forms.MessageBox.Show
									("Transfer Aborted. \n\r\n\rInput Path is too Long! \n\r\n\rPlease shorten and retry.", "Quick Transfer"
									, System.Windows.Forms.MessageBoxButtons.OK 
									, MessageBoxIcon.Information
									);
							}

							// Each message starts with its own separator line, using the parsed
							// Date header or, if that is empty, the current local time.
							if (mydate.Length>0)
								sw.WriteLine("From - "+mydate);
							else
								sw.WriteLine("From - " + DateTime.Now.ToLongDateString() + " " +  DateTime.Now.ToLongTimeString());


							// The separator is buffered inside the writer, so it must be flushed
							// before the raw bytes go straight to BaseStream, or it would land
							// after the message.
							sw.Flush();
							sw.BaseStream.Write(messageBytes, 0, messageBytes.Length);
							sw.WriteLine();


							RecordToLog ("Completed: " + mymessage.Subject );
							this.textBox3.Text  = fi.Name ;
							button1.Text = "finished:" + fi.Name;
							Update();

							m_MessageCount ++;
							if (!m_isRegistered && m_max_messages == 999)
							{
								Random rnd = new System.Random (System.DateTime.Now.Millisecond);
								// Next(10) gives 0 to 9, so 3 of the 10 values add a reminder
								// message after the copied one.
								int cointoss = rnd.Next (10);
								if (cointoss < 3)
								{
									Dart.PowerTCP.Mail.MessageStream tempMessage = 
									new Dart.PowerTCP.Mail.MessageStream();
										
									tempMessage.Date = mymessage.Date;
									tempMessage.Subject = "(Trial Version) " + mymessage.Subject;
									tempMessage.From =  mymessage.From ;
									tempMessage.To = mymessage.To;
									tempMessage.Text = m_DoRegisterString;
									 
									sw.WriteLine("From - "+mymessage.Date.ToString());               				
									sw.Write(tempMessage.ToString());
								}
							}
							else
							if (m_MessageCount > m_max_messages )
								if (this.m_isRegistered == false )
								{
									// Closing here stops the remaining files in this folder and
									// the subfolder pass, since the return leaves the method.
									RecordToLog("*ERRROR* exceeded trial limit" + Convert.ToString(m_MessageCount) );         
									sw.Close();
									return ;
								}
						}
					} 
					catch (System.Exception ex)
					{
						// A failure on one file is logged and the loop goes on to the next file.
						RecordToLog ("*ERRROR* " + ex );
						if (mystream != null)
							mystream.Close();
					}
				}
				sw.Flush();
				sw.Close();
			} catch (System.Exception ex) 
			{ 
				// Reached when the folder can't be listed or the output file can't be opened;
				// subfolders are then not processed.
				System.Windows.Forms.MessageBox.Show(
					
					"Transfer Aborted - Could not create Thunderbird Message Box. "
					+ "\r\nOutFile="	+ thisOutputFile + "\r\n" 
					+ ex
					
					, "Quick Transfer"
					, System.Windows.Forms.MessageBoxButtons.OK 
					, System.Windows.Forms.MessageBoxIcon.Information
					);
				RecordToLog ("*ERRROR* Transfer Aborted - Could not create Thunderbird Message Box. \n\r" + ex );
 
				return ;
			}

			{
				// Runs after the output file for this folder is closed.
				foreach (DirectoryInfo dir in di.GetDirectories())       
				{             
					if (dir.ToString() != "."  )
					if (dir.ToString() != ".."  )
					{

						if (!Directory.Exists(thisOutputFolder + ".sbd\\"))
						{
							Directory.CreateDirectory(thisOutputFolder + ".sbd\\");
						}

						// The same path serves as the subfolder's output file and as the base of
						// its own ".sbd" folder.
						doThunderReStor(
							thisInputFolder + "\\"+ dir.Name
							, thisOutputFolder + ".sbd\\"+ dir.Name
							, thisOutputFolder + ".sbd\\"+ dir.Name
							);
					}
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread, so the Update calls are what repaint the window during the copy;
		/// the form closes when the copy is done.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			this.button1.Text = "Please Wait ... reading ...";
			Update();	
			doThunderReStor(m_inputfolder, m_outputfolder, m_outputfile);
			this.button1.Text = "Finished!";
			this.Close();
		}
	}
}
