/*
 * Composes one message from the event type, log type, id and text, with any extra data after it;
 * LogResults runs each result of a ResultCollection through that path.
 */
using System;
using System.Diagnostics;
using System.Text;
using Evlarix.Business.Services;

namespace Belsavo.Classes.Log
{
	public enum LogType { Select, DatabaseAccess, Data, DATA, Error, Example }

	public enum LogSource { Object, Order, WebService, Program, Process, USER }

	/// <summary>
	/// Writes the events to System.Diagnostics trace, the source as the category.
	/// </summary>
	public static class LogService
	{
		public static void Log(TraceEventType eventType, LogType logType, LogSource source, int id, string message, params object[] data)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0} {1} {2}: {3}", eventType, logType, id, message);
			// Each extra datum goes on its own line, indented by two spaces; a null array adds no
			// lines.
			if (data != null)
				foreach (object o in data)
					sb.Append(Environment.NewLine).Append("  ").Append(o);
			Trace.WriteLine(sb.ToString(), source.ToString());
		}

		public static void LogResults(ResultCollection results, Ident ident)
		{
			// Each result is logged as Data from Object with id 0, with its Tag and the login as
			// extra lines; a null ident gives an empty login line.
			foreach (Result result in results)
				Log(result.ResultType, LogType.Data, LogSource.Object, 0, result.ToString(), result.Tag, ident == null ? null : ident.Login);
		}
	}
}
