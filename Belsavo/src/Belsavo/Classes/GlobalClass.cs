using System;

namespace Belsavo.Classes
{
	internal static class GlobalClass
	{
		public static string BelsavoVersion
		{
			get { return typeof(GlobalClass).Assembly.GetName().Version.ToString(); }
		}

		/// <summary>
		/// Cuts the time to whole milliseconds, so that it matches the stored value.
		/// </summary>
		public static DateTime RoundDateTimeMiliseconds(DateTime value)
		{
			return new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerMillisecond, value.Kind);
		}
	}
}
