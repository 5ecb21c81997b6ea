/*
 * Routes log messages to an optional interop logger loaded by reflection and, when logToTrace is
 * set, also to a text file under the platform's user data directory and to Trace output. The
 * assembly load is tried once per process, guarded by a static flag. Each Logger then creates its
 * own interop instance, sets module, component and context on it, and caches the File property and
 * the Log method. The static log and error helpers share one lazily created instance and overwrite
 * its context and trace flag on every call, while logEx, LogToFile and LogException build a fresh
 * logger per call.
 */
using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using NinjaTrader.Cbi;

namespace Final
{
    public class Logger
    {
	/// <summary>
	/// Shared monitor so that concurrent callers do not interleave their appends to the log file.
	/// </summary>
	private static string lockObject = "lock";
	private static Assembly paulbunyanAssembly = null;
	/// <summary>
	/// Set before the load attempt, so a failed load is never retried and every later Logger skips
	/// the reflection setup.
	/// </summary>
	private static bool loggingInitialized = false;
	/// <summary>
	/// Shared instance used only by the static log and error helpers.
	/// </summary>
	private static Logger logger = null;

	/// <summary>
	/// Reflection handles stay null when the assembly, type or instance is unavailable, and
	/// LogMessage then falls back to the trace path alone.
	/// </summary>
	private MethodInfo logMethod;
	private Object loggerInstance;
	private PropertyInfo contextProperty;
	private PropertyInfo fileProperty;
	/// <summary>
	/// Kept locally as well, so the Trace line can report these values even when no interop logger
	/// exists.
	/// </summary>
	private String context;
	private String file;
	private String module;
	private String component;
	
	public bool logToTrace;

	public Logger( String module, String component, String context )
	{
	    this.module = module;
	    this.component = component;
	    this.context = context;

	    // create a PaulBunyan logger if the Assembly is known

	    if ( !loggingInitialized )
	    {
		loggingInitialized = true;    // only try to open the dll once
		try
		{
		    paulbunyanAssembly = Assembly.LoadFile( "C:\\WINDOWS\\system32\\Interop.PaulBunyan.dll" );
		}
		catch ( Exception )
		{ 
		    // A null assembly sends every constructor past the reflection block, leaving only
		    // trace logging.
		    paulbunyanAssembly = null; 
		}
	    }

	    if ( paulbunyanAssembly != null )
	    {
		Type theType = paulbunyanAssembly.GetType( "PaulBunyan.PBLoggerClass" );

		if ( theType != null )
		{
		    loggerInstance = paulbunyanAssembly.CreateInstance( "PaulBunyan.PBLoggerClass" );

		    if ( loggerInstance != null )
		    {
			// Module and Component are set once here, while Context and File are cached so their
			// setters can update the live instance later.
			PropertyInfo property = theType.GetProperty( "Module" );
			property.SetValue( loggerInstance, module, null );
			
			property = theType.GetProperty( "Component" );
			property.SetValue( loggerInstance, component, null );
			
			contextProperty = theType.GetProperty( "Context" );
			contextProperty.SetValue( loggerInstance, context, null );

			fileProperty = theType.GetProperty( "File" );
			
			logMethod = theType.GetMethod( "Log" );
		    }
		}
	    }
	}

	public String Context
	{
	    set
	    {
		// The interop instance is updated only if it exists, but the local copy always changes so
		// the Trace line stays current.
		if ( contextProperty != null && loggerInstance != null )
		{
		    contextProperty.SetValue( loggerInstance, value, null );
		}
		context = value;
	    }
	}

	public String File
	{
	    set
	    {
		if ( fileProperty != null && loggerInstance != null )
		{
		    fileProperty.SetValue( loggerInstance, value, null );
		}
		file = value;
	    }
	}

	public void LogMessage( String severity, String msg )
	{
	    if ( loggerInstance != null )
	    {
		// The argument order must match the reflected Log method's parameters: severity, message,
		// then line number.
		object[] parms = new object[3];

		parms[0] = severity;
		parms[1] = msg;
		parms[2] = 0;	    // line number in the source - 0 for a logged msg

		logMethod.Invoke( loggerInstance, parms );
	    }

	    if ( logToTrace )
	    {
		lock ( lockObject )
		{
		    // The file is opened in append mode and disposed for every message, so the lock covers
		    // the whole open, write and close.
		    String template = NinjaTrader.Cbi.Core.UserDataDir + "\\log\\finallog.txt";
		    using ( StreamWriter AppendFile = new StreamWriter( String.Format( template, DateTime.Now.Date.ToString( "yyyyMMdd" ) ), true ) )
		    {
			// Only the timestamp and the message reach the file; severity and context appear only
			// in the Trace line.
			AppendFile.WriteLine( DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss:fff" ) + " " + msg );
		    }
		}

		// For example, log("Orders", true, "filled") on the shared logger writes
		// "LOG:,,Orders,,Info,filled", because module and component are empty and file is null.
		Trace.WriteLine( String.Format( "LOG:{0},{1},{2},{3},{4},{5}", module, component, context, file, severity, msg ) );
	    }
	}

	// staticly callable log method for simple - one shot - methods

	static internal void LogToFile( String module, String context, String component, String file, String msgType, String msg )
	{
	    // File is assigned before LogMessage so the interop entry carries it.
	    Logger logger = new Logger( module, component, context );
	    logger.File = file;
	    logger.LogMessage( msgType, msg );
	}

	// static method to avoid creating a logger instance
	public static void log( String context, bool logToTrace, String msg, params Object[] args )
	{

	    if ( logger == null )
	    {
		logger = new Logger( "", "", "" );
	    }

	    // Both values are overwritten on the shared instance, so each call's settings replace the
	    // previous caller's.
	    logger.logToTrace = logToTrace;

	    logger.Context = context;

	    // msg is a composite format string, so log("x", false, "bar {0}", 5) logs "bar 5" at Info
	    // severity.
	    logger.LogMessage( "Info", String.Format( msg, args ) );
	}

	public static void error( String context, bool logToTrace, String msg, params Object[] args )
	{
	    if ( logger == null )
	    {
		logger = new Logger( "", "", "" );
	    }

	    logger.logToTrace = logToTrace;

	    logger.Context = context;

	    logger.LogMessage( "Error", String.Format( msg, args ) );
	}

	public static void logEx( String module, String context, String component, String msgType, String msg )
	{
	    // logToTrace keeps its default of false here, so the message reaches only the interop
	    // logger, and only when that logger loaded.
	    Logger logger = new Logger( module, component, context );
	    logger.LogMessage( msgType, msg );
	}

	public static void LogException( String component, String msg, Exception ex )
	{
	    // Writes three separate entries, the message, the full exception text and the stack trace,
	    // each under module "Exception" and context "Error".
	    Logger.logEx( "Exception", "Error", component, "Error", String.Format( "ERROR: {0}", msg ) );
	    Logger.logEx( "Exception", "Error", component, "Error", String.Format( "ERROR: {0}", ex.ToString() ) );
	    Logger.logEx( "Exception", "Error", component, "Error", String.Format( "ERROR: {0}", ex.StackTrace.ToString() ) );
	}
    }
}
