/*
 * Starting with no QStarter.cfg writes the defaults (opacity 80, 600 by 400, colour 40,44,52) with
 * no apps and shows them. With a config, the form shows its listed apps in order.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace QStarter.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartWritesTheDefaultsOrShowsTheListedApps()
		{
			using (var p = new Panel(true, 0, new string[0])) {
				var saved = p.Saved();
				// JSON integers come back as long.
				Assert.Equal(new object[] { 80L, 600L, 400L, 40L, 44L, 52L }, new[] { "Opacity", "Width", "Height", "ColorR", "ColorG", "ColorB" }.Select(k => saved[k]));
				Assert.Empty(p.SavedApps());
				Assert.Equal(0.8, p.Form.Opacity, 3);
				Assert.Equal(new Size(600, 400), p.Form.Size);
				Assert.Equal(Color.FromArgb(40, 44, 52), p.Form.BackColor);
				Assert.Empty(p.Buttons);
			}
			using (var p = new Panel(0, "alpha", "beta")) {
				Assert.Equal(new[] { p.Exe("alpha"), p.Exe("beta") }, p.Shown);
			}
		}
	}
}
