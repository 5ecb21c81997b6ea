using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;

namespace NinjaTrader.Gui.Design
{
    public class PenConverter : ExpandableObjectConverter
    {
        private GetTrueObjectDelegate objectDelegate;
        
        public PenConverter()
        {
            objectDelegate = null;
        }

        public PenConverter(GetTrueObjectDelegate objectDelegate)
        {
            this.objectDelegate = objectDelegate;
        }

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(string) && value is Pen)
			{
				Pen pen = (Pen)value;
				return pen.Color.Name + "; " + pen.Width + "px";
			}

			return base.ConvertTo(context, culture, value, destType);
		}

        private Attribute[] GetAttributesArray(AttributeCollection attributes)
        {
            Attribute[] attrs = new Attribute[attributes.Count + 1];

            for (int i = 0; i < attributes.Count; i++)
            {
                attrs[i] = attributes[i];
            }

            attrs[attrs.Length - 1] = new RefreshPropertiesAttribute(RefreshProperties.All);

            return attrs;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attrs)
        {
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor pd in base.GetProperties(context, component, attrs))
            {
                if (pd.Name == "Color")
                {
                    pdc.Add(new DynamicPropertyDescriptor(pd, objectDelegate, GetAttributesArray(pd.Attributes)));
                }
                else if (pd.Name == "Width")
                {
                    DynamicPropertyDescriptor dpd = new DynamicPropertyDescriptor(pd, objectDelegate, GetAttributesArray(pd.Attributes));
                    dpd.displayLabel = "Width";

                    pdc.Add(dpd);
                }
                else if (pd.Name == "DashStyle")
                {
                    DynamicPropertyDescriptor dpd = new DynamicPropertyDescriptor(pd, objectDelegate, GetAttributesArray(pd.Attributes));
                    dpd.displayLabel = "Dash style";

                    pdc.Add(dpd);
                }
            }

            return pdc;
        }
    }
}

namespace NinjaTrader.Cbi
{
	public class AccountUpdateEventArgs
	{
		public AccountUpdateEventArgs()
		{
		}
	}
}

namespace ListDescriptors
{
	internal class ListItemPropertyDescriptor : PropertyDescriptor
	{
        private NinjaTrader.Gui.Design.GetTrueObjectDelegate m_objectDelegate = null;
		private IList m_parameters;
		private string m_name;
		private int m_index;

        internal ListItemPropertyDescriptor(NinjaTrader.Gui.Design.GetTrueObjectDelegate objectDelegate, IList parameters, int i, Attribute[] attrs)
			: base("# " + i, attrs)
		{
			m_parameters = parameters;

			m_name = parameters[i].GetType().Name;

			m_index = i;
            m_objectDelegate = objectDelegate;

            try
            {
                foreach (System.Reflection.PropertyInfo prop in parameters[i].GetType().GetProperties())
                {
                    if (prop.Name == "Name")
                    {
                        object[] obj = new object[0];
                        m_name = (string)prop.GetValue(parameters[i], obj);

                        break;
                    }
                }
            }
            catch
            {
            }
        }

        internal ListItemPropertyDescriptor(string name, NinjaTrader.Gui.Design.GetTrueObjectDelegate objectDelegate, IList parameters, int i, Attribute[] attrs)
			: base("# " + i, attrs)
		{
			m_parameters = parameters;
			m_name = name;
			m_index = i;
            m_objectDelegate = objectDelegate;
		}

		public override bool CanResetValue(Object component)
		{
			return true;
		}

		public override object GetValue(object component)
		{
            object o = m_objectDelegate(component);

		    return ((IList)o)[m_index];
		}

		public override void ResetValue(Object component)
		{
		}

		public override void SetValue(object component, object value)
		{
            object o = m_objectDelegate(component);

		    ((IList)o)[m_index] = value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		public override Type ComponentType
		{
			get { return m_parameters.GetType(); }
		}

		public override Type PropertyType
		{
			get { return m_parameters[m_index].GetType(); }
		}

		public override String DisplayName
		{
			get { return m_name; }
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}
	}
}
public enum ATRBaseOnType3 {
	OnCloseBelow = 0,
	IfTouched = 1,
}
public enum ArtSignalType {
	BullP = 0,
	BullMP = 1,
	BearP = 2,
	BearMP = 3,
	BullUnconfirmed = 4,
	BearUnconfirmed = 5,
}
public enum VBarType {
	Conservative = 0,
	Aggressive = 1,
}
public enum VRunMode 
  {
	  Quick = 0,
	  Long = 1,
  }
public enum VSound 
  {
	  Off = 0,
	  All = 1,
	  POnly = 2,
	  MPOnly = 3,
  }
public enum VVoice 
  {
	  Off = 0,
	  Male = 1,
	  Female = 2,
  }
namespace IndicatorHosting
{
    using NinjaTrader.Indicator;
    using System;

