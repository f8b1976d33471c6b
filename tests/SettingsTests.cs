/*
 * Tests the settings dialog and hot keys. Tests set ConfigForm's controls directly through its
 * fields and check the effect on MainForm's properties and Configs. The hot key tests parse the
 * RegisterHotKey lines logged on native stderr and send WM_HOTKEY to the form's WndProc.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QStarter.Tests
{
	public class SettingsTests
	{
		static T Control<T>(Panel p, string name) { return Panel.Get<T>(p.CF, name); }

		[Fact]
		public void SettingsDialogSetsOpacityIconSizeLocksAndFocusHide()
		{
			using (var p = new Panel(0, "alpha", "beta")) {
				Control<TrackBar>(p, "tbOpacity").Value = 50;
				// Trackbar 50 maps to opacity 0.5.
				Assert.Equal(0.5, p.Form.Opacity, 3);
				Assert.Equal(50, p.Form.ConfigToInt("Opacity"));

				Control<ComboBox>(p, "cbIconSize").SelectedItem = "64";
				// The new icon size applies on close: 64 + 20 = 84 per button.
				Panel.Call(Control<Button>(p, "btnClose"), "OnClick", EventArgs.Empty);
				Assert.All(p.Buttons, b => Assert.Equal(new Size(84, 84), b.Size));
				Assert.All(p.Buttons, b => Assert.Equal(new Size(64, 64), b.BackgroundImage.Size));

				foreach (var box in new[] { "cbLocation", "cbReSize" }) {
					Control<CheckBox>(p, box).Checked = true;
				}
				// Checking a lock box turns off the feature, so its value becomes 0.
				Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { p.Form.isLocation, p.Form.isResize, p.Form.ConfigToInt("isLocation"), p.Form.ConfigToInt("isResize") });
				foreach (var box in new[] { "cbLocation", "cbReSize" }) {
					Control<CheckBox>(p, box).Checked = false;
				}
				Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { p.Form.isLocation, p.Form.isResize, p.Form.ConfigToInt("isLocation"), p.Form.ConfigToInt("isResize") });

				Control<CheckBox>(p, "cbFocusHide").Checked = true;
				Assert.Equal(1, p.Form.ConfigToInt("FocusHide"));
			}
		}

		[Fact]
		public void HotKeyStringsRegisterOnlyInTheTwoPartFormat()
		{
			string log = Panel.NativeStderr(() => {
				// An empty result means the string was parsed and registered.
				Assert.Equal("", HotKey.RegKeyFromString(IntPtr.Zero, 7, "Ctrl + F1"));
				Assert.Equal("", HotKey.RegKeyFromString(IntPtr.Zero, 7, "Alt + 5"));
				Assert.Equal("", HotKey.RegKeyFromString(IntPtr.Zero, 7, "Shift + A"));
				// A single key, three parts, or a Win modifier each return the error text and log
				// no registration.
				foreach (var wrong in new[] { "F1", "Ctrl + Alt + F1", "Win + A" }) {
					Assert.Equal("热键格式错误", HotKey.RegKeyFromString(IntPtr.Zero, 7, wrong));
				}
			});
			// Substring(20) cuts the 20-character prefix "RegisterHotKey id=7 ". Ctrl 2 with F1
			// 112, Alt 1 with D5 53, Shift 4 with A 65.
			Assert.Equal(new[] { "modifiers=2 key=112", "modifiers=1 key=53", "modifiers=4 key=65" },
				log.Split('\n').Where(l => l.StartsWith("RegisterHotKey id=7 ")).Select(l => l.Substring(20)));
		}

		[Fact]
		public void HotKeyBoxTakesAPressedPairAndTheHotKeyTogglesThePanel()
		{
			using (var p = new Panel()) {
				var box = Control<TextBox>(p, "tbHotKey");
				// A modifier pressed alone is not a full pair, so the box shows "无".
				Panel.Call(box, "OnKeyDown", new KeyEventArgs(Keys.ControlKey | Keys.Control));
				Assert.Equal("无", box.Text);
				Panel.Call(box, "OnKeyDown", new KeyEventArgs(Keys.F1 | Keys.Control));
				Assert.Equal("Ctrl + F1", box.Text);
				// Key-up commits the pair by dropping hot key 0 and registering it again.
				string log = Panel.NativeStderr(() => Panel.Call(box, "OnKeyUp", new KeyEventArgs(Keys.F1 | Keys.Control)));
				Assert.Equal("UnregisterHotKey id=0\nRegisterHotKey id=0 modifiers=2 key=112\n", log);
				Assert.Equal("Ctrl + F1", p.Form.Configs["HotKey"]);

				p.Form.Show();
				Func<int, bool> hotKey = id => {
					// 0x0312 is WM_HOTKEY, and its wParam carries the hot key id.
					Panel.Call(p.Form, "WndProc", Message.Create(p.Form.Handle, 0x0312, (IntPtr)id, IntPtr.Zero));
					return p.Form.Visible;
				};
				Assert.False(hotKey(0));
				// Only id 0 toggles the panel; id 1 leaves it as it is, whether it is shown or
				// hidden.
				Assert.False(hotKey(1));
				Assert.True(hotKey(0));
				Assert.True(hotKey(1));
			}
		}
	}
}
