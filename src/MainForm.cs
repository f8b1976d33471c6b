using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QStarter
{
	public class HotKey
	{
		/// <summary>
		/// Registers a system-wide hotkey on the given window; returns an empty string on success
		/// and an error message when RegisterHotKey fails. Exceptions are swallowed, so they also
		/// read as success.
		/// </summary>
		public static string RegKey(IntPtr hwnd, int keyId,int modifiers, Keys key)
		{
			string o_s = string.Empty;
			try
			{
				if (!NativeMethods.RegisterHotKey(hwnd, keyId, modifiers, key))
				{
					o_s = "注册热键失败";
				}
			}
			catch(Exception)
			{
			}
			return o_s;
		}
		/// <summary>
		/// Accepts exactly two parts, such as "Ctrl + F1": one modifier and one key. Anything else,
		/// including an unknown modifier, returns the format-error message without registering.
		/// </summary>
		public static string RegKeyFromString(IntPtr hwnd, int keyId, string keyString)
		{
			string o_s = "热键格式错误";
			if(keyString.Length > 0)
			{
				string[] _arr = keyString.Split('+');
				if(_arr.Length == 2)
				{
					int _modifiers = 0;
					if(_arr[0].Trim() == "Ctrl")
					{
						// Win32 modifier flags: Alt is 1, Ctrl is 2, Shift is 4.
						_modifiers = 2;
					}
					else if(_arr[0].Trim() == "Alt")
					{
						_modifiers = 1;
					}
					else if(_arr[0].Trim() == "Shift")
					{
						_modifiers = 4;
					}
					Keys _key = Keys.None;
					// Digit keys are named D0 to D9 in the Keys enum, so "5" must become "D5"
					// before parsing. Enum.Parse throws on a name it does not know.
					if("0123456789".IndexOf(_arr[1].Trim()) == -1)
					{
						_key = (Keys)Enum.Parse(typeof(Keys), _arr[1].Trim());
					}
					else
					{
						_key = (Keys)Enum.Parse(typeof(Keys), "D" + _arr[1].Trim());
					}
					if((_modifiers != 0)&& ((int)_key != 0))
					{
						o_s = RegKey(hwnd, keyId, _modifiers, _key);
					}
				}
			}
			return o_s;
		}
		public static void UnRegKey(IntPtr hwnd,int keyId)
		{
			NativeMethods.UnregisterHotKey(hwnd, keyId);
		}
	}

	#region ConfigForm
	public class ConfigForm : Form
	{
		#region Field
		MainForm mainForm;
		System.ComponentModel.IContainer components;
		Button btnColor;
		ColorDialog colorDialog;
		CheckBox cbFocusHide;
		TextBox tbHotKey;
		Label lbHotKey;
		Label lbTitle;
		ComboBox cbIconSize;
		Label lbIconSize;
		CheckBox cbReSize;
		CheckBox cbLocation;
		Label lbOpacity;
		TrackBar tbOpacity;
		Button btnClose;
		#endregion

		/// <summary>
		/// Loads the current settings into the controls. Each assignment fires its change handler,
		/// which writes the same value back and marks the config as changed.
		/// </summary>
		public ConfigForm(Form f)
		{
			InitializeComponent();
			mainForm = (MainForm)f;
			this.Owner = f;
			tbOpacity.Value = mainForm.ConfigToInt("Opacity");
			cbIconSize.SelectedIndex = cbIconSize.Items.IndexOf(mainForm.ConfigToInt("IconSize").ToString());
			tbHotKey.Text = mainForm.Configs["HotKey"].ToString();
			// The checkboxes mean "locked", which is the inverse of the flags: isLocation or
			// isResize at 0 means locked.
			this.cbLocation.Checked = (mainForm.isLocation > 0 ? false : true);
			this.cbReSize.Checked = (mainForm.isResize > 0 ? false : true); ;
			this.cbFocusHide.Checked = (mainForm.ConfigToInt("FocusHide") > 0 ? true : false);
			this.colorDialog.Color = Color.FromArgb(mainForm.ConfigToInt("ColorR"), mainForm.ConfigToInt("ColorG"), mainForm.ConfigToInt("ColorB"));
		}

		void TbOpacityValueChanged(object sender, EventArgs e)
		{
			// The trackbar runs from 10 to 100, so opacity is 0.1 to 1.0 and the panel can never
			// go fully transparent.
			mainForm.Opacity = tbOpacity.Value / 100.0;
			mainForm.Configs["Opacity"] = tbOpacity.Value;
			mainForm.IsConfigChange = true;
		}

		void CbIconSizeSelectedIndexChanged(object sender, EventArgs e)
		{
			mainForm.Configs["IconSize"] = int.Parse(cbIconSize.Text);
			mainForm.IsConfigChange = true;
		}

		void TbHotKeyKeyDown(object sender, KeyEventArgs e)
		{
			string _modifier = string.Empty;
			string _keyValue = string.Empty;
			if((int)e.Modifiers != 0)
			{
				if(e.Control)
				{
					_modifier += "Ctrl + ";
				}
				else if(e.Alt)
				{
					_modifier += "Alt + ";
				}
				else if(e.Shift)
				{
					_modifier += "Shift + ";
				}
			}
			//PageUp、PageDown、End、Home、↑↓←→以及字母A～Z和F1～F12键，其次为数字键
			if((e.KeyValue >= 33 && e.KeyValue <= 40) 
				|| (e.KeyValue >= 65 && e.KeyValue <= 90) 
				|| (e.KeyValue >= 112 && e.KeyValue <= 123)) 
			{
				_keyValue = e.KeyCode.ToString();
			}
			else if(e.KeyValue >= 48 && e.KeyValue <= 57)
			{
				_keyValue = e.KeyCode.ToString().Substring(1);
			}
			// Only the first modifier held is kept, in the order Ctrl, Alt, Shift, to match the
			// two-part format.
			tbHotKey.Text = _modifier.Length == 0 || _keyValue.Length == 0 ? "无" : _modifier + _keyValue;
		}

		void TbHotKeyKeyPress(object sender, KeyPressEventArgs e)
		{
			// Stops typed characters from being inserted, so the box shows only the formatted
			// hotkey.
			e.Handled = true;
		}

		void TbHotKeyKeyUp(object sender, KeyEventArgs e)
		{
			lbTitle.Focus();
			// A length of 1 or less means the placeholder text, so the hotkey is unregistered
			// instead. Id 0 matches the WParam check in BaseForm.
			if(tbHotKey.Text.Length > 1)
			{
				string _s = HotKey.RegKeyFromString(mainForm.Handle, 0, tbHotKey.Text);
				if(_s.Length > 0)
				{
					MessageBox.Show(_s);
					tbHotKey.Text = mainForm.Configs["HotKey"].ToString();
				}
			}
			else
			{
				HotKey.UnRegKey(mainForm.Handle, 0);
			}
			mainForm.Configs["HotKey"] = tbHotKey.Text;
			mainForm.IsConfigChange = true;
		}

		void CbLocationCheckedChanged(object sender, EventArgs e)
		{
			mainForm.isLocation = (this.cbLocation.Checked ? 0 : 1);
			mainForm.Configs["isLocation"] = mainForm.isLocation;
			mainForm.IsConfigChange = true;
		}

		void CbReSizeCheckedChanged(object sender, EventArgs e)
		{
			mainForm.isResize = (this.cbReSize.Checked ? 0 : 1);
			mainForm.Configs["isResize"] = mainForm.isResize;
			mainForm.IsConfigChange = true;
		}
		void CbFocusHideCheckedChanged(object sender, EventArgs e)
		{
			mainForm.Configs["FocusHide"] = (this.cbFocusHide.Checked ? 1 : 0);
			mainForm.IsConfigChange = true;
		}

		void BtnColorClick(object sender, EventArgs e)
		{
			if(colorDialog.ShowDialog() == DialogResult.OK)
			{
				mainForm.BackColor = colorDialog.Color;
				mainForm.Configs["ColorR"] = colorDialog.Color.R;
				mainForm.Configs["ColorG"] = colorDialog.Color.G;
				mainForm.Configs["ColorB"] = colorDialog.Color.B;
				mainForm.IsConfigChange = true;
			}
		}

		void BtnCloseClick(object sender, EventArgs e)
		{
			mainForm.CFClosed = true;
			mainForm.UpdateControls();
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.lbTitle = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.cbLocation = new System.Windows.Forms.CheckBox();
			this.tbOpacity = new System.Windows.Forms.TrackBar();
			this.lbOpacity = new System.Windows.Forms.Label();
			this.cbReSize = new System.Windows.Forms.CheckBox();
			this.lbIconSize = new System.Windows.Forms.Label();
			this.cbIconSize = new System.Windows.Forms.ComboBox();
			this.cbFocusHide = new System.Windows.Forms.CheckBox();
			this.lbHotKey = new System.Windows.Forms.Label();
			this.tbHotKey = new System.Windows.Forms.TextBox();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.btnColor = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.tbOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// lbTitle
			// 
			this.lbTitle.Location = new System.Drawing.Point(0, 0);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(60, 40);
			this.lbTitle.TabIndex = 0;
			this.lbTitle.Text = "设置";
			this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lbTitle.UseCompatibleTextRendering = true;
			// 
			// btnClose
			// 
			this.btnClose.BackgroundImage = global::QStarter.res.close_black;
			this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnClose.FlatAppearance.BorderSize = 0;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnClose.Location = new System.Drawing.Point(370, 0);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(30, 24);
			this.btnClose.TabIndex = 0;
			this.btnClose.TabStop = false;
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
			// 
			// cbLocation
			// 
			this.cbLocation.AutoSize = true;
			this.cbLocation.Location = new System.Drawing.Point(220, 50);
			this.cbLocation.Name = "cbLocation";
			this.cbLocation.Size = new System.Drawing.Size(119, 23);
			this.cbLocation.TabIndex = 0;
			this.cbLocation.TabStop = false;
			this.cbLocation.Text = "锁定主面板位置";
			this.cbLocation.UseVisualStyleBackColor = true;
			this.cbLocation.CheckedChanged += new System.EventHandler(this.CbLocationCheckedChanged);
			// 
			// tbOpacity
			// 
			this.tbOpacity.LargeChange = 10;
			this.tbOpacity.Location = new System.Drawing.Point(20, 80);
			this.tbOpacity.Maximum = 100;
			this.tbOpacity.Minimum = 10;
			this.tbOpacity.Name = "tbOpacity";
			this.tbOpacity.Size = new System.Drawing.Size(160, 45);
			this.tbOpacity.TabIndex = 0;
			this.tbOpacity.TabStop = false;
			this.tbOpacity.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tbOpacity.Value = 10;
			this.tbOpacity.ValueChanged += new System.EventHandler(this.TbOpacityValueChanged);
			// 
			// lbOpacity
			// 
			this.lbOpacity.AutoSize = true;
			this.lbOpacity.Location = new System.Drawing.Point(20, 50);
			this.lbOpacity.Name = "lbOpacity";
			this.lbOpacity.Size = new System.Drawing.Size(100, 19);
			this.lbOpacity.TabIndex = 0;
			this.lbOpacity.Text = "主面板不透明度";
			// 
			// cbReSize
			// 
			this.cbReSize.AutoSize = true;
			this.cbReSize.Location = new System.Drawing.Point(220, 80);
			this.cbReSize.Name = "cbReSize";
			this.cbReSize.Size = new System.Drawing.Size(119, 23);
			this.cbReSize.TabIndex = 0;
			this.cbReSize.TabStop = false;
			this.cbReSize.Text = "锁定主面板大小";
			this.cbReSize.UseVisualStyleBackColor = true;
			this.cbReSize.CheckedChanged += new System.EventHandler(this.CbReSizeCheckedChanged);
			// 
			// lbIconSize
			// 
			this.lbIconSize.AutoSize = true;
			this.lbIconSize.Location = new System.Drawing.Point(20, 110);
			this.lbIconSize.Name = "lbIconSize";
			this.lbIconSize.Size = new System.Drawing.Size(61, 19);
			this.lbIconSize.TabIndex = 0;
			this.lbIconSize.Text = "图标大小";
			// 
			// cbIconSize
			// 
			this.cbIconSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbIconSize.FormattingEnabled = true;
			this.cbIconSize.Items.AddRange(new object[] {
			"32",
			"48",
			"64"});
			this.cbIconSize.Location = new System.Drawing.Point(20, 140);
			this.cbIconSize.Name = "cbIconSize";
			this.cbIconSize.Size = new System.Drawing.Size(120, 27);
			this.cbIconSize.TabIndex = 0;
			this.cbIconSize.TabStop = false;
			this.cbIconSize.SelectedIndexChanged += new System.EventHandler(this.CbIconSizeSelectedIndexChanged);
			// 
			// cbFocusHide
			// 
			this.cbFocusHide.AutoSize = true;
			this.cbFocusHide.Location = new System.Drawing.Point(220, 110);
			this.cbFocusHide.Name = "cbFocusHide";
			this.cbFocusHide.Size = new System.Drawing.Size(119, 23);
			this.cbFocusHide.TabIndex = 0;
			this.cbFocusHide.TabStop = false;
			this.cbFocusHide.Text = "失去焦点时隐藏";
			this.cbFocusHide.UseVisualStyleBackColor = true;
			this.cbFocusHide.CheckedChanged += new System.EventHandler(this.CbFocusHideCheckedChanged);
			// 
			// lbHotKey
			// 
			this.lbHotKey.AutoSize = true;
			this.lbHotKey.Location = new System.Drawing.Point(20, 180);
			this.lbHotKey.Name = "lbHotKey";
			this.lbHotKey.Size = new System.Drawing.Size(113, 19);
			this.lbHotKey.TabIndex = 2;
			this.lbHotKey.Text = "热键设置（双键）";
			// 
			// tbHotKey
			// 
			this.tbHotKey.Location = new System.Drawing.Point(20, 210);
			this.tbHotKey.Name = "tbHotKey";
			this.tbHotKey.Size = new System.Drawing.Size(160, 25);
			this.tbHotKey.TabIndex = 0;
			this.tbHotKey.TabStop = false;
			this.tbHotKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbHotKeyKeyDown);
			this.tbHotKey.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TbHotKeyKeyUp);
			this.tbHotKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TbHotKeyKeyPress);
			// 
			// colorDialog
			// 
			this.colorDialog.FullOpen = true;
			// 
			// btnColor
			// 
			this.btnColor.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnColor.Location = new System.Drawing.Point(220, 140);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(75, 27);
			this.btnColor.TabIndex = 0;
			this.btnColor.TabStop = false;
			this.btnColor.Text = "背景颜色";
			this.btnColor.UseVisualStyleBackColor = true;
			this.btnColor.Click += new System.EventHandler(this.BtnColorClick);
			// 
			// ConfigForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Menu;
			this.ClientSize = new System.Drawing.Size(400, 260);
			this.Controls.Add(this.btnColor);
			this.Controls.Add(this.tbHotKey);
			this.Controls.Add(this.lbHotKey);
			this.Controls.Add(this.cbFocusHide);
			this.Controls.Add(this.cbIconSize);
			this.Controls.Add(this.lbIconSize);
			this.Controls.Add(this.cbReSize);
			this.Controls.Add(this.lbOpacity);
			this.Controls.Add(this.tbOpacity);
			this.Controls.Add(this.cbLocation);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lbTitle);
			this.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = global::QStarter.res.logo;
			this.Name = "ConfigForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.tbOpacity)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
	#endregion

	#region IconTools
	/// <summary>
	/// 从exe,dll文件获取图标
	/// </summary>
	public class IconTools
	{
		/// <summary>
		/// Returns null when the file has no icon at index 0. The native icon handle is destroyed
		/// after copying it into a managed bitmap.
		/// </summary>
		public static Bitmap GetIcon(string fileName, int size)
		{
			Bitmap o_bitmap = null;
			IntPtr[] _iconArray = new IntPtr[1];
			int _i = NativeMethods.PrivateExtractIcons(fileName, 0, size, size, _iconArray, null, 1, 0);
			if (_i > 0)
			{
				// 获取到图标转化为bitmap
				o_bitmap = Icon.FromHandle(_iconArray[0]).ToBitmap();
				// 销毁图标
				NativeMethods.DestroyIcon(_iconArray[0]);
			}
			return o_bitmap;
		}
	}
	#endregion

}
