using System;
using System.Diagnostics;
using System.Reflection;

namespace Dalbevan.Classes
{
    public partial class EmbeddedDalbevan
    {
        /// <summary>
        /// Writes the exception to the trace, stamped with the time (TimeStampFormat) and the assembly version.
        /// </summary>
        private static void WriteEx(Exception ex)
        {
            Trace.TraceError(DateTime.Now.ToString(TimeStampFormat) + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\n{0}", ex);
        }
    }
}
