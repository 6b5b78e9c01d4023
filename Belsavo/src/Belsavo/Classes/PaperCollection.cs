/*
 * A list of Paper items that serializes as the PaperCollection root element, is exposed to COM,
 * and can copy its items into the service proxy's Paper array type through
 * Embedded.ChangeTypeObject.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Belsavo.Classes
{
	[XmlRoot("PaperCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Paper", IsNullable = false)]
	[ClassInterface(ClassInterfaceType.AutoDual), ProgId("Kelp.Eat.Belsavo.Papers")]
	public class PaperCollection : List<Paper>
	{
		private int companyId;

		public PaperCollection() { }

		public PaperCollection(int companyId)
		{
			this.companyId = companyId;
		}

		/// <summary>
		/// Hidden from COM; obj must not be null, since ToArray is called on it.
		/// </summary>
		[ComVisible(false)]
		internal static BelsavoService.Paper[] ConvertToServiceObject(PaperCollection obj)
		{
			return (BelsavoService.Paper[])Embedded.ChangeTypeObject(typeof(Paper[]), typeof(BelsavoService.Paper[]), obj.ToArray());
		}
	}
}
