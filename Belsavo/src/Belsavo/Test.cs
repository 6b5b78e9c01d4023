using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Belsavo
{
	/// <summary>
	/// Testovací objekt s dátumom a reťazcom
	/// </summary>
	[Guid("3A000ECE-E3CF-3BEE-A71F-3D1BE36C9EAE")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ProgId("Kelp.Eat.Belsavo.Test")]
	public class Test
	{
		private DateTime dateTime;
		private string str;

		public Test()
		{
		}

		public DateTime DateTime
		{
			get
			{
				return dateTime;
			}
			set
			{
				dateTime = value;
			}
		}

		/// <summary>
		/// Test nastavenia času zaokrúhleného na milisekundy
		/// </summary>
		public DateTime DateTime2
		{
			get { return dateTime; }
			set
			{
				// Unlike DateTime, this setter stores the value rounded by
				// GlobalClass.RoundDateTimeMiliseconds; both properties share one field.
				dateTime = Belsavo.Classes.GlobalClass.RoundDateTimeMiliseconds(value);
			}
		}

		/// <summary>
		/// Test reťazca vo formáte "dd.MM.yyyy HH:mm:ss:ffffff"
		/// </summary>
		public string DateTimeStr
		{
			// Six fraction digits show whether the rounding in DateTime2 removed sub-millisecond
			// ticks, e.g. 12:00:00:123000.
			get { return dateTime.ToString("dd.MM.yyyy HH:mm:ss:ffffff"); }
		}
		public string Str
		{
			get { return str; }
			set { str = value; }
		}
	}
}
