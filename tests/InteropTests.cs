/*
 * Checks the interop layer against LittleCMS: that the built-in Lab entry converts to sRGB as
 * expected, that the converter shares and counts handles per path, and that a ByteTableBuilder
 * outline run through an XYZ transform starts and ends at red. xUnit builds a new instance for
 * each test, so each test writes its own temporary sRGB profile and gets a fresh converter, and
 * Dispose deletes that file afterwards.
 */
using System;
using System.IO;
using Interop;
using Localization;
using Xunit;

namespace ICCCalcWPF.Tests
{
	public class InteropTests : IDisposable
	{
		private readonly string srgbPath = LittleCms.WriteSrgbProfile();
		private readonly LcmsColorConverter converter = new LcmsColorConverter();

		public void Dispose()
		{
			File.Delete(srgbPath);
		}

		[Fact]
		public void BuiltInLabConvertsToSrgbAsTheMainWindowTransformDoes()
		{
			// DecodedString24 is one of the two names that OpenProfile turns into a built-in Lab
			// v4 profile instead of a file.
			IntPtr hLab = converter.OpenProfile(StringTable.DecodedString24());
			IntPtr hSrgb = converter.OpenProfile(srgbPath);
			// the left-to-right transform of the main window, perceptual, without black point compensation
			IntPtr hTransform = LittleCms.cmsCreateExtendedTransform((IntPtr)1, 2U, new[] { hLab, hSrgb }, new bool[2], new LevelCode[2], new double[2], IntPtr.Zero, 0U, FlagCode.Lab_16, FlagCode.RGB_16, OptionFlags.NoCache | OptionFlags.NoOptimize | OptionFlags.NoWhiteOnWhiteFixup);
			Assert.NotEqual(IntPtr.Zero, hTransform);
			ushort[] gray = Convert(hTransform, 50.0);
			ushort[] white = Convert(hTransform, 100.0);
			LittleCms.cmsDeleteTransform(hTransform);

			// 257 scales 8-bit to 16-bit (255 × 257 = 65535), so this requires L* 50 to land on
			// sRGB 118 to 120.
			Assert.InRange(gray[0], 118 * 257, 120 * 257);
			// Neutral grey: the green and blue channels together may differ from red by at most 2.
			Assert.InRange(Math.Abs(gray[0] - gray[1]) + Math.Abs(gray[0] - gray[2]), 0, 2);
			Assert.Equal(new ushort[] { 65535, 65535, 65535 }, white);
		}

		private static ushort[] Convert(IntPtr hTransform, double lightness)
		{
			// Only L is set; a and b stay zero, so the input is a neutral grey of that lightness.
			ColorXyz lab = new ColorXyz { X = lightness };
			ushort[] encoded = new ushort[3], rgb = new ushort[3];
			LittleCms.cmsFloat2LabEncoded(encoded, ref lab);
			LittleCms.cmsDoTransform(hTransform, encoded, rgb, 1);
			return rgb;
		}

		[Fact]
		public void ProfilesAreSharedPerPathAndCountedUntilTheLastRelease()
		{
			// Opening the same path twice gives one handle with a use count of two.
			IntPtr first = converter.OpenProfile(srgbPath);
			IntPtr second = converter.OpenProfile(srgbPath);
			Assert.NotEqual(IntPtr.Zero, first);
			Assert.Equal(first, second);
			converter.ReleaseProfile(first);
			// After one release the count is still one, so the profile is still open and can be
			// queried.
			Assert.Equal(SignatureCode.RgbData, LittleCms.cmsGetColorSpace(second));
			converter.ReleaseProfile(second);
			// Zero was never counted, so ReleaseProfile returns at once without calling LittleCMS.
			converter.ReleaseProfile(IntPtr.Zero);

			IntPtr hLab = converter.OpenProfile(StringTable.DecodedString24());
			IntPtr hLch = converter.OpenProfile(StringTable.DecodedString25());
			// The two built-in names each create their own Lab profile, so the handles differ, yet
			// both report Lab.
			Assert.NotEqual(hLab, hLch);
			Assert.Equal(SignatureCode.LabData, LittleCms.cmsGetColorSpace(hLab));
			Assert.Equal(SignatureCode.LabData, LittleCms.cmsGetColorSpace(hLch));

			Assert.Equal(IntPtr.Zero, converter.OpenProfile(null));
			Assert.Equal(IntPtr.Zero, converter.OpenProfile(""));
			// LittleCMS cannot open a missing file, so OpenProfile returns zero and stores
			// nothing.
			Assert.Equal(IntPtr.Zero, converter.OpenProfile(srgbPath + ".missing"));
		}

		[Fact]
		public void GamutOutlineRunsAroundTheCubeAndWhitesAreD50()
		{
			IntPtr hSrgb = converter.OpenProfile(srgbPath);
			IntPtr hXyz = LcmsColorConverter.cmsCreateXYZProfile();
			IntPtr hTransform = LittleCms.cmsCreateTransform(hSrgb, FlagCode.RGBA_8_PLANAR, hXyz, FlagCode.XYZ_DBL, LevelCode.RelativeColorimetric, OptionFlags.BlackPointCompensation | OptionFlags.NoOptimize | OptionFlags.NoCache | OptionFlags.NoWhiteOnWhiteFixup);
			// Step 15 gives 255 / 15 = 17 points an edge and 6 × 17 + 1 = 103 pixels, 4 × 103
			// bytes in four planes, matching the RGBA planar format.
			byte[] pixels = ByteTableBuilder.Build(15);
			double[] gamut = new double[309];
			LittleCms.cmsDoTransform(hTransform, pixels, gamut, 103);
			LittleCms.cmsDeleteTransform(hTransform);
			LittleCms.cmsCloseProfile(hXyz);

			Assert.Equal(4 * 103, pixels.Length);
			// Pixel 0 is red, the first corner; pixel 102 repeats it to close the loop, and pixel
			// 17 starts the second edge, yellow, while pixel 34 is green.
			AssertXyz(0.436, 0.222, 0.014, gamut, 0);
			AssertXyz(0.436, 0.222, 0.014, gamut, 102);
			// yellow is red and green together
			AssertXyz(gamut[0] + gamut[3 * 34], gamut[1] + gamut[3 * 34 + 1], gamut[2] + gamut[3 * 34 + 2], gamut, 17);

			XyzColor d50 = LcmsColorConverter.ReadD50Xyz();
			Assert.Equal(0.9642, d50.X, 4);
			Assert.Equal(1.0, d50.Y, 4);
			Assert.Equal(0.8249, d50.Z, 4);
			// The built-in Lab profile's media white equals D50, whether read from a tag or taken
			// as the fallback.
			Assert.Equal(d50, LcmsColorConverter.ReadMediaWhitePoint(converter.OpenProfile(StringTable.DecodedString24())));
		}

		private static void AssertXyz(double x, double y, double z, double[] gamut, int pixel)
		{
			Assert.Equal(x, gamut[3 * pixel], 0.002);
			Assert.Equal(y, gamut[3 * pixel + 1], 0.002);
			Assert.Equal(z, gamut[3 * pixel + 2], 0.002);
		}
	}
}
