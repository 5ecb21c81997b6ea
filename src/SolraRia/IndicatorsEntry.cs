/*
 * Lets a host charting platform drive NinjaTrader-style indicators over COM, using integer handles
 * instead of object references. The host calls Init once. It then calls CreateIndicator to get an
 * id and Setup to attach a bar series, and may set properties through the SetProperty* calls. Bars
 * arrive through Bar or one of its time-format wrappers. After each bar the host reads results
 * with GetSeriesValue and GetBarColor, and walks new or removed draw objects (keyed by hash code)
 * through the enumerator methods. It reads each object's fields with the GetDraw_* calls and turns
 * text handles back into strings with GetString. Indicators, per-indicator string registers and
 * the color table are static and shared by every instance, and most entry points turn exceptions
 * into log entries plus a -1, 0, NaN or default result.
 */
using System;
using NinjaTrader.Indicator;
using NinjaTrader.Data;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using NinjaTrader.Gui.Design;
using System.Runtime.InteropServices;
using System.Reflection;
using VIXLib;
using System.Windows.Forms;
using IndicatorHosting;

namespace SolraRia {
    
    /// <summary>
    /// The COM identity (Guid and ProgId) is how the host creates this class. Every public method
    /// takes the integer id returned by CreateIndicator and looks the indicator up in the shared
    /// static table.
    /// </summary>
    [Guid("53CA410D-5259-4486-9752-48FD2451DE44"),
        ProgId("Final.SolraRia")]

    public class IndicatorsEntry : ISolraRia {

        /// <summary>
        /// Progress marker set at numbered steps in the draw-object and string methods.
        /// LogException prints it on the Dbg line of the error box, so a crash can be traced to the
        /// last step reached.
        /// </summary>
        private double dbg;

        /// <summary>
        /// Maps each issued handle to its live indicator. It is static, so all COM instances see
        /// the same handles. Only CreateIndicator, DestroyIndicator and MapAdd lock it.
        /// </summary>
        private static Dictionary<int, Indicator> IndicatorList = new Dictionary<int, Indicator>();

        /// <summary>
        /// Maps a few colors to small integer codes that the host knows; every other color is sent
        /// as a packed RGB value by takeColor. Lookups use System.Drawing Color equality, which
        /// also compares named-color state. A Color built from ARGB numbers therefore misses a
        /// named entry even when the channel values match, and goes through the RGB path.
        /// </summary>
        private static Dictionary<Color, int> KnownColors = new Dictionary<Color, int>();
        /// <summary>
        /// Throttle state for LogException: the time the last message box was shown. It starts at
        /// MinValue, so the very first exception always passes the 10-second test.
        /// </summary>
        private static DateTime showException = DateTime.MinValue;
        /// <summary>
        /// Id of the exception that last showed a box. Together with showException, this limits
        /// repeats of the same id to one box every 10 seconds.
        /// </summary>
        private static int lastExceptionId = -42;
        
