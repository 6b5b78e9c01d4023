using System.Drawing;
using System.IO;

namespace Belsavo
{
	/// <summary>
	/// The reminder's icons. The drawn icons are not shipped: each is a blank 16x16 placeholder.
	/// </summary>
	internal static class Resource1
	{
		private static Icon blank;

		internal static Icon Reminder { get { return Blank(); } }

		internal static Icon ReminderDisabled { get { return Blank(); } }

		internal static Icon ReminderInProgress { get { return Blank(); } }

		internal static Icon ReminderError { get { return Blank(); } }

		private static Icon Blank()
		{
			if (blank == null)
			{
				// One 16x16 32-bit image, all pixels transparent: directory, entry, bitmap header, pixels and mask.
				MemoryStream ms = new MemoryStream();
				BinaryWriter w = new BinaryWriter(ms);
				w.Write((short)0); w.Write((short)1); w.Write((short)1);
				w.Write((byte)16); w.Write((byte)16); w.Write((short)0); w.Write((short)1); w.Write((short)32); w.Write(40 + 1024 + 64); w.Write(22);
				w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32); w.Write(new byte[24]);
				w.Write(new byte[1024 + 64]);
				ms.Position = 0;
				blank = new Icon(ms);
			}
			return blank;
		}
	}
}
