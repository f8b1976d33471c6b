namespace QStarter
{
	partial class MainForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.FLP = new System.Windows.Forms.FlowLayoutPanel();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnMenu = new System.Windows.Forms.Button();
			this.lbTitle = new System.Windows.Forms.Label();
			this.btnHide = new System.Windows.Forms.Button();
			this.CMS = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.CMSOpenF = new System.Windows.Forms.ToolStripMenuItem();
			this.CMSSort = new System.Windows.Forms.ToolStripMenuItem();
			this.CMSDel = new System.Windows.Forms.ToolStripMenuItem();
			this.CMS.SuspendLayout();
			this.SuspendLayout();
			// 
			// FLP
			// 
			this.FLP.AllowDrop = true;
			this.FLP.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FLP.Location = new System.Drawing.Point(5, 40);
			this.FLP.Margin = new System.Windows.Forms.Padding(0);
			this.FLP.Name = "FLP";
			this.FLP.Size = new System.Drawing.Size(590, 355);
			this.FLP.TabIndex = 0;
			this.FLP.DragDrop += new System.Windows.Forms.DragEventHandler(this.FLPDragDrop);
			this.FLP.DragEnter += new System.Windows.Forms.DragEventHandler(this.FLPDragEnter);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackColor = System.Drawing.Color.Transparent;
			this.btnClose.BackgroundImage = global::QStarter.res.close;
			this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnClose.FlatAppearance.BorderSize = 0;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Location = new System.Drawing.Point(570, 0);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(30, 24);
			this.btnClose.TabIndex = 0;
			this.btnClose.TabStop = false;
			this.btnClose.UseVisualStyleBackColor = false;
			this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
			this.btnClose.Enter += new System.EventHandler(this.BanFocus);
			// 
			// btnMenu
			// 
			this.btnMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMenu.BackColor = System.Drawing.Color.Transparent;
			this.btnMenu.BackgroundImage = global::QStarter.res.menu;
			this.btnMenu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnMenu.FlatAppearance.BorderSize = 0;
			this.btnMenu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnMenu.Location = new System.Drawing.Point(540, 0);
			this.btnMenu.Name = "btnMenu";
			this.btnMenu.Size = new System.Drawing.Size(30, 24);
			this.btnMenu.TabIndex = 0;
			this.btnMenu.TabStop = false;
			this.btnMenu.UseVisualStyleBackColor = false;
			this.btnMenu.Click += new System.EventHandler(this.BtnMenuClick);
			this.btnMenu.Enter += new System.EventHandler(this.BanFocus);
			// 
			// lbTitle
			// 
			this.lbTitle.AutoSize = true;
			this.lbTitle.BackColor = System.Drawing.Color.Transparent;
			this.lbTitle.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbTitle.ForeColor = System.Drawing.Color.White;
			this.lbTitle.Location = new System.Drawing.Point(5, 5);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(63, 18);
			this.lbTitle.TabIndex = 0;
			this.lbTitle.Text = "QStarter";
			this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnHide
			// 
			this.btnHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHide.BackColor = System.Drawing.Color.Transparent;
			this.btnHide.BackgroundImage = global::QStarter.res.min;
			this.btnHide.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnHide.FlatAppearance.BorderSize = 0;
			this.btnHide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHide.Location = new System.Drawing.Point(510, 0);
			this.btnHide.Name = "btnHide";
			this.btnHide.Size = new System.Drawing.Size(30, 24);
			this.btnHide.TabIndex = 1;
			this.btnHide.TabStop = false;
			this.btnHide.UseVisualStyleBackColor = false;
			this.btnHide.Click += new System.EventHandler(this.BtnHideClick);
			this.btnHide.Enter += new System.EventHandler(this.BanFocus);
			// 
			// CMS
			// 
			this.CMS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.CMSOpenF,
									this.CMSSort,
									this.CMSDel});
			this.CMS.Name = "CMS";
			this.CMS.Size = new System.Drawing.Size(149, 70);
			// 
			// CMSOpenF
			// 
			this.CMSOpenF.Name = "CMSOpenF";
			this.CMSOpenF.Size = new System.Drawing.Size(148, 22);
			this.CMSOpenF.Text = "打开文件位置";
			this.CMSOpenF.Click += new System.EventHandler(this.CMSOpenFClick);
			// 
			// CMSSort
			// 
			this.CMSSort.Name = "CMSSort";
			this.CMSSort.Size = new System.Drawing.Size(148, 22);
			this.CMSSort.Text = "按名称排序";
			this.CMSSort.Click += new System.EventHandler(this.CMSSortClick);
			// 
			// CMSDel
			// 
			this.CMSDel.Name = "CMSDel";
			this.CMSDel.Size = new System.Drawing.Size(148, 22);
			this.CMSDel.Text = "删除";
			this.CMSDel.Click += new System.EventHandler(this.CMSDelClick);
			// 
			// MainForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(600, 400);
			this.Controls.Add(this.btnHide);
			this.Controls.Add(this.lbTitle);
			this.Controls.Add(this.btnMenu);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.FLP);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = global::QStarter.res.logo;
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.Opacity = 0.8D;
			this.Padding = new System.Windows.Forms.Padding(5, 40, 5, 5);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.Deactivate += new System.EventHandler(this.MainFormDeactivate);
			this.SizeChanged += new System.EventHandler(this.MainFormSizeChanged);
			this.VisibleChanged += new System.EventHandler(this.MainFormVisibleChanged);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainFormFormClosed);
			this.LocationChanged += new System.EventHandler(this.MainFormLocationChanged);
			this.CMS.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private System.Windows.Forms.ToolStripMenuItem CMSOpenF;
		private System.Windows.Forms.ToolStripMenuItem CMSDel;
		private System.Windows.Forms.ToolStripMenuItem CMSSort;
		private System.Windows.Forms.ContextMenuStrip CMS;
		private System.Windows.Forms.Button btnHide;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.FlowLayoutPanel FLP;
		private System.Windows.Forms.Button btnMenu;
		private System.Windows.Forms.Button btnClose;
	}
}