    internal interface IIndicatorHost
    {
        System.Drawing.Color GetPaintBarColor();
        void SetSolraRia();
        PlotObjects PlotObject { get; }
        void ClearMouseClicks();
        void SetMouseClick(int param0, double param1);
        void ButtonOp(string param0);
    }
}

namespace SettingKinds
{
    using System;

    internal enum SettingKind
    {
        Option0,
        Option1,
        Option2,
        Option3,
        Option4,
        Option5,
        Option6,
        Option7,
        Option8,
        Option9,
        Option10,
        Option11,
        Option12,
        Option13,
        Option14
    }
}
namespace ChartModes
{
    using System;

    internal enum LicenseStatus
    {
        Unknown,
        Valid,
        InTrial,
        InTrialExpired,
        Expired,
        InvalidLicenseKey,
        NotYetActivated,
        Mismatch
    }
}
namespace Final
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "2.0.50727.3053")]
    public delegate void ActivateMachineCompletedEventHandler(object sender, ActivateMachineCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.3053")]
    public delegate void CheckLicenseCompletedEventHandler(object sender, CheckLicenseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.3053")]
    public delegate void CheckLicenseV2CompletedEventHandler(object sender, CheckLicenseV2CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.3053")]
    public delegate void RegisterSaleCompletedEventHandler(object sender, RegisterSaleCompletedEventArgs e);
}
namespace Helpers
{
    using System;

    public delegate void StockViewEventHandler(object sender, StockViewEventArgs e);

    public enum SymbolPart
    {
        CandleUp,
        CandleDown,
        Symbol,
        Open,
        High,
        Low,
        Close,
        Delta,
        Time,
        Titles,
        Background
    }
}
namespace SolraRia
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("D80A5302-3EAB-492c-B9BF-E48ECF7DB13D")]
    public interface ISolraRia
    {
        int log(string msg);
        int SetDiagnostic(int flag);
		int MapAdd(int id, long key, long value);
		long MapGet(int id, long key);

		int    Init(string platform);
		int    SetDirectories(string installDir, string userDir);
		int    DeInit();
		
		int    CreateIndicator(string indName);
		int    DestroyIndicator(int id, double debug);
		int    Setup(int id, string symbolName, double tickSize, double pointValue, string period, double periodValue);
		int    BarTS(int id, int barNo, string time, double open, double high, double low, double close, int volume, int historical);
		int    Bar_eSignal(int id, int barNo, double time, double open, double high, double low, double close, int volume, int historical);
		int    Bar(int id, int barNo, DateTime time, double open, double high, double low, double close, int volume, int historical);
		int    SetPropertyString(int id, string properyName, string value);
		int    SetPropertyInt(int id, string properyName, int value);
		int    SetPropertyDouble(int id, string properyName, double value);
		int    SetPropertyBool(int id, string properyName, bool value);
		
		string GetPropertyString(int id, string properyName);
		string GetString(int id, int strId);
		double GetSeriesValue(int id, string seriesName, int barsAgo);
		
        // Get Draw Objects
		long   GetDrawObject_Removed(int id);
		long   GetDrawObjects(int id);
		int    GetDrawObjectType(int id, long tag);
		int    GetDraw_Line(int id, long tag, ref int barNo, ref double price1, ref int barNo2, ref double price2, ref int width, ref int color, ref int style);
        int    GetDraw_Text(int id, long tag, ref int text, ref int barNo, ref double price, ref int color, ref int fontName, ref double fontSize, ref int hAlign, ref int vAlign);
		int    GetDraw_Marker(int id, long tag, ref int text, ref int barNo, ref double price, ref int textColor, ref int fontName, ref double fontSize, ref int frame, ref int markerColor, ref int direction, ref int width, ref int markerPlotMode);
		int    GetDraw_Rectangle(int id, long tag, ref int barNo1, ref double price1, ref int barNo2, ref double price2, ref int width, ref int color);
		int    GetObject_Alert(int id, long tag, ref int msg, ref int foreColor, ref int backColor, ref int emailSubject);
		int    GetObject_PlaySound(int id, long tag, ref int fileName);
		
		// Get Bar Color
		int    GetBarColor(int id, ref int color);
		
		// Mouse Clicks
		int    SetMouseClick(int id, int barNo, double price);
		int    ClearMouseClicks(int id);
		
		int    ButtonOp(int id, string op);

		// Orders and positions
		int    Entry(int id, string name, int direction, int qnt);
		int    Exit(int id);
		int    EntryLimit(int id, string name, int direction, double price, int qnt);
		int    SetStopLoss(int id, double price);
		int    SetProfitTarget(int id, int index, int qnt, double price);
		int    ExecuteOrder(int id);
		int    CancelOrder(int id);
		int    GetPosition(int id);
		int    GetProfit(int id, ref double pnl);
		int    Test(int id, ref int msg);
    }
}
namespace Calrivio.Ats.IBNet
{
	/// <summary>Side of a BUY or SELL</summary>
	[Serializable]
	public enum ActionSide
	{
		/// <summary>
		/// This is a buy.
        /// "BUY"
		/// </summary>
		[Description("BUY")]
		Buy = 0,
		/// <summary>
		/// This is a sell.
        /// "SELL"
		/// </summary>
		[Description("SELL")]
		Sell = 1,
		/// <summary>
		/// Undefined/not specified.
		/// </summary>
		[Description("")]
		Undefined = 2,
		/// <summary>This is a short sale</summary>
        /// "SSHORT"
		[Description("SSHORT")]
		SShort = 3
	}
	
