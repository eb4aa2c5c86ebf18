namespace Interop
{
	/// <summary>
	/// Builds the input pixels of a gamut outline.
	/// </summary>
	public static class ByteTableBuilder
	{
		// corners of the RGB cube's edge loop: red, yellow, green, cyan, blue, magenta
		private static readonly int[,] corners =
		{
			{ 255, 0, 0 },
			{ 255, 255, 0 },
			{ 0, 255, 0 },
			{ 0, 255, 255 },
			{ 0, 0, 255 },
			{ 255, 0, 255 },
		};

		/// <summary>
		/// The edge loop from red through yellow, green, cyan, blue and magenta back to red, in
		/// steps of the given size, closed by repeating the first point. Planar: an R, a G and a B
		/// plane, then a zero plane (alpha for RGBA, K for CMYK), each one byte a pixel.
		/// </summary>
		public static byte[] Build(int step)
		{
			int pointsPerEdge = 255 / step;
			int count = 6 * pointsPerEdge + 1;
			byte[] table = new byte[4 * count];
			for(int edge = 0; edge < 6; edge++)
			{
				for(int k = 0; k < pointsPerEdge; k++)
				{
					int pixel = edge * pointsPerEdge + k;
					for(int channel = 0; channel < 3; channel++)
					{
						int from = corners[edge, channel], to = corners[(edge + 1) % 6, channel];
						table[channel * count + pixel] = (byte)(from + (to - from) * k * step / 255);
					}
				}
			}
			for(int channel = 0; channel < 3; channel++)
			{
				table[channel * count + count - 1] = table[channel * count];
			}
			return table;
		}
	}
}
