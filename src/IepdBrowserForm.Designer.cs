namespace IepdBrowser
{
	partial class IepdBrowserForm
	{
		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem mnuFile;
		private System.Windows.Forms.ToolStripMenuItem mnuOpen;
		private System.Windows.Forms.TreeView tvTypes;
		private System.Windows.Forms.TreeView tvElements;
		private System.Windows.Forms.ListView lvLookup;

		private void InitializeComponent()
		{
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.tvTypes = new System.Windows.Forms.TreeView();
			this.tvElements = new System.Windows.Forms.TreeView();
			this.lvLookup = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFile });
			this.menuStrip.Name = "menuStrip";
			// 
			// mnuFile
			// 
			this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuOpen });
			this.mnuFile.Name = "mnuFile";
			this.mnuFile.Text = "&File";
			// 
			// mnuOpen
			// 
			this.mnuOpen.Name = "mnuOpen";
			this.mnuOpen.Text = "&Open...";
			this.mnuOpen.Click += new System.EventHandler(this.OnOpen);
			// 
			// tvTypes
			// 
			this.tvTypes.Dock = System.Windows.Forms.DockStyle.Left;
			this.tvTypes.HideSelection = false;
			this.tvTypes.Name = "tvTypes";
			this.tvTypes.Width = 250;
			this.tvTypes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTypeSelected);
			// 
			// tvElements
			// 
			this.tvElements.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvElements.HideSelection = false;
			this.tvElements.Name = "tvElements";
			this.tvElements.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnElementExpanding);
			this.tvElements.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnElementSelected);
			// 
			// lvLookup
			// 
			this.lvLookup.Columns.Add("Value", 120);
			this.lvLookup.Columns.Add("Documentation", 300);
			this.lvLookup.Dock = System.Windows.Forms.DockStyle.Right;
			this.lvLookup.Name = "lvLookup";
			this.lvLookup.View = System.Windows.Forms.View.Details;
			this.lvLookup.Width = 420;
			// 
			// IepdBrowserForm
			// 
			this.ClientSize = new System.Drawing.Size(1000, 600);
			this.Controls.Add(this.tvElements);
			this.Controls.Add(this.lvLookup);
			this.Controls.Add(this.tvTypes);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "IepdBrowserForm";
			this.Text = "IEPD Browser";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
