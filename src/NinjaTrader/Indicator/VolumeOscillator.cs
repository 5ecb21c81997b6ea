#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// VOL OSCILLATOR: The Volume Oscillator measures volume by calculating the difference of a fast and a slow moving average of volume.
	/// The Volume Oscillator can provide insight into the strength or weakness of a price trend. A positive value suggests 
	/// there is enough market support to continue driving price activity in the direction of the current trend. 
	/// A negative value suggests there is a lack of support, that prices may begin to become stagnant or reverse.
	/// </summary>
	[Description("The Volume Oscillator measures volume by calculating the difference of a fast and a slow moving average of volume. The Volume Oscillator can provide insight into the strength or weakness of a price trend. A positive value suggests there is enough market support to continue driving price activity in the direction of the current trend. A negative value suggests there is a lack of support, that prices may begin to become stagnant or reverse.")]
	public class VolumeOscillator : Indicator
	{
		#region Variables
		private int fastPeriod	= 12;
		private int slowPeriod	= 26;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Bar, "VolumeOscillator"));
			Overlay=false;
			PriceTypeSupported=false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The result is positive when recent volume runs above the longer average. Example: a
			// fast average of 1200 against a slow average of 1000 gives 200.
			Value.Set(SMA(Volume,Fast)[0] - SMA(Volume,Slow)[0]);
		}

		#region Properties
		[Description("Number of bars for fast SMA")]
		[Category("Parameters")]
		public int Fast
		{
			get { return fastPeriod; }
			set { fastPeriod = Math.Max(1, value); }
		}

		[Description("Number of bars for slow SMA")]
		[Category("Parameters")]
		public int Slow
		{
			get { return slowPeriod; }
			set { slowPeriod = Math.Max(1, value); }
		}
		#endregion
	}
}
