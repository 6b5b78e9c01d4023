// Stands in for the maker's Tools library (Tools.TraceS), which is not shipped: only the members the three parts call.
using System;
using System.Diagnostics;

namespace Tools.TraceS
{
    public static class Trace
    {
        public static void TraceData(TraceEventType eventType, int id, params object[] data)
        {
            Write(eventType, id + ": " + string.Join(Environment.NewLine, Array.ConvertAll(data ?? new object[0], d => Convert.ToString(d))));
        }

        public static void TraceTimeSpan(TraceEventType eventType, string message, TimeSpan time)
        {
            Write(eventType, message + " (" + time + ")");
        }

        public static void TraceInformation(string message)
        {
            System.Diagnostics.Trace.TraceInformation(message);
        }

        public static void TraceInformation(string format, params object[] args)
        {
            System.Diagnostics.Trace.TraceInformation(format, args);
        }

        private static void Write(TraceEventType eventType, string message)
        {
            if (eventType <= TraceEventType.Error)
                System.Diagnostics.Trace.TraceError(message);
            else if (eventType == TraceEventType.Warning)
                System.Diagnostics.Trace.TraceWarning(message);
            else
                System.Diagnostics.Trace.TraceInformation(message);
        }
    }
}
