using System;

namespace Interop
{
	/// <summary>
	/// LittleCMS pixel formats.
	/// </summary>
	public enum FlagCode : uint
	{
		GRAY_16 = 196618,
		RGB_16 = 262170,
		RGB_8 = 262169,
		CMYK_16 = 393250,
		CMYK6_16 = 1310770,
		Lab_16 = 655386,
		XYZ_DBL = 4784152,
		RGBA_8_PLANAR = 266393,
		CMYK3_8_PLANAR = 397345,
	}

	/// <summary>
	/// ICC colour space signatures.
	/// </summary>
	public enum SignatureCode : uint
	{
		GrayData = 0x47524159,
		RgbData = 0x52474220,
		CmykData = 0x434D594B,
		Color6Data = 0x36434C52,
		LabData = 0x4C616220,
		LChData = 0x4C436820,
	}

	/// <summary>
	/// ICC profile device classes.
	/// </summary>
	public enum TagCode : uint
	{
		DisplayClass = 0x6D6E7472,
		OutputClass = 0x70727472,
	}

	/// <summary>
	/// Rendering intents.
	/// </summary>
	public enum LevelCode : uint
	{
		Perceptual = 0,
		RelativeColorimetric = 1,
		Saturation = 2,
		AbsoluteColorimetric = 3,
	}

	/// <summary>
	/// LittleCMS transform flags.
	/// </summary>
	[Flags]
	public enum OptionFlags : uint
	{
		None = 0,
		NoWhiteOnWhiteFixup = 0x4,
		NoCache = 0x40,
		NoOptimize = 0x100,
		NullTransform = 0x200,
		BlackPointCompensation = 0x2000,
	}

	/// <summary>
	/// LittleCMS profile info types.
	/// </summary>
	public enum ModeCode
	{
		Description = 0,
	}

	/// <summary>
	/// ICC tag signatures.
	/// </summary>
	public enum FormatCode : uint
	{
		ProfileDescriptionTag = 0x64657363,
		MediaWhitePointTag = 0x77747074,
	}

	/// <summary>
	/// Conversion direction: left to right, or its complement, right to left.
	/// </summary>
	public enum SignCode : int
	{
		Normal = 0,
		Revert = ~0,
	}
}
