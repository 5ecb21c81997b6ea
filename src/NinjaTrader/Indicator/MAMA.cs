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
	/// MESA Adaptive Moving Average (John Ehlers): the phase rate of change of a Hilbert transform
	/// sets the smoothing factor between FastLimit and SlowLimit. FAMA follows MAMA at half that
	/// factor.
	/// </summary>
	[Description("The MAMA (MESA Adaptive Moving Average) was developed by John Ehlers. It adapts to price movement in a new and unique way. The adaptation is based on the Hilbert Transform Discriminator.")]
	public class MAMA : Indicator
	{
		#region Variables
		private double fastLimit = 0.5;		// Default setting for FastLimit
		private double slowLimit = 0.05;	// Default setting for SlowLimit
		private DataSeries smooth;
		private DataSeries detrender;
		private DataSeries i1;
		private DataSeries q1;
		private DataSeries i2;
		private DataSeries q2;
		private DataSeries re;
		private DataSeries im;
		private DataSeries period;
		private DataSeries smoothPeriod;
		private DataSeries phase;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Cyan, "Default"));
			Add(new Plot(Color.Orange, "Fama"));

			smooth = new DataSeries(this);
			detrender = new DataSeries(this);
			i1 = new DataSeries(this);
			q1 = new DataSeries(this);
			i2 = new DataSeries(this);
			q2 = new DataSeries(this);
			re = new DataSeries(this);
			im = new DataSeries(this);
			period = new DataSeries(this);
			smoothPeriod = new DataSeries(this);
			phase = new DataSeries(this);

			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The Hilbert transform reads six bars back, so the first six bars pass the input
			// through and start the work series at zero.
			if (CurrentBar < 6)
			{
				smooth.Set(Input[0]);
				detrender.Set(0); i1.Set(0); q1.Set(0); i2.Set(0); q2.Set(0);
				re.Set(0); im.Set(0); period.Set(0); smoothPeriod.Set(0); phase.Set(0);
				Default.Set(Input[0]);
				Fama.Set(Input[0]);
				return;
			}

			double adjust = 0.075 * period[1] + 0.54;
			smooth.Set((4 * Input[0] + 3 * Input[1] + 2 * Input[2] + Input[3]) / 10);
			detrender.Set(Hilbert(smooth) * adjust);

			// In-phase and quadrature components
			q1.Set(Hilbert(detrender) * adjust);
			i1.Set(detrender[3]);

			// Advance the phase of I1 and Q1 by 90 degrees
			double jI = Hilbert(i1) * adjust;
			double jQ = Hilbert(q1) * adjust;

			// Phasor addition, then a light smoothing
			i2.Set(0.2 * (i1[0] - jQ) + 0.8 * i2[1]);
			q2.Set(0.2 * (q1[0] + jI) + 0.8 * q2[1]);

			// Homodyne discriminator
			re.Set(0.2 * (i2[0] * i2[1] + q2[0] * q2[1]) + 0.8 * re[1]);
			im.Set(0.2 * (i2[0] * q2[1] - q2[0] * i2[1]) + 0.8 * im[1]);

			double p = period[1];
			if (im[0] != 0 && re[0] != 0)
				p = 360 / (Math.Atan(im[0] / re[0]) * 180 / Math.PI);
			if (p > 1.5 * period[1])
				p = 1.5 * period[1];
			if (p < 0.67 * period[1])
				p = 0.67 * period[1];
			p = Math.Min(50, Math.Max(6, p));
			period.Set(0.2 * p + 0.8 * period[1]);
			smoothPeriod.Set(0.33 * period[0] + 0.67 * smoothPeriod[1]);

			phase.Set(i1[0] != 0 ? Math.Atan(q1[0] / i1[0]) * 180 / Math.PI : phase[1]);

			// The faster the phase turns, the larger alpha, bounded by SlowLimit and FastLimit.
			double deltaPhase = Math.Max(1, phase[1] - phase[0]);
			double alpha = Math.Max(SlowLimit, Math.Min(FastLimit, FastLimit / deltaPhase));

			Default.Set(alpha * Input[0] + (1 - alpha) * Default[1]);
			Fama.Set(0.5 * alpha * Default[0] + (1 - 0.5 * alpha) * Fama[1]);
		}

		/// <summary>
		/// The four-tap Hilbert transform of a series at the current bar.
		/// </summary>
		private double Hilbert(DataSeries series)
		{
			return 0.0962 * series[0] + 0.5769 * series[2] - 0.5769 * series[4] - 0.0962 * series[6];
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Default
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Fama
		{
			get { return Values[1]; }
		}

		[Description("Upper limit of the alpha value")]
		[Category("Parameters")]
		public double FastLimit
		{
			get { return fastLimit; }
			set { fastLimit = value; }
		}

		[Description("Lower limit of the alpha value")]
		[Category("Parameters")]
		public double SlowLimit
		{
			get { return slowLimit; }
			set { slowLimit = value; }
		}
		#endregion
	}
}