        /// <summary>
        /// Must run before the other calls that depend on licenseProductPrefix or the data
        /// directories. It returns 0 on success and -1 if anything throws. A null platform, for
        /// example, fails at platform.Contains and returns -1.
        /// </summary>
        public int Init(string platform) {
            try {
                Indicator.msglog("SOLRARIA", "Init Platform = {0}", platform );
                // Rebuilt on every Init, so calling Init again does not hit duplicate-key errors
                // from Add.
                lock (KnownColors) {
                    KnownColors.Clear();
                    // Color.Empty maps to -1, which gives the host a distinct "no color" code next
                    // to the real palette entries 0 to 8.
                    KnownColors.Add(Color.Empty, -1);
                    KnownColors.Add(Color.Black, 0);
                    KnownColors.Add(Color.Blue, 1);
                    KnownColors.Add(Color.Red, 2);
                    KnownColors.Add(Color.Green, 3);
                    KnownColors.Add(Color.FromArgb(255, 128, 0), 4);
                    KnownColors.Add(Color.FromArgb(255, 0, 255), 5);
                    KnownColors.Add(Color.LightBlue, 6);
                    KnownColors.Add(Color.OrangeRed, 7);
                    KnownColors.Add(Color.Gray, 8);
                }
                string msgId = "Final";
                // A platform string of the form "Name.Key" is split so that "Key" replaces the
                // default registry vendor segment. For example, "Abc.Xyz" gives platform "Abc" and
                // key segment "Xyz". With more dots, only the first two parts are used.
                if (platform.Contains("."))
                {
                    string s = platform;
                    string[] parts = s.Split(new char[] { '.' });
                    msgId = parts[1];
                    platform = parts[0];
                }
                // Builds the key path under HKLM. For platform "Abc" with no dot, the path is
                // SOFTWARE\Final\Abc.
                string keyName = string.Format(@"SOFTWARE\{0}\{1}", msgId, platform);
                if (platform == "eSignal") {
                    // For this platform the install and user data folders come from the registry
                    // and are pushed into Core through SetDirectories. The NinjaTrader branch
                    // below skips this because those values are supplied by the host.
                    string binPath = GetRegistry(keyName, "InstallDir");
                    string dataPath = GetRegistry(keyName, "UserDir");
                    SetDirectories(binPath, dataPath);
                } else if (platform == "NinjaTrader") {
                    //All properties are set from NinjaTrader
                } else if (platform == "TradeStation") {
                    string binPath = GetRegistry(keyName, "InstallDir");
                    string dataPath = GetRegistry(keyName, "UserDir");
                    SetDirectories(binPath, dataPath);
                    // License.MachineId is set to the platform name instead of a machine-specific
                    // value.
                    License.MachineId = "TradeStation";
                } else if (platform == "MetaTrader") {
                    // The licence user name combines the machine name with License.MachineId as it
                    // stands before this call.
                    Indicator.licenseUserName = Environment.MachineName + ":" + License.MachineId;
                    string binPath = GetRegistry(keyName, "InstallDir");
                    string dataPath = GetRegistry(keyName, "UserDir");
                    SetDirectories(binPath, dataPath);
                }else if (platform == "eSignal"){
                    License.MachineId = "eSignal";
                } 
                // Later read by TransformBarNo, GetDrawObjects and defaultValue, which switch
                // their output format on this prefix. Init must therefore come before any bar or
                // draw-object calls.
                Indicator.licenseProductPrefix = platform;
                FileInfo fi = new FileInfo(this.GetType().Assembly.Location);
                // Age of the assembly file on disk, logged only for diagnostics.
                TimeSpan ts = DateTime.Now - fi.LastWriteTime;
                Indicator.msglog("SOLRARIA", "End INIT {0} version {1} Assmbly {2} Location {3} Date:{4}", platform, 2.0, this.GetType().Assembly.FullName, this.GetType().Assembly.Location, ts.ToString() );
                return 0;
            } catch (Exception ex) {
                Indicator.msglog("IndicatorsEntry", "ERROR Init {0} Failed!", platform);
                Indicator.msglog("IndicatorsEntry", "ERROR Init {0} Failed!", ex.ToString());
                Indicator.msglog("IndicatorsEntry", "ERROR Init {0} Failed!", ex.StackTrace.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Returns null when the key does not exist or the value is absent. The string cast would
        /// throw for a non-string registry value; that exception is caught by Init.
        /// </summary>
        private string GetRegistry(string keyName, string valueName) {
            // Opened for reading only, and closed again; a missing key reads as no value.
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(keyName))
                return k == null ? null : (string)k.GetValue(valueName);
        }

        /// <summary>
        /// Always writes three log lines. The message box is shown only when the id differs from
        /// the last one shown, or more than 10 seconds have passed since the last box. For example,
        /// two failures with the same id 3 seconds apart give one box and two sets of log lines.
        /// para is formatted into msg only inside the box branch.
        /// </summary>
        private void LogException(string msg, Exception ex, int id, params object[] para) {
            if (lastExceptionId != id || showException.Add(new TimeSpan(0, 0, 10)) < DateTime.Now)
            {
                msg = string.Format(msg, para);
                string stack = ex.StackTrace.ToString();
                // Replaces the listed namespace words with one-character symbols to shorten the
                // stack text in the dialog.
                stack = stack.Replace("SolraRia_BWT", "$");
                stack = stack.Replace("NinjaTrader", "#");
                stack = stack.Replace("Cbi", "@");
                MessageBox.Show(string.Format("Invalid operation in Final.SOLRARIA.DLL (COM)\r\nFunction: {0}\nID: {1}\nDbg: {4}\nError code: {2}\nStack: {3}DLL Version: 22.0\n\nPlease send the above information to support@indicators.example",
                    msg, id, ex.Message.ToString(), stack, dbg));
                // The throttle state is updated only when a box is actually shown, so a suppressed
                // repeat does not extend the 10-second window.
                lastExceptionId = id;
                showException = DateTime.Now;
            }
            Indicator.msglog("IndicatorsEntry", "ERROR {0} {1}", msg, id);
            Indicator.msglog("IndicatorsEntry", "ERROR {0} {1}", msg, ex.ToString());
            Indicator.msglog("IndicatorsEntry", "ERROR {0} {1}", msg, ex.StackTrace.ToString());
        }

        /// <summary>
        /// Nothing is released here; indicators stay in the static tables until DestroyIndicator
        /// removes them.
        /// </summary>
        public int DeInit() {
            return 0;
        }

        /// <summary>
        /// indName is a short type name that is resolved inside the NinjaTrader.Indicator namespace
        /// of this assembly. Success returns a new positive handle; an unknown type or any
        /// exception returns -1.
        /// </summary>
        public int CreateIndicator(string indName) {
            try {
                Indicator ind = NewIndicator(string.Format("NinjaTrader.Indicator.{0}", indName));
                if (ind == null) {
                    return -1;
                }
                lock (IndicatorList) {
                    // The counter is raised under the lock, so concurrent calls get distinct ids.
                    // It starts at 0, so the first handle is 1 and 0 is never issued.
                    IndicatorId++;
                    IndicatorList.Add(IndicatorId, ind);
                    // Each indicator gets its own string register. TakeStringId and GetString
                    // depend on this entry existing for the id.
                    userMsgs.Add(IndicatorId, new MessageRegister());
                }
                return IndicatorId;
            } catch (Exception ex) {
                Indicator.msglog("IndicatorsEntry", "ERROR CreateIndicator {0} Failed!", indName);
                Indicator.msglog("IndicatorsEntry", "ERROR CreateIndicator {0} Failed!", ex.ToString());
                Indicator.msglog("IndicatorsEntry", "ERROR CreateIndicator {0} Failed!", ex.StackTrace.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Assembly.CreateInstance returns null when the type name is not found. A found type that
        /// is not an Indicator makes the cast throw, and CreateIndicator catches that.
        /// </summary>
        private NinjaTrader.Indicator.Indicator NewIndicator(string indicatorTypeName) {
            Indicator ind = (Indicator)this.GetType().Assembly.CreateInstance(indicatorTypeName);
            // Hosted indicators are told they run under this bridge before anything else touches
            // them.
            if (ind is IIndicatorHost) {
                IIndicatorHost o = (IIndicatorHost)ind;
                o.SetSolraRia();
            }
            if (ind == null) {
                Indicator.msglog("IndicatorsEntry", "CreateIndicator ind == null FAILED TO CREATE INDICATOR");
            } else {
                Indicator.msglog("IndicatorsEntry", "CreateIndicator {0} id:{1} name: {2} Success!", indicatorTypeName, IndicatorId, ind.GetType().Name);
            }
            return ind;
        }

        /// <summary>
        /// An id that is not registered is ignored and still returns 0. The debug value is only
        /// logged. The indicator is removed from the tables but not terminated here.
        /// </summary>
        public int DestroyIndicator(int id, double debug) {
            try {
                Indicator.msglog("IndicatorsEntry", "RemoveIndicator {0} DEBUG: {1}", id, debug);
                lock (IndicatorList) {
                    if (IndicatorList.ContainsKey(id)) {
                        Indicator.msglog("IndicatorsEntry", "RemoveIndicator {0}", id);
                        IndicatorList.Remove(id);
                        // The string register goes with the indicator, so string handles issued
                        // for this id stop resolving in GetString.
                        userMsgs.Remove(id);
                    }
                }

            } catch (Exception ex) {
                Indicator.msglog("IndicatorsEntry", "ERROR DestroyIndicator {0} Failed!", id);
                Indicator.msglog("IndicatorsEntry", "ERROR DestroyIndicator {0} Failed!", ex.ToString());
                Indicator.msglog("IndicatorsEntry", "ERROR DestroyIndicator {0} Failed!", ex.StackTrace.ToString());
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Writes process-wide Core settings, so every indicator sees the most recent directories.
        /// </summary>
        public int SetDirectories(string installDir, string userDir) {
            Core.InstallDir = installDir;
            Core.UserDataDir = userDir;
            return 0;
        }

        /// <summary>
        /// period must name a PeriodType member exactly, because Enum.Parse is case-sensitive here.
        /// A wrong name, or an id that is not registered (KeyNotFoundException), is logged and
        /// returns -1.
        /// </summary>
        public int Setup(int id, string symbolName, double tickSize, double pointValue, string period, double periodValue) {
            try {
                Indicator ind = IndicatorList[id];
                // The Bars object is backed by a BarDataImp so that Bar can later push host bars
                // into it through AddBarExternal.
                VIXLib.BarDataImp bDataImp = new VIXLib.BarDataImp();
                Bars ninjaBars = new Bars(bDataImp);
                ninjaBars.Instrument.MasterInstrument.PointValue = pointValue;
                ninjaBars.Instrument.MasterInstrument.TickSize = tickSize;
                ninjaBars.Instrument.FullName = symbolName;
                PeriodType pt = (PeriodType)Enum.Parse(typeof(PeriodType), period);
                ninjaBars.Period = new Period(pt, periodValue, MarketDataType.Last);
                Indicator.msglog("IndicatorsEntry", "Set NTBars {0}", ninjaBars.GetType());
                // Input must be assigned before SetUp, so the indicator initialises against this
                // bar series.
                ind.Input = ninjaBars;
                ind.SetUp();

                return 0;
            } catch (Exception ex) {
                LogException( "Setup", ex, id);
                return -1;
            }
        }

        /// <summary>
        /// Binds the indicator to the chart and also adds it to the chart's indicator list, so the
        /// chart paints it.
        /// </summary>
        public int SetChartControl(int id, ChartControl chartControl) {
            try {
                Indicator ind = IndicatorList[id];
                ind.SetChartControl(chartControl);
                chartControl.indicators.Add(ind);
                return 0;
            } catch (Exception ex) {
                LogException("SetChartControl", ex, id);
                return -1;
            }
        }

        /// <summary>
        /// Used by Bar when the host restarts history. It builds a fresh indicator of the same
        /// concrete type and gives it an empty bar series with the old instrument settings and
        /// period. The new indicator takes over the same id, and the old one is terminated. The
        /// string register keyed by the id is left untouched.
        /// </summary>
        public Indicator Clone(int id) {
            Indicator oldInd = IndicatorList[id];
            Indicator newInd = NewIndicator(oldInd.GetType().FullName);
            VIXLib.BarDataImp bDataImp = new VIXLib.BarDataImp();
            Bars ninjaBars = new Bars(bDataImp);
            ninjaBars.Instrument.MasterInstrument.PointValue = oldInd.Bars.Instrument.MasterInstrument.PointValue;
            ninjaBars.Instrument.MasterInstrument.TickSize = oldInd.Bars.Instrument.MasterInstrument.TickSize;
            ninjaBars.Instrument.FullName = oldInd.Bars.Instrument.FullName;
            ninjaBars.Period = oldInd.Bars.Period;
            Indicator.msglog("IndicatorsEntry", "Indicator Clone {0}", id);
            // Parameters are copied before Input and SetUp, so setup runs with the user's settings
            // and not the defaults.
            CopyProperties(oldInd, newInd);
            newInd.Input = ninjaBars;
            newInd.SetUp();
            // The new indicator is stored under the same handle before the old one is terminated,
            // so the host keeps using its existing id.
            IndicatorList[id] = newInd;
            oldInd.Terminate(); 
            return newInd;
        }

        /// <summary>
        /// Only properties declared on the concrete type itself are copied, not inherited ones. A
        /// property is copied when it carries a DisplayNameAttribute, or when it carries a
        /// CategoryAttribute and is writable. Every other declared property is logged as ignored.
        /// </summary>
        private void CopyProperties(Indicator aSource, Indicator aDestiny) {
            Type type = aSource.GetType();
            MemberInfo[] memberInfos = type.GetMembers();
            SortedDictionary<string, PropertyInfo> parameterList = new SortedDictionary<string, PropertyInfo>();
            foreach (MemberInfo memberInfo in memberInfos) {
                if (memberInfo is PropertyInfo) {
                    PropertyInfo pi = (PropertyInfo)memberInfo;
                    if (pi.DeclaringType.FullName == type.FullName) {
                        bool cp = false;
                        try {
                            object[] attrs = pi.GetCustomAttributes(false);
                            foreach (object attr in attrs) {
                                if (attr is DisplayNameAttribute || (attr is System.ComponentModel.CategoryAttribute && pi.CanWrite)) {
                                    cp = true;
                                }
                            }
                        } catch (Exception) {
                            // If reading the attributes throws, Pen-typed properties are still
                            // copied and every other type is only logged.
                            if (pi.PropertyType.ToString() == "System.Drawing.Pen") {
                                cp = true;
                            }else{
                                Indicator.msglog("IndicatorsEntry", "ERROR Reflection problem pi.GetCustomAttributes {0} {1} M: {2}", 
                                    memberInfo.Name, memberInfo.ReflectedType, memberInfo);
                            }
                          }
                        if (cp) {
                            object v = pi.GetValue(aSource, null);
                            pi.SetValue(aDestiny, v, null);
                        } else {
                            Indicator.msglog("IndicatorsEntry", "IGNORE Copy parameter: {0}", pi.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one semicolon-separated line per call to a fixed file path. Append mode creates
        /// the file if it does not exist.
        /// </summary>
        protected void LogDataEvent(long time, double open, double high, double low, double close, int volume) {
            using (StreamWriter sw = new StreamWriter(@"C:\ntDataLog.txt", true))
                sw.WriteLine(string.Format("{0};{1};{2};{3};{4};{5}", time.ToString("yyyy.MM.dd HH:mm:ss"), open, high, low, close, volume));
        }

        /// <summary>
        /// Forwards host text to the shared log; the return is 0, or -1 if logging throws.
        /// </summary>
        public int log(string msg) {
            try {
                Indicator.msglog("SOLRARIA", msg);
                return 0;
            }catch (Exception ex) {
                LogException("log", ex, 0);
                return -1;
            }
        }

        public int SetDiagnostic(int flag) {
            // Any nonzero flag sets licenseCheckPassed to true, and zero sets it to false.
            Indicator.licenseCheckPassed = (flag != 0);
            return 0;
        }

        /// <summary>
        /// Inserts or overwrites key in the indicator's bar-id map under the table lock. It returns
        /// 0 when stored, and -1 when the indicator is not a host, has no PlotObjects, or has no
        /// map. An id that is not registered throws KeyNotFoundException to the caller, because
        /// there is no try here.
        /// </summary>
        public int MapAdd(int id, long key, long value) {
            lock (IndicatorList) {
                Indicator ind = IndicatorList[id];
                if (ind is IIndicatorHost) {
                    PlotObjects po = ((IIndicatorHost)ind).PlotObject;
                    if (po != null) {
                        if (po.BarIdMap != null) {
                            if (po.BarIdMap.ContainsKey(key)) {
                                po.BarIdMap[key] = value;                                
                            } else {
                                po.BarIdMap.Add(key, value);
                            }
                            return 0;
                        } else {
                            Indicator.msglog("SOLRARIA", "MapAdd po.BarIdMap == null");
                        } 
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads a value stored by MapAdd; -1 means the key is absent or the indicator is not a
        /// host. Unlike MapAdd, it takes no lock.
        /// </summary>
        public long MapGet(int id, long key) {
            Indicator ind = IndicatorList[id];
            if (ind is IIndicatorHost) {
                PlotObjects po = ((IIndicatorHost)ind).PlotObject;
                if (po != null && po.BarIdMap.ContainsKey(key)) {
                    return po.BarIdMap[key];
                }
            }
            return -1;
        }

        /// <summary>
        /// Expects "MM/dd/yyyy HHMM", where the time is an integer of hours times 100 plus minutes.
        /// For example, a time part of 1430 becomes 14:30:00. The date part must match the format
        /// exactly in the invariant culture.
        /// </summary>
        private DateTime ParseDateTime(string ts) {
            string[] parts = ts.Split(new char[] { ' ' });
            DateTime dt = DateTime.ParseExact(parts[0], "MM/dd/yyyy", CultureInfo.InvariantCulture);
            int hours = Convert.ToInt32(parts[1]);
            dt = new DateTime(dt.Year, dt.Month, dt.Day, hours / 100, hours % 100, 0);
            return dt;
        }

        /// <summary>
        /// Converts the host's text timestamp with ParseDateTime and hands off to Bar.
        /// </summary>
        public int BarTS(int id, int barNo, string time, double open, double high, double low, double close, int volume, int historical) {
            return Bar(id, barNo, ParseDateTime(time), open, high, low, close, volume, historical);
        }

        /// <summary>
        /// time is seconds since the Unix epoch. For example, 90 becomes 00:01:30 on the epoch day,
        /// and the date carries no time-zone conversion.
        /// </summary>
        public int Bar_eSignal(int id, int barNo, double time, double open, double high, double low, double close, int volume, int historical) {
            DateTime date0 = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime d2 = date0.AddSeconds(time);
            return Bar(id, barNo, d2, open, high, low, close, volume, historical);
        }

        /// <summary>
        /// The central bar feed. When historical is 0 or 1, the bar goes into the main series and
        /// the indicator updates; the method then returns 0. When historical is 2 or more, the bar
        /// goes only into the secondary Bars2 series of an IMarketDataHost, and that series is
        /// created on first use. An id that is not registered, or a series that was not set up, is
        /// logged; either way the call returns -1.
        /// </summary>
        public int Bar(int id, int barNo, DateTime time, double open, double high, double low, double close, int volume, int historical) {
            try {
                if (id >= 0) {
                    Indicator ind = IndicatorList[id];
                    if (ind != null) {
                        if (historical < 2) {
                            if (ind.Input is DataSeriesHelper) {
                                DataSeriesHelper dsh = (DataSeriesHelper)ind.Input;
                                if (dsh.DataSeries is Bars) {
                                    Bars ninjaBars = (Bars)dsh.DataSeries;
                                    // If barNo 1 arrives while the series already holds more than
                                    // one bar, the host has restarted its history. The indicator
                                    // is rebuilt through Clone with an empty series, so bars are
                                    // not appended twice. The local ind, dsh and ninjaBars must
                                    // then be refreshed from the clone.
                                    if (ninjaBars.Count > 1 && barNo == 1) {
                                        Indicator.msglog("SOLRARIA", "Going to clone indicator, {0} {1} id:{2}", ninjaBars.Count, barNo, id);
                                        ind = Clone(id);
                                        dsh = (DataSeriesHelper)ind.Input;
                                        ninjaBars = (Bars)dsh.DataSeries;
                                    }
                                    ((VIXLib.BarDataImp)ninjaBars.Input).AddBarExternal(barNo, time, open, high, low, close, volume);
                                    // 0 marks a live bar and 1 a historical one. This flag is
                                    // later read by GetDrawObjects.
                                    ind.Historical = (historical != 0);
                                    ind.Update();
                                    return 0;
                                } else {
                                    Indicator.msglog("SOLRARIA", "Failure on branch: B ind.Input -> {0}", "" + (dsh.DataSeries != null));
                                    Indicator.msglog("SOLRARIA", "Failure on branch: B ind.Input -> {0}", "" + dsh.DataSeries.GetType());
                                }                        
                            } else {
                                Indicator.msglog("SOLRARIA", "Failure on branch: A ind.Input -> {0}", "" + ind.Input.GetType());
                            }
                            // Reached when Input is not a DataSeriesHelper over Bars, which
                            // happens when Setup did not run or failed. The exception is caught
                            // below and reported through LogException.
                            throw new Exception("Error in bars series, seem indicator was not correctly initialized.");
                        } else {
                            if (ind is IMarketDataHost) {
                                if (((IMarketDataHost)ind).Bars2 == null) {
                                    Indicator.msglog("SOLRARIA", "Create Bars2");
                                    // The secondary series copies the primary series' instrument
                                    // settings and period, so both series describe the same
                                    // symbol.
                                    VIXLib.BarDataImp bDataImp = new VIXLib.BarDataImp();
                                    Bars ninjaBars = new Bars(bDataImp);
                                    ninjaBars.Instrument.MasterInstrument.PointValue = ind.Bars.Instrument.MasterInstrument.PointValue;
                                    ninjaBars.Instrument.MasterInstrument.TickSize = ind.Bars.Instrument.MasterInstrument.TickSize;
                                    ninjaBars.Instrument.FullName = ind.Bars.Instrument.FullName;
                                    ninjaBars.Period = ind.Bars.Period;
                                    ((IMarketDataHost)ind).Bars2 = ninjaBars;
                                }   
                                ((VIXLib.BarDataImp)((IMarketDataHost)ind).Bars2.Input).AddBarExternal(barNo, time, open, high, low, close, volume);
                            }
                        }
                    } else {
                        Indicator.msglog("IndicatorsEntry", "ERROR calling BAR {0} Indicator not found!", id);
                    }
                } else {
                    Indicator.msglog("IndicatorsEntry", "ERROR calling BAR {0} invalid id", id);
                }
            } catch (Exception ex) {
                LogException("Bar", ex, id);                
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Passes one tick to the indicator, stamped with the local time. The integer is cast
        /// directly to MarketDataType, so the host must send that enum's numeric values.
        /// </summary>
        public int MarketData(int id, int marketDataType, double price, int volume) {
            try {
                Indicator ind = IndicatorList[id];
                ind.UpdateMarketData(new MarketDataEventArgs(DateTime.Now, (MarketDataType)marketDataType, price, volume));
                return 0;
            } catch (Exception ex) {
                LogException("MarketData", ex, id);
                return -1;
            }
        }

        /// <summary>
        /// color is reset to 0 first. An indicator that is not a host, or has no paint color,
        /// reports 0 and still returns 0. Only an exception returns -1.
        /// </summary>
        public int GetBarColor(int id, ref int color) {
            try {
                color = 0;
                Indicator ind = IndicatorList[id];
                if (ind != null) {
                    if (ind is IIndicatorHost) {
                        color = takeColor(((IIndicatorHost)ind).GetPaintBarColor());
                    }
                }
                return 0;
            }catch (Exception ex) {
                LogException("GetBarColor", ex, id);
                return -1;
            }
        }

        /// <summary>
        /// Enumerator over removed or changed objects, one object per call. Each call returns the
        /// hash code of ChangedObjects[BarCursor] and advances the cursor. Once the cursor passes
        /// the end, every listed object is dropped from ObjectsById, the list is cleared, the
        /// cursor goes back to 0 and the call returns 0. For example, with two entries the calls
        /// return hashA, then hashB, then 0.
        /// </summary>
        public long GetDrawObject_Removed(int id) {
            dbg = 1;
            try {
                dbg = 2;
                dbg = 3;
                Indicator ind = IndicatorList[id];
                dbg = 4;
                if (ind != null) {
                    if (ind is IIndicatorHost) {
                        dbg = 5;
                        PlotObjects ip = ((IIndicatorHost)ind).PlotObject;
                        dbg = 6;
                        if (ip != null) {
                            if (ip.ChangedObjects != null) {
                                dbg = 7;
                                if (ip.BarCursor >= 0 && ip.BarCursor < ip.ChangedObjects.Count) {
                                    dbg = 8;
                                    PlotObjects.PlotObject o = ip.ChangedObjects[ip.BarCursor];
                                    dbg = 9;
                                    var objectTag = o.Tag;
                                    dbg = 10;
                                    ip.BarCursor++;
                                    dbg = 11;
                                    long retVal = o.GetHashCode();
                                    dbg = 12;
                                    return retVal;
                                } else {
                                    dbg = 13;
                                    // The handles stop resolving only here. GetDraw_* calls for
                                    // these tags therefore still work while the host walks the
                                    // list, and fail after it ends.
                                    foreach (PlotObjects.PlotObject o in ip.ChangedObjects){
                                        dbg = 14;
                                        ip.ObjectsById.Remove(o.GetHashCode());
                                    }
                                    dbg = 16;
                                    ip.ChangedObjects.Clear();
                                }
                            }
                            dbg = 15;
                            // Also resets the cursor when ChangedObjects is null, so the next
                            // cycle starts from the first entry.
                            ip.BarCursor = 0;
                            dbg = 17;
                        }
                    }
                }
                dbg = 18;
                return 0;
            }catch (Exception ex) {
                LogException("GetDrawObject_Removed", ex, id);
                return 0;
            }
        }

        /// <summary>
        /// Enumerator over draw objects to publish, one per call. It returns an object's hash code,
        /// which serves as the tag for GetDraw_* calls, or 0 when no more objects qualify. The key
        /// enumerator is kept on the PlotObjects between calls, so each call resumes where the
        /// previous one stopped.
        /// </summary>
        public long GetDrawObjects(int id) {
            dbg = 20;
            try {
                dbg = 21;
                Indicator ind = IndicatorList[id];
                dbg = 22;
                if (ind != null) {
                    if (ind is IIndicatorHost) {
                        dbg = 23;
                        PlotObjects iPlot = ((IIndicatorHost)ind).PlotObject;
                        dbg = 24;
                        if (iPlot != null && iPlot.ObjectsByTag != null) {
                            dbg = 25;
                            // The enumerator is created lazily on first use and is not reset here.
                            // An exhausted enumerator keeps returning 0 until something else sets
                            // KeyEnumerator back to null.
                            if (iPlot.KeyEnumerator == null) {
                                dbg = 26;
                                iPlot.KeyEnumerator = iPlot.ObjectsByTag.Keys.GetEnumerator();                                
                            }
                            dbg = 27;
                            int currentBar = iPlot.CurrentBar;
                            dbg = 28;
                            while (iPlot.KeyEnumerator.MoveNext()) {
                                dbg = 29;
                                PlotObjects.PlotObject o = iPlot.ObjectsByTag[iPlot.KeyEnumerator.Current];
                                dbg = 30;
                                // An object qualifies if it is marked committed, or if it was
                                // published on the current bar and is neither an alert nor a sound
                                // object. The exclusion stops alerts and sounds from firing again
                                // within the same bar.
                                if (o.IsCommitted  || (o.PublishBar == currentBar && !(o is PlotObjects.AlertObject) && !(o is PlotObjects.PlayObject)) ) {
                                    dbg = 31;
                                    // The delay check applies only when the indicator is
                                    // historical and the prefix equals the starred string. In that
                                    // case an object whose start bar, or whose segment end bar,
                                    // lies beyond the current bar is held back and only logged. In
                                    // every other case the object passes.
                                    if (!ind.Historical || Indicator.licenseProductPrefix != "*TradeStation" || (o.StartBar <= currentBar && (!(o is PlotObjects.SegmentObject) || ((PlotObjects.SegmentObject)o).EndBar <= currentBar))){
                                        dbg = 32;
                                        // Clearing IsCommitted and stamping PublishBar means the
                                        // object comes back on later calls only if it is committed
                                        // again, or during the same bar through the PublishBar
                                        // rule.
                                        o.IsCommitted = false;
                                        o.PublishBar = currentBar;
                                        // Registers the object under the hash-code handle that the
                                        // host receives, so GetPlotObject can find it later.
                                        iPlot.ObjectsById[o.GetHashCode()] = o;
                                        dbg = 33;
                                        return o.GetHashCode();
                                    } else {
                                        dbg = 34;
                                        if (!(o is PlotObjects.SegmentObject)) {
                                            Indicator.msglog("IndicatorsEntry", "Shape Object point to the future, delay publish {0} {1} {2}", o.StartBar, currentBar, ind.Historical);
                                        } else {
                                            Indicator.msglog("IndicatorsEntry", "Object point to the future, delay publish {0} {1} {2} {3}", 
                                                o.StartBar, ((PlotObjects.SegmentObject)o).EndBar, currentBar, ind.Historical);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                dbg = 35;
            }catch (Exception ex) {
                Indicator.msglog("IndicatorsEntry", "ERROR {0} {1}", "GetDrawObjects", id);
                Indicator.msglog("IndicatorsEntry", "ERROR {0} {1}", "GetDrawObjects", ex.ToString());
                Indicator.msglog("IndicatorsEntry", "ERROR {0} {1}", "GetDrawObjects", ex.StackTrace.ToString());
                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Resolves a handle from GetDrawObjects back to its object. It returns null when the
        /// indicator is not a host, has no PlotObjects, or the handle is not registered.
        /// Exceptions, such as an id that is not registered, are logged and also give null.
        /// </summary>
        private PlotObjects.PlotObject GetPlotObject(int indicatorId, long tag) {
            try {
                Indicator ind = IndicatorList[indicatorId];
                if (ind is IIndicatorHost) {
                    PlotObjects ip = ((IIndicatorHost)ind).PlotObject;
                    if (ip != null && ip.ObjectsById.ContainsKey(tag))  {
                        return ip.ObjectsById[tag];
                    }
                }
                return null;
            } catch (Exception ex) {
                LogException("GetPlotObject", ex, indicatorId);
                return null;
            }
        }

        /// <summary>
        /// Maps the object class to the host's shape code: 1 line, 2 text, 3 marker, 4 rectangle, 5
        /// sound, 6 alert. An unknown handle returns -1. The checks run in this order and the first
        /// match wins, so a subclass of marker (for example an arrow marker) reports 3.
        /// </summary>
        public int GetDrawObjectType(int id, long tag) {
            PlotObjects.PlotObject o = GetPlotObject(id, tag);
            if (o != null) {
                string motype = o.GetType().Name;
                if (o is PlotObjects.LineObject) {
                    return 1;
                }
                if (o is PlotObjects.TextObject) {
                    return 2;
                }
                if (o is PlotObjects.MarkerObject) {
                    return 3;
                }
                if (o is PlotObjects.RectangleObject) {
                    return 4;
                }
                if (o is PlotObjects.PlayObject) {
                    return 5;
                }
                if (o is PlotObjects.AlertObject) {
                    return 6;
                }
                Indicator.msglog("IndicatorsEntry", "ERROR Unknown object type {0} type:{1}", tag, motype);
            }
            return -1;
        }

        /// <summary>
        /// Known colors return their table code. Any other color is packed as 0xRRGGBB, with alpha
        /// dropped. For example, ARGB (255, 10, 20, 30) gives 0x0A141E, which is 660510.
        /// </summary>
        private int takeColor(Color aColor) {
            if (KnownColors.Count > 0 && KnownColors.ContainsKey(aColor)) {
                return KnownColors[aColor];
            }
            int argb = aColor.ToArgb();
            long result = (argb & 0xFFFFFF);
            return (int)result;
        }

        /// <summary>
        /// Center gives 0, Far gives 1 and Near gives -1; any other value also gives 0.
        /// GetDraw_Text uses this helper for both the horizontal and the vertical alignment.
        /// </summary>
        private int takeDrawHorizontalTextAlignment(StringAlignment drawHorizontalTextAlignment) {
            if (drawHorizontalTextAlignment == StringAlignment.Center) {
                return 0;
            } else if (drawHorizontalTextAlignment == StringAlignment.Far) {
                return 1;
            } else	if (drawHorizontalTextAlignment == StringAlignment.Near) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Fills the ref outputs only when the handle resolves to a text object. Otherwise the
        /// caller's values are left as they were. It returns 0 even on failure, with the failure
        /// only logged. The text and font name come back as string handles that the host resolves
        /// through GetString.
        /// </summary>
        public int GetDraw_Text(int id, long tag, ref int text, ref int barNo, ref double price, ref int color, 
            ref int fontName, ref double fontSize, ref int hAlign, ref int vAlign) {
            try {
                PlotObjects.PlotObject o = GetPlotObject(id, tag);
                if (o != null && o is PlotObjects.TextObject) {
                    PlotObjects.TextObject bt = (PlotObjects.TextObject)o;
                    text = TakeStringId(id, bt.Text);
                    // The bar is reported relative to the current bar, as converted by
                    // TransformBarNo.
                    barNo = TransformBarNo(id, bt.StartBar);
                    price = bt.StartPrice;
                    color = takeColor(bt.TextColor);
                    fontName = TakeStringId(id, bt.TextFont.Name);
                    fontSize = bt.TextFont.Size;
                    hAlign = takeDrawHorizontalTextAlignment(bt.TextFormat.Alignment);
                    vAlign = takeDrawHorizontalTextAlignment(bt.LabelVerticalAlign);
                }
            } catch (Exception ex) {
                LogException("GetDraw_Text", ex, id);
            }
            return 0;
        }
        


        /// <summary>
        /// Fills the outputs for a marker handle; on a type mismatch or a miss, the outputs keep
        /// the caller's values. frame is 1 when the marker has an outline. direction is 1 above the
        /// bar and -1 below it. markerPlotMode is 0 unless the marker is an arrow marker, whose
        /// ShapeType is passed through.
        /// </summary>
        public int GetDraw_Marker(int id, long tag, ref int text, ref int barNo, ref double price, ref int textColor,
            ref int fontName, ref double fontSize, ref int frame, ref int markerColor, ref int direction, ref int width, ref int markerPlotMode) {
            try {
                PlotObjects.PlotObject o = GetPlotObject(id, tag);
                if (o != null && o is PlotObjects.MarkerObject) {
                    PlotObjects.MarkerObject bt = (PlotObjects.MarkerObject)o;
                    text = TakeStringId(id, bt.Label);
                    barNo = TransformBarNo(id, bt.StartBar);
                    price = bt.StartPrice;
                    textColor = takeColor(bt.LabelBrush.Color);
                    fontName = TakeStringId(id, bt.LabelFont.Name);
                    fontSize = bt.LabelFont.Size;
                    width = bt.MarkerSize;
                    frame = bt.HasOutline ? 1 : 0;
                    markerColor = takeColor(bt.PlotColor);
                    direction = bt.IsAbove ? 1 : -1;
                    markerPlotMode = 0;
                    if (o is PlotObjects.ArrowMarkerObject) {
                        markerPlotMode =((PlotObjects.ArrowMarkerObject)bt).ShapeType;
                    }
                    
                }
            } catch (Exception ex) {
                LogException("GetDraw_Marker", ex, id);
            }
            return 0;
        }

        /// <summary>
        /// By default it converts an absolute bar index into bars-ago from the current bar. For
        /// example, CurrentBar 250 and StartBar 240 give 10. For the one platform prefix compared
        /// here, a bar that is not in the future (bars-ago at least 0) is instead encoded as days
        /// since the fixed base date times 10000, plus HHMM. A bar 10 days after the base at 14:30
        /// gives 101430. It returns 0 when the indicator is not a host or has no PlotObjects.
        /// </summary>
        private int TransformBarNo(int indicatorId, int barNoAbs) {
            int barNoReal = 0;
            Indicator ind = IndicatorList[indicatorId];
            if (ind is IIndicatorHost) {
                PlotObjects po = ((IIndicatorHost)ind).PlotObject;
                if (po != null) {
                    barNoReal = po.CurrentBar - barNoAbs;
                    if (Indicator.licenseProductPrefix == "TradeStation") {
                        if (barNoReal >= 0 && ind.Input is DataSeriesHelper) {
                            DataSeriesHelper dsh = (DataSeriesHelper)ind.Input;
                            if (dsh.DataSeries is Bars) {
                                Bars ninjaBars = (Bars)dsh.DataSeries;
                                IBar bar = ninjaBars.Get(barNoAbs);
                                DateTime dt = bar.Time;
                                // The int cast applies to TotalDays before the multiply, so only
                                // whole days enter the day part.
                                barNoReal = (int)(dt.Date - new DateTime(2000, 1, 1)).TotalDays * 10000
                                + (bar.Time.Hour * 100 + bar.Time.Minute);
                            }
                        }
                    }
                }
            }
            return barNoReal;
        }

        /// <summary>
        /// Both ends are converted with TransformBarNo. width truncates PenWidth to an integer, and
        /// style is the numeric DashStyle value. A miss leaves the outputs unchanged and still
        /// returns 0; only an exception returns -1.
        /// </summary>
        public int GetDraw_Line(int id, long tag, ref int barNo1, ref double price1, ref int barNo2, ref double price2, ref int width, ref int color, ref int style) {
            try {
                PlotObjects.PlotObject o = GetPlotObject(id, tag);
                if (o != null && o is PlotObjects.LineObject) {
                    PlotObjects.LineObject bt = (PlotObjects.LineObject)o;
                    barNo1 = TransformBarNo(id, bt.StartBar);
                    price1 = bt.StartPrice;
                    barNo2 = TransformBarNo(id, bt.EndBar);
                    price2 = bt.EndPrice;
                    width = (int)bt.PenWidth;
                    style = (int)bt.LineDashStyle;
                    color = takeColor(bt.PlotColor);
                }
                return 0;
            }catch (Exception ex) {
                Indicator.msglog("GetDraw_Line", "ERROR GetDraw_Line {0} Failed!", id);
                Indicator.msglog("GetDraw_Line", "ERROR GetDraw_Line {0} Failed!", ex.ToString());
                Indicator.msglog("GetDraw_Line", "ERROR GetDraw_Line {0} Failed!", ex.StackTrace.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Same conversions as GetDraw_Line but without a dash style. There is no try here, so an
        /// exception from TransformBarNo reaches the caller.
        /// </summary>
        public int GetDraw_Rectangle(int id, long tag, ref int barNo1, ref double price1, ref int barNo2, ref double price2, ref int width, ref int color) {
            PlotObjects.PlotObject o = GetPlotObject(id, tag);
            if (o != null && o is PlotObjects.RectangleObject) {
                PlotObjects.RectangleObject bt = (PlotObjects.RectangleObject)o;
                barNo1 = TransformBarNo(id, bt.StartBar);
                price1 = bt.StartPrice;
                barNo2 = TransformBarNo(id, bt.EndBar);
                price2 = bt.EndPrice;
                width = (int)bt.PenWidth;
                color = takeColor(bt.PlotColor);
            }
            return 0;
        }

        /// <summary>
        /// fileName receives a string handle for the sound file; it stays unchanged when the handle
        /// is not a sound object.
        /// </summary>
        public int GetObject_PlaySound(int id, long tag, ref int fileName) {
            try {
                PlotObjects.PlotObject o = GetPlotObject(id, tag);
                if (o != null && o is PlotObjects.PlayObject) {
                    PlotObjects.PlayObject bt = (PlotObjects.PlayObject)o;
                    fileName = TakeStringId(id, bt.PlayFile);
                }
            } catch (Exception ex) {
                LogException("GetObject_PlaySound", ex, id);
            }
            return 0;
        }

        /// <summary>
        /// The message comes from AlertId and the two colors are converted with takeColor.
        /// emailSubject receives the string handle of the object's SoundFile text.
        /// </summary>
        public int GetObject_Alert(int id, long tag, ref int msg, ref int foreColor, ref int backColor, ref int emailSubject) {
            try {
                PlotObjects.PlotObject o = GetPlotObject(id, tag);
                if (o != null && o is PlotObjects.AlertObject) {
                    PlotObjects.AlertObject bt = (PlotObjects.AlertObject)o;
                    msg = TakeStringId(id, bt.AlertId);
                    foreColor = takeColor(bt.AlertForeground);
                    backColor = takeColor(bt.AlertBackground);
                    emailSubject = TakeStringId(id, bt.SoundFile);
                }
            } catch (Exception ex) {
                LogException("GetObject_Alert", ex, id);
            }
            return 0;
        }

        /// <summary>
        /// barsAgo is converted to an absolute bar before it is forwarded. For example, CurrentBar
        /// 500 and barsAgo 3 give bar 497. The call is ignored when there is no PlotObjects.
        /// </summary>
        public int SetMouseClick(int id, int barsAgo, double price) {
            Indicator ind = IndicatorList[id];
            if (ind is IIndicatorHost) {
                IIndicatorHost indIm = (IIndicatorHost)ind;
                PlotObjects po = indIm.PlotObject;
                if (po != null) {
                    indIm.SetMouseClick(po.CurrentBar - barsAgo, price);
                }
            }
            return 0;
        }

        public int ClearMouseClicks(int id) {
            Indicator ind = IndicatorList[id];
            if (ind is IIndicatorHost) {
                IIndicatorHost indIm = (IIndicatorHost)ind;
                indIm.ClearMouseClicks();
            }
            return 0;
        }

        /// <summary>
        /// Forwards an opaque operation string to a hosted indicator. Indicators that are not hosts
        /// ignore it and still return 0.
        /// </summary>
        public int ButtonOp(int id, string op) {
            try {
                Indicator ind = IndicatorList[id];
                if (ind is IIndicatorHost) {
                    IIndicatorHost indIm = (IIndicatorHost)ind;
                    indIm.ButtonOp(op);
                }
                return 0;
            } catch (Exception ex) {
                LogException("ButtonOp", ex, id);
                return -1;
            }
        }

        /// <summary>
        /// A property name may carry a qualifier after a colon, such as "Plot:DashStyle". For a
        /// Pen, only the DashStyle qualifier changes anything, and unrecognised style names fall
        /// back to Solid. Color names go through Color.FromName. Dates try the current culture
        /// first, then "yyyy/MM/dd HH:mm", then today's date. Any other type receives the raw
        /// string. An unknown property name fails at pro and returns -1.
        /// </summary>
        public int SetPropertyString(int id, string properyName, string value) {
            try {
                string q;
                properyName = SolveQualifier(properyName, out q);
                Indicator ind = IndicatorList[id];
                PropertyInfo pro = ind.GetType().GetProperty(properyName);
                if (pro.PropertyType.Name == "Pen") {
                    Pen p = (Pen)pro.GetValue(ind, null);
                    // The style names are matched case-insensitively. The Pen returned by the
                    // getter is changed in place and then written back through the setter.
                    if (q == "DashStyle") {
                        DashStyle v = DashStyle.Solid;
                        if (value.ToUpper() == "Solid".ToUpper()) {
                            v = DashStyle.Solid;
                        }
                        if (value.ToUpper() == "Dot".ToUpper()) {
                            v = DashStyle.Dot;
                        }
                        if (value.ToUpper() == "Dash".ToUpper()) {
                            v = DashStyle.Dash;
                        }
                        if (value.ToUpper() == "DashDot".ToUpper()) {
                            v = DashStyle.DashDot;
                        }
                        if (value.ToUpper() == "DashDotDot".ToUpper()) {
                            v = DashStyle.DashDotDot;
                        }
                        p.DashStyle = v;
                    }
                    Indicator.msglog("SOLRARIA", "SetPropertyString Pen :{0} {1} {2}", properyName, value, p.DashStyle);
                    pro.SetValue(ind, p, null);
                } else if (pro.PropertyType.Name == "Color") {
                    Color color = Color.Gray;
                    try {
                        // Gray is used only if FromName throws.
                        color = Color.FromName(value);
                    } catch (Exception) {
                        color = Color.Gray;
                    }
                    Indicator.msglog("SOLRARIA", "SetPropertyString Color :{0} {1} {2}", value, color, color.ToArgb());
                    pro.SetValue(ind, color, null);
                }else if (pro.PropertyType.Name == "DateTime") {
                    DateTime dt = DateTime.Now.Date;
                    try {
                        dt = DateTime.Parse(value);
                    } catch (Exception ) {
                        try {
                            dt = DateTime.ParseExact(value, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
                        } catch (Exception) {
                            dt = DateTime.Now.Date;
                        }
                    }
                    Indicator.msglog("SOLRARIA", "SetPropertyString DateTime :{0} {1}", value, dt);
                    pro.SetValue(ind, dt, null);
                } else if (pro.PropertyType.BaseType.Name == "Enum") {
                    bool notFound = true;
                    string[] valueList = Enum.GetNames(pro.PropertyType);
                    foreach (string valor in valueList) {
                        if (valor.ToLower().StartsWith(value.ToLower())) {
                            Indicator.msglog("SOLRARIA", "SetPropertyString Enum :{0} {1} {2}", properyName, value, valor);
                            pro.SetValue(ind, Enum.Parse(pro.PropertyType, valor), null);
                            notFound = false;
                            break;
                        }
                    }
                    if (notFound) {
                        Indicator.msglog("SOLRARIA", "Error SetPropertyString Enum Not found:{0} {1}", properyName, value);
                    }
                } else {
                    // Assigns the raw string. A property of any other type throws inside SetValue,
                    // and the call returns -1.
                    pro.SetValue(ind, value, null);
                }
                return 0;
            }catch (Exception ex) {
                LogException("SetProperty", ex, id);
                return -1;
            }
        }
        /// <summary>
        /// The cast requires a string-typed property. Any other type, or an unknown name, is logged
        /// with the indicator type name and returns an empty string.
        /// </summary>
        public string GetPropertyString(int id, string properyName) {
            string containerName = "";
            try {
                Indicator ind = IndicatorList[id];
                containerName = ind.GetType().FullName;
                PropertyInfo pro = ind.GetType().GetProperty(properyName);
                string retVal = (string)pro.GetValue(ind, null);
                return retVal;
            }catch (Exception ex) {
                LogException(string.Format("GetPropertyString {0} Ind:{1} PropertyName:{2}", id, containerName, properyName), ex, id);
                return "";
            }
        }

        /// <summary>
        /// The property must be a bool. The property name is filled into the {0} of the logged
        /// function label.
        /// </summary>
        public int SetPropertyBool(int id, string properyName, bool  value) {
            try {
                Indicator ind = IndicatorList[id];
                PropertyInfo pro = ind.GetType().GetProperty(properyName);
                pro.SetValue(ind, value, null);
                return 0;
            } catch (Exception ex) {
                LogException("SetPropertyBool {0}", ex, id, properyName);
                return -1;
            }
        }

        /// <summary>
        /// Splits "name:qualifier" at the colons and keeps only the first two parts. For example,
        /// "Plot:Width" gives "Plot" and "Width". Without a colon, the qualifier is empty.
        /// </summary>
        private string SolveQualifier(string propertyName, out string q) {
            if (propertyName.Contains(":")) {
                string[] parts = propertyName.Split(new char[] { ':' });
                q = parts[1];
                return parts[0];
            }
            q = "";
            return propertyName;
        }

        /// <summary>
        /// For a Pen, the qualifier "Width" sets the width. Any other qualifier, including none,
        /// treats value as 0xRRGGBB and sets the color with alpha forced to 255, so 16711680
        /// (0xFF0000) gives opaque red. Color properties use the same conversion. TimeSpan
        /// properties read value as HHMM, so 1545 becomes 15 hours 45 minutes. Any other type
        /// receives the int unchanged.
        /// </summary>
        public int SetPropertyInt(int id, string properyName, int value) {
            try {
                string q;
                properyName = SolveQualifier(properyName, out q);
                Indicator ind = IndicatorList[id];
                PropertyInfo pro = ind.GetType().GetProperty(properyName);
                if (pro.PropertyType.Name == "Pen") {
                    Pen p = (Pen)pro.GetValue(ind, null);
                    if (q == "Width") {
                        p.Width = value;
                    } else {
                        p.Color = Color.FromArgb(255, Color.FromArgb(value));
                    }
                    Indicator.msglog("SOLRARIA", "SetPropertyInt {0} {1} Pen :{2} {3} {4}", properyName, q, value, p.Color, p.Width);
                    pro.SetValue(ind, p, null);
                    return 0;
                } else if (pro.PropertyType.Name == "Color") {
                    Indicator.msglog("SOLRARIA", "SetPropertyInt COLOR {0} {1} Color :{2} {3}", properyName, q, value, Color.FromArgb(255, Color.FromArgb(value)));
                    pro.SetValue(ind, Color.FromArgb(255, Color.FromArgb(value)), null);
                    return 0;
                } else if (pro.PropertyType.Name == "TimeSpan") {
                    TimeSpan ts = new TimeSpan(value/100, value % 100, 0);
                    Indicator.msglog("SOLRARIA", "Set timspan property: {0} {1} Span:{2}", properyName, value, ts);
                    pro.SetValue(ind, ts, null);
                    return 0;
                }
                pro.SetValue(ind, value, null);
                return 0;
            }catch (Exception ex) {
                LogException(string.Format("SetPropertyInt: {0}", properyName), ex, id);
                return -1;
            }
        }

        /// <summary>
        /// The property must accept a double; otherwise SetValue throws and the call returns -1.
        /// </summary>
        public int SetPropertyDouble(int id, String properyName, double value) {
            try {
                Indicator ind = IndicatorList[id];
                PropertyInfo pro = ind.GetType().GetProperty(properyName);
                pro.SetValue(ind, value, null);
                return 0;
            }catch (Exception ex) {
                LogException("SetPropertyDouble", ex, id);
                return -1;
            }
        }

        /// <summary>
        /// Reads a plotted value barsAgo bars back, using absolute index CurrentBar minus barsAgo.
        /// For example, CurrentBar 100 and barsAgo 5 read index 95. Requests that go past the first
        /// bar, missing series, values that are not valid plots, NaN and exceptions all return
        /// defaultValue.
        /// </summary>
        public double GetSeriesValue(int id, String seriesName, int barsAgo) {
            try {
                Indicator ind = IndicatorList[id];
                if (ind.CurrentBar >= barsAgo) {
                    DataSeries ds;
                    if (seriesName.StartsWith("Values")) {
                        // The name has the form "Values" plus one separator character plus the
                        // index. Substring(7) skips both, so "Values.1" selects Values[1].
                        string indexList = seriesName.Substring(7);
                        int index = Convert.ToInt32(indexList);
                        PropertyInfo pro = ind.GetType().GetProperty("Values");
                        IList l = (IList)pro.GetValue(ind, null);
                        ds = (DataSeries)l[index];
                    } else {
                        PropertyInfo pro = ind.GetType().GetProperty(seriesName);
                        // A missing property is only logged here. The following GetValue then
                        // throws, and the catch turns that into defaultValue.
                        if (pro == null) {
                            Indicator.msglog("SOLRARIA", "Series {0} not found in type {1}", seriesName, ind.GetType().FullName);
                        }
                        ds = (DataSeries)pro.GetValue(ind, null);
                    }
                    Double retVal = Double.NaN;
                    if (ds != null) {
                        retVal = ds.Get(ind.CurrentBar - barsAgo);
                    } else {
                        Indicator.msglog("SOLRARIA", "Data series is null in GetSeriesValue {0}", seriesName);
                        return defaultValue();
                    }
                    if (ds.IsValidPlot(ind.CurrentBar - barsAgo)) {
                        if (double.IsNaN(retVal)) {
                            return defaultValue();
                        }
                        return retVal;
                    }
                    return defaultValue();
                }
                return defaultValue();
            }catch (Exception ex) {                
                LogException(string.Format("GetSeriesValue ({0})",seriesName), ex, id);
                return defaultValue();
            }
        }

        /// <summary>
        /// Returns -1e7 for the platform prefix compared here, and NaN for every other prefix.
        /// </summary>
        private double defaultValue() {
            if (Indicator.licenseProductPrefix == "TradeStation") {
                return -1e7;
            } 
            return Double.NaN;
        }

        /// <summary>
        /// Pushes a live bar with barNo 0, the current local time and fixed price and volume
        /// values, so that the indicator runs Update through the normal Bar path.
        /// </summary>
        public int BarUpdate(int id) {
            return Bar(id, 0, DateTime.Now, 1500, 1500, 1500, 1500, 10, 0);
        }

        /// <summary>
        /// Returns null when the indicator does not implement ITradeExecutor. An id that is not
        /// registered throws KeyNotFoundException to the calling trade method, which catches it.
        /// </summary>
        private  ITradeExecutor GetBwt(int id) {
            Indicator ind = IndicatorList[id];
            if (ind != null) {
                if (ind is ITradeExecutor) {
                    return (ITradeExecutor)ind;
                }
            }
            return null;
        }

        /// <summary>
        /// In this and the following trade calls, the executor's own result is passed through. An
        /// indicator that cannot trade gives 0, and an exception gives -1.
        /// </summary>
        public int Entry(int id, string name, int direction, int qnt) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.Entry(name, direction, qnt);
                }
                return 0;
            } catch (Exception ex) {
                LogException("Entry", ex, id);
                return -1;
            }
        }

        public int Exit(int id) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.Exit();
                }
                return 0;
            } catch (Exception ex) {
                LogException("Exit", ex, id);
                return -1;
            }
        }

        public int EntryLimit(int id, string name, int direction, double price, int qnt) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.EntryLimit(name, direction, price, qnt);
                }
                return 0;
            } catch (Exception ex) {
                LogException("EntryLimit", ex, id);
                return -1;
            }
        }
    
        public int SetStopLoss(int id, double price) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.SetStopLoss(price);
                }
                return 0;
            } catch (Exception ex) {
                LogException("SetStopLoss", ex, id);
                return -1;
            }
        }

        public int SetProfitTarget(int id, int index, int qnt, double price) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.SetProfitTarget(index, qnt, price);
                }
                return 0;
            } catch (Exception ex) {
                LogException("SetProfitTarget", ex, id);
                return -1;
            }
        }

        public int ExecuteOrder(int id) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.ExecuteOrder();
                }
                return 0;
            } catch (Exception ex) {
                LogException("ExecuteOrder", ex, id);
                return -1;
            }
        }

        public int CancelOrder(int id) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.CancelOrder();
                }
                return 0;
            } catch (Exception ex) {
                LogException("CancelOrder", ex, id);
                return -1;
            }
        }
  

        /// <summary>
        /// Unlike the other trade calls, an exception here also returns 0, so a failure looks like
        /// a flat position.
        /// </summary>
        public int GetPosition(int id) {
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    return bwt.GetPosition();
                }
                return 0;
            } catch (Exception ex) {
                LogException("GetPosition", ex, id);
                return 0;
            }
        }

        /// <summary>
        /// pnl is NaN unless the executor reports a profit. The return is 0 only when a value was
        /// obtained; a non-executor or an exception gives -1.
        /// </summary>
        public int GetProfit(int id, ref double pnl) {
            pnl = Double.NaN;
            try {
                ITradeExecutor bwt = GetBwt(id);
                if (bwt != null) {
                    pnl = bwt.GetProfit();
                    return 0;
                }
            } catch (Exception ex) {
                LogException("GetProfit", ex, id);
            }
            return -1;
        }

        /// <summary>
        /// Logs the id and the incoming msg value, and returns the fixed value 48 whether or not
        /// logging succeeds.
        /// </summary>
        public int Test(int id, ref int msg) {
            try {
                log(string.Format("Current ID {0}, TS Bar = {1}", id, msg));
            }catch (Exception ex) {
                LogException("Test", ex, id);
            }
            return 48;
        }

        /// <summary>
        /// One string register per indicator id. It is created in CreateIndicator, removed in
        /// DestroyIndicator, and kept across Clone because Clone reuses the id.
        /// </summary>
        private static Dictionary<int, MessageRegister> userMsgs = new Dictionary<int, MessageRegister>();
        /// <summary>
        /// The last handle issued. It is only increased, so handles are never reused within the
        /// process.
        /// </summary>
        private static int IndicatorId = 0;
        /// <summary>
        /// One cached string with its slot number and the time it was last looked up.
        /// MessageRegister uses LastUsed to choose which entry to evict.
        /// </summary>
        internal class CacheEntry
        {
            internal string Text;
            internal DateTime LastUsed;
            internal int Id;
            internal CacheEntry(string aMsg, int aMsgId)
            {
                Text = aMsg;
                Id = aMsgId;
                LastUsed = DateTime.Now;
            }

        }
        /// <summary>
        /// A bounded cache of at most 100 strings. localMessage finds the slot for a given text,
        /// and msgList finds the text for a given slot. Slots are reused once the cache is full, so
        /// an old handle can later resolve to different text.
        /// </summary>
        internal class MessageRegister
        {
            /// <summary>
            /// A hit refreshes LastUsed, which protects frequently used strings from eviction. A
            /// miss returns -1.
            /// </summary>
            internal int FindId(string msg)
            {
                if (localMessage.ContainsKey(msg))
                {
                    CacheEntry mess = localMessage[msg];
                    mess.LastUsed = DateTime.Now;
                    return mess.Id;
                }
                return -1;
            }

            /// <summary>
            /// A lookup by slot does not refresh LastUsed. A slot that was never filled throws
            /// ArgumentOutOfRangeException, which GetString turns into "ERROR".
            /// </summary>
            internal string GetText(int msgId)
            {
                CacheEntry mess = msgList[msgId];
                return mess.Text;
            }

            /// <summary>
            /// The caller must ensure msg is not already cached, as TakeStringId does through
            /// FindId; a duplicate would throw on the dictionary Add. Below 100 entries the new
            /// slot is the list count. At 100 entries, pos is 100 and the least recently used entry
            /// gives up its slot. For example, the 101st distinct string overwrites the slot of the
            /// oldest one.
            /// </summary>
            internal int AddText(string msg)
            {
                int pos = msgList.Count;
                if (pos > 99)
                {
                    pos = freeOldestMessages();
                }
                CacheEntry mess = new CacheEntry(msg, pos);
                if (msgList.Count <= pos)
                {
                    msgList.Add(mess);
                }
                else
                {
                    msgList[pos] = mess;
                }
                localMessage.Add(msg, mess);
                return mess.Id;
            }
            
            /// <summary>
            /// Removes the entry with the earliest LastUsed from the text index only; its list slot
            /// is overwritten by the caller. Because the comparison is strict, the first of several
            /// equally old entries is chosen.
            /// </summary>
            private int freeOldestMessages() {
                CacheEntry olderMsg = null;
                DateTime dtg = DateTime.MaxValue;
                foreach (CacheEntry m in localMessage.Values) {
                    if (m.LastUsed < dtg) {
                        olderMsg = m;
                        dtg = m.LastUsed;
                    }
                }
                localMessage.Remove(olderMsg.Text);
                return olderMsg.Id;
            }

            private Dictionary<string, CacheEntry> localMessage = new Dictionary<string, CacheEntry>();

            private List<CacheEntry> msgList = new List<CacheEntry>();
        }

        /// <summary>
        /// Returns -1 for null or empty text. Otherwise it returns the slot plus 1000, so the first
        /// string cached for an indicator comes back as 1000. The indicator must have a register,
        /// which CreateIndicator provides.
        /// </summary>
        private int TakeStringId(int scopeId, string s) {
            if (s == null || s == "") {
                return -1;
            }
            MessageRegister ms = userMsgs[scopeId];
            int value = ms.FindId(s);
            if (value < 0) {
                value = ms.AddText(s);                
            }
            return value + 1000;
        }


        
        /// <summary>
        /// Reverses TakeStringId by subtracting 1000 from the handle, so 1000 reads slot 0. An id
        /// of -1 returns an empty string without a lookup. Unknown ids or slots are logged and give
        /// "ERROR".
        /// </summary>
        public string GetString(int id, int strId) {
            try {
                if (id == -1) {
                    return "";
                }
                dbg = 50.1;
                MessageRegister ms = userMsgs[id];
                dbg = 50.2;
                string value = ms.GetText(strId - 1000);
                return value;
            } catch (Exception ex) {
                LogException("GetString", ex, id);
                return "ERROR";
            }
        }
    }
}
