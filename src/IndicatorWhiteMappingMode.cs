namespace ICCCalcWPF
{
	/// <summary>
	/// How the info window's XYZ values and gamuts are mapped: to each profile's own media white,
	/// or to D50.
	/// </summary>
	public enum IndicatorWhiteMappingMode
	{
		None,
		D50,
	}
}
