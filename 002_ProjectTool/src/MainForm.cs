/*
 * Shows a small window for ticking project-file formats and choosing Scripts or Core, then writes
 * the chosen project files. Every box's change handler calls RunCheck, which enables the create
 * button only while a box is ticked. The click handler passes the Scripts flag to each ticked
 * writer's static WriteProject and then unticks all boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ProjectTool
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox chkVS2K3;
		private System.Windows.Forms.CheckBox chkSharpDevelop;
		private System.Windows.Forms.CheckBox chkVS2K5;
		private System.Windows.Forms.CheckBox chkVS2K2;
		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.RadioButton Radio_Scripts;
		private System.Windows.Forms.RadioButton Radio_Core;
		private System.Windows.Forms.Button btnCreateProjects;

		public bool Scripts
		{
			get
			{
				return Radio_Scripts.Checked;
			}
		}

		public MainForm()
		{
			//
			// Required for Win Form Designer support
			//
			InitializeComponent();
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// The create button starts disabled, so nothing can be written until RunCheck sees a
		/// ticked box. The check boxes docked to the top stack by their position in Controls, so
		/// changing the order of the Add calls changes their order on screen.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProjectTool.MainForm));
			this.btnCreateProjects = new System.Windows.Forms.Button();
			this.chkVS2K2 = new System.Windows.Forms.CheckBox();
			this.chkVS2K5 = new System.Windows.Forms.CheckBox();
			this.chkSharpDevelop = new System.Windows.Forms.CheckBox();
			this.chkVS2K3 = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			Radio_Scripts = new System.Windows.Forms.RadioButton();
			Radio_Core = new System.Windows.Forms.RadioButton();

			this.SuspendLayout();
			this.btnCreateProjects.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.btnCreateProjects.Enabled = false;
			this.btnCreateProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCreateProjects.Location = new System.Drawing.Point(0, 129);
			this.btnCreateProjects.Name = "btnCreateProjects";
			this.btnCreateProjects.Size = new System.Drawing.Size(223, 23);
			this.btnCreateProjects.TabIndex = 4;
			this.btnCreateProjects.Text = "Create Project Files";
			this.btnCreateProjects.Click += new System.EventHandler(this.btnCreateProjectsClick);

			this.chkVS2K2.Dock = System.Windows.Forms.DockStyle.Top;
			this.chkVS2K2.Location = new System.Drawing.Point(0, 0);
			this.chkVS2K2.Name = "chkVS2K2";
			this.chkVS2K2.Size = new System.Drawing.Size(223, 15);
			this.chkVS2K2.TabIndex = 0;
			this.chkVS2K2.Text = "Visual Studio .NET 2002";
			this.chkVS2K2.CheckedChanged += new System.EventHandler(this.chkVS2K2CheckedChanged);

			this.chkVS2K5.Dock = System.Windows.Forms.DockStyle.Top;
			this.chkVS2K5.Location = new System.Drawing.Point(0, 29);
			this.chkVS2K5.Name = "chkVS2K5";
			this.chkVS2K5.Size = new System.Drawing.Size(223, 15);
			this.chkVS2K5.TabIndex = 2;
			this.chkVS2K5.Text = "Visual Studio .NET 2005 (Beta 1)";
			this.chkVS2K5.CheckedChanged += new System.EventHandler(this.ChkVS2K5CheckedChanged);

			this.chkSharpDevelop.Dock = System.Windows.Forms.DockStyle.Top;
			this.chkSharpDevelop.Location = new System.Drawing.Point(0, 44);
			this.chkSharpDevelop.Name = "chkSharpDevelop";
			this.chkSharpDevelop.Size = new System.Drawing.Size(223, 16);
			this.chkSharpDevelop.TabIndex = 3;
			this.chkSharpDevelop.Text = "Sharp Develop";
			this.chkSharpDevelop.CheckedChanged += new System.EventHandler(this.ChkSharpDevelopCheckedChanged);

			this.chkVS2K3.Dock = System.Windows.Forms.DockStyle.Top;
			this.chkVS2K3.Location = new System.Drawing.Point(0, 15);
			this.chkVS2K3.Name = "chkVS2K3";
			this.chkVS2K3.Size = new System.Drawing.Size(223, 14);
			this.chkVS2K3.TabIndex = 1;
			this.chkVS2K3.Text = "Visual Studio .NET 2003";
			this.chkVS2K3.CheckedChanged += new System.EventHandler(this.ChkVS2K3CheckedChanged);

			this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.label1.Location = new System.Drawing.Point(0, 94);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(223, 35);
			this.label1.TabIndex = 6;
			this.label1.Text = "This is for the RunUO community.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			Radio_Scripts.Checked = true;
			Radio_Scripts.Location = new Point( 13, 69 );
			Radio_Scripts.Name = "Radio_Scripts";
			Radio_Scripts.Size = new Size( 87, 21 );
			Radio_Scripts.TabIndex = 7;
			Radio_Scripts.TabStop = true;
			Radio_Scripts.Text = "Scripts";

			Radio_Core.Location = new Point( 113, 69 );
			Radio_Core.Name = "Radio_Core";
			Radio_Core.Size = new Size( 87, 21 );
			Radio_Core.TabIndex = 8;
			Radio_Core.Text = "Core";

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(223, 152);
			this.Controls.Add(Radio_Core);
			this.Controls.Add(Radio_Scripts);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCreateProjects);
			this.Controls.Add(this.chkSharpDevelop);
			this.Controls.Add(this.chkVS2K5);
			this.Controls.Add(this.chkVS2K3);
			this.Controls.Add(this.chkVS2K2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Project Tool";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The file names are relative, so the files land in the current working directory. The
		/// three VS2K writers share one name, so when several are ticked they run in this order and
		/// the last one wins: with VS2K2 and VS2K5 ticked, Scripts.csproj holds the VS2K5 content.
		/// </summary>
		private void btnCreateProjectsClick(object sender, System.EventArgs e)
		{
			if (chkVS2K2.Checked == true)
			{
				if (Scripts == true)
					ProjectTool.Projects.VS2K2.WriteProject("Scripts.csproj", Scripts);
				else
					ProjectTool.Projects.VS2K2.WriteProject("Server.csproj", Scripts);
			}
			if (chkVS2K3.Checked == true)
			{
				if (Scripts == true)
					ProjectTool.Projects.VS2K3.WriteProject("Scripts.csproj", Scripts);
				else
					ProjectTool.Projects.VS2K3.WriteProject("Server.csproj", Scripts);
			}
			if (chkVS2K5.Checked == true)
			{
				if ( Scripts == true )
					ProjectTool.Projects.VS2K5.WriteProject( "Scripts.csproj", Scripts );
				else
					ProjectTool.Projects.VS2K5.WriteProject( "Server.csproj", Scripts );
			}
			if (chkSharpDevelop.Checked == true)
			{
				if ( Scripts == true )
					ProjectTool.Projects.SharpDevelop.WriteProject( "Scripts.prjx", Scripts );
				else
					ProjectTool.Projects.SharpDevelop.WriteProject( "Server.prjx", Scripts );
			}

			// Each assignment that changes a box raises CheckedChanged and so RunCheck, which
			// leaves the button disabled after the last one.
			chkSharpDevelop.Checked = false;
			chkVS2K2.Checked = false;
			chkVS2K3.Checked = false;
			chkVS2K5.Checked = false;
		}

		private void chkVS2K2CheckedChanged(object sender, System.EventArgs e)
		{
			this.RunCheck();
		}

		private void ChkVS2K3CheckedChanged(object sender, System.EventArgs e)
		{
			this.RunCheck();
		}

		private void ChkVS2K5CheckedChanged(object sender, System.EventArgs e)
		{
			this.RunCheck();
		}

		private void ChkSharpDevelopCheckedChanged(object sender, System.EventArgs e)
		{
			this.RunCheck();
		}

		private void RunCheck()
		{
			if (chkSharpDevelop.Checked == false && chkVS2K2.Checked == false && chkVS2K3.Checked == false && chkVS2K5.Checked == false)
				this.btnCreateProjects.Enabled = false;
			else
				this.btnCreateProjects.Enabled = true;
		}
	}
}
