/*
 * A window that collects an input folder and an output folder, then runs the mboxPack.mboxPack
 * dialog on them. Both folder text boxes turn red whenever their path does not exist. The browse
 * buttons share one folder dialog. Two helper buttons fill the output path from a profile folder
 * they find on disk. The Go button checks the output folder and picks an unused "mboxPack.sbd"
 * name through GetFreeDirName. It then creates that folder, disables the controls and hides this
 * form while the packing dialog runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using mboxPack;

public class Form1 : System.Windows.Forms.Form
{

	#region  Windows Form Designer generated code

	public Form1()
	{
		//This call is required by the Windows Form Designer.
		InitializeComponent();

	}

	//Form overrides dispose to clean up the component list.
	protected override void Dispose(bool disposing)
	{
		// disposing is true only on an explicit Dispose call, so the designer's component
		// container is released there and never from a finalizer.
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	//Required by the Windows Form Designer
	private System.ComponentModel.IContainer components;
	internal System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog1;
	internal System.Windows.Forms.GroupBox GroupBox1;
	internal System.Windows.Forms.GroupBox GroupBox3;
	internal System.Windows.Forms.Button btnBrowseInputFolder;
	internal System.Windows.Forms.TextBox txtInputFolder;
	internal System.Windows.Forms.Button btnBrowseOutputFolder;
	internal System.Windows.Forms.TextBox txtOutputFolder;
	internal System.Windows.Forms.Button btnGo;
	internal System.Windows.Forms.MainMenu MainMenu1;
	internal System.Windows.Forms.MenuItem MenuItem1;
	internal System.Windows.Forms.MenuItem MenuItem2;
	internal System.Windows.Forms.MenuItem MenuItem3;
	internal System.Windows.Forms.MenuItem MenuItem4;
	internal System.Windows.Forms.MenuItem MenuItem5;
	internal Dart.PowerTCP.Mail.Smtp Smtp1;
	internal System.Windows.Forms.MenuItem MenuItem6;
	internal System.Windows.Forms.StatusBar StatusBar1;
	private System.Windows.Forms.Button button1;
	private System.Windows.Forms.Button button2;

	//NOTE: The following procedure is required by the Windows Form Designer
	//It can be modified using the Windows Form Designer.  
	//Do not modify it using the code editor.
	[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
		this.FolderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
		this.btnBrowseInputFolder = new System.Windows.Forms.Button();
		this.txtInputFolder = new System.Windows.Forms.TextBox();
		this.GroupBox1 = new System.Windows.Forms.GroupBox();
		this.GroupBox3 = new System.Windows.Forms.GroupBox();
		this.txtOutputFolder = new System.Windows.Forms.TextBox();
		this.btnBrowseOutputFolder = new System.Windows.Forms.Button();
		this.btnGo = new System.Windows.Forms.Button();
		this.MainMenu1 = new System.Windows.Forms.MainMenu();
		this.MenuItem3 = new System.Windows.Forms.MenuItem();
		this.MenuItem4 = new System.Windows.Forms.MenuItem();
		this.MenuItem5 = new System.Windows.Forms.MenuItem();
		this.MenuItem1 = new System.Windows.Forms.MenuItem();
		this.MenuItem2 = new System.Windows.Forms.MenuItem();
		this.MenuItem6 = new System.Windows.Forms.MenuItem();
		this.Smtp1 = new Dart.PowerTCP.Mail.Smtp(this.components);
		this.StatusBar1 = new System.Windows.Forms.StatusBar();
		this.button1 = new System.Windows.Forms.Button();
		this.button2 = new System.Windows.Forms.Button();
		this.GroupBox1.SuspendLayout();
		this.GroupBox3.SuspendLayout();
		this.SuspendLayout();
		//
		//btnBrowseInputFolder
		//
		this.btnBrowseInputFolder.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.btnBrowseInputFolder.Image = ((System.Drawing.Image) (resources.GetObject("btnBrowseInputFolder.Image")));
		this.btnBrowseInputFolder.Location = new System.Drawing.Point(344, 32);
		this.btnBrowseInputFolder.Name = "btnBrowseInputFolder";
		this.btnBrowseInputFolder.TabIndex = 0;
		this.btnBrowseInputFolder.Text = "browse";
		this.btnBrowseInputFolder.Click += new System.EventHandler(this.btnBrowseInputFolder_Click_1);
		//
		//txtInputFolder
		//
		this.txtInputFolder.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.txtInputFolder.Location = new System.Drawing.Point(24, 32);
		this.txtInputFolder.Name = "txtInputFolder";
		this.txtInputFolder.Size = new System.Drawing.Size(304, 20);
		this.txtInputFolder.TabIndex = 1;
		this.txtInputFolder.Text = "c:\\ThunderStor\\";
		this.txtInputFolder.TextChanged += new System.EventHandler(this.txtInputFolder_TextChanged_1);
		//
		//GroupBox1
		//
		this.GroupBox1.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.GroupBox1.Controls.Add(this.txtInputFolder);
		this.GroupBox1.Controls.Add(this.btnBrowseInputFolder);
		this.GroupBox1.Location = new System.Drawing.Point(16, 8);
		this.GroupBox1.Name = "GroupBox1";
		this.GroupBox1.Size = new System.Drawing.Size(432, 72);
		this.GroupBox1.TabIndex = 2;
		this.GroupBox1.TabStop = false;
		this.GroupBox1.Text = "Input Folder";
		//
		//GroupBox3
		//
		this.GroupBox3.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.GroupBox3.Controls.Add(this.button2);
		this.GroupBox3.Controls.Add(this.button1);
		this.GroupBox3.Controls.Add(this.txtOutputFolder);
		this.GroupBox3.Controls.Add(this.btnBrowseOutputFolder);
		this.GroupBox3.Location = new System.Drawing.Point(16, 96);
		this.GroupBox3.Name = "GroupBox3";
		this.GroupBox3.Size = new System.Drawing.Size(432, 104);
		this.GroupBox3.TabIndex = 4;
		this.GroupBox3.TabStop = false;
		this.GroupBox3.Text = "Output Folder";
		//
		//txtOutputFolder
		//
		this.txtOutputFolder.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.txtOutputFolder.Location = new System.Drawing.Point(24, 32);
		this.txtOutputFolder.Name = "txtOutputFolder";
		this.txtOutputFolder.Size = new System.Drawing.Size(304, 20);
		this.txtOutputFolder.TabIndex = 1;
		this.txtOutputFolder.Text = "c:\\mboxPack.sbd\\";
		this.txtOutputFolder.TextChanged += new System.EventHandler(this.txtOutputFolder_TextChanged_1);
		//
		//btnBrowseOutputFolder
		//
		this.btnBrowseOutputFolder.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.btnBrowseOutputFolder.Image = ((System.Drawing.Image) (resources.GetObject("btnBrowseOutputFolder.Image")));
		this.btnBrowseOutputFolder.Location = new System.Drawing.Point(344, 32);
		this.btnBrowseOutputFolder.Name = "btnBrowseOutputFolder";
		this.btnBrowseOutputFolder.TabIndex = 0;
		this.btnBrowseOutputFolder.Text = "browse";
		this.btnBrowseOutputFolder.Click += new System.EventHandler(this.btnBrowseOutputFolder_Click_1);
		//
		//btnGo
		//
		this.btnGo.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top);
		this.btnGo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
		this.btnGo.Image = ((System.Drawing.Image) (resources.GetObject("btnGo.Image")));
		this.btnGo.Location = new System.Drawing.Point(16, 216);
		this.btnGo.Name = "btnGo";
		this.btnGo.Size = new System.Drawing.Size(432, 48);
		this.btnGo.TabIndex = 5;
		this.btnGo.Click += new System.EventHandler(this.btnGo_Click_1);
		//
		//MainMenu1
		//
		this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.MenuItem3, this.MenuItem1});
		//
		//MenuItem3
		//
		this.MenuItem3.Index = 0;
		this.MenuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.MenuItem4, this.MenuItem5});
		this.MenuItem3.Text = "View";
		//
		//MenuItem4
		//
		this.MenuItem4.Index = 0;
		this.MenuItem4.Text = "Input Folder";
		this.MenuItem4.Click += new System.EventHandler(this.MenuItem4_Click_1);
		//
		//MenuItem5
		//
		this.MenuItem5.Index = 1;
		this.MenuItem5.Text = "Ouput Folder";
		this.MenuItem5.Click += new System.EventHandler(this.MenuItem5_Click_1);
		//
		//MenuItem1
		//
		this.MenuItem1.Index = 1;
		this.MenuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.MenuItem2, this.MenuItem6});
		this.MenuItem1.Text = "Help";
		//
		//MenuItem2
		//
		this.MenuItem2.Index = 0;
		this.MenuItem2.Text = "Support Site";
		this.MenuItem2.Click += new System.EventHandler(this.MenuItem2_Click_1);
		//
		//MenuItem6
		//
		this.MenuItem6.Index = 1;
		this.MenuItem6.Text = "Purchase";
		this.MenuItem6.Click += new System.EventHandler(this.MenuItem6_Click_1);
		//
		//Smtp1
		//
		this.Smtp1.Editor = this.Smtp1;
		this.Smtp1.HelloName = "workstation1";
		this.Smtp1.MailFrom = null;
		//
		//StatusBar1
		//
		this.StatusBar1.Location = new System.Drawing.Point(0, 271);
		this.StatusBar1.Name = "StatusBar1";
		this.StatusBar1.Size = new System.Drawing.Size(464, 24);
		this.StatusBar1.TabIndex = 7;
		this.StatusBar1.Text = "Ready";
		//
		//button1
		//
		this.button1.Location = new System.Drawing.Point(24, 64);
		this.button1.Name = "button1";
		this.button1.Size = new System.Drawing.Size(136, 23);
		this.button1.TabIndex = 2;
		this.button1.Text = "Get TB Default Location";
		this.button1.Click += new System.EventHandler(this.button1_Click);
		//
		//button2
		//
		this.button2.Location = new System.Drawing.Point(176, 64);
		this.button2.Name = "button2";
		this.button2.Size = new System.Drawing.Size(144, 23);
		this.button2.TabIndex = 3;
		this.button2.Text = "Get TB Location From U3";
		this.button2.Click += new System.EventHandler(this.button2_Click);
		//
		//Form1
		//
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(464, 295);
		this.Controls.Add(this.StatusBar1);
		this.Controls.Add(this.GroupBox3);
		this.Controls.Add(this.GroupBox1);
		this.Controls.Add(this.btnGo);
		this.MaximizeBox = false;
		this.Menu = this.MainMenu1;
		this.MinimumSize = new System.Drawing.Size(472, 328);
		this.Name = "Form1";
		this.Text = "mboxPack";
		this.Load += new System.EventHandler(this.Form1_Load_1);
		this.GroupBox1.ResumeLayout(false);
		this.GroupBox3.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	#endregion

	/// <summary>
	/// Windows Forms and the shell folder dialog need a single-threaded apartment; Application.Run
	/// returns only when this form closes.
	/// </summary>
	[STAThread()]private static void Main()
	{
		Application.Run(new Form1());
	}

	/// <summary>
	/// isRegistered is read by Form1_Load_1 for the title and the Purchase item, and is passed on
	/// to the mboxPack constructor.
	/// </summary>
	bool isRegistered = false;
	string Version = "1.1";

	/// <summary>
	/// The dialog is shared with the output browse, so each handler resets every setting before
	/// showing it. The ShowDialog result is ignored: on cancel SelectedPath keeps the preset text,
	/// and if that exists it is written back unchanged.
	/// </summary>
	private void btnBrowseInputFolder_Click_1(object sender, System.EventArgs e)
	{
		FolderBrowserDialog1.ShowNewFolderButton = false; //cannot create folders for reading
		FolderBrowserDialog1.SelectedPath = txtInputFolder.Text;
		FolderBrowserDialog1.Description = "Please select the folder that contains your email files";
		FolderBrowserDialog1.ShowDialog();

		if (Directory.Exists(FolderBrowserDialog1.SelectedPath))
		{
			txtInputFolder.Text = FolderBrowserDialog1.SelectedPath;
			txtInputFolder.ForeColor = Color.Black;
		}
	}

	private void btnBrowseOutputFolder_Click_1(object sender, System.EventArgs e)
	{
		FolderBrowserDialog1.ShowNewFolderButton = true; //you may make directories to write
		FolderBrowserDialog1.SelectedPath = txtOutputFolder.Text;
		FolderBrowserDialog1.Description = "Please select the folder where you want to save your mbox files.";
		FolderBrowserDialog1.ShowDialog();

		if (Directory.Exists(FolderBrowserDialog1.SelectedPath))
		{
			txtOutputFolder.Text = FolderBrowserDialog1.SelectedPath;
			txtOutputFolder.ForeColor = Color.Black;
		}
	}

	/// <summary>
	/// This runs on every keystroke, so the colour tracks the typed path live: red until it names
	/// an existing directory.
	/// </summary>
	private void txtInputFolder_TextChanged_1(object sender, System.EventArgs e)
	{
		if (Directory.Exists(txtInputFolder.Text))
		{
			txtInputFolder.ForeColor = Color.Black;
		}
		else
		{
			txtInputFolder.ForeColor = Color.Red;
		}
	}


	private void txtOutputFolder_TextChanged_1(object sender, System.EventArgs e)
	{
		if (Directory.Exists(txtOutputFolder.Text))
		{
			txtOutputFolder.ForeColor = Color.Black;
		}
		else
		{
			txtOutputFolder.ForeColor = Color.Red;
		}

	}

	/// <summary>
	/// Returns a name under outpath that is not yet a directory, putting a counter before the
	/// extension. Example: with "mboxPack.sbd" and "mboxPack-1.sbd" both present, it tries "-1",
	/// then returns "mboxPack-2.sbd". The loop has no upper bound.
	/// </summary>
	private string GetFreeDirName(string outpath, string filename)
	{
		if (Directory.Exists(outpath + "\\" + filename))
		{
			//we need to look through and find a directory that does not exist
			int a = 1;
			string freeName;
			string foldername;

			while (true)
			{
				freeName = Path.GetFileNameWithoutExtension(filename) + "-" + a.ToString() + Path.GetExtension(filename);
				foldername = outpath + "\\" + freeName;

				if (Directory.Exists(foldername))
				{
					//ok this was "taken"
					a++;
				}
				else
				{
					//this is clear, we have a new folder name to store...
					break;
				}
			}

			return freeName;
		}

		// With no clash, the stem plus the extension rebuild the original name unchanged.
		return Path.GetFileNameWithoutExtension(filename) + Path.GetExtension(filename);

	}

	private void btnGo_Click_1(object sender, System.EventArgs e)
	{
		try
		{
			if (!Directory.Exists(txtOutputFolder.Text))
			{
				MessageBox.Show("The Output Folder Does Not Exist.", "Start Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
		}
		catch
		{
			MessageBox.Show("The Output Folder Does Not Exist.", "View Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		// Later paths are built by plain string concatenation, so the folder must end in a
		// backslash. Setting Text here also fires the TextChanged recolouring.
		if (!txtOutputFolder.Text.EndsWith("\\"))
		{
			txtOutputFolder.Text += "\\";
		}

		//send to actual transfer method

		string outputMbox = "mboxPack.sbd";

		// Example: for output "C:\out\" where mboxPack.sbd already exists, outputMbox becomes
		// "mboxPack-1.sbd". The folder is then C:\out\mboxPack-1.sbd and the mailbox file is
		// C:\out\mboxPack-1.
		if (Directory.Exists(txtOutputFolder.Text + outputMbox))
		{
			outputMbox = GetFreeDirName(txtOutputFolder.Text, outputMbox);
		}

		string outputMboxDir = txtOutputFolder.Text + outputMbox;
		// The mailbox file, and the stem of its .msf, is the new folder's path without ".sbd".
		string outputMboxFile = txtOutputFolder.Text + outputMbox.Replace(".sbd", "");

		try
		{
			// CreateDirectory does nothing if the folder already exists. Any .msf beside the
			// mailbox file is deleted before packing. A failure in either step stops the run
			// before any control is disabled.
			Directory.CreateDirectory(outputMboxDir); //make sure exists
			if (File.Exists(outputMboxFile + ".msf"))
			{
				File.Delete(outputMboxFile + ".msf");
			}

		}
		catch
		{
			MessageBox.Show("Transfer Aborted - Could not create Output folder.", "mboxPack", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return;
		}

		// Inputs and menus stay disabled for the whole run so the paths cannot change. Each one is
		// turned back on only after the dialog returns.
		btnBrowseInputFolder.Enabled = false;
		txtInputFolder.Enabled = false;
		btnBrowseOutputFolder.Enabled = false;
		txtOutputFolder.Enabled = false;
		btnGo.Enabled = false;

		MenuItem1.Enabled = false;
		MenuItem2.Enabled = false;
		MenuItem3.Enabled = false;
		MenuItem4.Enabled = false;
		MenuItem5.Enabled = false;

		StatusBar1.Text = "Working ....";

		// The log name is null, so no log file is written. Both path arguments are the mailbox file.
		mboxPack.mboxPack mb = new mboxPack.mboxPack(null, txtInputFolder.Text, outputMboxFile,
		outputMboxFile, StatusBar1, 999,
		this.isRegistered, @"mboxPack",
		"Please consider registering mboxPack.\r\n\r\nYou may visit :\r\nhttps://purchase.example/buy?item=PRODUCT_ID\r\nto purchase mboxPack now!\r\n\r\nor you may want to visit :\r\nhttp://vendor.example/mboxpack.html\r\nfor additional information\r\n\r\nThanks for trying mboxPack!\r\n\r\nSincerely, \r\nCalneVo Corp. Sales \r\nsales@vendor.example\r\n\r\n");

		// ShowDialog blocks until the packing dialog closes. A form shown modally is not disposed
		// on close, so Dispose is called explicitly before this form is shown again.
		this.Visible = false;
		mb.ShowDialog();
		mb.Dispose();
		this.Visible = true;

		btnBrowseInputFolder.Enabled = true;
		txtInputFolder.Enabled = true;
		btnBrowseOutputFolder.Enabled = true;
		txtOutputFolder.Enabled = true;
		btnGo.Enabled = true;

		MenuItem1.Enabled = true;
		MenuItem2.Enabled = true;
		MenuItem3.Enabled = true;
		MenuItem4.Enabled = true;
		MenuItem5.Enabled = true;

		StatusBar1.Text = "Done.";
		MessageBox.Show("mboxPack has Finished.", "Status", MessageBoxButtons.OK, MessageBoxIcon.Information);

	}

	/// <summary>
	/// The title combines Version with the registration state; when registered, the Purchase menu
	/// item is also hidden.
	/// </summary>
	private void Form1_Load_1(object sender, System.EventArgs e)
	{
		if (isRegistered)
		{
			MenuItem6.Visible = false;
			this.Text = "mboxPack " + Version + " Registered";
		}
		else
		{
			this.Text = "mboxPack " + Version + " Trial - Not Registered";
		}
	}

	/// <summary>
	/// A folder that does not exist is skipped silently. The message box appears only if the shell
	/// launch itself throws.
	/// </summary>
	private void MenuItem4_Click_1(object sender, System.EventArgs e)
	{
		try
		{
			if (Directory.Exists(txtInputFolder.Text))
			{
				System.Diagnostics.Process.Start(txtInputFolder.Text);
			}
		}
		catch
		{
			MessageBox.Show("The Input Folder Does Not Exist.", "View Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	private void MenuItem5_Click_1(object sender, System.EventArgs e)
	{
		try
		{
			if (Directory.Exists(txtOutputFolder.Text))
			{
				System.Diagnostics.Process.Start(txtOutputFolder.Text);
			}
		}
		catch
		{
			MessageBox.Show("The Output Folder Does Not Exist.", "View Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	private void MenuItem2_Click_1(object sender, System.EventArgs e)
	{
		System.Diagnostics.Process.Start("http://vendor.example/mboxpack.html");
	}

	private void MenuItem6_Click_1(object sender, System.EventArgs e)
	{
		System.Diagnostics.Process.Start("https://purchase.example/buy?item=PRODUCT_ID");

	}

	/// <summary>
	/// Uses the first "*.default" folder under APPDATA's profile directory. If several exist, the
	/// pick depends on listing order. With no base folder or no match, the text box is left
	/// unchanged.
	/// </summary>
	private void button1_Click(object sender, System.EventArgs e)
	{
		string thunderbirdBase = System.Environment.GetEnvironmentVariable("APPDATA") + "\\Thunderbird\\Profiles\\";
		if (!Directory.Exists(thunderbirdBase)) return;
		string[] profileDirs = Directory.GetDirectories(thunderbirdBase, "*.default");
		if (profileDirs.Length == 0) return;
		this.txtOutputFolder.Text = profileDirs[0] + "\\Mail\\Local Folders\\";

	}

	/// <summary>
	/// Scans every logical drive for System\Apps, then two levels of subfolders beneath it. The
	/// first subfolder holding Profile\Mail\Local Folders becomes the output path. If none is
	/// found, the text box is left unchanged.
	/// </summary>
	private void button2_Click(object sender, System.EventArgs e)
	{
		string path = "";
		string[] drives = System.IO.Directory.GetLogicalDrives();

		for (int x = 0; x < drives.Length; x++)
		{
			if (Directory.Exists(drives[x] + @"System\Apps"))
			{
				path = drives[x] + @"System\Apps\";

				foreach (string directory in Directory.GetDirectories(path, "*"))
				{
					string[] subdirs = Directory.GetDirectories(directory, "*");
					for (int y = 0; y < subdirs.Length; y++)
					{
						if (Directory.Exists(subdirs[y] + @"\Profile\Mail\Local Folders\"))
						{
							this.txtOutputFolder.Text = subdirs[y] + @"\Profile\Mail\Local Folders\";
							return;
						}
					}
				}
			}
		}

	}
}
