using System.Drawing;

namespace NinjaTrader.Gui
{
	/// <summary>
	/// Class that holds global variables
	/// </summary>
	public class Globals : NinjaTrader.Cbi.Globals
	{
		/// <summary>
		/// Application icon
		/// </summary>
		public static Icon Icon;

	}
}
