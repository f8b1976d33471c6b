using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using IWshRuntimeLibrary;

namespace QStarter
{
	public partial class MainForm : BaseForm
	{
		/// <summary>
		/// The file is resolved against the current directory, not the executable's folder.
		/// </summary>
		string ConfigFile = System.Environment.CurrentDirectory+"\\QStarter.cfg";	//配置文件
		public Dictionary<string,Object> Configs = new Dictionary<string, Object>();//配置文件变量
		ConfigForm           CF;
		Dictionary<string,string> Apps = new Dictionary<string, string>();			//快捷方式列表
		
		public bool IsConfigChange;		//用于判断退出程序时是否写入配置文件
		public bool CFClosed = true;	//解决设置窗口造成的问题

		public MainForm()
		{
			InitializeComponent();
			
            this.Text = "QStarter".GetHashCode().ToString();	//取哈希做程序标识
			Init();
			CF = new ConfigForm(this);		//配置程序必须最先打开
			
			// Setting Location and Size in Init raises the change handlers, so the flag is cleared
			// afterwards to keep startup from counting as a user edit.
			IsConfigChange = false;			//读取完配置文件时不应该被触发
			NativeMethods.SetForegroundWindow(this.Handle);		//顶至最前
		}
		//初始化控件
		void Init(){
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
			this.Opacity = ConfigToInt("Opacity")/100.0;
			this.Location = new Point(ConfigToInt("LocationX"),ConfigToInt("LocationY"));
			isLocation = ConfigToInt("isLocation");
			this.Size = new Size(ConfigToInt("Width"),ConfigToInt("Height"));
			isResize = ConfigToInt("isResize");
			this.BackColor = Color.FromArgb(ConfigToInt("ColorR"),ConfigToInt("ColorG"),ConfigToInt("ColorB"));
			string s;
			// A value of one character or less means no hotkey. On a registration failure the
			// value is replaced, so later checks skip unregistering.
			if (Configs["HotKey"].ToString().Length > 1) {
				s = HotKey.RegKeyFromString(this.Handle, 0,Configs["HotKey"].ToString());
				if (s.Length > 0) {
					MessageBox.Show(s);
					Configs["HotKey"]="无";
				}
			}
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
			string ext = string.Empty;
			string f = string.Empty;
			foreach (string file in files) {
				ext = Path.GetExtension(file);
				if (ext == ".exe" || ext == ".lnk") {
					if (ext == ".lnk") {
						// For a shortcut, its target is stored rather than the .lnk path. Other
						// extensions are ignored.
						WshShellClass ws = new WshShellClass();var s = ws.CreateShortcut(file);
						IWshShortcut link = (IWshShortcut)s;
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
			string pre = "btn";
			// The button name is derived from the path hash, so the same target path always maps
			// to the same key. A duplicate drop, or a .lnk pointing to an exe that is already
			// listed, is skipped.
			string name = pre+fullname.GetHashCode();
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
				B.ContextMenuStrip = CMS;
				B.Enter += new EventHandler(BanFocus);
				B.Click += new EventHandler(AppClick);
				B.MouseEnter += new EventHandler(ShowAppName);
				B.MouseLeave += new EventHandler(HideAppName);
				B.MouseMove += new MouseEventHandler(AppMouseMove);
				B.GiveFeedback += new GiveFeedbackEventHandler(AppGiveFeedback);
				FLP.Controls.Add(B);
			}
		}
		//更新界面 更改大小、更改颜色、更新图标
		public void UpdateControls(){
			// The hover colour is each channel darkened by 15, clamped at 0.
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
				// Each cell is the icon plus 20 pixels. MainFormSizeChanged relies on the same
				// cell size.
				item.Size = new Size(ConfigToInt("IconSize") + 20,ConfigToInt("IconSize")+20);
				item.BackgroundImage = IconTools.GetIcon(Apps[item.Name], ConfigToInt("IconSize"));
			}
		}
		//读取配置信息
		public int ConfigToInt(string key){
			int temp = 0;
			// Any missing or non-integer key ends the process, so every caller can rely on a valid
			// int.
			bool null3 = false;
			if (Configs.ContainsKey(key)) {
				null3 = !int.TryParse(Configs[key].ToString(),out temp);
			}else{
				null3 = true;
			}
			if(null3){
				MessageBox.Show("配置文件错误");
				System.Environment.Exit(0);
			}
			return temp;
		}
		//写入配置
		void WriteConfigs(){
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
			// The flag is cleared even if writing fails, so a failed save is not retried.
			IsConfigChange = false;
		}
		//拖放事件部分
		void FLPDragEnter(object sender, DragEventArgs e)//接收文件还是重新排序
		{
			// External files link, while internal button drags move. This effect is what
			// FLPDragDrop branches on.
			e.Effect=(e.Data.GetDataPresent(DataFormats.FileDrop)) ? DragDropEffects.Link : DragDropEffects.Move; 
		}
		void FLPDragDrop(object sender, DragEventArgs e)
		{
			if(e.Effect == DragDropEffects.Move){//当前拖动的元素及目标位置元素
				Button s = (Button)e.Data.GetData(typeof(Button));
				Point loc = FLP.PointToClient(new Point(e.X,e.Y));
				Control c = FLP.GetChildAtPoint(loc);	//获取目标位置元素
				// Reorders by shifting entries between the dragged index i and the target index
				// i2, then puts the dragged path at i2. Example: for paths [a,b,c,d], dragging a
				// (i=0) onto c (i2=2) gives [b,c,a,d].
				if (c != null && c!= s ) {//目标元素存在且与当前元素不相等，函数类似与插入排序
					int i = FLP.Controls.GetChildIndex(s);
					int i2 = FLP.Controls.GetChildIndex(c);
					var temp = new string[Apps.Count];
					Apps.Values.CopyTo(temp,0);					
					var temp2 = temp.Clone() as string[];
					for(int j = 0; j < temp.Length; j++){
						if (i2 < i && i2 <= j && j < i) {	//设置元素位置
							temp[j+1] = temp2[j];
						}
						if (i < i2 && i <= j && j < i2) {
							temp[j] = temp[j+1];
						}
					}
					temp[i2] = temp2[i];
					// Apps is rebuilt in the new order because WriteConfigs saves Apps.Values in
					// enumeration order. Each key is rebuilt as "btn" plus the path hash, so it
					// must match the Name given in CreateButton, or Find returns nothing.
					Apps.Clear();	
					string name = string.Empty;
					for (int j = 0; j < temp.Length; j++) {	//在Apps里添加新排序的程序
						name = "btn"+temp[j].GetHashCode();
						Apps.Add(name,temp[j]);
						// Find returns an array; indexing [0] assumes the button exists for every
						// path.
						FLP.Controls.SetChildIndex(FLP.Controls.Find(name,false)[0],j);//在WinForms内设置控件位置
					}
					IsConfigChange = true;
				}
			}else if (e.Effect == DragDropEffects.Link) {
				CreateApp((string[])e.Data.GetData(DataFormats.FileDrop));
				UpdateControls();
				IsConfigChange = true;
			}
		}
		void AppMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {	//左键才有重新排序
				Button s = sender as Button;
				s.DoDragDrop(s,DragDropEffects.Move);
			}
		}
		void AppGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = false;
			Cursor.Current = Cursors.SizeAll;
		}
		//运行程序
		void AppClick(object sender, EventArgs e)
		{
			Button s = sender as Button;
			NativeMethods.ShellExecute(IntPtr.Zero, "open", Apps[s.Name], null, null, 1);
			if (ConfigToInt("FocusHide") > 0) {
				this.Hide();
			}
		}
		//打开目录
		void CMSOpenFClick(object sender, EventArgs e)
		{
			// SourceControl is the button that opened the context menu, so its Name is the Apps
			// key.
			NativeMethods.ShellExecute(IntPtr.Zero, "open", Path.GetDirectoryName(Apps[CMS.SourceControl.Name]), null, null, 1);
		}
		//排序
		void CMSSortClick(object sender, EventArgs e)
		{
			// Keys are file names without extension. Two apps with the same name in different
			// folders make Add throw.
			var temp = new Dictionary<string, string>();
			foreach (string item in Apps.Values) {
				temp.Add(Path.GetFileNameWithoutExtension(item),item);
			}
			var temp2 = new string[temp.Count];
			temp.Keys.CopyTo(temp2,0);
			Array.Sort(temp2);
			Apps.Clear();
			string name = string.Empty;
			for (int j = 0; j < temp2.Length; j++) {
				name = "btn"+temp[temp2[j]].GetHashCode();
				Apps.Add(name,temp[temp2[j]]);
				FLP.Controls.SetChildIndex(FLP.Controls.Find(name,false)[0],j);
			}
			IsConfigChange = true;
		}
		//删除
		void CMSDelClick(object sender, EventArgs e)
		{
			Apps.Remove(CMS.SourceControl.Name);//根据控件名移除
			FLP.Controls.RemoveByKey(CMS.SourceControl.Name);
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
			CF.ShowDialog();
		}
		
