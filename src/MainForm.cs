/*
 * A launcher window that keeps a flow panel of icon buttons, one per program path, and saves them
 * with its look in a JSON config file. Init loads or creates the config, applies it, registers the
 * hotkey and builds the buttons. Apps maps each button name ("btn" plus the path's hash) to its
 * path, and the code keeps its insertion order in step with the button order in FLP. Drag and drop
 * adds files or reorders buttons, and ConfigForm edits the shared Configs dictionary.
 * IsConfigChange marks when WriteConfigs must run on hide or close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using IWshRuntimeLibrary;

namespace QStarter
{
	public partial class MainForm : BaseForm
	{
		/// <summary>
		/// Built from the current directory at construction, not the executable's folder, so the
		/// file lands wherever the process was started.
		/// </summary>
		string ConfigFile = System.Environment.CurrentDirectory+"\\QStarter.cfg";	//配置文件
		/// <summary>
		/// Values are kept as plain objects, so reads go through ConfigToInt or ToString.
		/// </summary>
		public Dictionary<string,Object> Configs = new Dictionary<string, Object>();//配置文件变量
		ConfigForm           CF;
		/// <summary>
		/// The key is the button name and the value is the full path. Drag reordering and sorting
		/// rebuild the panel order from Values, so the two must stay in step.
		/// </summary>
		Dictionary<string,string> Apps = new Dictionary<string, string>();			//快捷方式列表
		
		/// <summary>
		/// Set by each setting change and cleared by WriteConfigs; checked when the form hides or
		/// closes.
		/// </summary>
		public bool IsConfigChange;		//用于判断退出程序时是否写入配置文件
		/// <summary>
		/// False while ConfigForm is open as a dialog, so the Deactivate handler does not hide this
		/// form when focus moves to the dialog.
		/// </summary>
		public bool CFClosed = true;	//解决设置窗口造成的问题

		public MainForm()
		{
			InitializeComponent();
			
            this.Text = "QStarter".GetHashCode().ToString();	//取哈希做程序标识
			Init();
			// ConfigForm reads Configs and isLocation in its constructor, so Init must run first.
			CF = new ConfigForm(this);		//配置程序必须最先打开
			
			// Reset here because ConfigForm's constructor sets its controls from the config, which
			// fires their change handlers and sets this flag.
			IsConfigChange = false;			//读取完配置文件时不应该被触发
			NativeMethods.SetForegroundWindow(this.Handle);		//顶至最前
		}
		//初始化控件
		void Init(){
			// A file that fails to read or parse ends the process. A missing one is written from
			// the res.configs default and parsed from that same text.
			if (File.Exists(ConfigFile)) {
				try {
					Configs = MiniJSON.Json.Deserialize(File.ReadAllText(ConfigFile)) as Dictionary<string,Object>;
				} catch (Exception) {
					MessageBox.Show("打开配置文件失败");
					System.Environment.Exit(0);
				}
				
			}else{
				try {
					File.WriteAllText(ConfigFile,res.configs);
					Configs = MiniJSON.Json.Deserialize(res.configs) as Dictionary<string,Object>;
				} catch (Exception) {
					MessageBox.Show("创建默认配置文件失败");
					System.Environment.Exit(0);
				}
			}
			// Opacity is stored as a percentage, so 80 becomes 0.8.
			this.Opacity = ConfigToInt("Opacity")/100.0;
			this.Location = new Point(ConfigToInt("LocationX"),ConfigToInt("LocationY"));
			isLocation = ConfigToInt("isLocation");
			this.Size = new Size(ConfigToInt("Width"),ConfigToInt("Height"));
			isResize = ConfigToInt("isResize");
			this.BackColor = Color.FromArgb(ConfigToInt("ColorR"),ConfigToInt("ColorG"),ConfigToInt("ColorB"));
			string s;
			// A length above 1 separates a real key string from the one-character placeholder
			// meaning no hotkey. A failed registration shows the message and resets the value to
			// that placeholder.
			if (Configs["HotKey"].ToString().Length > 1) {
				s = HotKey.RegKeyFromString(this.Handle, 0,Configs["HotKey"].ToString());
				if (s.Length > 0) {
					MessageBox.Show(s);
					Configs["HotKey"]="无";
				}
			}
			// Apps is a JSON array, read as a list of objects and turned into strings before the
			// buttons are built.
			List<Object> files = (List<Object>)Configs["Apps"];
			if (files.Count > 0) {
				List<string> _files = new List<string>();
				foreach (var item in files) {
					_files.Add(item.ToString());
				}
				CreateApp(_files.ToArray());
			}
			UpdateControls();
		}
		//创建快捷程序
		void CreateApp(string[] files){
			// Only .exe and .lnk are taken, compared case-sensitively, and other files are
			// ignored. A shortcut is resolved through the Windows Script Host, so the button
			// stores its target path.
			string ext = string.Empty;
			string f = string.Empty;
			foreach (string file in files) {
				ext = Path.GetExtension(file);
				if (ext == ".exe" || ext == ".lnk") {
					if (ext == ".lnk") {
						WshShellClass ws = new WshShellClass();
						IWshShortcut link = (IWshShortcut)ws.CreateShortcut(file);
						f = link.TargetPath;
					}else{
						f = file;
					}
					CreateButton(f);
				}
			}
		}
		//创建按钮
		void CreateButton(string fullname){
			// The same path gives the same name, so a path already in Apps is skipped. The
			// reordering code finds buttons by this name.
			string name = "btn"+fullname.GetHashCode();
			if (!Apps.ContainsKey(name)) {
				Apps.Add(name, fullname);
				Button B = new Button();
				B.Name = name;
				B.BackColor = Color.Transparent;
				B.FlatStyle = FlatStyle.Flat;
				B.FlatAppearance.BorderSize = 0;
				B.BackgroundImageLayout = ImageLayout.Center;
				B.Margin = new Padding(0);
				B.Padding = new Padding(0);
				B.UseVisualStyleBackColor = false;
				B.Text = string.Empty;
				// One context menu is shared by all buttons; CMS.SourceControl tells its handlers
				// which button opened it.
				B.ContextMenuStrip = CMS;
				B.Enter += new EventHandler(BanFocus);
				B.Click += new EventHandler(AppClick);
				B.MouseEnter += new EventHandler(ShowAppName);
				B.MouseLeave += new EventHandler(HideAppName);
				B.MouseMove += new MouseEventHandler(AppMouseMove);
				B.GiveFeedback += new GiveFeedbackEventHandler(AppGiveFeedback);
				// Added with no size or icon. UpdateControls sets both, so callers run it after
				// creating buttons.
				FLP.Controls.Add(B);
			}
		}
		//更新界面 更改大小、更改颜色、更新图标
		public void UpdateControls(){
			// Hover and press colour is the background darkened by 15 per channel, floored at 0.
			// For example, R 10, G 200, B 255 gives 0, 185, 240.
			int R = ConfigToInt("ColorR") - 15 > 0 ? ConfigToInt("ColorR") - 15 : 0;
			int G = ConfigToInt("ColorG") - 15 > 0 ? ConfigToInt("ColorG") - 15 : 0;
			int B = ConfigToInt("ColorB") - 15 > 0 ? ConfigToInt("ColorB") - 15 : 0;
			btnClose.FlatAppearance.MouseDownBackColor = Color.FromArgb(R,G,B);
			btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(R,G,B);
			btnMenu.FlatAppearance.MouseDownBackColor = Color.FromArgb(R,G,B);
			btnMenu.FlatAppearance.MouseOverBackColor = Color.FromArgb(R,G,B);
			btnHide.FlatAppearance.MouseDownBackColor = Color.FromArgb(R,G,B);
			btnHide.FlatAppearance.MouseOverBackColor = Color.FromArgb(R,G,B);
			foreach (Button item in FLP.Controls) {
				item.FlatAppearance.MouseDownBackColor = Color.FromArgb(R,G,B);
				item.FlatAppearance.MouseOverBackColor = Color.FromArgb(R,G,B);
				// Each button is a square of the icon size plus 20; with 48 that is 68 by 68.
				item.Size = new Size(ConfigToInt("IconSize") + 20,ConfigToInt("IconSize")+20);
				// GetIcon returns null when the file yields no icon, which leaves the button
				// without an image.
				item.BackgroundImage = IconTools.GetIcon(Apps[item.Name], ConfigToInt("IconSize"));
			}
		}
		//读取配置信息
		public int ConfigToInt(string key){
			// A missing key or a value that is not an int ends the process after a message, so
			// callers only ever get a parsed number.
			int temp = 0;
			bool invalid = false;
			if (Configs.ContainsKey(key)) {
				invalid = !int.TryParse(Configs[key].ToString(),out temp);
			}else{
				invalid = true;
			}
			if(invalid){
				MessageBox.Show("配置文件错误");
				System.Environment.Exit(0);
			}
			return temp;
		}
		//写入配置
		void WriteConfigs(){
			// Position and size are read from the form. Apps is saved in Values order, which is
			// the on-screen order.
			Configs["LocationX"]=Location.X;Configs["LocationY"]=Location.Y;
			Configs["Width"]=Size.Width;Configs["Height"]=Size.Height;
			List<string> temp = new List<string>();
			foreach (string item in Apps.Values) {
				temp.Add(item);
			}
			Configs["Apps"]=temp;
			try {
				File.WriteAllText(ConfigFile,MiniJSON.Json.Serialize(Configs));
			} catch (Exception) {
				MessageBox.Show("写入配置文件失败");
			}
			// Cleared even when the write fails, so nothing is written again until the next
			// change.
			IsConfigChange = false;
		}
		//拖放事件部分
		void FLPDragEnter(object sender, DragEventArgs e)//接收文件还是重新排序
		{
			// External files link, internal button drags move, and anything else, such as text, is
			// refused. This effect is what FLPDragDrop branches on.
			e.Effect=(e.Data.GetDataPresent(DataFormats.FileDrop)) ? DragDropEffects.Link : (e.Data.GetDataPresent(typeof(Button)) ? DragDropEffects.Move : DragDropEffects.None); 
		}
		void FLPDragDrop(object sender, DragEventArgs e)
		{
			// Move means an internal button drag, as chosen in FLPDragEnter.
			if(e.Effect == DragDropEffects.Move){//当前拖动的元素及目标位置元素
				Button s = (Button)e.Data.GetData(typeof(Button));
				Point loc = FLP.PointToClient(new Point(e.X,e.Y));
				Control c = FLP.GetChildAtPoint(loc);	//获取目标位置元素
				// Dropping on empty panel space or on the dragged button itself changes nothing.
				if (c != null && c!= s ) {//目标元素存在且与当前元素不相等，函数类似与插入排序
					int i = FLP.Controls.GetChildIndex(s);
					int i2 = FLP.Controls.GetChildIndex(c);
					var temp = new string[Apps.Count];
					Apps.Values.CopyTo(temp,0);					
					var temp2 = temp.Clone() as string[];
					// Moves the path at i to slot i2 and shifts the paths between them by one.
					// Moving index 3 to 1 in A,B,C,D gives A,D,B,C, and moving 0 to 2 gives
					// B,C,A,D.
					for(int j = 0; j < temp.Length; j++){
						if (i2 < i && i2 <= j && j < i) {	//设置元素位置
							temp[j+1] = temp2[j];
						}
						if (i < i2 && i <= j && j < i2) {
							temp[j] = temp[j+1];
						}
					}
					temp[i2] = temp2[i];
					// Apps is refilled in the new order and each button is moved to the matching
					// index, keeping the dictionary and the panel in step.
					Apps.Clear();	
					string name = string.Empty;
					for (int j = 0; j < temp.Length; j++) {	//在Apps里添加新排序的程序
						name = "btn"+temp[j].GetHashCode();
						Apps.Add(name,temp[j]);
						FLP.Controls.SetChildIndex(FLP.Controls.Find(name,false)[0],j);//在WinForms内设置控件位置
					}
					IsConfigChange = true;
				}
			}else if (e.Effect == DragDropEffects.Link) {
				// FileDrop data is an array of paths. Buttons are made for .exe and .lnk only,
				// then sized and given icons.
				CreateApp((string[])e.Data.GetData(DataFormats.FileDrop));
				UpdateControls();
				IsConfigChange = true;
			}
		}
		void AppMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {	//左键才有重新排序
				Button s = sender as Button;
				// The button itself is the drag data, which FLPDragEnter detects by its type.
				// DoDragDrop returns only when the drag ends.
				s.DoDragDrop(s,DragDropEffects.Move);
			}
		}
		void AppGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// The move cursor replaces the default drag cursors for the whole drag.
			e.UseDefaultCursors = false;
			Cursor.Current = Cursors.SizeAll;
		}
		//运行程序
		void AppClick(object sender, EventArgs e)
		{
			Button s = sender as Button;
			// Starts the stored path with the shell's open verb. When FocusHide is on, the form
			// then hides.
			NativeMethods.ShellExecute(IntPtr.Zero, "open", Apps[s.Name], null, null, 1);
			if (ConfigToInt("FocusHide") > 0) {
				this.Hide();
			}
		}
		//打开目录
		void CMSOpenFClick(object sender, EventArgs e)
		{
			// Opens the folder that contains the stored path of the button the menu was opened on.
			NativeMethods.ShellExecute(IntPtr.Zero, "open", Path.GetDirectoryName(Apps[CMS.SourceControl.Name]), null, null, 1);
		}
		//排序
		void CMSSortClick(object sender, EventArgs e)
		{
			// The full paths are sorted by file name without extension, so two apps with the same
			// name in different folders both stay.
			var paths = new string[Apps.Count];
			Apps.Values.CopyTo(paths,0);
			// Array.Sort is not stable, so paths with equal file names have no fixed order among
			// themselves.
			Array.Sort(paths, (a, b) => string.Compare(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b)));
			Apps.Clear();
			string name = string.Empty;
			for (int j = 0; j < paths.Length; j++) {
				name = "btn"+paths[j].GetHashCode();
				Apps.Add(name,paths[j]);
				FLP.Controls.SetChildIndex(FLP.Controls.Find(name,false)[0],j);
			}
			IsConfigChange = true;
		}
		//删除
		void CMSDelClick(object sender, EventArgs e)
		{
			Apps.Remove(CMS.SourceControl.Name);//根据控件名移除
			// Copied so that the next Add appends instead of reusing the freed slot, which would
			// take Apps.Values out of the buttons' order.
			Apps = new Dictionary<string, string>(Apps);
			FLP.Controls.RemoveByKey(CMS.SourceControl.Name);
			// RemoveByKey does not dispose, so the button and its icon are released here.
			if (CMS.SourceControl.BackgroundImage != null) {
				CMS.SourceControl.BackgroundImage.Dispose();
			}
			CMS.SourceControl.Dispose();
			IsConfigChange = true;
		}
		//按钮永远无法获得焦点
		void BanFocus(object sender, EventArgs e)
		{
			lbTitle.Focus();
		}
		//显示程序名称
		void ShowAppName(object sender, EventArgs e)
		{
			string K = (sender as Button).Name;
			if (Apps.ContainsKey(K)) {
				lbTitle.Text = Path.GetFileNameWithoutExtension(Apps[K]);
			}
		}
		//隐藏程序名称
		void HideAppName(object sender, EventArgs e)
		{
			lbTitle.Text = "QStarter";
		}
		
		void BtnHideClick(object sender, EventArgs e)
		{
			this.Hide();
		}
		
		void BtnMenuClick(object sender, EventArgs e)
		{
			CFClosed = false;
			// ShowDialog blocks until ConfigForm closes; ConfigForm's close button sets CFClosed
			// back to true.
			CF.ShowDialog();
		}
		
		void BtnCloseClick(object sender, EventArgs e)
		{
			this.Close();//结束进程
			// Close runs MainFormFormClosed first, which unregisters the hotkey and writes pending
			// config, before the process exits.
			System.Environment.Exit(0);
		}
		//标记配置已更改
		void MainFormLocationChanged(object sender, EventArgs e)
		{
			// Ignored while hidden, so moves made during setup do not count as changes.
			if(this.Visible)
				IsConfigChange = true;
		}
		//自动调节大小
		void MainFormSizeChanged(object sender, EventArgs e)
		{
			if (this.Visible) {
				if (ConfigToInt("Width") != this.Size.Width || ConfigToInt("Height") != this.Size.Height) {
					// Snaps to whole cells of icon size plus 20, with 10 pixels of width margin
					// and 50 of height. With icon 48 and a 300 by 200 drag, W is 290/68 = 4 and H
					// is 155/68 = 2, giving 282 by 186. The new values are stored before Size is
					// set, so the SizeChanged event raised by that assignment finds them equal and
					// stops.
					int W = (this.Size.Width-10)/(ConfigToInt("IconSize")+20);
					int H = (this.Size.Height-45)/(ConfigToInt("IconSize")+20);
					Configs["Width"]=(ConfigToInt("IconSize")+20)*W+10;
					Configs["Height"]=(ConfigToInt("IconSize")+20)*H+45+5;
					this.Size = new Size(ConfigToInt("Width"), ConfigToInt("Height"));
					IsConfigChange = true;
				}
			}
		}
		//失去焦点后自动隐藏
		void MainFormDeactivate(object sender, EventArgs e)
		{
			// CFClosed keeps the form from hiding while the settings dialog has focus.
			if (ConfigToInt("FocusHide") > 0 && CFClosed) {
				this.Hide();
			}
		}
		//程序关闭前写入配置文件
		void MainFormFormClosed(object sender, FormClosedEventArgs e)
		{
			// Same length test as Init, so the hotkey is unregistered only when a key string was
			// set.
			if(Configs["HotKey"].ToString().Length > 1){
				HotKey.UnRegKey(this.Handle, 0);
			}
			if (IsConfigChange) {
				WriteConfigs();
			}
		}
		//隐藏时写入配置文件
		void MainFormVisibleChanged(object sender, EventArgs e)
		{
			// Config is written each time the form hides, not only on close.
			if(!this.Visible){
				if (IsConfigChange) {
					WriteConfigs();
				}
				NativeMethods.ClearMemory();
			}
		}
	}

	/// <summary>
	/// Static helpers that return an empty string on success and message text on failure; the
	/// caller shows the message.
	/// </summary>
	public class HotKey
	{
		public static string RegKey(IntPtr hwnd, int keyId,int modifiers, Keys key)
		{
			string o_s = string.Empty;
			try
			{
				// An exception from the native call leaves the empty string, which is returned as
				// success.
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
		/// Parses "Modifier + Key". The modifier must be Ctrl, Alt or Shift, mapped to 2, 1 and 4,
		/// so "Ctrl + 5" registers 2 with D5.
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
					// Any substring of the digit string matches, so a single digit such as 5
					// becomes D5. Other names such as F1 or A go to Enum.Parse as they are.
					if("0123456789".IndexOf(_arr[1].Trim()) == -1)
					{
						_key = (Keys)Enum.Parse(typeof(Keys), _arr[1].Trim());
					}
					else
					{
						_key = (Keys)Enum.Parse(typeof(Keys), "D" + _arr[1].Trim());
					}
					// An unknown modifier leaves 0, so the default format-error text is returned.
					if((_modifiers != 0)&& (_key != Keys.None))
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
	/// <summary>
	/// Settings dialog that edits MainForm's Configs in place and applies each change to the main
	/// form at once, setting IsConfigChange. It does not write the file itself.
	/// </summary>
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
		/// Setting control values here fires their change handlers, which write the same values
		/// back and set IsConfigChange.
		/// </summary>
		public ConfigForm(Form f)
		{
			InitializeComponent();
			mainForm = (MainForm)f;
			this.Owner = f;
			tbOpacity.Value = mainForm.ConfigToInt("Opacity");
			cbIconSize.SelectedIndex = cbIconSize.Items.IndexOf(mainForm.ConfigToInt("IconSize").ToString());
			tbHotKey.Text = mainForm.Configs["HotKey"].ToString();
			// The checkboxes mean locked, so they are the inverse of the enable fields.
			this.cbLocation.Checked = (mainForm.isLocation > 0 ? false : true);
			this.cbReSize.Checked = (mainForm.isResize > 0 ? false : true);
			this.cbFocusHide.Checked = (mainForm.ConfigToInt("FocusHide") > 0 ? true : false);
			this.colorDialog.Color = Color.FromArgb(mainForm.ConfigToInt("ColorR"), mainForm.ConfigToInt("ColorG"), mainForm.ConfigToInt("ColorB"));
		}

		void TbOpacityValueChanged(object sender, EventArgs e)
		{
			mainForm.Opacity = tbOpacity.Value / 100.0;
			mainForm.Configs["Opacity"] = tbOpacity.Value;
			mainForm.IsConfigChange = true;
		}

		void CbIconSizeSelectedIndexChanged(object sender, EventArgs e)
		{
			// Only the number is stored. Buttons are resized when this dialog's close button calls
			// UpdateControls.
			mainForm.Configs["IconSize"] = int.Parse(cbIconSize.Text);
			mainForm.IsConfigChange = true;
		}

		/// <summary>
		/// Builds text such as "Ctrl + F5" in the format RegKeyFromString parses. Only one modifier
		/// is kept, Ctrl first, and input without both a modifier and an allowed key shows the
		/// placeholder.
		/// </summary>
		void TbHotKeyKeyDown(object sender, KeyEventArgs e)
		{
			string _modifier = string.Empty;
			string _keyValue = string.Empty;
			if(e.Modifiers != Keys.None)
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
			// KeyCode rather than KeyValue: under Mono KeyValue also carries the modifier bits.
			if((e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down) 
				|| (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) 
				|| (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F12)) 
			{
				_keyValue = e.KeyCode.ToString();
			}
			else if(e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
			{
				// D0 to D9 lose their D prefix, so D7 shows as 7.
				_keyValue = e.KeyCode.ToString().Substring(1);
			}
			tbHotKey.Text = _modifier.Length == 0 || _keyValue.Length == 0 ? "无" : _modifier + _keyValue;
		}

		void TbHotKeyKeyPress(object sender, KeyPressEventArgs e)
		{
			// Typed characters are suppressed, so the box holds only the text that KeyDown builds.
			e.Handled = true;
		}

		void TbHotKeyKeyUp(object sender, KeyEventArgs e)
		{
			lbTitle.Focus();
			// A length of 1 or less means the placeholder text, so the hotkey is unregistered
			// instead. Id 0 matches the WParam check in BaseForm. The old hotkey shares that id, so
			// it is unregistered first and registered again if the new one fails.
			if(tbHotKey.Text.Length > 1)
			{
				HotKey.UnRegKey(mainForm.Handle, 0);
				string _s = HotKey.RegKeyFromString(mainForm.Handle, 0, tbHotKey.Text);
				if(_s.Length > 0)
				{
					MessageBox.Show(_s);
					tbHotKey.Text = mainForm.Configs["HotKey"].ToString();
					HotKey.RegKeyFromString(mainForm.Handle, 0, tbHotKey.Text);
				}
			}
			else
			{
				HotKey.UnRegKey(mainForm.Handle, 0);
			}
			// Saved even when it is the placeholder, so MainForm's length test skips registration
			// at the next start.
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
				// Applied at once and stored as three channels, which UpdateControls reads back
				// for the hover colour.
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
		/// Asks for one icon at index 0, scaled to size by size, and returns null when the file has
		/// none. ToBitmap makes a separate bitmap, so the icon handle can be destroyed right after.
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