	/// <summary>
	/// Type of Auction Strategy for mid point orders
	/// </summary>
	[Serializable]
    public enum AuctionStrategy
	{
		Undefined = 0,	
		AuctionMatch = 1,	
		AuctionImprovement = 2,	
		AuctionTransparent = 3
	}
	
	/// <summary>The type of execution action taken</summary>
	[Serializable]
	public enum ComboOpenClose
	{
		/// <summary>
		/// Regular trades.  Regular trade.
		/// "SAME"
		/// </summary>
		[Description("SAME")]
		Same = 0,
		/// <summary>
		/// Open position.  Combo position opening trade.
		/// "OPEN"
		/// </summary>
		[Description("OPEN")]
		Open = 1,
		/// <summary>
		/// Close position.  Combo position close out trade.
		/// "CLOSE"
		/// </summary>
		[Description("CLOSE")]
		Close = 2,
		/// <summary>
		/// Unknown.
		/// "UNKNOWN"
		/// </summary>
		[Description("UNKNOWN")]
		Unknown = 3
    }
	
	/// <summary>
	/// Side of an execution.  Either a BOT (bought), or SLD (sold)
	/// </summary>
	[Serializable]
	public enum ExecutionSide
	{
		/// <summary>
		/// Execution occured on a buy transaction.
		/// "BOT"
		/// </summary>
		[Description("BOT")]
		Bought = 0,
		/// <summary>
		/// Execution occured on a sell transaction.
		/// "SLD"
		/// </summary>
		[Description("SLD")]
		Sold = 1
    }
	
	[Serializable]
	public enum FADataType
	{
		[Description("")]
		Undefined = 0,
		[Description("GROUPS")]
		Groups = 1,
		[Description("PROFILES")]
		Profiles = 2,
		[Description("ALIASES")]
		Aliases = 3
	}
	
	[Serializable]
	public enum FinancialAdvisorAllocationMethod
	{
		[Description("PctChange")]
		PercentChange = 0,
		[Description("AvailableEquity")]
		AvailableEquity = 1,
		[Description("NetLiq")]
		NetLiquidity = 2,
		[Description("EqualQuantity")]
		EqualQuantity = 3,
		[Description("")]
		None = 4,
	}
	
