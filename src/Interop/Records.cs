using System.Runtime.InteropServices;

namespace Interop
{
	/// <summary>
	/// LittleCMS cmsCIExyY: chromaticity x, y and luminance Y.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CieXyY
	{
		public double cx;
		public double cy;
		public double cz;
	}

	/// <summary>
	/// Three doubles as LittleCMS's cmsCIELab or cmsCIELCh lay them out: L, a, b or L, C, h.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ColorXyz
	{
		public double X;
		public double Y;
		public double Z;
	}

	/// <summary>
	/// LittleCMS cmsCIEXYZ.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct XyzColor
	{
		public double X;
		public double Y;
		public double Z;
	}

	/// <summary>
	/// Win32 RECT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RectRecord
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	/// <summary>
	/// Win32 MONITORINFOEXA, 72 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct HeaderRecord
	{
		public uint Size;
		public RectRecord MonitorRect;
		public RectRecord WorkRect;
		public uint Flags;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string DeviceName;
	}
}
