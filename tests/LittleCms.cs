/*
 * Maps the Windows library name to the Linux LittleCMS library and declares the extra calls the
 * tests need. The mapping runs as a module initializer, so it is in place before any test code
 * calls into LittleCMS.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Interop;

namespace ICCCalcWPF.Tests
{
	/// <summary>
	/// Loads Debian's LittleCMS under the Windows name that the program imports, and the calls
	/// that the tests make beside the program's own classes.
	/// </summary>
	internal static class LittleCms
	{
		[ModuleInitializer]
		internal static void MapLibrary()
		{
			// The resolver applies to DllImports declared in this assembly; returning zero for
			// other names lets the runtime resolve them in its default way.
			NativeLibrary.SetDllImportResolver(typeof(LittleCms).Assembly, (name, assembly, path) =>
				name == "liblcms2-2.dll" ? NativeLibrary.Load("liblcms2.so.2") : IntPtr.Zero);
		}

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr cmsCreate_sRGBProfile();

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool cmsSaveProfileToFile(IntPtr hProfile, string fileName);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool cmsCloseProfile(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern SignatureCode cmsGetColorSpace(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr cmsCreateTransform(IntPtr hInput, FlagCode inputFormat, IntPtr hOutput, FlagCode outputFormat, LevelCode intent, OptionFlags flags);

		/// <summary>
		/// The bool array marshals each element as a 4-byte BOOL, which matches the int size of
		/// cmsBool.
		/// </summary>
		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr cmsCreateExtendedTransform(IntPtr contextId, uint nProfiles, IntPtr[] hProfiles, bool[] bpc, LevelCode[] intents, double[] adaptationStates, IntPtr hGamutProfile, uint gamutPcsPosition, FlagCode inputFormat, FlagCode outputFormat, OptionFlags flags);

		/// <summary>
		/// Two managed signatures for one native function: 16-bit buffers for the Lab test, bytes
		/// in and doubles out for the gamut test; size counts pixels.
		/// </summary>
		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void cmsDoTransform(IntPtr hTransform, ushort[] inputBuffer, ushort[] outputBuffer, uint size);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void cmsDoTransform(IntPtr hTransform, byte[] inputBuffer, double[] outputBuffer, uint size);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void cmsDeleteTransform(IntPtr hTransform);

		/// <summary>
		/// ColorXyz has the cmsCIELab layout, so its X, Y and Z fields carry L, a and b.
		/// </summary>
		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void cmsFloat2LabEncoded(ushort[] encodedLab, ref ColorXyz lab);

		/// <summary>
		/// Writes LittleCMS's sRGB profile to a new file and returns its path.
		/// </summary>
		internal static string WriteSrgbProfile()
		{
			// A GUID file name keeps each test's file apart; the caller deletes it.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".icc");
			IntPtr hProfile = cmsCreate_sRGBProfile();
			cmsSaveProfileToFile(hProfile, path);
			// The in-memory profile is closed at once, since the tests reopen the saved file by
			// path.
			cmsCloseProfile(hProfile);
			return path;
		}
	}
}
