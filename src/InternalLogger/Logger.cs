namespace InternalLogger
{
    using System;
    using System.Reflection;
    using System.Diagnostics;

    
    /// <summary>
    /// Logs through the PaulBunyan COM logger reached by reflection, and can also write to Trace.
    /// </summary>
    public class Logger
    {
        private MethodInfo mLog;
        private object mLogger;
        private PropertyInfo mContext;
        private PropertyInfo mFile;
        private string m_context;
        private string m_File;
        private string m_component;
        private string m_module;

        public bool logToTrace = false;

        public Logger(string module,string component, string context)
        {
            m_module = module;
            m_component = component;
            m_context = context;
            // The assembly load is tried only once for each process; a failure leaves mpbLog null
            // and the logger stays off.
            if (!tryLoadingPBLog)
            {
                tryLoadingPBLog = true;
                try
                {
                    mpbLog = System.Reflection.Assembly.LoadFile(@"C:\WINDOWS\system32\Interop.PaulBunyan.dll");
                }
                catch (System.Exception)
                {
                    mpbLog = null;
                }
            }
            // Every member found by reflection stays null if the type or instance is missing, so
            // LogMessage then only writes to trace.
            if (mpbLog != null)
            {
                Type logger = mpbLog.GetType("PaulBunyan.PBLoggerClass");

                if (logger != null)
                {
                    mLogger = mpbLog.CreateInstance("PaulBunyan.PBLoggerClass");
                    if (mLogger != null)
                    {
                        PropertyInfo property = logger.GetProperty("Module");
                        property.SetValue(mLogger, module, null);
                        property = logger.GetProperty("Component");
                        property.SetValue(mLogger, component, null);
                        mContext = logger.GetProperty("Context");
                        mContext.SetValue(mLogger, context, null);
                        mFile = logger.GetProperty("File");
                        mLog = logger.GetMethod("Log");
                    }
                }
            }
        }

        public string Context
        {
            set 
            { 
                // The local copy is always updated, so trace output shows the context even when
                // there is no COM logger.
                if(mContext != null && mLogger != null)
                    mContext.SetValue(mLogger, value, null); 

                m_context = value;
            }
        }

        public string File
        {
            set 
            { 
                if(mFile != null && mLogger != null)
                    mFile.SetValue(mLogger, value, null);

                m_File = value; 
            }
        }

        public void LogMessage(string severity, string msg)
        {
            if (mLogger != null)
            {
                Object[] args = new Object[3];

                args[0] = severity;
                args[1] = msg;
                // The Log method takes three arguments; the third is always 0 here.
                args[2] = 0;


                Object result = mLog.Invoke(mLogger, args);
            }

            if (logToTrace)
            {
                Trace.WriteLine(string.Format("LOG:{0},{1},{2},{3},{4},{5}", m_module, m_component, m_context, m_File, severity, msg));
            }           
        }

        /// <summary>
        /// This lock object is never used, so the shared logger below is not guarded against
        /// threads.
        /// </summary>
        private static string syncObject = "lock";
        private static Assembly mpbLog = null;
        private static bool tryLoadingPBLog = false;
        private static Logger mLoggerCached = null;

        /// <summary>
        /// A new logger is built on every call; only the first one tries to load the assembly.
        /// </summary>
        static internal void LogWithModule(string module, string context, string component, string file, string severity, string msg)
        {
            Logger pbLog = new Logger(module, component, context);
            pbLog.File = file;
            pbLog.LogMessage(severity, msg);
        }

        /// <summary>
        /// Static and ui friendly API logging function for all info logging
        /// </summary>
        /// <param name="context">typically use the method name as context argument (reuse string when possible)</param>
        /// <param name="logToTrace">true to also write the message to the trace output</param>
        /// <param name="msg">the string to be logged</param>
        /// <param name="args">used when msg parameter has "{}"</param>
        public static void log(string context, bool logToTrace, string msg, params Object[] args)
        {
            // One shared instance is reused, and its trace flag and context are overwritten on
            // each call.
            if (mLoggerCached == null)
                mLoggerCached = new Logger("", "", "");

            mLoggerCached.logToTrace = logToTrace;
            mLoggerCached.Context = context;
            // String.Format throws if msg has placeholders but no matching args, or if it contains
            // braces that are not placeholders.
            mLoggerCached.LogMessage("Info", String.Format(msg, args));
        }

        /// <summary>
        /// Static and ui friendly API logging function for all error logging
        /// </summary>
        /// <param name="context">typically use the method name as context argument (reuse string when possible)</param>
        /// <param name="logToTrace">true to also write the message to the trace output</param>
        /// <param name="msg">the string to be logged</param>
        /// <param name="args">used when msg parameter has "{}"</param>
        public static void error(string context, bool logToTrace, string msg, params Object[] args)
        {
            if (mLoggerCached == null)
                mLoggerCached = new Logger("", "", "");

            mLoggerCached.logToTrace = logToTrace;
            mLoggerCached.Context = context;
            mLoggerCached.LogMessage("Error", String.Format(msg, args));
        }

        /// <summary>
        /// Static API logging function for all logging
        /// </summary>
        /// <param name="module">the module name</param>
        /// <param name="context">typically use the method name as context argument (reuse string when possible)</param>
        /// <param name="component">the class where the logging is called</param>
        /// <param name="msgType">"Info"/"Error"</param>
        public static void logEx(string module, string context, string component, string msgType, string msg)
        {
            Logger pbLog = new Logger(module, component, context);
            pbLog.LogMessage(msgType, msg);
        }

        /// <summary>
        /// Static and ui friendly API logging function for all Exception logging
        /// </summary>
        /// <param name="component">the class where the logging is called</param>
        public static void LogException(string component, string msg, Exception ex)
        {
            // Writes three separate entries: the message, the full exception, and the stack trace.
            logEx("Exception", "Error", component, "Error", String.Format("ERROR: {0}", msg));
            logEx("Exception", "Error", component, "Error", String.Format("ERROR: {0}", ex.ToString()));
            logEx("Exception", "Error", component, "Error", String.Format("ERROR: {0}", ex.StackTrace));
        }
    }
}
