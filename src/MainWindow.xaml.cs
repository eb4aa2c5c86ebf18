/*
 * Runs a color calculator window: it lists printer and display profiles found on disk next to two
 * built-in Lab and LCh entries, lets the user type a color in the channels of one selected
 * profile, and shows the converted color in the other through Little CMS transforms. Both colors
 * are also rendered on screen through the current monitor profile, and XYZ values and gamut
 * samples go to a separate info window. Choosing a profile opens its handle, reconfigures that
 * side's sliders, rebuilds every transform and then converts. Conversion refuses to run until the
 * transforms exist. Two flags, isConverting and isInternalChange, stop the slider and text box
 * updates it makes from starting another conversion or flipping the direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using Interop;
using Localization;

namespace ICCCalcWPF
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window, INotifyPropertyChanged
	{
	#region constants

		private const string ProfileDirVariable = "ICCCALCWPFPROFILEDIR";
		/// <summary>
		/// Compared with the device class of the row selected in ProfileList, to choose the display
		/// variant of the gray channel layout.
		/// </summary>
		private const uint DisplayClassSignature = 1835955314u;
		private const uint OutputClassSignature = 1886549106u;
		/// <summary>
		/// Win32 flag that makes MonitorFromRect return the monitor nearest to the rectangle when
		/// the window overlaps none.
		/// </summary>
		private const uint MonitorDefaultToNearest = 2u;
		private const uint MonitorDefaultToPrimary = 1u;
		/// <summary>
		/// Tells FormatMessage to look the error code up in the system message table.
		/// </summary>
		private const uint FormatMessageFromSystem = 4096u;

	#endregion // constants
	#region commands

		/// <summary>
		/// Executed through the window's command binding, where the command parameter names the
		/// private field holding the window to show or hide.
		/// </summary>
		public static readonly RoutedCommand ToggleWindow = new RoutedCommand(StringTable.DecodedString85(), typeof(MainWindow));

	#endregion // commands
	#region dependency properties

		/// <summary>
		/// Bound to a property of the info window once the main window has loaded. A change
		/// recomputes both gamut arrays and all transforms.
		/// </summary>
		public static readonly DependencyProperty IndicatorMappingModeProperty = DependencyProperty.Register(StringTable.DecodedString86(), typeof(IndicatorWhiteMappingMode), typeof(MainWindow), new FrameworkPropertyMetadata(IndicatorWhiteMappingMode.None, IndicatorMappingModeHandler));
		public static readonly DependencyProperty DisableConversionProperty = DependencyProperty.Register(StringTable.DecodedString87(), typeof(bool), typeof(MainWindow), new FrameworkPropertyMetadata(false, DisableConversionHandler));
		public static readonly DependencyProperty DisplayProfileProperty = DependencyProperty.Register(StringTable.DecodedString33(), typeof(string), typeof(MainWindow), new FrameworkPropertyMetadata(StringTable.DecodedString21(), DisplayProfileHandler));
		public static readonly DependencyProperty DisplayProfileHandleProperty = DependencyProperty.Register(StringTable.DecodedString34(), typeof(IntPtr), typeof(MainWindow), new FrameworkPropertyMetadata(IntPtr.Zero, DisplayProfileHandleHandler));
		/// <summary>
		/// The default is whatever LcmsColorConverter.cmsSetAdaptationState returns for -1.0, read
		/// once when the type is initialized. The constructor then assigns 0.0, which runs the
		/// handler only if that differs from the default.
		/// </summary>
		public static readonly DependencyProperty GlobalAdaptationStateProperty = DependencyProperty.Register(StringTable.DecodedString88(), typeof(double), typeof(MainWindow), new FrameworkPropertyMetadata(LcmsColorConverter.cmsSetAdaptationState(-1.0), GlobalAdaptationStateHandler));
		/// <summary>
		/// These three flags default to true and only shape the two XYZ transforms, through
		/// extraFlags in IndicatorsHandler. The on-screen and left/right transforms always use the
		/// same three options.
		/// </summary>
		public static readonly DependencyProperty NoCacheProperty = DependencyProperty.Register(StringTable.DecodedString89(), typeof(bool), typeof(MainWindow), new FrameworkPropertyMetadata(true, NoCacheHandler));
		public static readonly DependencyProperty NoOptimizeProperty = DependencyProperty.Register(StringTable.DecodedString90(), typeof(bool), typeof(MainWindow), new FrameworkPropertyMetadata(true, NoOptimizeHandler));
		public static readonly DependencyProperty NoWhiteOnWhiteFixupProperty = DependencyProperty.Register(StringTable.DecodedString91(), typeof(bool), typeof(MainWindow), new FrameworkPropertyMetadata(true, NoWhiteOnWhiteFixupHandler));

		private static void IndicatorMappingModeHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Points the XYZ destination back at the D50 XYZ profile, refreshes the info window's
			// white point, and recomputes both gamut sample arrays. D50 mode uses relative
			// colorimetric, and every other mode uses absolute. Transforms are rebuilt before
			// converting because ConvertColors reads the current transform handles.
			MainWindow window = d as MainWindow;
			IndicatorWhiteMappingMode mode = (IndicatorWhiteMappingMode)e.NewValue;
			window.hWhiteCtx = window.hProfD50XYZ;
			window.cInfo.WhitePoint = LcmsColorConverter.ReadD50Xyz();
			window.cInfo.LeftGamut = window.GetGamutCollection(window.hProfLeft, mode == IndicatorWhiteMappingMode.D50);
			window.cInfo.RightGamut = window.GetGamutCollection(window.hProfRight, mode == IndicatorWhiteMappingMode.D50);
			window.IndicatorsHandler();
			window.ConvertColors();
		}
		/// <summary>
		/// Turning conversion off only plays a storyboard. Turning it back on plays the other
		/// storyboard and converts at once, passing false so the forward transform runs no matter
		/// what DisableConversion would report.
		/// </summary>
		private static void DisableConversionHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MainWindow window = d as MainWindow;
			if(!(bool)e.NewValue)
			{
				window.BeginStoryboard((Storyboard)window.FindResource(StringTable.DecodedString31()));
				window.ConvertColors(false);
				return;
			}
			window.BeginStoryboard((Storyboard)window.FindResource(StringTable.DecodedString32()));
		}
		private static void DisplayProfileHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The previous display profile is released once the transforms are rebuilt on the new one.
			IntPtr hProfOld = (d as MainWindow).DisplayProfileHandle;
			(d as MainWindow).DisplayProfileHandle = (d as MainWindow).cCtx.OpenProfile((string)e.NewValue);
			(d as MainWindow).cCtx.ReleaseProfile(hProfOld);
		}
		/// <summary>
		/// The display handle feeds both on-screen transforms and the same-profile checks, so they
		/// are rebuilt before the colors are redrawn.
		/// </summary>
		private static void DisplayProfileHandleHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MainWindow window = d as MainWindow;
			window.IndicatorsHandler();
			window.ConvertColors();
		}
		private static void GlobalAdaptationStateHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Sets the library-wide adaptation state first. The same value is then passed per
			// profile to the XYZ transforms when IndicatorsHandler rebuilds them.
			MainWindow window = d as MainWindow;
			LcmsColorConverter.cmsSetAdaptationState((double)e.NewValue);
			window.IndicatorsHandler();
			window.ConvertColors();
		}
		private static void NoCacheHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// NoCache only changes extraFlags, so a rebuild and a fresh conversion are all that is
			// needed. The same holds for the two handlers that follow.
			MainWindow window = d as MainWindow;
			window.IndicatorsHandler();
			window.ConvertColors();
		}
		private static void NoOptimizeHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MainWindow window = d as MainWindow;
			window.IndicatorsHandler();
			window.ConvertColors();
		}
		private static void NoWhiteOnWhiteFixupHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MainWindow window = d as MainWindow;
			window.IndicatorsHandler();
			window.ConvertColors();
		}

		public IndicatorWhiteMappingMode IndicatorMappingMode
		{
			get { return (IndicatorWhiteMappingMode)GetValue(IndicatorMappingModeProperty); }
			set { SetValue(IndicatorMappingModeProperty, value); }
		}
		public bool DisableConversion
		{
			get { return (bool)GetValue(DisableConversionProperty); }
			set { SetValue(DisableConversionProperty, value); }
		}
		/// <summary>
		/// Besides the dependency property change, the setter raises PropertyChanged. WPF bindings
		/// that write the property call SetValue directly and skip this setter, so only code
		/// assignments raise the event.
		/// </summary>
		public string DisplayProfile
		{
			get { return (string)GetValue(DisplayProfileProperty); }
			set
			{
				SetValue(DisplayProfileProperty, value);
				if(PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(StringTable.DecodedString33()));
				}
			}
		}
		public IntPtr DisplayProfileHandle
		{
			get { return (IntPtr)GetValue(DisplayProfileHandleProperty); }
			set
			{
				SetValue(DisplayProfileHandleProperty, value);
				if(PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(StringTable.DecodedString34()));
				}
			}
		}
		public double GlobalAdaptationState
		{
			get { return (double)GetValue(GlobalAdaptationStateProperty); }
			set { SetValue(GlobalAdaptationStateProperty, value); }
		}
		public bool NoCache
		{
			get { return (bool)GetValue(NoCacheProperty); }
			set { SetValue(NoCacheProperty, value); }
		}
		public bool NoOptimize
		{
			get { return (bool)GetValue(NoOptimizeProperty); }
			set { SetValue(NoOptimizeProperty, value); }
		}
		public bool NoWhiteOnWhiteFixup
		{
			get { return (bool)GetValue(NoWhiteOnWhiteFixupProperty); }
			set { SetValue(NoWhiteOnWhiteFixupProperty, value); }
		}

	#endregion // dependency properties
	#region native methods

		/// <summary>
		/// Returns the number of icons extracted. The constructor treats -1 as failure.
		/// </summary>
		[DllImport("shell32.dll")]
		private static extern int ExtractIconEx(string lpszFile, int nIconIndex, ref IntPtr phiconLarge, ref IntPtr phiconSmall, int nIcons);

		[DllImport("kernel32.dll")]
		private static extern uint GetLastError();

		[DllImport("user32.dll")]
		private static extern IntPtr MonitorFromRect(ref RectRecord lprc, uint dwFlags);

		[DllImport("user32.dll")]
		private static extern bool GetMonitorInfo(IntPtr hMonitor, ref HeaderRecord lpmi);

		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateIC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpdvmInit);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteDC(IntPtr hdc);

		/// <summary>
		/// Called twice: first with a null buffer to learn the required size, then with a buffer of
		/// that size.
		/// </summary>
		[DllImport("mscms.dll")]
		private static extern bool GetColorDirectory(string pMachineName, StringBuilder pBuffer, ref uint pdwSize);

		[DllImport("gdi32.dll")]
		private static extern bool GetICMProfile(IntPtr hdc, ref uint lpcbName, StringBuilder lpszFilename);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsOpenProfileFromFile(string fileName, string access);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool cmsCloseProfile(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsCreateGrayProfile(ref CieXyY whitePoint, IntPtr transferFunction);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsCreateLab4Profile(IntPtr whitePoint);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsCreateProofingTransform(IntPtr hInput, FlagCode inputFormat, IntPtr hOutput, FlagCode outputFormat, IntPtr hProofing, LevelCode intent, LevelCode proofingIntent, uint flags);

		/// <summary>
		/// hProfiles points to an unmanaged array of profile handles. bpc, intents and
		/// adaptationStates hold one entry per profile, so two entries each here.
		/// </summary>
		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsCreateExtendedTransform(IntPtr contextId, uint nProfiles, IntPtr hProfiles, bool[] bpc, LevelCode[] intents, double[] adaptationStates, IntPtr hGamutProfile, uint gamutPcsPosition, FlagCode inputFormat, FlagCode outputFormat, OptionFlags flags);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsCreateTransform(IntPtr hInput, FlagCode inputFormat, IntPtr hOutput, FlagCode outputFormat, LevelCode intent, OptionFlags flags);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsDoTransform(IntPtr hTransform, IntPtr inputBuffer, IntPtr outputBuffer, uint size);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsDeleteTransform(IntPtr hTransform);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsLab2LCh(IntPtr lch, IntPtr lab);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsLCh2Lab(IntPtr lab, IntPtr lch);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsLabEncoded2Float(IntPtr lab, IntPtr encodedLab);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsFloat2LabEncoded(IntPtr encodedLab, IntPtr lab);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsBuildGamma(IntPtr contextId, double gamma);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern double cmsDetectTAC(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern double cmsGetProfileVersion(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern uint cmsGetProfileInfo(IntPtr hProfile, ModeCode info, byte[] languageCode, byte[] countryCode, StringBuilder buffer, uint bufferSize);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern TagCode cmsGetDeviceClass(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern SignatureCode cmsGetPCS(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern SignatureCode cmsGetColorSpace(IntPtr hProfile);

		[DllImport("liblcms2-2.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern uint cmsMLUgetWide(IntPtr mlu, byte[] languageCode, byte[] countryCode, StringBuilder buffer, uint bufferSize);

		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr cmsTransform2DeviceLink(IntPtr hTransform, double version, OptionFlags flags);

		[DllImport("kernel32.dll")]
		private static extern uint FormatMessage(uint dwFlags, IntPtr lpSource, uint dwMessageId, uint dwLanguageId, StringBuilder lpBuffer, int nSize, IntPtr arguments);

		/// <summary>
		/// Overload that lets GetGamutCollection pass managed arrays straight through: bytes in,
		/// doubles out.
		/// </summary>
		[DllImport("liblcms2-2.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void cmsDoTransform(IntPtr hTransform, [In] byte[] inputBuffer, [Out] double[] outputBuffer, uint size);

	#endregion // native methods
	#region properties

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Receives white points, gamut arrays and XYZ colors from this window. ToggleWindowHandler
		/// looks the field up by its name through reflection, so renaming it breaks the toggle.
		/// </summary>
		[Obfuscation(Exclude = true)]
		private ColorInfoWindow cInfo = new ColorInfoWindow();
		private LcmsColorConverter cCtx = new LcmsColorConverter();
		/// <summary>
		/// One row per listed profile. The first column must be unique, and both profile lists show
		/// views over this table.
		/// </summary>
		private DataTable profiles = new DataTable();
		private IntPtr hProfLab4 = IntPtr.Zero;
		/// <summary>
		/// D50 XYZ profile that serves as the default destination for the XYZ transforms and as the
		/// destination for the gamut samples.
		/// </summary>
		private IntPtr hProfD50XYZ = LcmsColorConverter.cmsCreateXYZProfile();
		private IntPtr hProfGamma = IntPtr.Zero;
		private IntPtr hProfLeft = IntPtr.Zero, hProfRight = IntPtr.Zero;
		/// <summary>
		/// Current destination profile of the two XYZ transforms, set back to hProfD50XYZ whenever
		/// the mapping mode changes.
		/// </summary>
		private IntPtr hWhiteCtx = IntPtr.Zero;
		private string leftProfile = StringTable.DecodedString21(), rightProfile = StringTable.DecodedString21();
		/// <summary>
		/// Transform handles that IndicatorsHandler deletes and recreates as a set. A zero handle
		/// in any of the first four makes ConvertColors return without converting.
		/// </summary>
		private IntPtr hTransformLeftRight = IntPtr.Zero, hTransformLeftDisplay = IntPtr.Zero;
		private IntPtr hTransformRightDisplay = IntPtr.Zero, hTransformRightLeft = IntPtr.Zero;
		private IntPtr hTransformLeftXYZ = IntPtr.Zero, hTransformRightXYZ = IntPtr.Zero;
		/// <summary>
		/// 16-bit pixel format for each supported color space. LCh uses the Lab format because
		/// ConvertColors turns LCh input into Lab before encoding it.
		/// </summary>
		private Dictionary<SignatureCode, FlagCode> pixelTypes = new Dictionary<SignatureCode, FlagCode>
		{
			{ SignatureCode.GrayData, FlagCode.GRAY_16 },
			{ SignatureCode.RgbData, FlagCode.RGB_16 },
			{ SignatureCode.CmykData, FlagCode.CMYK_16 },
			{ SignatureCode.Color6Data, FlagCode.CMYK6_16 },
			{ SignatureCode.LabData, FlagCode.Lab_16 },
			{ SignatureCode.LChData, FlagCode.Lab_16 },
		};
		/// <summary>
		/// Number of active channels per color space. It bounds the channel loops in ConvertColors
		/// and decides which of the six slider rows ColorSpaceSelector enables.
		/// </summary>
		private Dictionary<SignatureCode, int> channelsIn = new Dictionary<SignatureCode, int>
		{
			{ SignatureCode.GrayData, 1 },
			{ SignatureCode.RgbData, 3 },
			{ SignatureCode.CmykData, 4 },
			{ SignatureCode.Color6Data, 6 },
			{ SignatureCode.LabData, 3 },
			{ SignatureCode.LChData, 3 },
		};
		/// <summary>
		/// Color space of the left (index 0) and right (index 1) side. Both start as Lab until a
		/// profile is chosen.
		/// </summary>
		private SignatureCode[] colorSpaces = new SignatureCode[]
		{
			SignatureCode.LabData,
			SignatureCode.LabData,
		};
		/// <summary>
		/// Indexed [side][channel], with side 0 on the left and 1 on the right. They are filled on
		/// load from elements found by their Tag.
		/// </summary>
		private Label[][] labels = new Label[2][];
		private Slider[][] sliders = new Slider[2][];
		private TextBox[][] textBoxes = new TextBox[2][];
		private SignCode direction;
		/// <summary>
		/// Set while a conversion or a slider range change is running, so that a nested
		/// ConvertColors call returns at once.
		/// </summary>
		private bool isConverting;
		/// <summary>
		/// While true, text changes come from code, and the text box handlers leave Direction
		/// alone.
		/// </summary>
		private bool isInternalChange;
		/// <summary>
		/// Set at the end of loading and cleared by the first activation, which zeroes the left
		/// sliders once.
		/// </summary>
		private bool isDefaultLoaded;

		/// <summary>
		/// Normal makes the left side the source and Revert makes the right side the source. The
		/// storyboard plays only on a real flip, but every assignment converts, which is how each
		/// keystroke in a box is recomputed.
		/// </summary>
		public SignCode Direction
		{
			get { return direction; }
			set
			{
				if(direction != value)
				{
					BeginStoryboard((Storyboard)FindResource(StringTable.DecodedString26()), HandoffBehavior.Compose);
				}
				direction = value;
				ConvertColors();
				if(PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(StringTable.DecodedString27()));
				}
			}
		}
		public string LeftProfilePath
		{
			get { return leftProfile; }
			set
			{
				if(value != leftProfile)
				{
					// If the profile cannot be opened, the setter does nothing: the old path and
					// handle stay, and no PropertyChanged is raised.
					IntPtr hProfNew = cCtx.OpenProfile(value);
					if(hProfNew != IntPtr.Zero)
					{	
						// From here on, the slider and text updates made by ColorSpaceSelector and
						// ConvertColors must not flip Direction.
						isInternalChange = true;
						// Compared before the old handle is released, because the old color space
						// is needed.
						bool colorSpaceChanged = hProfLeft != IntPtr.Zero && (cmsGetColorSpace(hProfLeft) != cmsGetColorSpace(hProfNew));
						leftProfile = value;
						cCtx.ReleaseProfile(hProfLeft);
						hProfLeft = hProfNew;
						cInfo.LeftWhitePoint = LcmsColorConverter.ReadMediaWhitePoint(hProfLeft);
						// Finds the table row whose path column equals the new path. First throws
						// if no row matches, so the value must be a path already listed in
						// profiles.
						DataRow profRow = profiles.AsEnumerable().Select(p => new { row = p, path = p.Field<string>(StringTable.DecodedString38()) }).Where(p => p.path == value).Select(p => p.row).First();
						colorSpaces[0] = (SignatureCode)profRow[StringTable.DecodedString28()];
						// Reconfigures the left sliders for the new space before the transforms
						// are rebuilt for its pixel format.
						ColorSpaceSelector(0);
						IndicatorsHandler();
						// When the left side is the source and its color space changed, its boxes
						// still hold numbers in the old space's units. A pass in the Revert
						// direction first refills the left side from the right color, and then the
						// normal pass converts from those refilled values.
						if(colorSpaceChanged && direction == SignCode.Normal)
						{
							direction = SignCode.Revert;
							ConvertColors();
							direction = SignCode.Normal;
						}
						ConvertColors();
						isInternalChange = false;
						// Uses the new handle, and relative colorimetric only in D50 mapping mode.
						cInfo.LeftGamut = GetGamutCollection(hProfLeft, IndicatorMappingMode == IndicatorWhiteMappingMode.D50);
						if(PropertyChanged != null)
						{				
							PropertyChanged(this, new PropertyChangedEventArgs(StringTable.DecodedString29()));
						}
					}
				}
			}
		}
		public string RightProfilePath
		{
			get { return rightProfile; }
			set
			{
				if(value != rightProfile)
				{
					IntPtr hProfNew = cCtx.OpenProfile(value);
					if(hProfNew != IntPtr.Zero)
					{
						isInternalChange = true;
						// Mirror of the left setter. Here the right side is regenerated from the
						// left color when the right side is the source and its color space
						// changed.
						bool colorSpaceChanged = hProfRight != IntPtr.Zero && (cmsGetColorSpace(hProfRight) != cmsGetColorSpace(hProfNew));
						rightProfile = value;
						cCtx.ReleaseProfile(hProfRight);
						hProfRight = hProfNew;
						cInfo.RightWhitePoint = LcmsColorConverter.ReadMediaWhitePoint(hProfRight);
						DataRow profRow = profiles.AsEnumerable().Select(p => new { row = p, path = p.Field<string>(StringTable.DecodedString38()) }).Where(p => p.path == value).Select(p => p.row).First();
						colorSpaces[1] = (SignatureCode)profRow[StringTable.DecodedString28()];
						ColorSpaceSelector(1);
						IndicatorsHandler();
						if(colorSpaceChanged && direction == SignCode.Revert)
						{
							direction = SignCode.Normal;
							ConvertColors();
							direction = SignCode.Revert;
						}
						ConvertColors();
						isInternalChange = false;
						cInfo.RightGamut = GetGamutCollection(hProfRight, IndicatorMappingMode == IndicatorWhiteMappingMode.D50);
						if(PropertyChanged != null)
						{				
							PropertyChanged(this, new PropertyChangedEventArgs(StringTable.DecodedString30()));
						}
					}
				}
			}
		}
	#endregion // properties

	#region constructor

		public MainWindow()
		{
			// Runs before the window has a position or size. The handler only opens the profile,
			// because no left or right profile exists yet and IndicatorsHandler returns early.
			DisplayProfile = DisplayProfileCheck();
			this.InitializeComponent();
			try
			{
				// The encoded version is split into major and minor parts for the title. For
				// example, 2160 gives 2160 / 1000 = 2 and (2160 % 1000) / 10.0 = 16.0. Any
				// exception from the call appends a suffix instead.
				int version = LcmsColorConverter.cmsGetEncodedCMMversion();
				this.Title = string.Format(StringTable.DecodedString35(), this.Title, version / 1000, (version % 1000) / 10.0);
			}
			catch
			{
				this.Title += StringTable.DecodedString36();
			}
			this.GlobalAdaptationState = 0.0;
			this.Loaded += LoadedHandler;
			this.Closed += ClosedHandler;
			this.LocationChanged += LocationChangedHandler;
			CmdBinding();

			// icon extractors
			IntPtr hIcon = IntPtr.Zero, hIconSm = IntPtr.Zero;
			// Extracts only the first icon of the running assembly, in large and small sizes. Only
			// the large one becomes the window icon.
			if(ExtractIconEx(Assembly.GetExecutingAssembly().Location, 0, ref hIcon, ref hIconSm, 1) != -1)
			{
				Icon = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}

			// main window data context
			this.DataContext = this;

			// include stock profiles
			Dictionary<SignatureCode, int> colorSpaceOrder = new Dictionary<SignatureCode, int>
			{
				{ SignatureCode.GrayData, 0 },
				{ SignatureCode.RgbData, 3 },
				{ SignatureCode.CmykData, 6 },
				{ SignatureCode.Color6Data, 9 },
				{ SignatureCode.LabData, 12 },
				{ SignatureCode.LChData, 15 },
			};

			// The sort-order column is the colorSpaceOrder base, which steps by three per space,
			// plus one for output-class profiles. An RGB display profile gets 3, an RGB output
			// profile 4 and a CMYK output profile 7, while the stock Lab and LCh rows get 12 and
			// 15.
			profiles.Columns.Add(StringTable.DecodedString37(), typeof(string));
			profiles.Columns.Add(StringTable.DecodedString38(), typeof(string));
			profiles.Columns.Add(StringTable.DecodedString39(), typeof(TagCode));
			profiles.Columns.Add(StringTable.DecodedString40(), typeof(SignatureCode));
			profiles.Columns.Add(StringTable.DecodedString41(), typeof(SignatureCode));
			profiles.Columns.Add(StringTable.DecodedString42(), typeof(int));
			profiles.Columns.Add(StringTable.DecodedString43(), typeof(int));
			// A second profile with a description already in the table raises ConstraintException,
			// which the scan below swallows, so only the first profile with a given description is
			// listed.
			profiles.Columns[0].Unique = true;
			// The stock rows give six values, so the group column stays null for them.
			profiles.Rows.Add
			(
				StringTable.DecodedString44(),
				StringTable.DecodedString24(),
				TagCode.OutputClass,
				SignatureCode.LabData,
				SignatureCode.LabData,
				colorSpaceOrder[SignatureCode.LabData]
			);
			profiles.Rows.Add
			(
				StringTable.DecodedString45(),
				StringTable.DecodedString25(),
				TagCode.OutputClass,
				SignatureCode.LChData,
				SignatureCode.LChData,
				colorSpaceOrder[SignatureCode.LChData]
			);

			// Each list gets its own DataView over the same table. A view reflects rows added
			// later, so the profiles found below show up in both lists.
			ProfileList.ItemsSource = new DataView(profiles, StringTable.DecodedString46(), StringTable.DecodedString21(), DataViewRowState.CurrentRows);
			TargetProfileList.ItemsSource = new DataView(profiles, StringTable.DecodedString46(), StringTable.DecodedString21(), DataViewRowState.CurrentRows);
			ProfileList.DisplayMemberPath = TargetProfileList.DisplayMemberPath = StringTable.DecodedString37();
			ProfileList.SelectedValuePath = TargetProfileList.SelectedValuePath = StringTable.DecodedString38();
			(ProfileList.ItemsSource as DataView).Sort = StringTable.DecodedString47();
			(TargetProfileList.ItemsSource as DataView).Sort = StringTable.DecodedString47();

			// locate surface profiles
			string[] ProfilePaths = new string[0];
			// Incremented once for each source folder that yields files, so every folder's
			// profiles share a group number.
			int currentGroup = 0;
			int[] profileGroups = new int[0];
			string[] foundFiles;

			// redist folder
			string RedistFolder = Environment.GetEnvironmentVariable(StringTable.DecodedString48());
			// The variable may name several folders separated by the platform path separator. Each
			// existing folder with matches becomes its own group.
			if(!string.IsNullOrEmpty(RedistFolder))
			{
				foreach(string profDir in RedistFolder.Split(Path.PathSeparator))
				{
					if(Directory.Exists(profDir) && (foundFiles = Directory.GetFiles(profDir, StringTable.DecodedString49())).Count() > 0)
					{
						ProfilePaths = ProfilePaths.Concat(foundFiles).ToArray();
						// Each folder that yields files gets its own group number. profileGroups[j]
						// records which folder ProfilePaths[j] came from.
						profileGroups = profileGroups.Concat(Enumerable.Repeat<int>(++currentGroup, foundFiles.Length)).ToArray();
					}
				}
			}

			// When the 32-bit shared folder path comes back empty, the regular common program
			// files folder is used instead.
			string sharedFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
			if(string.IsNullOrEmpty(sharedFolder))
			{
				sharedFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			}
			sharedFolder += StringTable.DecodedString50();
			// Each suffix is appended to the path already built, so the three checks go one folder
			// deeper each time. Any exception ends the search quietly and keeps what was found so
			// far.
			try
			{
				if(Directory.Exists(sharedFolder))
				{
					if((foundFiles = Directory.GetFiles(sharedFolder, StringTable.DecodedString49())).Count() > 0)
					{
						ProfilePaths = ProfilePaths.Concat(foundFiles).ToArray();
						profileGroups = profileGroups.Concat(Enumerable.Repeat<int>(++currentGroup, foundFiles.Length)).ToArray();
					}
				}
				sharedFolder += StringTable.DecodedString51();
				if(Directory.Exists(sharedFolder))
				{
					if((foundFiles = Directory.GetFiles(sharedFolder, StringTable.DecodedString49())).Count() > 0)
					{
						ProfilePaths = ProfilePaths.Concat(foundFiles).ToArray();
						profileGroups = profileGroups.Concat(Enumerable.Repeat<int>(++currentGroup, foundFiles.Length)).ToArray();
					}
				}
				sharedFolder += StringTable.DecodedString52();
				if(Directory.Exists(sharedFolder))
				{
					if((foundFiles = Directory.GetFiles(sharedFolder, StringTable.DecodedString49())).Count() > 0)
					{
						ProfilePaths = ProfilePaths.Concat(foundFiles).ToArray();
						profileGroups = profileGroups.Concat(Enumerable.Repeat<int>(++currentGroup, foundFiles.Length)).ToArray();
					}
				}
			}
			catch
			{}

			// Windows color directory profiles
			uint nLength = 0;
			GetColorDirectory(null, null, ref nLength);
			StringBuilder sCmsPath = new StringBuilder((int)nLength);
			GetColorDirectory(null, sCmsPath, ref nLength);
			// Adds every match from the system color directory. An error here is not caught.
			ProfilePaths = ProfilePaths.Concat(Directory.GetFiles(sCmsPath.ToString(), StringTable.DecodedString49())).ToArray();
			// Every file from the system color directory gets the next group number. The repeat
			// count is whatever is still unnumbered, so profileGroups stays the same length as
			// ProfilePaths.
			profileGroups = profileGroups.Concat(Enumerable.Repeat<int>(++currentGroup, ProfilePaths.Length - profileGroups.Length)).ToArray();

			// checking for and adding all the ICC files
			int j = 0;
			// j follows ProfilePaths and profileGroups by position. It advances for every path,
			// including files that fail to open or are skipped, so the group lookup stays aligned.
			foreach(string path in ProfilePaths)
			{
				IntPtr hProfTemp = cmsOpenProfileFromFile(path, StringTable.DecodedString53());
				if(hProfTemp != IntPtr.Zero)
				{
					TagCode class_ = cmsGetDeviceClass(hProfTemp);
					SignatureCode colorSpaceIn = cmsGetColorSpace(hProfTemp);
					SignatureCode colorSpaceOut = cmsGetPCS(hProfTemp);
					// Only display- and output-class profiles with RGB, CMYK or six-color data are
					// listed. Gray and Lab spaces come only from the stock rows, and the
					// colorSpaceOrder lookup below always finds its key.
					if(class_ == TagCode.DisplayClass || class_ == TagCode.OutputClass)
					{
						if(colorSpaceIn == SignatureCode.RgbData || colorSpaceIn == SignatureCode.CmykData || colorSpaceIn == SignatureCode.Color6Data)
						{
							// A one-element char array holds '\0', so TrimEnd strips trailing null
							// characters that the library leaves in the description.
							char[] trimChar = new char[1];
							byte[] Language = Encoding.ASCII.GetBytes(StringTable.DecodedString54());
							byte[] Country = Encoding.ASCII.GetBytes(StringTable.DecodedString55());
							string descriptor = StringTable.DecodedString21();

							uint length;
							StringBuilder buffer;

							// The description tag is read when present. Otherwise the library's
							// profile info is used. Both paths ask for the length with a null
							// buffer before reading.
							IntPtr hMLUDesc = LcmsColorConverter.cmsReadTag(hProfTemp, FormatCode.ProfileDescriptionTag);
							if(hMLUDesc != IntPtr.Zero)
							{
								length = cmsMLUgetWide(hMLUDesc, Language, Country, null, 0);
								buffer = new StringBuilder((int)length);
								cmsMLUgetWide(hMLUDesc, Language, Country, buffer, length);
								descriptor = buffer.ToString();
							}
							else
							{
								length = cmsGetProfileInfo(hProfTemp, ModeCode.Description, Language, Country, null, 0);
								buffer = new StringBuilder((int)length);
								cmsGetProfileInfo(hProfTemp, ModeCode.Description, Language, Country, buffer, length);
								descriptor = buffer.ToString();
							}

							try
							{
								profiles.Rows.Add
								(
									string.IsNullOrEmpty(descriptor) ? StringTable.DecodedString56() + Path.GetFileName(path) + StringTable.DecodedString57() : descriptor.TrimEnd(trimChar),
									path,
									class_,
									colorSpaceIn,
									colorSpaceOut,
									colorSpaceOrder[colorSpaceIn] + ((class_ == TagCode.OutputClass) ? 1 : 0),
									profileGroups[j]
								);
							}
							catch (Exception ex)
							{
								// Only duplicates rejected by the unique description column are
								// ignored. Any other error is rethrown.
								if(ex.GetType() != typeof(ConstraintException))
								{
									throw ex;
								}
							}
						}
					}
					// Every opened profile is closed here, listed or not. Listed ones are opened
					// again through cCtx when selected.
					cmsCloseProfile(hProfTemp);
				}
				j++;
			}

			// empty profiles list - can't continue
			if(((DataView)ProfileList.ItemsSource).Count < 1)
			{
				// Close is called from inside the constructor, and the remaining lines still run.
				MessageBox.Show(StringTable.DecodedString58());
				this.Close();
			}

			// create L*a*b*, and gray gamma 2.2 a priori
			hProfLab4 = cmsCreateLab4Profile(IntPtr.Zero);
			// The XYZ transforms start out targeting the D50 XYZ profile.
			hWhiteCtx = hProfD50XYZ;
			{
				// White point given as x and y chromaticity with a luminance of 1.0.
				CieXyY srcWhiteXyY = new CieXyY { cx = 0.3127, cy = 0.3291, cz = 1.0 };
				{
					// The tone curve from cmsBuildGamma is passed straight into the gray profile
					// and is not kept in a field.
					hProfGamma = cmsCreateGrayProfile(ref srcWhiteXyY, cmsBuildGamma(IntPtr.Zero, 2.2));
				}
			}
		}
		/// <summary>
		/// Runs on the finalizer thread and releases the native handles this window created
		/// directly. The left, right and display profiles go through cCtx and are not closed here.
		/// </summary>
		~MainWindow()
		{
			IntPtr[] hPtrs = {hTransformLeftRight, hTransformLeftDisplay, hTransformRightDisplay, hTransformRightLeft};
			foreach(IntPtr hPtr in hPtrs)
			{
				if(hPtr != IntPtr.Zero)
				{
					cmsDeleteTransform(hPtr);
				}
			}
			hPtrs = new IntPtr[]{hProfLab4, hProfD50XYZ, hProfGamma};
			foreach(IntPtr hPtr in hPtrs)
			{
				if(hPtr != IntPtr.Zero)
				{
					cmsCloseProfile(hPtr);
				}
			}
		}

	#endregion // constructor
	#region helper methods

		private void CmdBinding()
		{
			this.CommandBindings.Add(new CommandBinding(MainWindow.ToggleWindow, ToggleWindowHandler));
		}
		/// <summary>
		/// Collects the tagged controls of each side in logical-tree order, depth first, with
		/// parents before children. Index i of labels, sliders and text boxes on one side must name
		/// the same channel, so the XAML has to declare them in matching order. ColorSpaceSelector
		/// then expects six of each per side.
		/// </summary>
		private void WindowLoadedHandler(object sender, RoutedEventArgs e)
		{
			// gather tagged indicators
			Func<DependencyObject, string, List<FrameworkElement>, List<FrameworkElement>> getChildrenByTag = null;
			// Declared as null first so the lambda can call itself. Each call appends to the list
			// it is given and returns that list.
			getChildrenByTag = delegate(DependencyObject dependencyObject, string str, List<FrameworkElement> list)
			{
				if(list == null)
				{
					list = new List<FrameworkElement>();
				}
				// A Tag that is neither null nor a string makes the cast throw.
				if(dependencyObject is FrameworkElement && (string)((FrameworkElement)dependencyObject).Tag == str)
				{
					list.Add((FrameworkElement)dependencyObject);
				}
				foreach(object obj in LogicalTreeHelper.GetChildren(dependencyObject))
				{
					if(obj is DependencyObject)
					{
						getChildrenByTag((DependencyObject)obj, str, list);
					}
				}
				return list;
			};
			FrameworkElement[] indicators = getChildrenByTag(this, StringTable.DecodedString59(), null).ToArray();
			labels[0] = new Label[indicators.Length];
			for(int i = 0; i < indicators.Length; i++)
			{
				labels[0][i] = (Label)indicators[i];
			}
			indicators = getChildrenByTag(this, StringTable.DecodedString60(), null).ToArray();
			labels[1] = new Label[indicators.Length];
			for(int i = 0; i < indicators.Length; i++)
			{
				labels[1][i] = (Label)indicators[i];
			}
			indicators = getChildrenByTag(this, StringTable.DecodedString61(), null).ToArray();
			sliders[0] = new Slider[indicators.Length];
			for(int i = 0; i < indicators.Length; i++)
			{
				sliders[0][i] = (Slider)indicators[i];
			}
			indicators = getChildrenByTag(this, StringTable.DecodedString62(), null).ToArray();
			sliders[1] = new Slider[indicators.Length];
			for(int i = 0; i < indicators.Length; i++)
			{
				sliders[1][i] = (Slider)indicators[i];
			}
			indicators = getChildrenByTag(this, StringTable.DecodedString63(), null).ToArray();
			textBoxes[0] = new TextBox[indicators.Length];
			for(int i = 0; i < indicators.Length; i++)
			{
				textBoxes[0][i] = (TextBox)indicators[i];
			}
			indicators = getChildrenByTag(this, StringTable.DecodedString64(), null).ToArray();
			textBoxes[1] = new TextBox[indicators.Length];
			for(int i = 0; i < indicators.Length; i++)
			{
				textBoxes[1][i] = (TextBox)indicators[i];
			}

			// data bind the edit boxes to sliders
			Binding writeBack = new Binding(StringTable.DecodedString65());
			// One Binding instance is shared by every text box. Each box's DataContext is its
			// slider, so the binding path resolves against that slider. The source updates on
			// every keystroke, so typing moves the slider at once.
			writeBack.StringFormat = StringTable.DecodedString66();
			writeBack.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			for(int i = 0; i < 2; i++)
			{
				for(int j = 0; j < sliders[i].Length; j++)
				{
					textBoxes[i][j].DataContext = sliders[i][j];
					textBoxes[i][j].SetBinding(TextBox.TextProperty, writeBack);
				}
			}

			// initial conditions
			IntentCombo.SelectedIndex = 0;
			ProofingCombo.SelectedIndex = 0;
			ViewCombo.SelectedIndex = 0;
			ObserverCombo.SelectedIndex = 0;
			// Picks the first row of each sorted view. The left assignment cannot build transforms
			// yet because the right profile is still zero. The right assignment then builds them
			// and converts.
			this.LeftProfilePath = (string)(ProfileList.ItemsSource as DataView)[0][StringTable.DecodedString38()];
			this.RightProfilePath = (string)(TargetProfileList.ItemsSource as DataView)[0][StringTable.DecodedString38()];

			// event handlers
			IntentCombo.SelectionChanged += SettingsChangedHandler;
			ProofingCombo.SelectionChanged += SettingsChangedHandler;
			ViewCombo.SelectionChanged += SettingsChangedHandler;
			ObserverCombo.SelectionChanged += SettingsChangedHandler;
			BlackPointCheck.Click += BlackPointHandler;
			ErrorLogCheck.Click += ErrorLogHandler;
			RightInfoCheck.Click += RightInfoHandler;
			LeftInfoCheck.Click += LeftInfoHandler;
			// A selection change that only clears the selection adds nothing to scroll to.
			ProfileList.SelectionChanged += (s, args) => { if(args.AddedItems.Count > 0) (s as ListBox).ScrollIntoView(args.AddedItems[0]); };
			TargetProfileList.SelectionChanged += (s, args) => { if(args.AddedItems.Count > 0) (s as ListBox).ScrollIntoView(args.AddedItems[0]); };
			foreach(TextBox textBox in textBoxes[0])
			{
				textBox.TextChanged += LeftEditTextChangedHandler;
			}
			foreach(TextBox textBox in textBoxes[1])
			{
				textBox.TextChanged += RightEditTextChangedHandler;
			}
			// Controls carrying either of these two tags are disabled and collapsed.
			foreach(FrameworkElement element in getChildrenByTag(this, StringTable.DecodedString67(), null))
			{
				element.IsEnabled = false;
				element.Visibility = Visibility.Collapsed;
			}
			foreach(FrameworkElement element in getChildrenByTag(this, StringTable.DecodedString68(), null))
			{
				element.IsEnabled = false;
				element.Visibility = Visibility.Collapsed;
			}

			// data binding indicator mode
			Binding binding = new Binding(StringTable.DecodedString09());
			// A one-way binding, so a mapping mode chosen in the info window reaches
			// IndicatorMappingModeHandler here.
			binding.Source = cInfo;
			this.SetBinding(MainWindow.IndicatorMappingModeProperty, binding);

			// remove default values on first activation
			isDefaultLoaded = true;
		}
		/// <summary>
		/// On the first activation after loading, the left sliders are zeroed. Each change flows
		/// through the binding to its box, whose TextChanged handler sets Direction to Normal, so
		/// every slider causes a conversion.
		/// </summary>
		private void ActivatedHandler(object sender, EventArgs e)
		{
			if(isDefaultLoaded)
			{
				foreach(Slider slider in sliders[0])
				{
					slider.Value = 0.0;
				}
				isDefaultLoaded = false;
			}
		}
		/// <summary>
		/// Returns the profile file of the monitor nearest the window, or null if the monitor info
		/// cannot be read. The rectangle is built from WPF position and size, cast to int, with
		/// right and bottom inclusive, so the width minus one.
		/// </summary>
		private string DisplayProfileCheck()
		{
			uint nLength;

			// get window rectangle and its associated monitor,
			// then query the display profile filename of the monitor's device context
			RectRecord monitorRect = new RectRecord();
			monitorRect.Top = (int)this.Top;
			monitorRect.Left = (int)this.Left;
			monitorRect.Bottom = (int)(this.Top + this.Height - 1);
			monitorRect.Right = (int)(this.Left + this.Width - 1);
			IntPtr hMonitor = MonitorFromRect(ref monitorRect, MonitorDefaultToNearest);
			HeaderRecord monitorInfo = new HeaderRecord();
			// GetMonitorInfo requires the structure size to be filled in before the call.
			monitorInfo.Size = (uint)Marshal.SizeOf(monitorInfo);
			if(GetMonitorInfo(hMonitor, ref monitorInfo))
			{
				nLength = 0;
				string lpMonitor = monitorInfo.DeviceName;
				IntPtr hDC = CreateIC(lpMonitor, lpMonitor, null, IntPtr.Zero);
				// First call with a null buffer to get the length, second call to fill the buffer.
				// The information context is deleted before returning.
				GetICMProfile(hDC, ref nLength, null);
				var sProfBuffer = new StringBuilder((int)nLength);
				GetICMProfile(hDC, ref nLength, sProfBuffer);
				DeleteDC(hDC);
				return sProfBuffer.ToString();
			}
			return null;
		}
		/// <summary>
		/// Rebuilds all six transforms from the current profiles, combo choices, check box and flag
		/// properties. It returns early while either side's profile is missing, leaving the old
		/// handles in place.
		/// </summary>
		private void IndicatorsHandler()
		{
			// protection from invalid | incompatible profiles
			if(hProfLeft == IntPtr.Zero || hProfRight == IntPtr.Zero)
			{
				return;
			}

			// pre-allocate memory for transform profile handles
			IntPtr hProfiles = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)) * 3);

			// rendering parameters
			var renderingIn = new LevelCode[]{(LevelCode)IntentCombo.SelectedIndex, (LevelCode)IntentCombo.SelectedIndex};
			var bpcToggle = new bool[]{BlackPointCheck.IsChecked.Value, BlackPointCheck.IsChecked.Value};
			var renderingP = new LevelCode[]{LevelCode.RelativeColorimetric, LevelCode.RelativeColorimetric};
			var toggleP = new bool[] {true, true};
			// Both entries end up equal: absolute colorimetric unless the mapping mode is D50, in
			// which case relative. The Perceptual entry is overwritten at once.
			var renderingOut = new LevelCode[]{IndicatorMappingMode != IndicatorWhiteMappingMode.D50 ? LevelCode.AbsoluteColorimetric : LevelCode.RelativeColorimetric, LevelCode.Perceptual};
			renderingOut[1] = renderingOut[0];
			var toggleOut = new bool[]{true, true};
			var noAdaptationStates = new double[2];
			// For the on-screen transforms the source profile is not adapted (0.0) and the display
			// is fully adapted (1.0).
			var displayAdaptationStates = new double[2] { 0.0, 1.0 };
			var adaptationStates = new double[2] { GlobalAdaptationState, GlobalAdaptationState };
			// The left/right and on-screen transforms always skip caching, optimization and the
			// white fix-up, while the XYZ transforms take those options from the three properties.
			var baseFlags = OptionFlags.NoCache | OptionFlags.NoOptimize | OptionFlags.NoWhiteOnWhiteFixup;
			var extraFlags = (NoCache ? OptionFlags.NoCache : OptionFlags.None) | (NoOptimize ? OptionFlags.NoOptimize : OptionFlags.None) | (NoWhiteOnWhiteFixup ? OptionFlags.NoWhiteOnWhiteFixup : OptionFlags.None);

			// get just the pixel formats
			var pixelTypeIn = pixelTypes[colorSpaces[0]];
			var pixelTypeOut = pixelTypes[colorSpaces[1]];
			IntPtr hDisplay = DisplayProfileHandle;

			// destroy previous transforms
			if(hTransformLeftRight != IntPtr.Zero)
			{
				cmsDeleteTransform(hTransformLeftRight);
			}
			if(hTransformLeftDisplay != IntPtr.Zero)
			{
				cmsDeleteTransform(hTransformLeftDisplay);
			}
			if(hTransformRightDisplay != IntPtr.Zero)
			{
				cmsDeleteTransform(hTransformRightDisplay);
			}
			if(hTransformRightLeft != IntPtr.Zero)
			{
				cmsDeleteTransform(hTransformRightLeft);
			}
			if(hTransformLeftXYZ != IntPtr.Zero)
			{
				cmsDeleteTransform(hTransformLeftXYZ);
			}
			if(hTransformRightXYZ != IntPtr.Zero)
			{
				cmsDeleteTransform(hTransformRightXYZ);
			}

			// identical profiles yield null transforms
			bool[] sameProfileCase = {
				hProfLeft == hProfRight, // input is the output profile
				hProfLeft == hDisplay, // input is display
				hProfRight == hDisplay, // output is display
			};
			// Maps each same-profile flag to the extra option, so equal handles produce a null
			// transform that copies input to output.
			var extraFlagsNull = new Dictionary<bool, OptionFlags>
			{
				{false, OptionFlags.None},
				{true, OptionFlags.NullTransform},
			};

			// left to right, left to display and left to XYZ
			Marshal.WriteIntPtr(hProfiles, 0, hProfLeft);
			Marshal.WriteIntPtr(hProfiles, Marshal.SizeOf(typeof(IntPtr)), hProfRight);
			hTransformLeftRight = cmsCreateExtendedTransform((IntPtr)1, 2U, hProfiles, bpcToggle, renderingIn, noAdaptationStates, IntPtr.Zero, 0U, pixelTypeIn, pixelTypeOut, baseFlags | extraFlagsNull[sameProfileCase[0]]);
			Marshal.WriteIntPtr(hProfiles, Marshal.SizeOf(typeof(IntPtr)), hDisplay);
			// Output is three bytes of RGB, matching the three-byte display buffer in
			// ConvertColors.
			hTransformLeftDisplay = cmsCreateExtendedTransform((IntPtr)2, 2U, hProfiles, toggleP, renderingP, displayAdaptationStates, IntPtr.Zero, 0U, pixelTypeIn, FlagCode.RGB_8, baseFlags | extraFlagsNull[sameProfileCase[1]]);
			Marshal.WriteIntPtr(hProfiles, Marshal.SizeOf(typeof(IntPtr)), hWhiteCtx);
			// Black point compensation is on for both profiles, and the intents follow the mapping
			// mode. Results are doubles for the info window.
			hTransformLeftXYZ = cmsCreateExtendedTransform((IntPtr)2, 2U, hProfiles, toggleOut, renderingOut, adaptationStates, IntPtr.Zero, 0U, pixelTypeIn, FlagCode.XYZ_DBL, extraFlags);

			// right to left, right to display and right to XYZ
			Marshal.WriteIntPtr(hProfiles, 0, hProfRight);
			Marshal.WriteIntPtr(hProfiles, Marshal.SizeOf(typeof(IntPtr)), hProfLeft);
			// The reverse transform swaps the pixel formats as well as the profile order.
			hTransformRightLeft = cmsCreateExtendedTransform((IntPtr)3, 2U, hProfiles, bpcToggle, renderingIn, noAdaptationStates, IntPtr.Zero, 0U, pixelTypeOut, pixelTypeIn, baseFlags | extraFlagsNull[sameProfileCase[0]]);
			Marshal.WriteIntPtr(hProfiles, Marshal.SizeOf(typeof(IntPtr)), hDisplay);
			hTransformRightDisplay = cmsCreateExtendedTransform((IntPtr)4, 2U, hProfiles, toggleP, renderingP, displayAdaptationStates, IntPtr.Zero, 0U, pixelTypeOut, FlagCode.RGB_8, baseFlags | extraFlagsNull[sameProfileCase[2]]);
			Marshal.WriteIntPtr(hProfiles, Marshal.SizeOf(typeof(IntPtr)), hWhiteCtx);
			hTransformRightXYZ = cmsCreateExtendedTransform((IntPtr)2, 2U, hProfiles, toggleOut, renderingOut, adaptationStates, IntPtr.Zero, 0U, pixelTypeOut, FlagCode.XYZ_DBL, extraFlags);

			// cleanup
			Marshal.FreeCoTaskMem(hProfiles);
		}
		/// <summary>
		/// Converts one pixel. It parses the source boxes into a 16-bit native buffer, runs the
		/// forward transform into the target sliders unless conversion is disabled, repaints both
		/// swatches through the display transforms, and hands the XYZ of each physical side to the
		/// info window. A null argument means the current DisableConversion value is used.
		/// </summary>
		private void ConvertColors(bool? disableConversion = null)
		{
			// The XYZ transforms are not checked here, only the four used for conversion and
			// display.
			if(isConverting || hTransformLeftRight == IntPtr.Zero || hTransformLeftDisplay == IntPtr.Zero || hTransformRightDisplay == IntPtr.Zero || hTransformRightLeft == IntPtr.Zero)
			{
				return;
			}
			disableConversion = !disableConversion.HasValue ? DisableConversion : disableConversion;
			isConverting = true;
			// The caller's flag is saved and restored at the end, so a nested call from a property
			// setter does not clear it early.
			bool internalChange = isInternalChange;
			isInternalChange = true;

			// Sized for the largest case: six channels of two bytes is 12. Encoded Lab uses six of
			// those bytes, the float buffer holds three doubles (24 bytes), and the display buffer
			// holds three bytes of RGB.
			IntPtr sourceBuffer = Marshal.AllocCoTaskMem(12);
			IntPtr targetBuffer = Marshal.AllocCoTaskMem(12);
			IntPtr displayBuffer = Marshal.AllocCoTaskMem(3);
			IntPtr floatBuffer = Marshal.AllocCoTaskMem(24);
			IntPtr leftData, rightData;
			ColorXyz labValues = new ColorXyz();
			int i;
			double sourceScale, targetScale;
			Slider[] sourceSliders, targetSliders;
			TextBox[] sourceBoxes, targetBoxes;
			SolidColorBrush sourceBrush, targetBrush;
			IntPtr hTransformForward, hTransformSourceDisplay, hTransformTargetDisplay;
			SignatureCode sourceSpace, targetSpace;
			// Direction picks which side supplies the color. leftData and rightData keep the
			// physical sides, so the XYZ values go to the right info fields whichever way the
			// conversion runs.
			if(direction == SignCode.Normal)
			{
				sourceSliders = sliders[0];
				targetSliders = sliders[1];
				sourceBoxes = textBoxes[0];
				targetBoxes = textBoxes[1];
				sourceSpace = colorSpaces[0];
				targetSpace = colorSpaces[1];
				hTransformForward = hTransformLeftRight;
				hTransformSourceDisplay = hTransformLeftDisplay;
				hTransformTargetDisplay = hTransformRightDisplay;
				sourceBrush = LeftColorBrush;
				targetBrush = RightColorBrush;
				leftData = sourceBuffer;
				rightData = targetBuffer;
			}
			else
			{
				sourceSliders = sliders[1];
				targetSliders = sliders[0];
				sourceBoxes = textBoxes[1];
				targetBoxes = textBoxes[0];
				sourceSpace = colorSpaces[1];
				targetSpace = colorSpaces[0];
				hTransformForward = hTransformRightLeft;
				hTransformSourceDisplay = hTransformRightDisplay;
				hTransformTargetDisplay = hTransformLeftDisplay;
				sourceBrush = RightColorBrush;
				targetBrush = LeftColorBrush;
				leftData = targetBuffer;
				rightData = sourceBuffer;
			}
			// Maps the slider range onto 0–65535 using the first slider's maximum, which every
			// channel of a device space shares. For RGB 65535 / 255 = 257, so a box reading 128 is
			// stored as 32896. Lab and LCh do not use the scale.
			sourceScale = 65535.0 / sourceSliders[0].Maximum;
			targetScale = 65535.0 / targetSliders[0].Maximum;

			// write the edit box values into a native pixel buffer
			Action<SignatureCode, TextBox[], double, IntPtr> writeChannels;
			try
			{
				// The lambda captures floatBuffer itself, not its value. When the LCh branch swaps
				// in a new allocation, the cleanup below frees the current buffer.
				writeChannels = (colorSpace, boxes, scale, buffer) =>
				{
					if(colorSpace == SignatureCode.LabData || colorSpace == SignatureCode.LChData)
					{
						// Boxes are parsed with the current culture. The three values go into X, Y
						// and Z, which carry L, a, b (or L, C, h) here.
						labValues.X = Convert.ToDouble(boxes[0].Text);
						labValues.Y = Convert.ToDouble(boxes[1].Text);
						labValues.Z = Convert.ToDouble(boxes[2].Text);
						Marshal.StructureToPtr(labValues, floatBuffer, false);
						if(colorSpace == SignatureCode.LChData)
						{
							IntPtr hLCh = floatBuffer;
							floatBuffer = Marshal.AllocCoTaskMem(24);
							cmsLCh2Lab(floatBuffer, hLCh);
							Marshal.FreeCoTaskMem(hLCh);
						}
						cmsFloat2LabEncoded(buffer, floatBuffer);
						return;
					}
					for(i = 0; i < channelsIn[colorSpace]; i++)
					{
						// The value is clamped to the 16-bit range, as the slider clamps it to its
						// own, and truncated toward zero before it is stored.
						uint value = (uint)Math.Max(0.0, Math.Min(65535.0, Convert.ToDouble(boxes[i].Text) * scale));
						// Storing the 16-bit pattern through a short keeps the bits. 65535 becomes
						// -1 as a short, and reading it back as ushort gives 65535 again.
						Marshal.WriteInt16(buffer, 2 * i, (short)value);
					}
				};
				writeChannels(sourceSpace, sourceBoxes, sourceScale, sourceBuffer);
				// With conversion off, the target boxes are parsed too, so each swatch shows its
				// own side's typed color.
				if(disableConversion.Value)
				{
					writeChannels(targetSpace, targetBoxes, targetScale, targetBuffer);
				}
			}
			catch (Exception ex)
			{
				// A box holding a partial or unparsable number raises FormatException. That
				// conversion is dropped quietly, and the previous colors stay on screen. Other
				// exceptions are rethrown after the native buffers from above are freed and the
				// flags are restored.
				foreach(IntPtr hPtr in new IntPtr[] {sourceBuffer, targetBuffer, displayBuffer, floatBuffer})
				{
					Marshal.FreeCoTaskMem(hPtr);
				}
				isConverting = false;
				isInternalChange = internalChange;
				// Only an exact FormatException is swallowed. Derived types are rethrown.
				if(ex.GetType() == typeof(FormatException))
				{
					return;
				}
				throw ex;
			}

			// convert the source color into the target indicators
			if(!disableConversion.Value)
			{
				cmsDoTransform(hTransformForward, sourceBuffer, targetBuffer, 1);
				if(targetSpace == SignatureCode.LabData || targetSpace == SignatureCode.LChData)
				{
					cmsLabEncoded2Float(floatBuffer, targetBuffer);
					if(targetSpace == SignatureCode.LChData)
					{
						IntPtr hLab = floatBuffer;
						floatBuffer = Marshal.AllocCoTaskMem(24);
						cmsLab2LCh(floatBuffer, hLab);
						Marshal.FreeCoTaskMem(hLab);
					}
					// For LCh targets the values are L, C and h after the conversion above.
					labValues = (ColorXyz)Marshal.PtrToStructure(floatBuffer, typeof(ColorXyz));
					targetSliders[0].Value = labValues.X;
					targetSliders[1].Value = labValues.Y;
					targetSliders[2].Value = labValues.Z;
				}
				else
				{
					for(i = 0; i < channelsIn[targetSpace]; i++)
					{
						// Read back as unsigned and divided by the scale. In RGB, 32896 / 257
						// gives 128 again. Setting a slider updates its box, and the flag set
						// above keeps that from changing Direction.
						ushort value = (ushort)Marshal.ReadInt16(targetBuffer, 2 * i);
						targetSliders[i].Value = value / targetScale;
					}
				}
			}

			// on-screen colors
			cmsDoTransform(hTransformSourceDisplay, sourceBuffer, displayBuffer, 1);
			// The same three-byte buffer is reused for the target swatch right after.
			sourceBrush.Color = Color.FromRgb(Marshal.ReadByte(displayBuffer, 0), Marshal.ReadByte(displayBuffer, 1), Marshal.ReadByte(displayBuffer, 2));
			cmsDoTransform(hTransformTargetDisplay, targetBuffer, displayBuffer, 1);
			targetBrush.Color = Color.FromRgb(Marshal.ReadByte(displayBuffer, 0), Marshal.ReadByte(displayBuffer, 1), Marshal.ReadByte(displayBuffer, 2));

			// XYZ values for the info window
			cmsDoTransform(hTransformLeftXYZ, leftData, floatBuffer, 1);
			// The XYZ values are read by physical side, whatever the direction.
			cInfo.LeftColor_XYZ = (XyzColor)Marshal.PtrToStructure(floatBuffer, typeof(XyzColor));
			cmsDoTransform(hTransformRightXYZ, rightData, floatBuffer, 1);
			cInfo.RightColor_XYZ = (XyzColor)Marshal.PtrToStructure(floatBuffer, typeof(XyzColor));

			// cleanup
			IntPtr[] hPtrs = {sourceBuffer, targetBuffer, displayBuffer, floatBuffer};
			// All four buffers are freed on this path. The error path above frees the same four.
			for(i = 0; i < hPtrs.Length; i++)
			{
				Marshal.FreeCoTaskMem(hPtrs[i]);
			}
			isConverting = false;
			isInternalChange = internalChange;
		}
		/// <summary>
		/// Sets up one side's six slider rows for its color space: label text, range and large step
		/// for the active channels, and disabled rows with empty labels for the rest. isConverting
		/// is held so that range changes, which can move slider values, do not start a conversion.
		/// </summary>
		private void ColorSpaceSelector(int side)
		{
			bool wasConverting = isConverting;
			isConverting = true;

			string none = StringTable.DecodedString21();
			string[] grayChannels = { StringTable.DecodedString69(), none, none, none, none, none };
			string[] displayGrayChannels = { StringTable.DecodedString70(), none, none, none, none, none };
			string[] rgbChannels = { StringTable.DecodedString71(), StringTable.DecodedString72(), StringTable.DecodedString73(), none, none, none };
			string[] cmykChannels = { StringTable.DecodedString74(), StringTable.DecodedString75(), StringTable.DecodedString76(), StringTable.DecodedString69(), none, none };
			string[] color6Channels = { StringTable.DecodedString74(), StringTable.DecodedString75(), StringTable.DecodedString76(), StringTable.DecodedString69(), StringTable.DecodedString77(), StringTable.DecodedString72() };
			string[] labChannels = { StringTable.DecodedString78(), StringTable.DecodedString79(), StringTable.DecodedString80(), none, none, none };
			string[] lchChannels = { StringTable.DecodedString78(), StringTable.DecodedString81(), StringTable.DecodedString82(), none, none, none };

			double[] grayMax = { 255.0 };
			double[] displayGrayMax = { 100.0 };
			double[] rgbMax = { 255.0, 255.0, 255.0 };
			double[] cmykMax = { 100.0, 100.0, 100.0, 100.0 };
			double[] color6Max = { 100.0, 100.0, 100.0, 100.0, 100.0, 100.0 };
			double[] labMax = { 100.0, 127.0, 127.0 };
			double[] lchMax = { 100.0, 128.0, 360.0 };

			double[] grayMin = new double[1];
			double[] displayGrayMin = new double[1];
			double[] rgbMin = new double[3];
			double[] cmykMin = new double[4];
			double[] color6Min = new double[6];
			double[] labMin = { 0.0, -128.0, -128.0 };
			double[] lchMin = new double[3];

			double[] grayLargeChange = { 16.0 };
			double[] displayGrayLargeChange = { 10.0 };
			double[] rgbLargeChange = { 16.0, 16.0, 16.0 };
			double[] cmykLargeChange = { 10.0, 10.0, 10.0, 10.0 };
			double[] color6LargeChange = { 10.0, 10.0, 10.0, 10.0, 10.0, 10.0 };
			double[] labLargeChange = { 10.0, 16.0, 16.0 };
			double[] lchLargeChange = { 10.0, 16.0, 15.0 };

			string[] channels;
			double[] pixelMax, pixelMin, pixelLargeChange;
	
			switch(colorSpaces[side])
			{
				case SignatureCode.GrayData:
					// For gray, the device class of the row selected in ProfileList decides
					// between the display gray layout and the other gray layout.
					if((uint)((DataRowView)ProfileList.SelectedItem).Row[StringTable.DecodedString39()] == DisplayClassSignature)
					{
						channels = displayGrayChannels;
						pixelMax = displayGrayMax;
						pixelMin = displayGrayMin;
						pixelLargeChange = displayGrayLargeChange;
					}
					else
					{
						channels = grayChannels;
						pixelMax = grayMax;
						pixelMin = grayMin;
						pixelLargeChange = grayLargeChange;
					}
					break;
				case SignatureCode.RgbData:
				// Any space without its own case gets the RGB layout.
				default:
					channels = rgbChannels;
					pixelMax = rgbMax;
					pixelMin = rgbMin;
					pixelLargeChange = rgbLargeChange;
					break;
				case SignatureCode.CmykData:
					channels = cmykChannels;
					pixelMax = cmykMax;
					pixelMin = cmykMin;
					pixelLargeChange = cmykLargeChange;
					break;
				case SignatureCode.Color6Data:
					channels = color6Channels;
					pixelMax = color6Max;
					pixelMin = color6Min;
					pixelLargeChange = color6LargeChange;
					break;
				case SignatureCode.LabData:
					channels = labChannels;
					pixelMax = labMax;
					pixelMin = labMin;
					pixelLargeChange = labLargeChange;
					break;
				case SignatureCode.LChData:
					channels = lchChannels;
					pixelMax = lchMax;
					pixelMin = lchMin;
					pixelLargeChange = lchLargeChange;
					break;
			}
			// Always walks six rows, so each side needs at least six sliders, text boxes and
			// labels. Disabled rows keep their previous ranges.
			for(int i = 0; i < 6; i++)
			{
				bool filled = i < channelsIn[colorSpaces[side]];
				sliders[side][i].IsEnabled = textBoxes[side][i].IsEnabled = labels[side][i].IsEnabled = filled;
				labels[side][i].Content = channels[i];
				if(filled)
				{
					// For example, LCh gives the third slider a 0–360 range and a large step of
					// 15.
					sliders[side][i].Maximum = pixelMax[i];
					sliders[side][i].Minimum = pixelMin[i];
					sliders[side][i].LargeChange = pixelLargeChange[i];
				}
			}
			isConverting = wasConverting;
		}
		/// <summary>
		/// Rebuilds the transforms and converts under isInternalChange. The flag is set to false
		/// afterward rather than restored.
		/// </summary>
		private void SettingsChangedHandler(object o, SelectionChangedEventArgs e)
		{
			isInternalChange = true;
			IndicatorsHandler();
			ConvertColors();
			isInternalChange = false;
		}
		private void ShowIndicatorError()
		{
			// Formats the error code with the system message table into a buffer of 1024
			// characters and writes code and text to the console.
			int errcode = Marshal.GetLastWin32Error();
			StringBuilder msgbuf = new StringBuilder(1024);
			FormatMessage(FormatMessageFromSystem, IntPtr.Zero, (uint)errcode, 0, msgbuf, msgbuf.Capacity, IntPtr.Zero);
			Console.WriteLine(StringTable.DecodedString83(), errcode, msgbuf.ToString());
		}
		/// <summary>
		/// A change typed by the user makes the left side the source. The Direction setter converts
		/// on every keystroke.
		/// </summary>
		private void LeftEditTextChangedHandler(object o, TextChangedEventArgs e)
		{
			if(!isInternalChange)
			{
				Direction = SignCode.Normal;
			}
		}
		private void RightEditTextChangedHandler(object o, TextChangedEventArgs e)
		{
			if(!isInternalChange)
			{
				Direction = SignCode.Revert;
			}
		}
		private void SwapDirectionHandler(object sender, RoutedEventArgs e)
		{
			if(!DisableConversion)
			{
				// Flipping all bits of the enum value must turn one direction into the other, so
				// the two values have to be bitwise complements, such as 0 and -1. Nothing happens
				// while conversion is disabled.
				Direction = (SignCode)~(int)this.direction;
			}
		}
		/// <summary>
		/// Samples an RGB or CMYK profile into D50 XYZ for the info window's gamut display. Any
		/// other space, or a failed transform, returns null. legacy selects relative rather than
		/// absolute colorimetric.
		/// </summary>
		private double[] GetGamutCollection(IntPtr hProfile, bool legacy = false)
		{
			FlagCode pixelType;
			FlagCode pixelTypeOut = FlagCode.XYZ_DBL;

			SignatureCode tsInput = cmsGetColorSpace(hProfile);
			if (tsInput == SignatureCode.RgbData)
			{
				pixelType = FlagCode.RGBA_8_PLANAR;
			}
			else if (tsInput == SignatureCode.CmykData)
			{
				pixelType = FlagCode.CMYK3_8_PLANAR;
			}
			else
			{
				return null;
			}

			IntPtr hTransform = cmsCreateTransform(hProfile, pixelType, hProfD50XYZ, pixelTypeOut, legacy ? LevelCode.RelativeColorimetric : LevelCode.AbsoluteColorimetric, OptionFlags.BlackPointCompensation | OptionFlags.NoOptimize | OptionFlags.NoCache | OptionFlags.NoWhiteOnWhiteFixup);
			if(hTransform != IntPtr.Zero)
			{
				byte[] pixelMap = ByteTableBuilder.Build(15);
				double[] gamutMap = new double[309];
				// Transforms 103 pixels read in a planar layout from the byte table. Each XYZ
				// result is three doubles, so 103 × 3 = 309 values fill the array.
				cmsDoTransform(hTransform, pixelMap, gamutMap, 103);
				cmsDeleteTransform(hTransform);
				return gamutMap;
			}
			return null;
		}
	#endregion // helper methods
	#region interaction handlers

		private void LoadedHandler(object sender, RoutedEventArgs e)
		{
			// Set on Loaded so the info window is owned by this window.
			cInfo.Owner = this;
		}
		private void ClosedHandler(object sender, EventArgs e)
		{
			// The info window closes together with the main window.
			cInfo.Close();
		}
		private void LocationChangedHandler(object sender, System.EventArgs e)
		{
			// Reopens the profile only when the path really changes. The new handle then rebuilds
			// the transforms and redraws both swatches.
			string displayProfileFile = DisplayProfileCheck();
			if(displayProfileFile != DisplayProfile)
			{
				DisplayProfile = displayProfileFile;
			}
		}
		private void ToggleWindowHandler(object sender, ExecutedRoutedEventArgs e)
		{
			// The command parameter names a private instance field of the sender's type. Its value
			// is read from this window and must be a Window, and a missing field does nothing.
			FieldInfo toggleField = sender.GetType().GetField((string)e.Parameter, System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if(toggleField != null)
			{
				var toggleWindow = toggleField.GetValue(this) as Window;
				// The toggle button that raised the command decides: checked shows the window,
				// unchecked or indeterminate hides it.
				if(((ToggleButton)e.Source).IsChecked == true)
				{
					toggleWindow.Show();
				}
				else
				{
					toggleWindow.Hide();
				}
			}
		}
		private void BlackPointHandler(object sender, System.Windows.RoutedEventArgs e)
		{
			// Each of these check box handlers only rebuilds the transforms and converts again,
			// like a combo selection change.
			SettingsChangedHandler(sender, null);
		}
		private void ErrorLogHandler(object sender, System.Windows.RoutedEventArgs e)
		{
			SettingsChangedHandler(sender, null);
		}
		private void RightInfoHandler(object sender, System.Windows.RoutedEventArgs e)
		{
			SettingsChangedHandler(sender, null);
		}
		private void LeftInfoHandler(object sender, System.Windows.RoutedEventArgs e)
		{
			SettingsChangedHandler(sender, null);
		}
	#endregion // interaction handlers
	}
}
