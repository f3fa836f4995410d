using System;
using System.Diagnostics;
using System.Configuration;
using System.Text.RegularExpressions;

namespace Zalnomex.Diagnostics
{
	/// <summary>
	/// Writes csv formatted trace lines to the registered trace listeners,
	/// filtered by the "TraceLevel" trace switch.
	/// </summary>
	public class TraceWriter
	{
		//Static Data Members
		private static TraceSwitch m_TraceSwitch;
        private static Regex m_QuoteRegex;
        private static Regex m_SpacesAtStartRegex;
        private static Regex m_SpacesAtEndRegex;
		
		#region Constructors
		private TraceWriter(){}
		
        static TraceWriter()
        {
            m_QuoteRegex = new Regex(@"""", RegexOptions.Compiled);
            // Matches a leading space or any Unicode separator; such a field must be quoted or a
            // CSV reader would trim it.
            m_SpacesAtStartRegex = new Regex(@"^[\u0020\p{Z}]", RegexOptions.Compiled);
            m_SpacesAtEndRegex = new Regex(@"[\u0020\p{Z}]$", RegexOptions.Compiled);

            // Level comes from the switch named "TraceLevel" in the config file; with no entry it
            // stays Off, so nothing is written.
            m_TraceSwitch=new TraceSwitch("TraceLevel","Entire application");
        }

		
		#endregion
		#region Operations
		/// <summary>
		/// Builds up a standard log line in csv format.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		private static string GetOutputLine(params object[] data)
		{
			// Each line starts with the local timestamp, followed by one field per item.
			string logLine = GetCSVFieldString(DateTime.Now.ToString());

            if(data != null)
            {
                foreach(object item in data)
                {
                    // Null items become empty fields.
                    logLine += "," + GetCSVFieldString(Convert.ToString(item));
                }
            }

			return logLine;
		}

		/// <summary>
		/// Takes a string and escapes all the quote characters so it
		/// can be safely added as a field in a csv file.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		private static string GetCSVFieldString(string text)
		{
            // Checked before doubling quotes so fields with commas or line breaks are quoted too:
            // a"b becomes "a""b".
            bool quote = text.IndexOfAny(new char[] { '"', ',', '\n', '\r' }) >= 0;
            text = m_QuoteRegex.Replace(text, @""""""); // replace one quote with two

            if(quote || m_SpacesAtStartRegex.Match(text).Success || m_SpacesAtEndRegex.Match(text).Success)
            {
                return "\"" + text + "\"";
            }
            else
            {
                return text;
            }
		}

		#endregion

		#region Logging Related Methods
        
        /// <summary>
        /// Debug trace entry point for a class instance; writes nothing.
        /// </summary>
        /// <param name="classType">The class type where the trace was called.</param>
        /// <param name="methodName">The method name where the trace was called.</param>
        /// <param name="messages">The parameters that are associated with the trace message.</param>
        [Conditional("DEBUG")]
		public static void Debug(object classType, string methodName, params object[] messages)
		{
		}

        /// <summary>
        /// Debug trace entry point for a class name; builds the parameter list but writes nothing.
        /// </summary>
        /// <param name="className">The name of the class where the trace was called.</param>
        /// <param name="methodName">The method name where the trace was called.</param>
        /// <param name="messages">The paramaters that are associated with the trace message.</param>
        [Conditional("DEBUG")]
		public static void Debug(string className, string methodName, params object[] messages)
		{
			try
			{
                // Throws on a null messages array; the list is built but never written.
                object[] parameters = new object[2 + messages.Length];
                parameters[0] = className;
                parameters[1] = methodName;

                messages.CopyTo(parameters, 2);
			}
			catch(ConfigurationException)
			{
			}
		}

		/// <summary>
		/// Allows classes to write tracings to the selected Trace Listeners. The
		/// level of the trace is set by the application's TraceLevel switch.
		/// </summary>
		/// <param name="level"></param>
		/// <param name="className">The name of the class where the trace was called.</param>
		/// <param name="methodName">The method name where the trace was called.</param>
		/// <param name="message">The trace message.</param>
        [Conditional("DEBUG")]
        [Conditional("TRACE")]
        public static void Trace(TraceLevel level, string className, string methodName, string message)
		{
			try
			{
				// only log the message if the switch level is equal or greater 
				// than the message level
				if(level <= m_TraceSwitch.Level)
				{
					// Fields are level, class, method, message, after the timestamp.
					System.Diagnostics.Trace.WriteLine(GetOutputLine(level.ToString(), className, methodName, message));
				}
			}
			catch(ConfigurationException)
			{
				// just silently punt if our configuration file hasn't been defined
			}
		}

        /// <summary>
        /// Writes an error message out to the trace listeners.
        /// </summary>
        /// <param name="className">The name of the class where the trace was called.</param>
        /// <param name="methodName">The method name where the trace was called.</param>
        /// <param name="message">The trace message.</param>
        [Conditional("DEBUG")]
        [Conditional("TRACE")]
        public static void Error(string className, string methodName, string message)
        {
            Trace(TraceLevel.Error, className, methodName, message);
        }
        
        /// <summary>
        /// Writes a warning message out to the trace listeners.
        /// </summary>
        /// <param name="className">The name of the class where the trace was called.</param>
        /// <param name="methodName">The method name where the trace was called.</param>
        /// <param name="message">The trace message.</param>
        [Conditional("TRACE")]
        [Conditional("DEBUG")]
        public static void Warning(string className, string methodName, string message)
        {
            Trace(TraceLevel.Warning, className, methodName, message);
        }
        
        /// <summary>
        /// Writes an info-level message out to the trace listeners.
        /// </summary>
        /// <param name="className">The name of the class where the trace was called.</param>
        /// <param name="methodName">The method name where the trace was called.</param>
        /// <param name="message">The trace message.</param>
        [Conditional("TRACE")]
        [Conditional("DEBUG")]
        public static void Info(string className, string methodName, string message)
        {
            Trace(TraceLevel.Info, className, methodName, message);
        }

        /// <summary>
        /// Writes a verbose-level message out to the trace listeners.
        /// </summary>
        /// <param name="className">The name of the class where the trace was called.</param>
        /// <param name="methodName">The method name where the trace was called.</param>
        /// <param name="message">The trace message.</param>
        [Conditional("DEBUG")]
        [Conditional("TRACE")]
        public static void Verbose(string className, string methodName, string message)
        {
            Trace(TraceLevel.Verbose, className, methodName, message);
        }
		#endregion
	}
}
