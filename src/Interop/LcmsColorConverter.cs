using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Localization;

namespace Interop
{
	/// <summary>
	/// Opens ICC profiles with LittleCMS and shares them: each path has one open handle with a use
	/// count, so the same profile on two sides gives the same handle.
	/// </summary>
	public class LcmsColorConverter
	{
		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern double cmsSetAdaptationState(double d);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr cmsCreateXYZProfile();

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int cmsGetEncodedCMMversion();

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr cmsReadTag(IntPtr hProfile, FormatCode sig);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsOpenProfileFromFile(string fileName, string access);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool cmsCloseProfile(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsCreateLab4Profile(IntPtr whitePoint);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsD50_XYZ();

		private Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr>();
		private Dictionary<IntPtr, int> useCounts = new Dictionary<IntPtr, int>();

		public static XyzColor ReadD50Xyz()
		{
			return (XyzColor)Marshal.PtrToStructure(cmsD50_XYZ(), typeof(XyzColor));
		}
		/// <summary>
		/// The profile's media white point, or D50 where the profile has no such tag.
		/// </summary>
		public static XyzColor ReadMediaWhitePoint(IntPtr hProfile)
		{
			IntPtr hWhite = cmsReadTag(hProfile, FormatCode.MediaWhitePointTag);
			return hWhite == IntPtr.Zero ? ReadD50Xyz() : (XyzColor)Marshal.PtrToStructure(hWhite, typeof(XyzColor));
		}
		/// <summary>
		/// Opens the profile at the path, or hands out the handle already open for it. The two
		/// built-in entries open a Lab v4 profile each. Returns zero for a null or empty path and
		/// for a file that LittleCMS cannot read.
		/// </summary>
		public IntPtr OpenProfile(string path)
		{
			if(string.IsNullOrEmpty(path))
			{
				return IntPtr.Zero;
			}
			IntPtr hProfile;
			if(!handles.TryGetValue(path, out hProfile))
			{
				if(path == StringTable.DecodedString24() || path == StringTable.DecodedString25())
				{
					hProfile = cmsCreateLab4Profile(IntPtr.Zero);
				}
				else
				{
					hProfile = cmsOpenProfileFromFile(path, "r");
				}
				if(hProfile == IntPtr.Zero)
				{
					return IntPtr.Zero;
				}
				handles[path] = hProfile;
				useCounts[hProfile] = 0;
			}
			useCounts[hProfile]++;
			return hProfile;
		}
		/// <summary>
		/// One use less of the handle; the profile is closed when no use is left.
		/// </summary>
		public void ReleaseProfile(IntPtr hProfile)
		{
			int uses;
			if(!useCounts.TryGetValue(hProfile, out uses))
			{
				return;
			}
			if(uses > 1)
			{
				useCounts[hProfile] = uses - 1;
				return;
			}
			useCounts.Remove(hProfile);
			foreach(KeyValuePair<string, IntPtr> entry in handles)
			{
				if(entry.Value == hProfile)
				{
					handles.Remove(entry.Key);
					break;
				}
			}
			cmsCloseProfile(hProfile);
		}
	}
}
