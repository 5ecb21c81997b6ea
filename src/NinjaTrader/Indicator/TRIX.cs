#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// TRIX (Triple Exponential Average):The TRIX displays the percentage Rate of Change (ROC) of a triple EMA. Trix oscillates above and below the zero value.
	/// The indicator applies triple smoothing in an attempt to eliminate insignificant price movements within the trend that you're trying to isolate.
	/// </summary>
	[Description("The TRIX (Triple Exponential Average) displays the percentage Rate of Change (ROC) of a triple EMA. Trix oscillates above and below the zero value. The indicator applies triple smoothing in an attempt to eliminate insignificant price movements within the trend that you're trying to isolate.")]
	public class TRIX : Indicator
	{
		#region Variables
		private int period = 14;			// Default setting for Period
		private int signalPeriod = 3;	// Default setting for SignalPeriod
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Black, "Default"));
			Add(new Plot(Color.Red, "Signal"));
			Add(new Line(Color.DarkGray, 0, "Zero line"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Bar 0 has no previous value for the rate of change, so Default is seeded with the
			// raw input and Signal is left unset.
			if(CurrentBar == 0)
			{
				Value.Set(Input[0]);
				return;
			}
			EMA tripleEMA = EMA(EMA(EMA(Input,Period),Period),Period);
			// Percent change of the triple EMA from the previous bar. Example: 200 to 202 gives
			// 100 * 2 / 202 = 0.99.
			double nTriX = 100 * ( (tripleEMA[0]-tripleEMA[1]) / tripleEMA[0] );
			Default.Set(nTriX);
			Signal.Set(EMA(Default,SignalPeriod)[0]);
		}

		#region Properties
		[Description("Numbers of bars used for calculations.")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		[Description("Period for the currentSignal line.")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("Signal period")]
		public int SignalPeriod
		{
			get { return signalPeriod; }
			set { signalPeriod = Math.Max(1, value); }
		}

		/// <summary>
		/// Index order follows the plots added in Initialize: Values[0] is Default and Values[1] is
		/// Signal.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Signal {get{return Values[1];}}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Default {get{return Values[0];}}

		#endregion
	}

}
