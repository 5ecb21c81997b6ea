/*
 * A static call surface that forwards each request, keyed by an indicator id, to a single shared
 * IndicatorsEntry. IInit or TSCreateIndicator must run first, because every forwarding method
 * returns a default, mostly -1, while no entry exists. Each call stores a marker in errorCode
 * before the forwarded call and usually another after it. Exceptions are caught and shown in a
 * message box, and the method returns -1. The draw, alert, colour and profit getters fill the
 * shared Int_Out and Double_Out buffers by ref, so callers must read results back through IGetLong
 * or IGetDouble before the next getter overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SolraRia;

namespace SolraRia
{
public class IndDLL
{
    /// <summary>
    /// Shared by every indicator id. It stays null until CreateEntry assigns it.
    /// </summary>
    static IndicatorsEntry InInd = null;
    /// <summary>
    /// Integer result slots 0 to 11, shared by all ids. The getters use a single index space across
    /// both buffers, each position being either an int slot or a double slot. A getter writes only
    /// the slots it passes by ref, so other slots keep values from earlier calls.
    /// </summary>
    static int[] Int_Out = new int[12];
    /// <summary>
    /// Double result slots 0 to 9, read back by IGetDouble. For example, IGetDraw_Line fills
    /// doubles at 1 and 3 and ints at 0, 2, 4, 5 and 6.
    /// </summary>
    static double[] Double_Out = new double[10];
    /// <summary>
    /// It is never reset. If the forwarded call throws, the dialog shows the marker set just before
    /// that call, because the marker after it is never reached.
    /// </summary>
    static double errorCode = 0d;
    /// <summary>
    /// Maps the host object handle to the id returned from ICreateIndicator. Add throws on a duplicate handle,
    /// so each handle must be de-initialised before it is registered again.
    /// </summary>
    static Dictionary<long, int> indicatorIds = new Dictionary<long, int>();
    //----------------------------------------------------------------------
    static int ReportException(string function, Exception exception, int id)
    {
        // Builds the dialog text from the exception message, function name, id and current
        // errorCode, then the exception type name and stack trace.
        string format="Invalid operation in Final.SOLRARIA.DLL\r\n\r\nException {0}\r\n" +
            "Exception Error Message: {1}\r\n" +
            "Function: {2}\n" +
            "ID: {3}\n" +
            "Error code: {4}\n" +
            "DLL Version: 31.0\n" + 
            "Please send the above information to support@indicator-vendor.example\n" + 
            "{5}\n" + 
            "{6}";
        string message = string.Format(format, 
            exception.Message, 0, function, id, errorCode, 
            exception.GetType().Name, exception.StackTrace.ToString());
        System.Windows.Forms.MessageBox.Show(message, "Final DLL",
            System.Windows.Forms.MessageBoxButtons.OK);
        // Inner exceptions are reported recursively, outermost first, with one dialog each. The
        // recursive return value is discarded.
        if (exception.InnerException != null)
        {
            ReportException(function, exception.InnerException, id);
        }
        // Callers pass this -1 straight back as their own failure result.
        return -1;

    }
    //----------------------------------------------------------------------
    static int ReportError(string function, int id)
    {
        // Unlike ReportException, this dialog carries no exception details, only the function
        // name, id and errorCode at the time of failure.
        string message = string.Format("Invalid operation in Final.SOLRARIA.DLL\r\n" +
            "Function: {0}\n" +
            "ID: {1}\n" +
            "Error code: {2}\n" +
            "DLL Version: 21.1\n"+
            "Please send the above information to support@indicator-vendor.example",
             function, id, errorCode);
        System.Windows.Forms.MessageBox.Show(message, "Final DLL",
            System.Windows.Forms.MessageBoxButtons.OK);
        return -1;
    }
    //----------------------------------------------------------------------
    static int CreateEntry(string platform)
    {

        // InInd is assigned before Init runs. If Init throws, InInd stays non-null, and later
        // IInit calls return 0 without calling Init again.
        InInd = new IndicatorsEntry();
        int result;
        // Init's result goes unchanged back to IInit's caller.
        result = InInd.Init(platform);
        return result;

    }
    //----------------------------------------------------------------------
    public static int TSCreateIndicator(long pELObj, string indName)
    {
        // The entry is initialised for TradeStation on first use; the id is the new indicator's.
        IInit("TradeStation");
        // IInit's result is ignored. If no entry exists, ICreateIndicator returns -1 and that -1
        // is still stored for the handle.
        int id = ICreateIndicator(indName);
        // A duplicate handle makes Add throw. Nothing here catches it, so it reaches the caller
        // after the indicator has already been created.
        indicatorIds.Add(pELObj, id);
        return id;
    }
    //----------------------------------------------------------------------
    public static int TSInit(long pELObj)
    {
        // The handle is not used, and the result is always 0.
        return 0;
    }
    //----------------------------------------------------------------------
    public static int TSDeInit(long pELObj)
    {
        int id;
        // An unknown handle does nothing, and the method still returns 0.
        if (indicatorIds.TryGetValue(pELObj, out id))
        {
            // Only positive ids are destroyed; a -1 from ICreateIndicator is removed from the map
            // without a destroy call.
            if (id > 0)
            {
                // IDestroyIndicator's result is ignored.
                IDestroyIndicator(id);
            }
            // Removing the entry lets the same handle pass through TSCreateIndicator again.
            indicatorIds.Remove(pELObj);
        }
        return 0;
    }

//----------------------------------------------------------------------

public static int IInit(string platform)
{
    try
    {
        // The entry is created once. Later calls return 0 whatever platform they name.
        if (InInd == null)
        {
            return CreateEntry(platform);
        }
        return 0;
    }
    catch (Exception e)
    {
        return ReportException("IInit", e, 0);
    }

}
//----------------------------------------------------------------------
public static int Ilog(string msg)
{
    try
    {
        // Because IButtonOp and ITest2 call Ilog, it overwrites the marker those methods set.
        IndDLL.errorCode = 78.1;
        int Out1 = -1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.log(msg);
            IndDLL.errorCode = 78.2;
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportException("Ilog", e, 0);
    }

}
//----------------------------------------------------------------------
public static int ISetDiagnostic(int flag)
{
    try
    {
        IndDLL.errorCode = 3.100000000;
        int Out1 = -1;
        if (InInd != null)
        {
            // On an exception, the flag value is reported in the dialog's ID field.
            Out1 = IndDLL.InInd.SetDiagnostic(flag);
        }
        IndDLL.errorCode = 3.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportException("ISetDiagnostic", e, flag);
    }

}
//----------------------------------------------------------------------
public static int IDeInit()
{
    try
    {
        IndDLL.errorCode = 79.2;
        int Out1 = -1;
        if (InInd != null)
        {
            // InInd is not cleared. A later IInit returns 0 and reuses the same entry without
            // initialising it again.
            Out1 = IndDLL.InInd.DeInit();
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IDeInit", 0);
    }

}
//----------------------------------------------------------------------
public static int ICreateIndicator(string indName)
{
    try
    {
        IndDLL.errorCode = 80.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // TSDeInit destroys only ids greater than 0, so a result of 0 or -1 is never passed to
            // IDestroyIndicator.
            Out1 = IndDLL.InInd.CreateIndicator(indName);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ICreateIndicator", 0);
    }

}
//----------------------------------------------------------------------
public static int IDestroyIndicator(int id)
{
    try
    {
        IndDLL.errorCode = 81.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // The second argument is the shared errorCode, which at this point holds the marker
            // set just above.
            Out1 = IndDLL.InInd.DestroyIndicator(id, errorCode);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IDestroyIndicator", id);
    }

}
//----------------------------------------------------------------------
public static int ISetup(int id, string symbolName, double tickSize, double pointValue,
    string period, double periodValue)
{
    try
    {
        IndDLL.errorCode = 4.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // All six setup values pass through unchanged.
            Out1 = IndDLL.InInd.Setup(id, symbolName, tickSize, pointValue, 
                period, periodValue);
        }
        IndDLL.errorCode = 4.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetup", id);
    }

}
//----------------------------------------------------------------------
public static int ISetPropertyString(int id, string properyName, string value)
{
    try
    {
        IndDLL.errorCode = 5.1;
        int Out1 = -1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.SetPropertyString(id, properyName, value);
        }
        IndDLL.errorCode = 5.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetPropertyString", id);
    }

}
//----------------------------------------------------------------------
public static string IGetPropertyString(int id, string properyName)
{
    try
    {
        IndDLL.errorCode = 6.1;
        if (InInd != null)
        {
            // The entry's string is returned directly. Null comes back when no entry exists, when
            // the entry itself returns null, or after a caught exception.
            return InInd.GetPropertyString(id, properyName);
        }
        IndDLL.errorCode = 6.2;
        return null;
    }
    catch (Exception e)
    {
        ReportError("IGetPropertyString", id);
        return null;
    }

}
//----------------------------------------------------------------------
public static int ISetPropertyDouble(int id, string properyName, double value)
{
    try
    {
        IndDLL.errorCode = 7.1;
        int Out1 = -1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.SetPropertyDouble(id, properyName, value);
        }
        IndDLL.errorCode = 7.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetPropertyDouble", id);

    }

}
//----------------------------------------------------------------------
public static int ISetPropertyInt(int id, string properyName, int value)
{
    try
    {
        IndDLL.errorCode = 8.3;
        int Out1 = -1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.SetPropertyInt(id, properyName, value);
        }
        IndDLL.errorCode = 8.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetPropertyInt", id);
    }

}
//----------------------------------------------------------------------
public static int ISetPropertyBool(int id, string properyName, int value)
{
    try
    {
        IndDLL.errorCode = 9.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // Any nonzero int counts as true, so 1, 2 and -1 all set the property to true.
            Out1 = IndDLL.InInd.SetPropertyBool(id, properyName, value != 0);
        }
        IndDLL.errorCode = 9.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetPropertyBool", id);
    }

}
//----------------------------------------------------------------------
public static double IGetSeriesValue(int id, string seriesName, int barsAgo)
{
    try
    {
        IndDLL.errorCode = 10.1;
        double Out1 = -1;
        if (InInd != null)
        {
            // On failure, ReportError's -1 converts to -1.0, so callers cannot tell it from a
            // series value of -1.
            Out1 = IndDLL.InInd.GetSeriesValue(id, seriesName, barsAgo);
        }
        IndDLL.errorCode = 10.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetSeriesValue", id);
    }

}
//----------------------------------------------------------------------
public static int IGetDrawObject_Removed(int id)
{
    try
    {
        IndDLL.errorCode = 11.1;
        // These two getters default to 0 rather than -1 when no entry exists.
        int Out1 = 0;
        if (InInd != null)
        {
            Out1 = (int)IndDLL.InInd.GetDrawObject_Removed(id);
        }
        IndDLL.errorCode = 11.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDrawObject_Removed", id);
    }

}
//----------------------------------------------------------------------
public static int IGetDrawObject(int id)
{
    try
    {
        IndDLL.errorCode = 12.1;
        int Out1 = 0;
        if (InInd != null)
        {
            Out1 = (int)IndDLL.InInd.GetDrawObjects(id);
        }
        IndDLL.errorCode = 12.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDrawObject", id);
    }

}
//----------------------------------------------------------------------
public static int IGetDrawObjectType(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 13.1;
        int Out1 = -1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.GetDrawObjectType(id, (int)tag);
        }
        IndDLL.errorCode = 13.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDrawObjectType", id);
    }

}
//----------------------------------------------------------------------
public static int IMapAdd(int id, int key, int value)
{
    try
    {
        IndDLL.errorCode = 14.11;
        int Out1 = -1;
        if (InInd != null)
        {
            // Key and value pass through unchanged; the entry's result is returned as is.
            Out1 = InInd.MapAdd(id, key, value);
        }
        IndDLL.errorCode = 14.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IMapAdd", id);
    }

}
//----------------------------------------------------------------------
public static int IMapGet(int id, int key)
{
    try
    {
        IndDLL.errorCode = 15.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // The entry's result is cast to int before it is returned.
            Out1 = (int)InInd.MapGet(id, key);
        }
        IndDLL.errorCode = 15.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IMapGet", id);
    }

}
//----------------------------------------------------------------------
public static int IConvertDoubleToInt(double value)
{
    try
    {
        IndDLL.errorCode = 89.1;
            // The conversion truncates toward zero, so 3.9 gives 3 and -3.9 gives -3. In the
            // default unchecked context, NaN or an out-of-range value gives an unspecified int
            // instead of throwing, so the catch is not reached for those inputs.
            return (int)value;
    }
    catch (Exception e)
    {
        return ReportError("IConvertDoubleToInt", 0);
    }

}
//----------------------------------------------------------------------

public static int IGetLong(int id, int index)
{
    try
    {
        IndDLL.errorCode = 16.2;
            // The id is used only in the error dialog. An index outside 0 to 11 throws
            // IndexOutOfRangeException, which is reported and returns -1.
            return Int_Out[index];
    }
    catch (Exception e)
    {
        return ReportError("IGetLong", id);
    }

}
//----------------------------------------------------------------------
public static double IGetDouble(int id, int index)
{
    try
    {
        IndDLL.errorCode = 17.2;
            // Valid indexes are 0 to 9. A failure returns -1 converted to -1.0.
            return Double_Out[index];
    }
    catch (Exception e)
    {
        return ReportError("IGetDouble", id);
    }

}
//----------------------------------------------------------------------
public static string IGetString(int id, int index)
{
    try
    {
        IndDLL.errorCode = 99.1;
        if (InInd != null)
        {
            // This string comes from the entry, not from the shared buffers.
            return InInd.GetString(id, index);
        }
        IndDLL.errorCode = 99.4;
        return null;
    }
    catch (Exception e)
    {
        ReportError("IGetString", id);
        return null;
    }

}
//----------------------------------------------------------------------
public static int IGetDraw_Line(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 18.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // The tag is widened to long. Afterwards, read ints at 0, 2, 4, 5 and 6 and doubles at
            // 1 and 3.
            Out1 = IndDLL.InInd.GetDraw_Line(id, (long)tag, 
                     ref Int_Out[0], ref Double_Out[1], ref Int_Out[2], ref Double_Out[3],      
                     ref Int_Out[4], ref Int_Out[5], ref Int_Out[6]);
        }
        IndDLL.errorCode = 18.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDraw_Line", id);
    }

}
//----------------------------------------------------------------------
public static int IGetDraw_Text(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 19.11;
        int Out1=-1;
        if (InInd != null)
        {
            // Afterwards, read ints at 0, 1, 3, 4, 6 and 7 and doubles at 2 and 5.
            Out1 = IndDLL.InInd.GetDraw_Text(id, (long)tag, 
                        ref Int_Out[0],  ref Int_Out[1], ref Double_Out[2], 
                        ref Int_Out[3], ref Int_Out[4], ref Double_Out[5], 
                        ref Int_Out[6], ref Int_Out[7]);
        }
        IndDLL.errorCode=19.12;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDraw_Text", id);
    } 
}
//----------------------------------------------------------------------
public static int IGetDraw_Marker(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 20.11;

        int Out1=-1;
        if (InInd != null)
        {
            // This marker is set just before the forwarded call, so a failure inside
            // GetDraw_Marker shows it rather than the one set at method entry.
            IndDLL.errorCode=20.12;
            // Afterwards, read ints at 0, 1, 3, 4 and 6 to 10 and doubles at 2 and 5.
            Out1 = IndDLL.InInd.GetDraw_Marker(id, tag,
                        ref Int_Out[0], ref Int_Out[1], ref Double_Out[2],
                        ref Int_Out[3], ref Int_Out[4], ref Double_Out[5],
                        ref Int_Out[6], ref Int_Out[7], ref Int_Out[8], 
                            ref Int_Out[9], ref Int_Out[10]);
        }
         IndDLL.errorCode=20.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDraw_Marker", id);
    }

}
//----------------------------------------------------------------------
public static int IGetDraw_Rectangle(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 21.11;
        int Out1=-1;
        if (InInd != null)
        {
            // Afterwards, read ints at 0, 2, 4 and 5 and doubles at 1 and 3.
            Out1 = IndDLL.InInd.GetDraw_Rectangle(id, tag, 
                            ref Int_Out[0], ref Double_Out[1], ref Int_Out[2], ref Double_Out[3],
                            ref Int_Out[4], ref Int_Out[5] );
        }
        IndDLL.errorCode=21.12;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetDraw_Rectangle", id);
    }

}

//----------------------------------------------------------------------
public static int IGetObject_Alert(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 22.11;
        int Out1=-1;
        if (InInd != null)
        {
            // Fills Int_Out slots 0 to 3, read back with IGetLong(id, 0) through IGetLong(id, 3).
            Out1 = IndDLL.InInd.GetObject_Alert(id, tag, 
                            ref Int_Out[0], ref Int_Out[1], ref Int_Out[2], ref Int_Out[3]);
            IndDLL.errorCode=22.12;

        }
        IndDLL.errorCode=22.14;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetObject_Alert", id);
    }
}
//----------------------------------------------------------------------

public static int IGetObject_PlaySound(int id, int tag)
{
    try
    {
        IndDLL.errorCode = 23.11;
        int Out1=-1;
        if (InInd != null)
        {
            // Only slot 0 is written. IGetLong(id, 0) must run before another getter reuses that
            // slot.
            Out1 = IndDLL.InInd.GetObject_PlaySound(id, tag, ref Int_Out[0]);
        }
        IndDLL.errorCode=23.13;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetObject_PlaySound", id);
    }
}
//----------------------------------------------------------------------
public static int IGetBarColor(int id)
{
    try
    {
        IndDLL.errorCode = 24.1;
        int Out1=-1;
        if (InInd != null)
        {
            // The colour lands in Int_Out[0], the same slot the alert, sound and line getters
            // write.
            Out1 = IndDLL.InInd.GetBarColor(id, ref Int_Out[0]);
        }
        IndDLL.errorCode=24.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetBarColor", id);
    }
}
//----------------------------------------------------------------------
public static int ISetMouseClick(int id, int barNo, double price)
{
    try
    {
        IndDLL.errorCode = 25.1;
        int Out1=-1;
        if (InInd != null)
        {
            // The bar number and price are forwarded unchanged to the entry.
            Out1 = IndDLL.InInd.SetMouseClick(id, barNo, price);
        }
        IndDLL.errorCode=25.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetMouseClick", id);
    }
}

//----------------------------------------------------------------------
public static int IClearMouseClicks(int id)
{
    try
    {
        IndDLL.errorCode = 26.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.ClearMouseClicks(id);
        }
        IndDLL.errorCode=26.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IClearMouseClicks", id);
    }

}
//----------------------------------------------------------------------
public static int IButtonOp(int id, string op)
{
    try
    {
        IndDLL.errorCode=27.1;
        int Out1=-1;
        if (InInd != null)
        {
            // After this call errorCode holds Ilog's marker, so if ButtonOp throws, the dialog
            // shows 78.2 rather than 27.1.
            Ilog("dll call ButtonOp:1");
            Out1 = IndDLL.InInd.ButtonOp(id, op);
            Ilog("dll call ButtonOp:2");
        }
        IndDLL.errorCode=27.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IButtonOp", id);
    }

}
//----------------------------------------------------------------------
public  static int IEntry(int id, string name, int direction, int qnt)
{
    try
    {
        IndDLL.errorCode=28.1;
        int Out1=-1;
        if (InInd != null)
        {
            // Direction and quantity are passed as given, with no range check here.
            Out1 = IndDLL.InInd.Entry(id, name, direction, qnt);
        }
        IndDLL.errorCode=28.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IEntry", id);
    }

}
//----------------------------------------------------------------------
public  static int IExit(int id)
{
    try
    {
        IndDLL.errorCode=88.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.Exit(id);
        }
        IndDLL.errorCode=88.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IExit", id);
    }

}
//----------------------------------------------------------------------
public static int IEntryLimit(int id, string name, int direction, double price, int qnt)
{
    try
    {
        IndDLL.errorCode=83.1;
        int Out1=-1;
        if (InInd != null)
        {
            // This and the next order methods set only a leading marker, which stays in errorCode
            // after success until another call overwrites it.
            Out1 = IndDLL.InInd.EntryLimit(id, name, direction, price, qnt);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IEntryLimit", id);
    }

}
//----------------------------------------------------------------------
public static int ISetStopLoss(int id, double price)
{
    try
    {
        IndDLL.errorCode=84.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.SetStopLoss(id, price);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetStopLoss", id);
    }
        
}
//----------------------------------------------------------------------
public static int ISetProfitTarget(int id, int index, int qnt, double price)
{
    try
    {
        IndDLL.errorCode=85.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.SetProfitTarget(id, index, qnt, price);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ISetProfitTarget", id);
    }
}
//----------------------------------------------------------------------
public static int IExecuteOrder(int id)
{
    try
    {
        IndDLL.errorCode=86.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.ExecuteOrder(id);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IExecuteOrder", id);
    }

}
//----------------------------------------------------------------------
public static int ICancelOrder(int id)
{
    try
    {
        IndDLL.errorCode=87.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.CancelOrder(id);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("ICancelOrder", id);
    }

}
//----------------------------------------------------------------------
public static int IGetPosition(int id)
{
    try
    {

        IndDLL.errorCode = 88.1;
        int Out1=-1;
        if (InInd != null)
        {
            Out1 = IndDLL.InInd.GetPosition(id);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetPosition", id);
    }

}
//----------------------------------------------------------------------
public static int IGetProfit(int id)
{
    try
    {
        IndDLL.errorCode = 89.1;
        int Out1=-1;
        if (InInd != null)
        {
            // The profit lands in Double_Out[0], read back with IGetDouble(id, 0).
            Out1 = IndDLL.InInd.GetProfit(id, ref Double_Out[0]);
        }
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("IGetProfit", id);
    }

}
//----------------------------------------------------------------------

public static int TSBar(int id, int barNo, string time, double open, double high, 
    double low, double close, int volume, int historical)
{
    try
    {
        IndDLL.errorCode = 31.1;
        int Out1 = -1;
        if (InInd != null)
        {
            // Time arrives here as a string and is passed through unconverted.
            Out1 = IndDLL.InInd.BarTS(id, barNo, time, open, high, low, 
                                        close, volume, historical);
        }
        IndDLL.errorCode = 31.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("TSBar", id);
    }

}
//----------------------------------------------------------------------
public static int eSignal_Bar(int id, int barNo, double time, double open, double high, 
                double low, double close, int volume, int historical)
{
    try
    {
        IndDLL.errorCode = 41.1;
        int Out1=-1;
        if (InInd != null)
        {
            // Time is a double here, unlike TSBar's string, and is passed through unchanged.
            Out1 = IndDLL.InInd.Bar_eSignal(id, barNo, time, open, high, low, close,
                                        volume, historical);
        }
        IndDLL.errorCode=41.2;
        return Out1;
    }
    catch (Exception e)
    {
        return ReportError("eSignal_Bar", id);
    }

}
//----------------------------------------------------------------------
public static int ITest(int id)
{
    IndDLL.errorCode=50.1;
    try
    {
        int i = -1;
        // Always returns -2, with or without an entry.
        return i * 2;
    }
    catch (Exception e)
    {
        return ReportError("ITest", id);
    }
}
//----------------------------------------------------------------------
public static int ITest2(int id)
{
    IndDLL.errorCode=50.1;
    try
    {
        IndDLL.errorCode=50.2;
        IndDLL.Ilog("dll Test function Started");
        if (InInd != null)
        {
            // The result lands in Int_Out[0] and Test's own return value is ignored. The method
            // returns 0 whenever nothing throws, and without an entry both Ilog calls do nothing.
            InInd.Test(id, ref Int_Out[0]);
        }
        IndDLL.Ilog("dll Test function completed");
        return 0;
    }
    catch (Exception e)
    {
        return ReportError("ITest", id);
    }

}
//----------------------------------------------------------------------

}
}
