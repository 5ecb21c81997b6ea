#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The MFI (Money Flow Index): a volume-weighted RSI of the typical price over Period bars.
	/// </summary>
	[Description("The Money Flow Index (MFI) is a momentum indicator that measures the strength of money flowing in and out of a security.")]
	public class MFI : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		private DataSeries positiveFlow;
		private DataSeries negativeFlow;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "MFI"));
			Add(new Line(Color.DarkViolet, 20, "Lower"));
			Add(new Line(Color.YellowGreen, 80, "Upper"));

			positiveFlow = new DataSeries(this);
			negativeFlow = new DataSeries(this);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no prior typical price and reads as neutral.
			if (CurrentBar == 0)
			{
				positiveFlow.Set(0);
				negativeFlow.Set(0);
				Value.Set(50);
				return;
			}

			// Money flow is typical price times volume; it counts as positive when the typical
			// price rose and as negative when it fell.
			double flow = Typical[0] * Volume[0];
			positiveFlow.Set(Typical[0] > Typical[1] ? flow : 0);
			negativeFlow.Set(Typical[0] < Typical[1] ? flow : 0);

			double positive = SUM(positiveFlow, Period)[0];
			double negative = SUM(negativeFlow, Period)[0];

			// Only inflow gives 100, no flow at all 50. Inflow 300 and outflow 100 give 75.
			Value.Set(negative == 0 ? (positive == 0 ? 50 : 100) : 100 - 100 / (1 + positive / negative));
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
