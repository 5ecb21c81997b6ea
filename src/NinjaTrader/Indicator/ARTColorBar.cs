/*
 * Paints each chart bar a bull, bear or neutral color by comparing its close with the midpoint of
 * its high and low, once a licence lookup has passed. IsLicensed runs the remote entitlement check
 * on the first bar update only and caches the result in static fields that every instance shares;
 * LicenseStatus reports that cached value. The colors are exposed as Color properties backed by
 * brushes, with string twins that carry them through serialization because the Color properties
 * are excluded from XML. The hosting interface members are placeholders, apart from
 * GetPaintBarColor.
 */
#region Using declarations
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;

using Final;

#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Color bars in Green or Red based on ART® ColorBars.
	/// </summary>
	[Description("ART® ColorBars")]
	[Gui.Design.DisplayName(" ART® ColorBars")]
	public class ARTColorBar : Indicator, IndicatorHosting.IIndicatorHost
	{
		#region Variables

		/// <summary>
		/// Color setters replace these brushes rather than changing them in place.
		/// </summary>
		private SolidBrush buySignalBrush = new SolidBrush(Color.Green);
		private SolidBrush sellSignalBrush = new SolidBrush(Color.Red);
		private SolidBrush naturalColorBrush = new SolidBrush(Color.Black);
		internal bool isSolraRiaSet = true;
		/// <summary>
		/// Set to true after a bull bar and to false after a bear bar, and left unchanged on a
		/// neutral bar.
		/// </summary>
		private bool trend;

		#endregion

		#region Settings

		private const bool _inTestMode		= true;
		private const bool _inTestVendorKey = false;
		
        internal static bool CheckLicenseEntitlement()
		{
			msglog("License", "CheckLicenseEntitlement");

			var licenseUrl =  licenseUserName;
			// The licence user name goes into the userID query parameter and is also passed
			// separately to the entitlement check.
			var url  = String.Format("https://selsatro.example/AppSecurity.php?db_name1=DB_NAME_1&db_name2=DB_NAME_2&userID={0}&appID=YOUR_APP_ID&db_user=DB_USER", licenseUrl); 
			msglog("License", "CheckLicenseEntitlement: {0} {1}", url, licenseUrl);
			
            var result = Final.LicenseEntitlement.IsLicenseEntitled(url, licenseUrl);
			msglog("License", "CheckLicenseEntitlement: result: {0}", result);

			return result;
		}

        internal static bool licenseValid2 = true;
        /// <summary>
        /// Static, so once any instance has run the check, no instance repeats it for the life of
        /// the process, even after a false result.
        /// </summary>
        private static bool licenseActiveComLocked = false;

		internal static bool IsLicensed()
		{
			if (!licenseActiveComLocked)
			{
				var res = CheckLicenseEntitlement();
				licenseValid2 = res;
				licenseActiveComLocked = true;
			}
			return licenseValid2;
		}

		[Browsable(false)]	// this line prevents the data series from being displayed in the indicator properties dialog, do not remove
		[XmlIgnore()]
		public string LicenseStatus
		{
			get {
				// Reads only the cached value and never starts the check, so it reports "valid"
				// until the first bar update has run it.
				log("Query license status {0}", licenseValid2);
				if (!licenseValid2)
				{
					return "invalid";
				}
				return "valid";
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			// With false, OnBarUpdate runs on every incoming tick, so the current bar's color is
			// recomputed within the bar.
			CalculateOnBarClose = false;

			Overlay				= true;

			// Set license data to product, we used the indicator name.
			if (NinjaTrader.Cbi.License.MachineId != _devMachineId)
			{
				// Vendor licensing is registered only on machines whose id differs from
				// _devMachineId.
				VendorLicense("SelsaTro", "ART", "http://www.selsatro.example/", "support@selsatro.example");
			}

			#region Wizard Initialize

			Name = "ART® ColorBars";

			#endregion
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Without a licence the method returns before setting any color.
			if (!IsLicensed()) return;
			OnLicensedBarUpdate();
		}

		/// <summary>
		/// The colour rule, run once the licence check has passed.
		/// </summary>
		internal void OnLicensedBarUpdate()
		{
			// For example, a high of 10 and a low of 8 give an average of 9.
			double average = (High[0] + Low[0])/2;


            // Starts from neutral, so a close equal to the midpoint with open equal to close keeps
            // this color.
            BarColor = naturalColorBrush.Color;
            // Bull when the close is above the midpoint, or exactly on it with open below close:
            // with an average of 9, a close of 9.5 gives green, and so does a close of 9 with an
            // open of 8.5. Since && binds tighter than ||, this test and the one below cannot both
            // hold.
            if (average < Close[0] || average == Close[0] && Open[0] < Close[0])
            {
                trend = true;
                BarColor = buySignalBrush.Color;
            }
            // Mirror rule for bear: a close of 8.5 against an average of 9, or a close of 9 with
            // an open of 9.5, gives red.
            if (average > Close[0] || average == Close[0] && Open[0] > Close[0])
            {
                trend = false;
                BarColor = sellSignalBrush.Color;
            }
		}

		#endregion

		#region TraderInfo

        [Browsable(false)]
		public string SellColorSerialize
        {
            get
            {
                // The string form persists the color, because SellSignalColor itself is marked
                // XmlIgnore.
                return NinjaTrader.Gui.Design.SerializableColor.ToString(SellSignalColor);
            }
            set { SellSignalColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

		/// <summary>
		/// "Bear Bar Color"
		/// </summary>
        [Description("Bear Bar Color")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Bear Bar Color")]
		[VisualizationOnly]
		[XmlIgnore()]
        public Color SellSignalColor
        {
            get { return sellSignalBrush.Color; }
            set { sellSignalBrush = new SolidBrush(value); }
        }

        [Browsable(false)]
		public string BuyColorSerialize
        {
            get
            {
                return NinjaTrader.Gui.Design.SerializableColor.ToString(BuySignalColor);
            }
            set { BuySignalColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

		/// <summary>
		/// "Bull Bar Color"
		/// </summary>
        [Description("Bull Bar Color")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Bull Bar Color")]
		[VisualizationOnly]
		[XmlIgnore()]
        public Color BuySignalColor
        {
            get { return buySignalBrush.Color; }
            set { buySignalBrush = new SolidBrush(value); }
        }

        [Browsable(false)]
		public string NaturalColorSerialize
        {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(NaturalSignalColor); }
            set { NaturalSignalColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

		/// <summary>
		/// "Natural Bar Color"
		/// </summary>
        [Description("Natural Bar Color")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Natural Bar Color")]
		[VisualizationOnly]
		[XmlIgnore()]
        public Color NaturalSignalColor
        {
            get { return naturalColorBrush.Color; }
            set { naturalColorBrush = new SolidBrush(value); }
        }
		#endregion
		public void SetSolraRia()
		{
			isSolraRiaSet = true;
		}


		#region Temp Methods

		[Browsable(false)]
		public PlotObjects PlotObject
		{
			// Returns null, so hosts reading this property must accept a null value.
			get { return null; }
		}

		public void ClearMouseClicks()
		{
		}

		public void SetMouseClick(int barNo, double price)
		{
		}

		public void ButtonOp(string op)
		{
		}

		public Color GetPaintBarColor()
		{
			// Returns the color set by the latest licensed update; bars that skipped the update
			// keep whatever BarColor already held.
			return BarColor;
		}

		#endregion

	}
}
