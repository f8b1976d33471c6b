/*
 * Builds each test's MainForm inside a fresh temporary folder that becomes the process's current
 * folder, so the form's QStarter.cfg is read and written there. Listed apps are small shell
 * scripts marked executable. Reflection helpers reach private fields and protected methods, and
 * NativeStderr captures what native code writes on file descriptor 2. The current folder and fd 2
 * belong to the whole process, so the assembly turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QStarter.Tests
{
	/// <summary>
	/// A MainForm made in a new temporary folder that is the current folder, with a QStarter.cfg
	/// listing the given apps: executable .exe scripts there that leave NAME.exe.ran when started.
	/// </summary>
	sealed class Panel : IDisposable
	{
		/// <summary>
		/// The Guid in format N is 32 hex digits, which gives each panel its own folder.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "qstarter-" + Guid.NewGuid().ToString("N"));
		public MainForm Form;

		public Panel(int focusHide = 0, params string[] apps) : this(false, focusHide, apps) { }

		public Panel(bool noConfig, int focusHide, string[] apps)
		{
			Directory.CreateDirectory(Dir);
			Environment.CurrentDirectory = Dir;
			foreach (var app in apps) {
				// sh sets $0 to the script path, so starting alpha.exe creates alpha.exe.ran.
				File.WriteAllText(Exe(app), "#!/bin/sh\ntouch \"$0.ran\"\n");
				chmod(Exe(app), 493);	// 0755
			}
			// Without a config, the form's own defaults are what gets written, which StartTests
			// checks.
			if (!noConfig)
				File.WriteAllText(Path.Combine(Dir, "QStarter.cfg"), "{\"Opacity\":80,\"LocationX\":10,\"LocationY\":20,\"Width\":400,\"Height\":300,"
					+ "\"isLocation\":1,\"isResize\":1,\"ColorR\":40,\"ColorG\":44,\"ColorB\":52,\"IconSize\":32,\"FocusHide\":" + focusHide
					+ ",\"HotKey\":\"Alt + Q\",\"Apps\":[" + string.Join(",", apps.Select(a => "\"" + Exe(a) + "\"")) + "]}");
			Form = new MainForm();
		}

		public string Exe(string name) { return Path.Combine(Dir, name + ".exe"); }

		public FlowLayoutPanel FLP { get { return Get<FlowLayoutPanel>(Form, "FLP"); } }
		public Button[] Buttons { get { return FLP.Controls.Cast<Button>().ToArray(); } }
		public string[] Shown {
			get {
				// Apps maps a button's Name to its path; iterating Buttons gives the displayed
				// order.
				var apps = Get<Dictionary<string, string>>(Form, "Apps");
				return Buttons.Select(b => apps[b.Name]).ToArray();
			}
		}
		public ConfigForm CF { get { return Get<ConfigForm>(Form, "CF"); } }

		public IDictionary<string, object> Saved()
		{
			return (IDictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(Dir, "QStarter.cfg")));
		}
		public string[] SavedApps() { return ((List<object>)Saved()["Apps"]).Cast<string>().ToArray(); }

		public static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		/// <summary>Calls a non-public method, such as a control's OnEvent, which raises that event.</summary>
		public static object[] Call(object o, string method, params object[] args)
		{
			// Invoke copies ref arguments back into args, so callers read a WndProc-modified
			// Message from element 0. Public methods are not searched.
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
			return args;
		}

		/// <summary>What native code wrote on stderr (the user32 and shell32 stand-ins) while act ran.</summary>
		public static string NativeStderr(Action act)
		{
			// Native code writes straight to descriptor 2 and bypasses Console.Error, so fd 2
			// itself is pointed at the file. The finally block puts the saved descriptor back even
			// if act throws.
			string log = Path.GetTempFileName();
			using (var f = new FileStream(log, FileMode.Create)) {
				int saved = dup(2);
				dup2((int)f.SafeFileHandle.DangerousGetHandle(), 2);
				try { act(); } finally { dup2(saved, 2); close(saved); }
			}
			// The file is read only after the stream is closed.
			return File.ReadAllText(log);
		}
		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int fd2);
		[DllImport("libc")] static extern int close(int fd);
		[DllImport("libc")] static extern int chmod(string path, int mode);

		public void Dispose()
		{
			Form.Dispose();
			// Moves the current folder out before Dir is deleted.
			Environment.CurrentDirectory = Path.GetTempPath();
			Directory.Delete(Dir, true);
		}
	}
}
