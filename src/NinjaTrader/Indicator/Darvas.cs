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
	/// The Darvas Boxes were taken from the pages of Nicolas Darvas book, How I Made $2,000,000 in the Stock Market. The boxes are used to normalize a trend. A 'buy' currentSignal would be indicated when the price of the stock exceeds the top of the box. A 'sell' currentSignal would be indicated when the price of the stock falls below the bottom of the box.
	/// </summary>
	[Description("The Darvas Boxes were taken from the pages of Nicolas Darvas book, How I Made $2,000,000 in the Stock Market. The boxes are used to normalize a trend. A 'buy' currentSignal would be indicated when the price of the stock exceeds the top of the box. A 'sell' currentSignal would be indicated when the price of the stock falls below the bottom of the box.")]
	public class Darvas : Indicator
	{
		/// <summary>
		/// MinValue and MaxValue mark an unset top or bottom. A boxBottom of MaxValue means there
		/// is no bottom yet, and the Lower plot is skipped.
		/// </summary>
		private double boxTop			= Double.MinValue;
		private double boxBottom			= Double.MaxValue;
		private double newTop			= Double.MinValue;
        private double newBottom		= Double.MaxValue;
		private bool buySignal			= false;
		private bool sellSignal			= false;
		private int lastTickCount 		= -1;
		private int barNoLastBoxPlotted = 0;
		/// <summary>
		/// Box state runs 0 to 5: 0 starts a new top, 1 holds while the top still rises, 2 to 4
		/// confirm the top and then the bottom, and 5 is a complete box.
		/// </summary>
		private int boxStatus			= 0;

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Lime,  PlotStyle.Square, "Upper"));
			Add(new Plot(Color.Red, PlotStyle.Square, "Lower"));

			Overlay				= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
        {
			// The signals are reset on every call, so they are true only on the update that breaks
			// a complete box.
			BuySignal = false;
			SellSignal = false;

			// lastTickCount holds the last bar index seen. That splits the work into three
			// branches: the first call, the first tick of a new bar, and further ticks of the same
			// bar.
			if(lastTickCount == -1)
			{
				newTop		= High[0];
				newBottom	= Low[0];
				boxStatus	= UpdateBoxStatus();
				lastTickCount		= CurrentBar;
			}
			else if(lastTickCount != CurrentBar)
			{
				// A new bar starts its range from its own high and low.
				newTop		= High[0];
				newBottom	= Low[0];

				// A complete box broken to the upside gives a buy signal and to the downside a
				// sell signal. The box then restarts from state 0 at this bar.
				if( 	(boxStatus == 5 && newTop > boxTop)
					||	(boxStatus == 5 && newBottom < boxBottom))
				{
					if(boxStatus == 5 && newTop > boxTop)
						BuySignal = true;
					else
						SellSignal = true;

					boxStatus = 0;
					barNoLastBoxPlotted = CurrentBar;

				}

				// On a new bar the state advances once here; on ticks within the same bar it
				// advances only after a breakout.
				boxStatus = UpdateBoxStatus();

				if(boxBottom == Double.MaxValue)
				{
					// Every bar since the current box began is redrawn, so earlier bars take on
					// the latest top and bottom.
					for(int n = CurrentBar - barNoLastBoxPlotted; n >= 0; --n) //Then, iterate from the beginning of the box backwards until you rech the current bar
					{
						Upper.Set(n, boxTop);
					}
				}
				else
				{
					for(int n = CurrentBar - barNoLastBoxPlotted; n >= 0; --n)
					{
						Upper.Set(n, boxTop);
						Lower.Set(n, boxBottom);
					}
				}
				lastTickCount = CurrentBar;
			}
			else
			{
				// Ticks within the same bar widen the running high and low.
				newTop		= Math.Max(newTop, High[0]);
				newBottom	= Math.Min(newBottom, Low[0]);

				if( 	(boxStatus == 5 && newTop > boxTop)
					||	(boxStatus == 5 && newBottom < boxBottom))
				{
					if(boxStatus == 5 && newTop > boxTop)
						BuySignal = true;
					else
						SellSignal = true;

					barNoLastBoxPlotted = CurrentBar;
					boxStatus = 0;
					boxStatus = UpdateBoxStatus();
				}

				if(boxBottom == Double.MaxValue)
				{
					Upper.Set(boxTop);
				}
				else
				{
					Upper.Set(boxTop);
					Lower.Set(boxBottom);
				}
			}
        }


		/// <summary>
		/// Moves the box state one step using newTop and newBottom. A higher high in states 2 to 4
		/// clears the bottom and returns to state 1.
		/// </summary>
		private int UpdateBoxStatus()
		{
			switch (boxStatus)
			{
				case 0:
					boxTop		= newTop;
					boxBottom	= Double.MaxValue;
					return 1;///NEXT
				case 1:
					if (boxTop > newTop)
						return 2;///NEXT
					boxTop = newTop;
					return 1;///REPEAT
				case 2:
					if(boxTop > newTop)
					{
						boxBottom = newBottom;
						return 3;
					}
					boxTop	= newTop;
					return 1;///REPEAT
				case 3:
					if(boxTop > newTop)
					{
						if (boxBottom < newBottom)
						 	return 4;
						 boxBottom	= newBottom;
						 return 3;///REPEAT
					 }
					 boxTop		= newTop;
					 boxBottom	= Double.MaxValue;
					 return 1;
				case 4:
					if(boxTop > newTop)
					{
						 if (boxBottom < newBottom)
							return 5;
						boxBottom = newBottom;
						return 3;
					}
					boxTop		= newTop;
					boxBottom	= Double.MaxValue;
					return 1;
				case 5:
					// A complete box stays in state 5 until OnBarUpdate resets it on a breakout.
					return 5;
			}

			return boxStatus;
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public bool BuySignal
		{
			get { return buySignal; }
			set { buySignal = value; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Lower
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public bool SellSignal
		{
			get { return sellSignal; }
			set { sellSignal = value; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Upper
		{
			get { return Values[0]; }
		}
		#endregion
	}
}
