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
	/// Standard Error shows how near prices go around a linear regression line.  The closer the prices are to the linear regression line, the stronger is the trend.
	/// </summary>
	[Description("Standard Error shows how near prices go around a linear regression line.  The closer the prices are to the linear regression line, the stronger is the trend.")]
	public class StdError : Indicator
	{
		#region Variables
		private int	period = 14;
		private DataSeries inValue;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "LinReg"));
			Add(new Plot(Color.DarkViolet, "Upper"));
			Add(new Plot(Color.DarkViolet, "Lower"));

			inValue = new DataSeries(this);
			Overlay				= true;
			PriceTypeSupported	= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Average
			double periodFloat = (double)Period;
			double periodFloatMinusOne = (double)(Period - 1);
			// With x running from 0 to Period - 1, xBar is the sum of x, not its mean. Example:
			// Period 14 gives 14 * 13 / 2 = 91.
			double xBar	= periodFloat * periodFloatMinusOne * 0.5;
			// Sum(x)^2 - n * Sum(x^2), the usual least-squares denominator with its sign flipped.
			// This turns a slope over i (bars ago) into a slope per bar forward in time. Example
			// with n = 14: 8281 - 14 * 819 = -3185.
			double divisor	= xBar * xBar - periodFloat * periodFloat * periodFloatMinusOne * (2 * Period - 1) / 6;
			double sumXY	= 0;

			// Calculates sumXY
			for(int i = 0; i < Period && CurrentBar - i >= 0; i++)
				sumXY += i * Input[i];

			// sumXY above reads Input directly; inValue copies Input so SUM can total the same
			// window.
			inValue.Set(Input[0]);

			double m 	= (Period * sumXY - xBar * SUM(inValue, Period)[0]) / divisor;
			double b 	= (SUM(inValue, Period)[0] - m * xBar) / Period;
			// b is the regression line Period - 1 bars back and a is its value at the current bar,
			// which is what gets plotted.
			double a 	= b + m * (Period - 1);
			double sxsum 	= 0;
			
			for (int iii = 0; iii < Period && CurrentBar - iii >= 0; iii++)
			{
				double y = b +  m * (Period - 1 - iii);
				double yOld = Input[iii];
				double temp = Math.Abs(yOld - y);
				sxsum = sxsum + temp * temp;
			}

			// The root mean square of the residuals over Period, plotted as a band one deviation
			// either side of a.
			double stdDev = Math.Sqrt(sxsum / Period);

			Middle.Set(a);
			Upper.Set(a + stdDev);
			Lower.Set(a - stdDev);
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
			// The minimum is 2 because Period 1 makes the divisor zero.
			set { period = Math.Max(2, value); }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Lower
		{
			get { return Values[2]; }
		}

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
		#endregion
	}
}
