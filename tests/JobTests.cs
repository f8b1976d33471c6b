/*
 * Tests the launcher panel's app buttons: adding by file drop, starting on click, hover titles,
 * reordering by drag, the right-click menu, and saving to QStarter.cfg. Each test builds a Panel
 * fixture and drives MainForm by calling its protected event methods through reflection instead of
 * sending real input. Results are read back from the button order, from the files the started
 * scripts leave, from native stderr output and from the saved config.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace QStarter.Tests
{
	public class JobTests
	{
		/// <summary>
		/// Enter and drop share one event object, as in a real drag; its X and Y are screen
		/// coordinates, so the drop lands on whatever button lies under that point.
		/// </summary>
		static void Drop(Panel p, IDataObject data, Point screen)
		{
			var e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None);
			Panel.Call(p.FLP, "OnDragEnter", e);
			Panel.Call(p.FLP, "OnDragDrop", e);
		}

		static void DropOn(Panel p, Button dragged, Button target)
		{
			Drop(p, new DataObject(dragged), target.PointToScreen(new Point(target.Width / 2, target.Height / 2)));
		}

		static void DropFiles(Panel p, params string[] files)
		{
			// Files are dropped at the screen origin; these tests check only which apps get added.
			Drop(p, new DataObject(DataFormats.FileDrop, files), Point.Empty);
		}

		// A Shell Link file with no LinkTargetIDList, whose LinkInfo has only a LocalBasePath.
		static void WriteLnk(string lnk, string target)
		{
			// Layout: 76-byte header, 28-byte LinkInfo header, the path, then two NULs. For a
			// 20-byte path the file is 126 bytes, LinkInfoSize is 50 and the suffix offset is 49,
			// which points at the second NUL. The reader joins LocalBasePath with that empty
			// suffix, so it gets the path back unchanged.
			var path = Encoding.UTF8.GetBytes(target);
			var data = new byte[0x4C + 0x1C + path.Length + 2];
			BitConverter.GetBytes(0x4C).CopyTo(data, 0);					// HeaderSize
			BitConverter.GetBytes(0x2).CopyTo(data, 20);					// LinkFlags: HasLinkInfo
			BitConverter.GetBytes(data.Length - 0x4C).CopyTo(data, 0x4C);	// LinkInfoSize
			BitConverter.GetBytes(0x1C).CopyTo(data, 0x4C + 4);				// LinkInfoHeaderSize
			BitConverter.GetBytes(0x1).CopyTo(data, 0x4C + 8);				// VolumeIDAndLocalBasePath
			BitConverter.GetBytes(0x1C).CopyTo(data, 0x4C + 16);			// LocalBasePathOffset
			BitConverter.GetBytes(0x1C + path.Length + 1).CopyTo(data, 0x4C + 24);	// CommonPathSuffix: ""
			path.CopyTo(data, 0x4C + 0x1C);
			File.WriteAllBytes(lnk, data);
		}

		/// <summary>
		/// The script runs in its own process, so this polls for its marker file for up to 50 × 100
		/// ms, which is five seconds.
		/// </summary>
		static bool Ran(string exe)
		{
			for (int i = 0; i < 50 && !File.Exists(exe + ".ran"); i++)
				Thread.Sleep(100);
			return File.Exists(exe + ".ran");
		}

		[Fact]
		public void DroppedExeAndShortcutAddOneButtonEachAndSkipTheRest()
		{
			using (var p = new Panel()) {
				File.WriteAllText(p.Exe("alpha"), "");
				File.WriteAllText(p.Exe("beta"), "");
				WriteLnk(Path.Combine(p.Dir, "beta.lnk"), p.Exe("beta"));
				// alpha is dropped twice, and notes.txt neither exists nor is an exe or lnk; only
				// the first alpha and the shortcut's target, beta, should become buttons.
				DropFiles(p, p.Exe("alpha"), Path.Combine(p.Dir, "beta.lnk"), Path.Combine(p.Dir, "notes.txt"), p.Exe("alpha"));
				Assert.Equal(new[] { p.Exe("alpha"), p.Exe("beta") }, p.Shown);
				// Each button is IconSize 32 plus 20, which gives 52.
				Assert.All(p.Buttons, b => Assert.Equal(new Size(52, 52), b.Size));
			}
		}

		[Fact]
		public void ClickStartsTheAppAndHidesThePanelWhenFocusHideIsOn()
		{
			using (var p = new Panel(1, "alpha", "beta")) {
				p.Form.Show();
				p.Buttons[1].PerformClick();
				Assert.True(Ran(p.Exe("beta")));
				// Only the clicked button's app may start.
				Assert.False(File.Exists(p.Exe("alpha") + ".ran"));
				Assert.False(p.Form.Visible);
			}
		}

		[Fact]
		public void HoverShowsTheAppNameInTheTitle()
		{
			using (var p = new Panel(0, "alpha")) {
				var title = Panel.Get<Label>(p.Form, "lbTitle");
				Panel.Call(p.Buttons[0], "OnMouseEnter", EventArgs.Empty);
				Assert.Equal("alpha", title.Text);
				Panel.Call(p.Buttons[0], "OnMouseLeave", EventArgs.Empty);
				Assert.Equal("QStarter", title.Text);
			}
		}

		[Fact]
		public void DroppingAButtonOnAnotherReordersShownAndSavedApps()
		{
			using (var p = new Panel(0, "a", "b", "c", "d")) {
				p.Form.Show();
				// Lets layout finish so the buttons have real screen positions before
				// PointToScreen.
				Application.DoEvents();
				// a moves to c's index: a,b,c,d becomes b,c,a,d.
				DropOn(p, p.Buttons[0], p.Buttons[2]);
				var expected = new[] { p.Exe("b"), p.Exe("c"), p.Exe("a"), p.Exe("d") };
				Assert.Equal(expected, p.Shown);
				// A text drop must leave the order as it is.
				Drop(p, new DataObject(DataFormats.Text, "text"), p.Buttons[1].PointToScreen(new Point(26, 26)));
				Assert.Equal(expected, p.Shown);
				// d moves to the front: b,c,a,d becomes d,b,c,a.
				DropOn(p, p.Buttons[3], p.Buttons[0]);
				expected = new[] { p.Exe("d"), p.Exe("b"), p.Exe("c"), p.Exe("a") };
				Assert.Equal(expected, p.Shown);
				p.Form.Hide();
				Assert.Equal(expected, p.SavedApps());
			}
		}

		static void MenuOn(Panel p, Button b, string item)
		{
			// WM_CONTEXTMENU from the keyboard (LParam -1): the button opens its menu as on a right-click.
			Panel.Call(b, "WndProc", Message.Create(b.Handle, 0x7B, b.Handle, (IntPtr)(-1)));
			// The menu items are fields of the form, so one menu serves every button.
			Panel.Get<ToolStripMenuItem>(p.Form, item).PerformClick();
		}

		[Fact]
		public void RightClickMenuSortsDeletesAndOpensTheFolder()
		{
			using (var p = new Panel(0, "delta", "alpha", "charlie", "bravo")) {
				p.Form.Show();
				// A second alpha.exe in another folder has the same name but a different path, so
				// it is kept as a separate button.
				string other = Path.Combine(Directory.CreateDirectory(Path.Combine(p.Dir, "other")).FullName, "alpha.exe");
				File.WriteAllText(other, "");
				DropFiles(p, other);
				MenuOn(p, p.Buttons[0], "CMSSort");
				Assert.Equal(new[] { "alpha", "alpha", "bravo", "charlie", "delta" }, p.Shown.Select(Path.GetFileNameWithoutExtension));
				// Buttons[2] is bravo after the sort.
				MenuOn(p, p.Buttons[2], "CMSDel");
				Assert.Equal(new[] { "alpha", "alpha", "charlie", "delta" }, p.Shown.Select(Path.GetFileNameWithoutExtension));
				// Opening the folder of delta must send the panel folder to ShellExecute.
				string log = Panel.NativeStderr(() => MenuOn(p, p.Buttons[3], "CMSOpenF"));
				Assert.Contains("ShellExecute open " + p.Dir + "\n", log);
				File.WriteAllText(p.Exe("echo"), "");
				DropFiles(p, p.Exe("echo"));
				var shown = p.Shown;
				// A new drop is appended after the four remaining buttons.
				Assert.Equal(p.Exe("echo"), shown[4]);
				p.Form.Hide();
				Assert.Equal(shown, p.SavedApps());
			}
		}

		[Fact]
		public void HidingOrClosingSavesWhatANewPanelReadsBack()
		{
			using (var p = new Panel(0, "alpha", "beta")) {
				p.Form.Show();
				File.WriteAllText(p.Exe("gamma"), "");
				DropFiles(p, p.Exe("gamma"));
				p.Form.Location = new Point(30, 40);
				p.Form.Hide();
				var first = p.Form;
				// A fresh MainForm reads QStarter.cfg again from the current folder.
				p.Form = new MainForm();
				first.Dispose();
				Assert.Equal(new[] { "alpha", "beta", "gamma" }.Select(p.Exe), p.Shown);
				Assert.Equal(new Rectangle(30, 40, 400, 300), p.Form.Bounds);

				p.Form.Show();
				p.Form.Location = new Point(50, 60);
				p.Form.Close();
				// Closing saves too; JSON integers come back as long.
				Assert.Equal(50L, p.Saved()["LocationX"]);
			}
		}
	}
}
