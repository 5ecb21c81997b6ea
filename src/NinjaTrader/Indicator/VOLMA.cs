#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The VOLMA plots an exponential moving average (EMA) of volume.
	/// </summary>
	[Description("The VOLMA (Volume Moving Average) plots an exponential moving average (EMA) of volume.")]
	public class VOLMA : Indicator
	{
		#region Variables
		private int	period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.DarkOrange, "VOLMA"));

			Overlay			= false;
			PriceTypeSupported	= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Reads Volume, not Input, so the chosen price type has no effect, which is why
			// PriceTypeSupported is false.
			Value.Set(EMA(Volume, Period)[0]);
		}

		#region Properties
		/// <summary>
		/// Numbers of bars used for calculations
		/// </summary>
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// Clamped to at least 1 so the EMA always has a period.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
