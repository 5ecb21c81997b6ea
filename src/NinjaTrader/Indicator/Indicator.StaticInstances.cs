/*
 * Creates one shared instance of each of many indicator types as static fields of the abstract
 * Indicator base, next to a few license, flag and reflection-cache fields. Each instance is built
 * by a field initializer when the Indicator type is first initialized. So there is one object per
 * field for the whole application domain, shared by every derived indicator and every thread.
 * Within this declaration the initializers run from top to bottom. Their order relative to static
 * initializers in other partial declarations of Indicator is not fixed by the language.
 */
namespace NinjaTrader.Indicator
{
    public abstract partial class Indicator : IndicatorBase
    {
        /// <summary>
        /// Each new expression runs its type's constructor inside the Indicator type initializer.
        /// If any constructor throws, the runtime raises a TypeInitializationException, and the
        /// Indicator type stays unusable for the rest of the application domain.
        /// </summary>
        private static TickCounter tickCounterCalc = new TickCounter();
        private static PPO ppoCalc = new PPO();
        private static KeltnerChannel keltnerCalc = new KeltnerChannel();
        private static PivotFinder pivotFinderCalc = new PivotFinder();
        private static WilliamsR williamsRCalc = new WilliamsR();
        private static KeyReversalUp keyReversalUpCalc = new KeyReversalUp();
        private static ARTInternalP artInternalPTemplate = new ARTInternalP();
        private static DecisionBarPivots decisionBarPivotsCalc = new DecisionBarPivots();
        private static RIND rindCalc = new RIND();
        private static HMA hmaCalc = new HMA();
        /// <summary>
        /// This field is public and writable from any code. Because it is static, every indicator
        /// sees the same single value at once.
        /// </summary>
        public static string licenseUserName = "";
        private static WMA wmaCalc = new WMA();
        private static VolumeOscillator volumeOscillatorCalc = new VolumeOscillator();
        private static TRIX trixCalc = new TRIX();
        private static SUM sumCalc = new SUM();
        private static Bollinger bollingerCalc = new Bollinger();
        private static APZ apzCalc = new APZ();
        private static MTPInternal mtpInternalTemplate = new MTPInternal();
        private static VMA vmaCalc = new VMA();
        private static UltimateOscillator ultimateOscillatorCalc = new UltimateOscillator();
        private static TSI tsiCalc = new TSI();
        private static PriorDayOHLC priorDayOhlcCalc = new PriorDayOHLC();
        private static HeikenAshi heikenAshiCalc = new HeikenAshi();
        private static EMA emaCalc = new EMA();
        private static BuySellVolume buySellVolumeCalc = new BuySellVolume();
        private static ParabolicSAR parabolicSarCalc = new ParabolicSAR();
        private static NBarsDown nBarsDownCalc = new NBarsDown();
        private static CCI cciCalc = new CCI();
        private static ADL adlCalc = new ADL();
        private static TMA tmaCalc = new TMA();
        private static RSI rsiCalc = new RSI();
        private static CurrentDayOHL currentDayOhlCalc = new CurrentDayOHL();
        private static Aroon aroonCalc = new Aroon();
        private static VolumeZones volumeZonesCalc = new VolumeZones();
        private static VolumeCounter volumeCounterCalc = new VolumeCounter();
        private static TSF tsfCalc = new TSF();
        private static SMA smaCalc = new SMA();
        private static KAMA kamaCalc = new KAMA();
        private static ROC rocCalc = new ROC();
        private static MAMA mamaCalc = new MAMA();
        private static ADXR adxrCalc = new ADXR();
        private static Candlechart candleChartCalc = new Candlechart();
        /// <summary>
        /// The internal visibility limits reads and writes to this assembly. The flag starts false
        /// when the type initializes.
        /// </summary>
        internal static bool licenseCheckPassed = false;
        /// <summary>
        /// This prefix is set once at type initialization and can be reassigned by code in this
        /// assembly, since it is not readonly.
        /// </summary>
        internal static string licenseProductPrefix = "NinjaTrader";
        private static string lockToken = "lock";
        /// <summary>
        /// This flag starts false and, like every field here, has one copy shared by all Indicator
        /// subclasses rather than one per instance.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// These two fields hold a reflected method and an object side by side, and both start
        /// null. MethodInfo.Invoke accepts a null target only for static methods, so the pair is
        /// only usable together once both are assigned as needed.
        /// </summary>
        private static System.Reflection.MethodInfo cachedInvokeMethod = null;
        private static object cachedInvokeTarget = null;
        private static VWMA vwmaCalc = new VWMA();
        private static StdError stdErrorCalc = new StdError();
        private static RVI rviCalc = new RVI();
        private static Momentum momentumCalc = new Momentum();
        private static Darvas darvasCalc = new Darvas();
        private static CustomPlotSample customPlotSampleCalc = new CustomPlotSample();
        private static CMO cmoCalc = new CMO();
        private static ARTColorBar artColorBarCalc = new ARTColorBar();
        private static VOLMA volmaCalc = new VOLMA();
        private static StochasticsFast stochasticsFastCalc = new StochasticsFast();
        private static PriceOscillator priceOscillatorCalc = new PriceOscillator();
        private static FOSC foscCalc = new FOSC();
        private static AroonOscillator aroonOscillatorCalc = new AroonOscillator();
        private static ADX adxCalc = new ADX();
        private static RegressionChannel regressionChannelCalc = new RegressionChannel();
        private static Pivots pivotsCalc = new Pivots();
        private static FisherTransform fisherTransformCalc = new FisherTransform();
        private static EaseOfMovement easeOfMovementCalc = new EaseOfMovement();
        private static BuySellPressure buySellPressureCalc = new BuySellPressure();
        private static BOP bopCalc = new BOP();
        private static ARTInternalR artInternalRProbe = new ARTInternalR();
        private static VOL volCalc = new VOL();
        private static MAX maxCalc = new MAX();
        private static MACD macdCalc = new MACD();
        private static DM dmCalc = new DM();
        private static ChaikinOscillator chaikinOscillatorCalc = new ChaikinOscillator();
        private static ChaikinMoneyFlow chaikinMoneyFlowCalc = new ChaikinMoneyFlow();
        private static ATRStop3 atrStop3Probe = new ATRStop3();
        private static RSS rssCalc = new RSS();
        private static OBV obvCalc = new OBV();
        /// <summary>
        /// From here the names switch to a capitalized Template suffix. The fields are built the
        /// same way, with one instance each during type initialization, in their textual order.
        /// </summary>
        private static MIN MinTemplate = new MIN();
        private static LinReg LinRegTemplate = new LinReg();
        private static DonchianChannel DonchianChannelTemplate = new DonchianChannel();
        private static ConstantLines ConstantLinesTemplate = new ConstantLines();
        private static ARTInternal ArtInternalTemplate = new ARTInternal();
        private static VROC VrocTemplate = new VROC();
        private static StdDev StdDevTemplate = new StdDev();
        private static PriceAlert PriceAlertTemplate = new PriceAlert();
        private static NBarsUp NBarsUpTemplate = new NBarsUp();
        private static KeyReversalDown KeyReversalDownTemplate = new KeyReversalDown();
        private static DMI DmiTemplate = new DMI();
        private static StochRSI StochRsiTemplate = new StochRSI();
        private static Stochastics StochasticsTemplate = new Stochastics();
        /// <summary>
        /// This field keeps the lowercase Calc naming among the Template fields but is initialized
        /// in its textual place in this sequence.
        /// </summary>
        private static Range rangeCalc = new Range();
        private static MFI MfiTemplate = new MFI();
        /// <summary>
        /// This is the last initializer in this declaration, so it runs after every field above in
        /// this file has been assigned.
        /// </summary>
        private static ATR AtrTemplate = new ATR();
    }
}
