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
	/// Up to four horizontal lines at fixed values; a line whose value is 0 is not drawn.
	/// </summary>
	[Description("Plots lines at user defined values.")]
	public class ConstantLines : Indicator
	{
		#region Variables
		private double line1Value = 0;	// Default setting for Line1Value
		private double line2Value = 0;	// Default setting for Line2Value
		private double line3Value = 0;	// Default setting for Line3Value
		private double line4Value = 0;	// Default setting for Line4Value
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "Line1"));
			Add(new Plot(Color.Green, "Line2"));
			Add(new Plot(Color.DarkViolet, "Line3"));
			Add(new Plot(Color.Firebrick, "Line4"));
			AutoScale = false;
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Lines left at 0 stay unset, so they are neither drawn nor read as values.
			if (Line1Value != 0) Values[0].Set(Line1Value);
			if (Line2Value != 0) Values[1].Set(Line2Value);
			if (Line3Value != 0) Values[2].Set(Line3Value);
			if (Line4Value != 0) Values[3].Set(Line4Value);
		}

		#region Properties
		[Description("Line 1 value")]
		[Category("Parameters")]
		public double Line1Value
		{
			get { return line1Value; }
			set { line1Value = value; }
		}

		[Description("Line 2 value")]
		[Category("Parameters")]
		public double Line2Value
		{
			get { return line2Value; }
			set { line2Value = value; }
		}

		[Description("Line 3 value")]
		[Category("Parameters")]
		public double Line3Value
		{
			get { return line3Value; }
			set { line3Value = value; }
		}

		[Description("Line 4 value")]
		[Category("Parameters")]
		public double Line4Value
		{
			get { return line4Value; }
			set { line4Value = value; }
		}
		#endregion
	}
}
