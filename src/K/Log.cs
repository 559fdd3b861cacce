/*
 * Wraps Unity's Debug logging with fixed prefixes and a verbose switch, and offers once-only
 * variants that remember each text they have printed. Every entry point calls
 * RegisterUnityDebugLogHandler first, which only clears its flag on the first call. HandleLog
 * stores entries in the static CLogger instead of printing them. CScopedLogger gathers lines and
 * prints them as one message.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace K
{
	public static class Log
	{

		public class CLogger
		{
			public class CLogEntry
			{
				public float		_Time;
				public string		_Message;
				public string		_StackTrace;
				public LogType		_Type;

				public CLogEntry(string inMessage, string inStackTrace, LogType inType)
				{
					_Time		= Time.realtimeSinceStartup;
					_Message	= inMessage;
					_StackTrace	= inStackTrace;
					_Type		= inType;
				}
			}

			/// <summary>
			/// Entries are kept for the life of the logger, and GetAllMessages returns this same
			/// list.
			/// </summary>
			protected List<CLogEntry> _Messages = new List<CLogEntry>();

			public void Log(string inMessage, string inStackTrace, LogType inType)
			{
				_Messages.Add (new CLogEntry(inMessage, inStackTrace, inType));
			}


	        public List<CLogEntry> GetAllMessages()
	        {
			    return _Messages;
			}
		}
		
		
		public static CLogger sLogger = new CLogger();



		
		public static bool sNeedsToRegisterUnityCallback = true;
		public static void RegisterUnityDebugLogHandler()
		{
			if (!sNeedsToRegisterUnityCallback)
			{
				//already registered
				return;
			}

			sNeedsToRegisterUnityCallback = false;
		}
		
		public static void UnregisterUnityDebugLogHandler()
		{
		}
		
		public static void HandleLog(string inMessage, string inStackTrace, LogType inType)
		{

			sLogger.Log (inMessage, inStackTrace, inType);
		}
		
		
		

		public static void Msg(string inMsg)
		{
			RegisterUnityDebugLogHandler();
			Debug.Log(" K [Msg  ]: " + inMsg);
		}
		
		public static bool _EnableVerboseLogging = true;
		public static void MsgVerbose(string inMsg)
		{
			RegisterUnityDebugLogHandler();

			if (_EnableVerboseLogging)
			{
				Debug.Log(" K [MsgV ]: " + inMsg);
			}
		}
		
		public static void Error(string inMsg)
		{
			RegisterUnityDebugLogHandler();

			Debug.LogError("K [Error]: " + inMsg);
		}
		
		/// <summary>
		/// ErrorOnce and WarnOnce share this set, so a text already shown by one is silenced for
		/// the other; entries are never removed.
		/// </summary>
		private static HashSet<string> _LogOnceMessages = new HashSet<string>();
		
		public static void ErrorOnce(string inMsg)
		{
			RegisterUnityDebugLogHandler();

			if (_LogOnceMessages.Contains(inMsg))
			{
				return;
			}

			Debug.LogError("K [Error]: " + inMsg);

			_LogOnceMessages.Add(inMsg);
		}
		
		public static void CompError(Component inCO, string inMsg)
		{
			RegisterUnityDebugLogHandler();

			// The message names the GameObject's place in the hierarchy and the component's name;
			// inCO must not be null.
			Debug.LogError("K [Error][" + inCO.gameObject.GetHierarchicalName() + ":" + inCO.name + "]: " + inMsg);
		}
		
		public static void Warn(string inMsg)
		{
			RegisterUnityDebugLogHandler();

			Debug.LogWarning("K [Warn ]: " + inMsg);
		}
		
		public static void WarnOnce(string inMsg)
		{
			RegisterUnityDebugLogHandler();

			if (_LogOnceMessages.Contains(inMsg))
			{
				return;
			}

			Debug.LogWarning("K [Warn ]: " + inMsg);

			_LogOnceMessages.Add(inMsg);
		}
		
		public static void WarnVerbose(string inMsg)
		{
			RegisterUnityDebugLogHandler();

			if (_EnableVerboseLogging)
			{
				Debug.LogWarning("K [Warn ]: " + inMsg);
			}
		}

		public class CScopedLogger
		{
			protected bool _IsVerbose;
			public StringBuilder _String = new StringBuilder();
			
			public CScopedLogger(bool inVerbose = false)
			{
				_IsVerbose = inVerbose;
			}
			
			public void Add(string inStr)
			{
				_String.AppendLine(inStr);
			}
			
			public void AddAndFlush(string inStr)
			{
				Add(inStr);
				
				Flush ();
			}
			
			/// <summary>
			/// The whole buffer goes out as one log message and is then replaced, so the next lines
			/// start fresh; an empty buffer prints nothing.
			/// </summary>
			public void Flush()
			{
				if (_String != null && _String.Length > 0)
				{
					if (_IsVerbose)
					{
						MsgVerbose(_String.ToString());
					}
					else
					{
						Debug.Log(_String.ToString());
					}
					
					_String = new StringBuilder();
				}
			}
			
			/// <summary>
			/// The finalizer flushes whatever was never flushed, at a time the garbage collector
			/// chooses and not at the end of a scope.
			/// </summary>
			~CScopedLogger()
			{
				Flush ();
			}
		}

	}
};
