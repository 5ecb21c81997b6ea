#region Using declarations
using System;
using System.Collections.Generic;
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
	/// Allows you to find all kind of pivots: swing highs and lows, in the order they are
	/// confirmed, by one of the PivotCalculationMode rules. GetPivot(0) is the latest pivot,
	/// GetPivot(1) the one before. The High and Low plots mark each pivot at its bar.
	/// </summary>
	[Description("Allows you to find all kind of pivots.")]
	public class PivotFinder : Indicator
	{
		#region Variables
		private int dTBStrength = 0;											// Default setting for DTBStrength
		private EWaveType eEWaveType = EWaveType.Intermediate;					// Default setting for EEWaveType
		private PivotCalculationMode pPivotCalculationMode = PivotCalculationMode.OneSideSwing;	// Default setting for PPivotCalculationMode
		private double pSARAcceleration = 0.02;									// Default setting for PSARAcceleration
		private double pSARAccelerationMax = 0.2;								// Default setting for PSARAccelerationMax
		private double pSARAccelerationStep = 0.02;								// Default setting for PSARAccelerationStep
		private int swingStrength = 5;											// Default setting for SwingStrength
		private double zigZagDaviation = 1;										// Default setting for ZigZagDaviation

		private List<PivotPoint> pivots = new List<PivotPoint>();

		// ZigZag and ParabolicSAR state: the direction of the leg being tracked (1 up, -1 down,
		// 0 not yet known) and its extreme so far; lowPrice/lowBar track the low until the first
		// leg is known. saved* hold the state from before the current bar, so a bar that is run
		// again by a later tick starts from the same state.
		private int direction = 0, savedDirection = 0;
		private double extremePrice = 0, savedExtremePrice = 0;
		private int extremeBar = -1, savedExtremeBar = -1;
		private double lowPrice = 0, savedLowPrice = 0;
		private int lowBar = -1, savedLowBar = -1;
		private int lastBar = -1;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, PlotStyle.Dot, "High"));
			Add(new Plot(Color.Red, PlotStyle.Dot, "Low"));
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// A repeated run of the same bar first drops what that bar found before.
			if (CurrentBar == lastBar)
			{
				while (pivots.Count > 0 && pivots[pivots.Count - 1].confirmedBar == CurrentBar)
					pivots.RemoveAt(pivots.Count - 1);
				direction = savedDirection; extremePrice = savedExtremePrice; extremeBar = savedExtremeBar;
				lowPrice = savedLowPrice; lowBar = savedLowBar;
			}
			else
			{
				savedDirection = direction; savedExtremePrice = extremePrice; savedExtremeBar = extremeBar;
				savedLowPrice = lowPrice; savedLowBar = lowBar;
				lastBar = CurrentBar;
			}

			switch (PPivotCalculationMode)
			{
				case PivotCalculationMode.OneSideSwing:	OneSideSwing(); break;
				case PivotCalculationMode.Swing:		Swing(); break;
				case PivotCalculationMode.ZigZag:		ZigZag(); break;
				case PivotCalculationMode.ParabolicSAR:	ParabolicSar(); break;
			}
		}

		/// <summary>
		/// A high above the highs of the SwingStrength bars before it (or a low below their lows)
		/// is a pivot on its own bar. On a bar that is both, the side its body points to last is
		/// added last: a rising bar is taken as low first, then high.
		/// </summary>
		private void OneSideSwing()
		{
			if (CurrentBar < SwingStrength)
				return;

			bool isHigh = High[0] > MAX(High, SwingStrength)[1];
			bool isLow = Low[0] < MIN(Low, SwingStrength)[1];
			if (isHigh && isLow && Close[0] >= Open[0])
			{
				AddPivot(CurrentBar, false);
				AddPivot(CurrentBar, true);
				return;
			}
			if (isHigh)
				AddPivot(CurrentBar, true);
			if (isLow)
				AddPivot(CurrentBar, false);
		}

		/// <summary>
		/// The bar SwingStrength bars ago is a pivot when its high is above the highs (or its low
		/// below the lows) of the SwingStrength bars on each side of it.
		/// </summary>
		private void Swing()
		{
			int strength = SwingStrength;
			if (CurrentBar < 2 * strength)
				return;

			bool isHigh = true;
			bool isLow = true;
			for (int idx = 0; idx <= 2 * strength; idx++)
			{
				if (idx == strength)
					continue;
				isHigh = isHigh && High[strength] > High[idx];
				isLow = isLow && Low[strength] < Low[idx];
			}
			if (isHigh)
				AddPivot(CurrentBar - strength, true);
			if (isLow)
				AddPivot(CurrentBar - strength, false);
		}

		/// <summary>
		/// The extreme of a leg becomes a pivot once price has moved ZigZagDaviation percent back
		/// from it. Example with 1 percent: a high of 200 is confirmed by a low of 198.
		/// </summary>
		private void ZigZag()
		{
			double deviation = ZigZagDaviation / 100;
			if (CurrentBar == 0)
			{
				extremePrice = High[0]; extremeBar = 0;
				lowPrice = Low[0]; lowBar = 0;
				return;
			}

			if (direction == 0)
			{
				// Until the first leg is known, both the high and the low are tracked.
				if (High[0] > extremePrice) { extremePrice = High[0]; extremeBar = CurrentBar; }
				if (Low[0] < lowPrice) { lowPrice = Low[0]; lowBar = CurrentBar; }
				if (Low[0] <= extremePrice * (1 - deviation) && extremeBar < CurrentBar)
				{
					AddPivot(extremeBar, true);
					direction = -1; extremePrice = Low[0]; extremeBar = CurrentBar;
				}
				else if (High[0] >= lowPrice * (1 + deviation) && lowBar < CurrentBar)
				{
					AddPivot(lowBar, false);
					direction = 1; extremePrice = High[0]; extremeBar = CurrentBar;
				}
				return;
			}

			if (direction == 1)
			{
				if (High[0] > extremePrice) { extremePrice = High[0]; extremeBar = CurrentBar; }
				else if (Low[0] <= extremePrice * (1 - deviation))
				{
					AddPivot(extremeBar, true);
					direction = -1; extremePrice = Low[0]; extremeBar = CurrentBar;
				}
			}
			else
			{
				if (Low[0] < extremePrice) { extremePrice = Low[0]; extremeBar = CurrentBar; }
				else if (High[0] >= extremePrice * (1 + deviation))
				{
					AddPivot(extremeBar, false);
					direction = 1; extremePrice = High[0]; extremeBar = CurrentBar;
				}
			}
		}

		/// <summary>
		/// Each time the Parabolic SAR turns, the extreme of the trend that ended becomes a pivot:
		/// the highest high when it turns down, the lowest low when it turns up.
		/// </summary>
		private void ParabolicSar()
		{
			ParabolicSAR sar = ParabolicSAR(Input, PSARAcceleration, PSARAccelerationMax, PSARAccelerationStep);
			int trend = sar[0] <= Low[0] ? 1 : -1;
			if (CurrentBar == 0)
			{
				direction = trend;
				extremePrice = trend == 1 ? High[0] : Low[0];
				extremeBar = 0;
				return;
			}

			if (trend != direction)
			{
				AddPivot(extremeBar, direction == 1);
				direction = trend;
				extremePrice = trend == 1 ? High[0] : Low[0];
				extremeBar = CurrentBar;
			}
			else if (direction == 1 ? High[0] > extremePrice : Low[0] < extremePrice)
			{
				extremePrice = direction == 1 ? High[0] : Low[0];
				extremeBar = CurrentBar;
			}
		}

		/// <summary>
		/// Records a pivot and marks it on the High or Low plot at its bar.
		/// </summary>
		private void AddPivot(int barNo, bool isHigh)
		{
			pivots.Add(new PivotPoint(barNo, isHigh, CurrentBar));
			if (isHigh)
				Values[0].Set(CurrentBar - barNo, High[CurrentBar - barNo]);
			else
				Values[1].Set(CurrentBar - barNo, Low[CurrentBar - barNo]);
		}

		/// <summary>
		/// The pivot n places back from the latest (0 is the latest), or null when fewer pivots
		/// have been found.
		/// </summary>
		public PivotPoint GetPivot(int n)
		{
			// Pivots are found as the bars are processed, and a caller that reads no series of
			// this indicator would never process them, so it is brought up to the current bar
			// first.
			if (CurrentBar >= 0)
				ProcessBars(CurrentBar);

			if (n < 0 || n >= pivots.Count)
				return null;
			return pivots[pivots.Count - 1 - n];
		}

		/// <summary>
		/// A swing high or low at bar BarNo (absolute bar number).
		/// </summary>
		public class PivotPoint
		{
			private int barNo;
			private bool isHigh;
			internal int confirmedBar;

			public PivotPoint(int barNo, bool isHigh, int confirmedBar)
			{
				this.barNo = barNo;
				this.isHigh = isHigh;
				this.confirmedBar = confirmedBar;
			}

			public int BarNo
			{
				get { return barNo; }
			}

			public bool IsHigh
			{
				get { return isHigh; }
			}

			/// <summary>
			/// The pivot's price read from the given indicator's bars: the high of a high pivot,
			/// the low of a low pivot.
			/// </summary>
			public double Value(Indicator indicator)
			{
				int barsAgo = indicator.CurrentBar - barNo;
				return isHigh ? indicator.High[barsAgo] : indicator.Low[barsAgo];
			}
		}

		#region Properties
		[Description("Double top/bottom strength")]
		[Category("Parameters")]
		public int DTBStrength
		{
			get { return dTBStrength; }
			set { dTBStrength = value; }
		}

		[Description("Wave type")]
		[Category("Parameters")]
		public EWaveType EEWaveType
		{
			get { return eEWaveType; }
			set { eEWaveType = value; }
		}

		[Description("Pivot calculation mode")]
		[Category("Parameters")]
		public PivotCalculationMode PPivotCalculationMode
		{
			get { return pPivotCalculationMode; }
			set { pPivotCalculationMode = value; }
		}

		[Description("Parabolic SAR acceleration")]
		[Category("Parameters")]
		public double PSARAcceleration
		{
			get { return pSARAcceleration; }
			set { pSARAcceleration = value; }
		}

		[Description("Parabolic SAR maximum acceleration")]
		[Category("Parameters")]
		public double PSARAccelerationMax
		{
			get { return pSARAccelerationMax; }
			set { pSARAccelerationMax = value; }
		}

		[Description("Parabolic SAR acceleration step")]
		[Category("Parameters")]
		public double PSARAccelerationStep
		{
			get { return pSARAccelerationStep; }
			set { pSARAccelerationStep = value; }
		}

		[Description("Number of bars on the side(s) of a swing")]
		[Category("Parameters")]
		public int SwingStrength
		{
			get { return swingStrength; }
			set { swingStrength = Math.Max(1, value); }
		}

		[Description("ZigZag deviation in percent")]
		[Category("Parameters")]
		public double ZigZagDaviation
		{
			get { return zigZagDaviation; }
			set { zigZagDaviation = value; }
		}
		#endregion
	}

	/// <summary>
	/// Wave degree of the pivots.
	/// </summary>
	public enum EWaveType
	{
		Minor,
		Intermediate,
		Primary,
	}

	/// <summary>
	/// The rule PivotFinder finds pivots by.
	/// </summary>
	public enum PivotCalculationMode
	{
		OneSideSwing,
		Swing,
		ZigZag,
		ParabolicSAR,
	}
}
