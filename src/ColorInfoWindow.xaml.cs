/*
 * Shows the left and right colours, both media whites and the reference white as XYZ with x, y
 * chromaticity, and draws both gamut outlines and both colour dots on a chromaticity canvas. Each
 * property setter stores its value and calls UpdateView, which rebuilds all the text and redraws
 * everything from the five stored colours and two gamut arrays. Properties may therefore be set in
 * any order, and each one set redraws the whole view. The mapping mode is a dependency property
 * that this window itself only sets from its D50 checkbox.
 */
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Interop;
using Localization;

namespace ICCCalcWPF
{
	/// <summary>
	/// The info window: XYZ and chromaticity of both colours, the media whites and the reference
	/// white, and both gamut outlines on a chromaticity diagram.
	/// </summary>
	public partial class ColorInfoWindow : Window
	{
		// canvas pixels per chromaticity unit
		private const double DiagramScale = 250.0;

		/// <summary>
		/// Registered under the name that the main window binds to.
		/// </summary>
		public static readonly DependencyProperty IndicatorMappingModeProperty = DependencyProperty.Register(StringTable.DecodedString09(), typeof(IndicatorWhiteMappingMode), typeof(ColorInfoWindow), new FrameworkPropertyMetadata(IndicatorWhiteMappingMode.None));

		/// <summary>
		/// Starts as D50 read from LittleCMS, so constructing the window needs the native library
		/// loaded; the four colours below stay all zero until their setters run.
		/// </summary>
		private XyzColor whitePoint = LcmsColorConverter.ReadD50Xyz();
		private XyzColor leftWhitePoint, rightWhitePoint, leftColor, rightColor;
		private double[] leftGamut, rightGamut;

		public ColorInfoWindow()
		{
			InitializeComponent();
		}

		public IndicatorWhiteMappingMode IndicatorMappingMode
		{
			get { return (IndicatorWhiteMappingMode)GetValue(IndicatorMappingModeProperty); }
			set { SetValue(IndicatorMappingModeProperty, value); }
		}
		public XyzColor WhitePoint
		{
			get { return whitePoint; }
			set { whitePoint = value; UpdateView(); }
		}
		public XyzColor LeftWhitePoint
		{
			get { return leftWhitePoint; }
			set { leftWhitePoint = value; UpdateView(); }
		}
		public XyzColor RightWhitePoint
		{
			get { return rightWhitePoint; }
			set { rightWhitePoint = value; UpdateView(); }
		}
		public XyzColor LeftColor_XYZ
		{
			get { return leftColor; }
			set { leftColor = value; UpdateView(); }
		}
		public XyzColor RightColor_XYZ
		{
			get { return rightColor; }
			set { rightColor = value; UpdateView(); }
		}
		/// <summary>
		/// XYZ triples of the left profile's gamut outline, or null.
		/// </summary>
		public double[] LeftGamut
		{
			get { return leftGamut; }
			set { leftGamut = value; UpdateView(); }
		}
		public double[] RightGamut
		{
			get { return rightGamut; }
			set { rightGamut = value; UpdateView(); }
		}

		/// <summary>
		/// Builds the five text rows in a fixed order, then replaces both outlines and moves both
		/// dots; nothing is cached between calls.
		/// </summary>
		private void UpdateView()
		{
			StringBuilder text = new StringBuilder();
			AppendColor(text, "Left", leftColor);
			AppendColor(text, "Right", rightColor);
			AppendColor(text, "Left white", leftWhitePoint);
			AppendColor(text, "Right white", rightWhitePoint);
			AppendColor(text, "Reference white", whitePoint);
			ValuesText.Text = text.ToString();
			LeftGamutLine.Points = GamutPoints(leftGamut);
			RightGamutLine.Points = GamutPoints(rightGamut);
			PlaceDot(LeftColorDot, leftColor);
			PlaceDot(RightColorDot, rightColor);
		}
		private static void AppendColor(StringBuilder text, string caption, XyzColor xyz)
		{
			// An all-zero colour, as the fields hold before their setters run, makes this sum
			// zero, so x and y print as NaN.
			double sum = xyz.X + xyz.Y + xyz.Z;
			text.AppendFormat("{0,-16} X {1,7:F4}  Y {2,7:F4}  Z {3,7:F4}   x {4,6:F4}  y {5,6:F4}", caption, xyz.X, xyz.Y, xyz.Z, xyz.X / sum, xyz.Y / sum).AppendLine();
		}
		/// <summary>
		/// Projects XYZ to chromaticity and scales it by DiagramScale, flipping y because canvas y
		/// grows downward. D50 (0.9642, 1, 0.8249) sums to 2.7891, giving x 0.3457 and y 0.3585, so
		/// the point is 86.4 from the left and 89.6 above the canvas bottom.
		/// </summary>
		private Point DiagramPoint(double x, double y, double z)
		{
			double sum = x + y + z;
			return new Point(x / sum * DiagramScale, ChromaticityCanvas.Height - y / sum * DiagramScale);
		}
		private PointCollection GamutPoints(double[] gamut)
		{
			PointCollection points = new PointCollection();
			// Reads consecutive X, Y, Z triples and drops a trailing incomplete one; a null array
			// gives an empty outline. A 309-value array gives 103 points.
			for(int i = 0; gamut != null && i + 2 < gamut.Length; i += 3)
			{
				points.Add(DiagramPoint(gamut[i], gamut[i + 1], gamut[i + 2]));
			}
			return points;
		}
		private void PlaceDot(Ellipse dot, XyzColor xyz)
		{
			// Subtracts half the dot's size so that the dot's centre, not its top-left corner,
			// sits on the chromaticity point.
			Point point = DiagramPoint(xyz.X, xyz.Y, xyz.Z);
			Canvas.SetLeft(dot, point.X - dot.Width / 2);
			Canvas.SetTop(dot, point.Y - dot.Height / 2);
		}
		private void D50CheckHandler(object sender, RoutedEventArgs e)
		{
			// An indeterminate checkbox (IsChecked null) counts as unchecked and gives None.
			IndicatorMappingMode = D50Check.IsChecked == true ? IndicatorWhiteMappingMode.D50 : IndicatorWhiteMappingMode.None;
		}
		private void ClosingHandler(object sender, CancelEventArgs e)
		{
			// While the main window is open, closing only hides this window, so that the Info
			// toggle can show it again.
			if(Owner != null && Owner.IsVisible)
			{
				e.Cancel = true;
				Hide();
			}
		}
	}
}
