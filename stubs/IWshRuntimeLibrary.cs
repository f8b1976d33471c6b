// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which Mono can't provide.
// It has only what the panel calls: a shortcut's TargetPath, read from the .lnk file itself
// (Shell Link binary format: header, optional LinkTargetIDList, then LinkInfo).
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string TargetPath { get; }
	}

	public class WshShellClass
	{
		public object CreateShortcut(string path)
		{
			return new WshShortcut(File.ReadAllBytes(path));
		}
	}

	class WshShortcut : IWshShortcut
	{
		const int HasLinkTargetIDList = 0x1, HasLinkInfo = 0x2, VolumeIDAndLocalBasePath = 0x1;

		public string TargetPath { get; private set; }

		public WshShortcut(byte[] lnk)
		{
			TargetPath = string.Empty;
			int flags = BitConverter.ToInt32(lnk, 20);
			int pos = BitConverter.ToInt32(lnk, 0);	// HeaderSize, 0x4C
			if ((flags & HasLinkTargetIDList) != 0)
				pos += 2 + BitConverter.ToUInt16(lnk, pos);
			if ((flags & HasLinkInfo) != 0 && (BitConverter.ToInt32(lnk, pos + 8) & VolumeIDAndLocalBasePath) != 0)
				TargetPath = ReadString(lnk, pos + BitConverter.ToInt32(lnk, pos + 16))
					+ ReadString(lnk, pos + BitConverter.ToInt32(lnk, pos + 24));
		}

		// A NUL-terminated string in the system code page.
		static string ReadString(byte[] data, int start)
		{
			int end = Array.IndexOf(data, (byte)0, start);
			return Encoding.Default.GetString(data, start, end - start);
		}
	}
}