		void BtnCloseClick(object sender, EventArgs e)
		{
			this.Close();//结束进程
			// Exit follows Close so the process ends even if other forms are open. The FormClosed
			// handler runs first and saves.
			System.Environment.Exit(0);
		}
		//标记配置已更改
		void MainFormLocationChanged(object sender, EventArgs e)
		{
			// Moves while hidden, such as during startup, do not mark the config as changed.
			if(this.Visible)
				IsConfigChange = true;
		}
		//自动调节大小
		void MainFormSizeChanged(object sender, EventArgs e)
		{
			if (this.Visible) {
				if (ConfigToInt("Width") != this.Size.Width || ConfigToInt("Height") != this.Size.Height) {
					// Snaps the window to whole icon cells. With IconSize 32 the cell is 52, so a
					// width of 300 gives (290/52)=5 columns and a width of 5*52+10=270. The 45 is
					// the top padding of 40 plus the bottom padding of 5.
					int W = (this.Size.Width-10)/(ConfigToInt("IconSize")+20);
					int H = (this.Size.Height-45)/(ConfigToInt("IconSize")+20);
					// Configs is written before Size is set, so the SizeChanged raised by that
					// assignment sees matching values and does not recurse.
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
			// CFClosed is false while the settings dialog is open, so the dialog taking focus does
			// not hide this form.
			if (ConfigToInt("FocusHide") > 0 && CFClosed) {
				this.Hide();
			}
		}
		//程序关闭前写入配置文件
		void MainFormFormClosed(object sender, FormClosedEventArgs e)
		{
			// Same length rule as in Init, so the key is only unregistered if it was registered.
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
			// Pending changes are saved each time the form hides, not only on exit.
			if(!this.Visible){
				if (IsConfigChange) {
					WriteConfigs();
				}
				NativeMethods.ClearMemory();
			}
		}
	}
}