	/// <summary>
	/// The HistoricalDataType enumeration contains the different types 
	/// of historical data queries for how the bars are to be presented
	/// </summary>
    [Serializable]
    public enum HistoricalDataType
    {
		/// <summary>
		/// TRADES.     Data was queried based on the TRADES historical data.
		/// </summary>
		[Description("TRADES")]
        Trades = 0,
		/// <summary>
		/// MIDPOINT.   Data was queried based on the MIDPOINT historical data.
		/// </summary>
		[Description("MIDPOINT")]
        Midpoint = 1,
		/// <summary>
		/// BID.        Data was queried based on the BID historical data.
		/// </summary>
		[Description("BID")]
        Bid = 2,
		/// <summary>
		/// ASK.        Data was queried based on the ASK historical data.
		/// </summary>
		[Description("ASK")]
        Ask = 3,
		/// <summary>
		/// BID/ASK.        Data was queried based on the BID/ASK historical data.
		/// </summary>
		[Description("BID/ASK")]
        BidAsk = 4
    }
	
	[Serializable]
	public enum LogLevel
	{
		/// <summary>
		/// Not defined.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// System.
		/// </summary>
		System = 1,
		/// <summary>
		/// Error.
		/// </summary>
		Error = 2,
		/// <summary>
		/// Warning.
		/// </summary>
		Warning = 3,
		/// <summary>
		/// Information.
		/// </summary>
		Information = 4,
		/// <summary>
		/// Detail.
		/// </summary>
		Detail = 5
	}
	
	[Serializable]
	public enum MarketDepthOperation
	{
		Insert = 0,
		Update = 1,
		Delete = 2
	}
	
	[Serializable]
	public enum MarketDepthSide
	{
		Ask = 0,
		Bid = 1
	}
	
	[Serializable]
	public enum NewsType
	{
		/// <summary>
		/// Regular Ticker
		/// </summary>
		Regular = 1,
		/// <summary>
		/// Exchange is not avaliable
		/// </summary>
		ExchangeUnavailable = 2,
		/// <summary>
		/// Exchange is now avaliable
		/// </summary>
		ExchangeAvailable = 3
	}
	
	[Serializable]
	public enum OcaType
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// All remaining orders with block.
		/// </summary>
		CancelAll = 1,
		/// <summary>
		/// Proportionately reduce remaining orders with block.
		/// </summary>
		ReduceWithBlock = 2,
		/// <summary>
		/// Proportionately reduce remaining orders without block.
		/// </summary>
		ReduceWithNoBlock = 3
	}
	
	[Serializable]
	public enum OrderOrigin
	{
		/// <summary>
		/// Customer Origin.
		/// </summary>
		Customer = 0,
		/// <summary>
		/// Firm Origin.
		/// </summary>
		Firm = 1
	}
	
	/// <summary>
	/// The RealTimeBarType enumeration contains the different types of Real Time Bars
	/// </summary>
	[Serializable]
	public enum RealTimeBarType
	{
		/// <summary>
		/// Trades.    Based on last price.
		/// </summary>
		[Description("TRADES")]
		Trades = 0,
		/// <summary>
		/// Bid.       Based on low price.
		/// </summary>
		[Description("BID")]
		Bid = 1,
		/// <summary>
		/// Ask.       Based on high price.
		/// </summary>
		[Description("ASK")]
		Ask = 2,
		/// <summary>
		/// Midpoint.  Based on high + low / 2.
		/// </summary>
		[Description("MIDPOINT")]
		Midpoint = 3
	}
	
	[Serializable]
	public enum RightType
	{
		/// <summary>
		/// Put Option
		/// </summary>
		[Description("P")]
		Put = 0,
		/// <summary>
		/// Call Option
		/// </summary>
		[Description("C")]
		Call = 1,
		/// <summary>
		/// Blank.
		/// </summary>
		[Description("")]
		Undefined = 2
	}
	
	[Serializable]
	public enum SecurityType
	{
		[Description("STK")]
		Stock = 0,
		[Description("CASH")]
		Cash = 1,
		[Description("IND")]
		Index = 2,
		[Description("OPT")]
		Option = 3,
		[Description("FUT")]
		Future = 4
	}

	[Serializable]
	public enum OrderType
	{
		[Description("MKT")]
		Market = 0,
		[Description("LMT")]
		Limit = 1,
		[Description("STP")]
		Stop = 2,
		[Description("STP LMT")]
		StopLimit = 3,
		[Description("")]
		Unknown = 4
	}

	[Serializable]
	public enum OrderStatus
	{
		[Description("Submitted")]
		Submitted = 0,
		[Description("Cancelled")]
		Cancelled = 1,
		[Description("Filled")]
		Filled = 2
	}

	/// <summary>Kind of a market-data tick (TickPrice/TickSize events); no value is used in this code.</summary>
	[Serializable]
	public enum TickType
	{
	}
}
