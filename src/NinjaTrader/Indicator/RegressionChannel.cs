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
	/// Linear regression channel: the least-squares line through the last Period values with a
	/// band Width standard deviations of the residuals on each side.
	/// </summary>
	[Description("Linear regression is used to calculate a best fit line for the price data. In addition an upper and lower band is added by calculating the standard deviation of prices from the regression line.")]
	public class RegressionChannel : Indicator
	{
		#region Variables
		private int period = 35;		// Default setting for Period
		private double width = 2;		// Default setting for Width
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.DarkGray, "Middle"));
			Add(new Plot(Color.DarkGray, "Upper"));
			Add(new Plot(Color.DarkGray, "Lower"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// x runs 0 (oldest) to n-1 (current bar); early bars fit the bars loaded so far.
			int n = Math.Min(CurrentBar + 1, Period);
			double slope, intercept;
			NinjaTrader.Indicator.LinReg.Fit(Input, n, out slope, out intercept);

			// The band is the standard deviation of the values around the line, not around
			// their mean.
			double sumSq = 0;
			for (int idx = 0; idx < n; idx++)
			{
				double residual = Input[idx] - (intercept + slope * (n - 1 - idx));
				sumSq += residual * residual;
			}
			double middle = intercept + slope * (n - 1);
			double offset = Width * Math.Sqrt(sumSq / n);

			Middle.Set(middle);
			Upper.Set(middle + offset);
			Lower.Set(middle - offset);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Middle
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Upper
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Lower
		{
			get { return Values[2]; }
		}

		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(2, value); }
		}

		[Description("Number of standard deviations")]
		[Category("Parameters")]
		public double Width
		{
			get { return width; }
			set { width = Math.Max(0, value); }
		}
		#endregion
	}
}
