// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Bit flags the ART engines pass to drawShapeRelative and drawTextRelative.
	/// Shape flags: 1 square, 8 up, 64 down. Text flags: 2 left, 64 back arrow, 256 top.
	/// </summary>
	public enum ARTtoInd
	{
		SV_Square		= 1,
		SV_Left			= 2,
		SV_ShapeUp		= 8,
		SV_ShapeDown	= 64,
		SV_BackArrow	= 64,
		SD_Top			= 256,
	}
}
