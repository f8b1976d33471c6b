/*
 * Tests the borderless panel's window behaviour: resizing at the edges, dragging by the body,
 * snapping its size to icon cells and hiding on focus loss. Messages are sent through WndProc with
 * screen coordinates, and the test reads the Result or the rewritten message that comes back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QStarter.Tests
{
	public class WindowTests
	{
		/// <summary>
		/// Packs screen X into the low word and Y into the high word of LParam, as mouse messages
		/// carry them.
		/// </summary>
		static Message Send(Form f, int msg, IntPtr wParam, Point client)
		{
			var screen = f.PointToScreen(client);
			return (Message)Panel.Call(f, "WndProc", Message.Create(f.Handle, msg, wParam, (IntPtr)(screen.Y << 16 | screen.X)))[0];
		}

		[Fact]
		public void EdgesResizeAndTheBodyDragsOnlyWhileUnlocked()
		{
			using (var p = new Panel()) {
				p.Form.Show();
				var f = p.Form;
				// 0x84 is WM_NCHITTEST.
				Func<Point, int> hit = pt => Send(f, 0x84, IntPtr.Zero, pt).Result.ToInt32();
				int body = hit(new Point(200, 150));
				var edges = new[] { new Point(2, 2), new Point(2, 297), new Point(2, 150), new Point(397, 2), new Point(397, 297),
					new Point(397, 150), new Point(200, 2), new Point(200, 297) };
				// Points 2 px inside the 400×300 form map to HTTOPLEFT 13, HTBOTTOMLEFT 16, HTLEFT
				// 10, HTTOPRIGHT 14, HTBOTTOMRIGHT 17, HTRIGHT 11, HTTOP 12 and HTBOTTOM 15.
				Assert.Equal(new[] { 13, 16, 10, 14, 17, 11, 12, 15 }, edges.Select(hit));
				// A body left-click (0x201) becomes WM_NCLBUTTONDOWN 0xA1 on HTCAPTION 2, which
				// moves the window.
				var drag = Send(f, 0x201, IntPtr.Zero, new Point(200, 150));
				Assert.Equal(0xA1, drag.Msg);
				Assert.Equal(2, drag.WParam.ToInt32());

				// With resizing locked, the edges hit-test like the body.
				f.isResize = 0;
				Assert.All(edges, pt => Assert.Equal(body, hit(pt)));
				Assert.Equal(0xA1, Send(f, 0x201, IntPtr.Zero, new Point(200, 150)).Msg);
				f.isLocation = 0;
				// With moving locked too, the click passes through unchanged.
				Assert.Equal(0x201, Send(f, 0x201, IntPtr.Zero, new Point(200, 150)).Msg);
			}
		}

		[Fact]
		public void ResizingSnapsToWholeIconCells()
		{
			using (var p = new Panel()) {
				p.Form.Show();
				p.Form.Size = new Size(300, 300);
				// IconSize 32: cells of 52, so 5 columns (270 wide) and 4 rows (258 high).
				Assert.Equal(new Size(270, 258), p.Form.Size);
				p.Form.Hide();
				Assert.Equal(new object[] { 270L, 258L }, new[] { p.Saved()["Width"], p.Saved()["Height"] });
			}
		}

		[Fact]
		public void LosingFocusHidesThePanelUnlessTheSettingsDialogIsOpen()
		{
			using (var p = new Panel(1)) {
				p.Form.Show();
				bool shownWithDialogOpen = false;
				// PerformClick opens the settings dialog modally and returns only when it closes.
				// This queued action runs inside that dialog's loop, deactivates the panel,
				// records whether it is still visible, then closes the dialog.
				p.Form.BeginInvoke((Action)(() => {
					Panel.Call(p.Form, "OnDeactivate", EventArgs.Empty);
					shownWithDialogOpen = p.Form.Visible;
					Panel.Call(Panel.Get<Button>(p.CF, "btnClose"), "OnClick", EventArgs.Empty);
				}));
				Panel.Get<Button>(p.Form, "btnMenu").PerformClick();
				Assert.True(shownWithDialogOpen);

				// With the dialog closed and FocusHide 1, losing focus hides the panel.
				Panel.Call(p.Form, "OnDeactivate", EventArgs.Empty);
				Assert.False(p.Form.Visible);
			}
		}
	}
}
