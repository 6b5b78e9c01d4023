/*
 * Holds Terminal records read from the terminals table, selected either by serial number,
 * optionally only active ones, or by company. The query text is built here and passed to
 * DatabaseService.LoadCollection, which fills the list through the IDataCollection members. No
 * ORDER BY is added, so the order is whatever the database returns. GetArray and the Convert
 * methods convert to and from BelsavoService.Terminal[] through Embedded.ChangeTypeObject.
 * Binding-list editing, sorting and searching are reported as unsupported.
 */
namespace Belsavo.Classes
{
	using System;
    using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Xml.Serialization;
	using System.Runtime.InteropServices;
	using Evlarix.Business.Services;
	using System.ComponentModel;
	using Belsavo.BelsavoService;

	/// <summary>
	/// TerminalCollection extends the generic List of Terminal objects.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("85B22729-3B15-38A8-98F7-1276FBFDEE41")]
	[ProgId("Kelp.Eat.Belsavo.Terminals")]
	[XmlRoot(Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Terminal", IsNullable = false, ElementName = "TerminalCollection")]
	public class TerminalCollection : System.Collections.Generic.List<Terminal>, IDataCollection
	{
		/// <summary>
		/// Exposed only through Table. No method shown here reads it.
		/// </summary>
		DataTable table;

		public TerminalCollection()
		{
		}

		public TerminalCollection(Terminal[] array) : base (array)
		{
		}

		/// <summary>
		/// Returns its argument after appending, the same as HistoryCollection.Add.
		/// </summary>
		public Terminal Add(Terminal rec)
		{
			base.Add(rec);

			return rec;
		}

		public new void Clear()
		{
			base.Clear();
		}

		/// <summary>
		/// Create and CreateItem both build a default Terminal. The collection keeps no company id
		/// to pass on.
		/// </summary>
		public Terminal Create()
		{
			return new Terminal();
		}

		/// <summary>
		/// You should never use this method except implementing web services !
		/// </summary>
		/// <returns>Array of Terminal objects.</returns>
		[ComVisible(false)]
		internal Terminal[] GetArray()
		{
			// Shallow copy into an array of exactly Count elements, used by
			// ConvertToServiceObject.
			Terminal[] array = new Terminal[Count];
			int index = 0;

			foreach (Terminal terminal in this)
			{
				array[index++] = terminal;
			}

			return array;
		}

        [ComVisible(false)]
        public static TerminalCollection GetTerminalCollection(string serialNo, bool onlyActive)
        {
            // A null serialNo becomes an empty string, and each single quote is doubled so the
            // value stays inside one SQL string literal. For example, A'B becomes serial_no =
            // 'A''B'. onlyActive adds "active = 1".
            return _GetTerminalCollection(" where serial_no = '" + (serialNo ?? "").Replace("'", "''") + "'" + (onlyActive ? " and active = 1 " : ""));
        }

		[ComVisible(false)]
		public static TerminalCollection GetTerminalCollection(int companyId)
		{
			// Returns every terminal of the company, whatever its active flag.
			return _GetTerminalCollection(" where company_id = " + companyId);
		}

		[ComVisible(false)]
		static TerminalCollection _GetTerminalCollection(string whereStatement)
		{
			// whereStatement must start with "where" (or be empty, which selects every terminal).
			string sqlSelect = "select * from terminals " + whereStatement;
			TerminalCollection collection = new TerminalCollection();

			DatabaseService.LoadCollection(sqlSelect, collection);

			return collection;
		}

		/// <summary>
		/// Converts TerminalCollection to BelsavoService.Terminal[]
		/// </summary>
		/// <param name="obj">TerminalCollection to convert</param>
		/// <returns>BelsavoService.Terminal[]</returns>
		internal static Belsavo.BelsavoService.Terminal[] ConvertToServiceObject(TerminalCollection obj)
		{
			return (Belsavo.BelsavoService.Terminal[])Embedded.ChangeTypeObject(typeof(Terminal[]), typeof(Belsavo.BelsavoService.Terminal[]), obj.GetArray());
		}

		/// <summary>
		/// Creates TerminalCollection from BelsavoService.Terminal[]
		/// </summary>
		/// <param name="obj">BelsavoService.Terminal[] to create TerminalCollection from.</param>
		/// <returns>TerminalCollection.</returns>
		internal static TerminalCollection ConvertFromServiceObject(Belsavo.BelsavoService.Terminal[] obj)
		{
			// The runtime type of obj is passed as the source type, so a null array fails before
			// any conversion.
			return new TerminalCollection((Terminal[]) Embedded.ChangeTypeObject(obj.GetType(), typeof(Terminal[]), obj));
		}

		[ComVisible(false)]
		public DataTable Table
		{
			get
			{
				return this.table;
			}
			set
			{
				this.table = value;
			}
		}

		[ComVisible(false)]
		public IDataItem CreateItem()
		{
			// Used when loading rows. No data is set until the loader fills the item.
			return new Terminal();
		}

		[ComVisible(false)]
		public object Add(object item)
		{
			// A non-Terminal argument becomes null through "as" and is added as a null element.
			return this.Add(item as Terminal);
		}

		[ComVisible(false)]
		public void AddIndex(PropertyDescriptor property)
		{
			// Each member in this group that would index, create, sort or search throws.
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public object AddNew()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Every Allow and Supports flag returns false, so binding consumers should not call the
		/// throwing members.
		/// </summary>
		[ComVisible(false)]
		public bool AllowEdit
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool AllowNew
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool AllowRemove
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public int Find(PropertyDescriptor property, object key)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public bool IsSorted
		{
			get
			{
				return false;
			}
		}

		public event ListChangedEventHandler ListChanged;

		public void RemoveIndex(PropertyDescriptor property)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public void RemoveSort()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public ListSortDirection SortDirection
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		[ComVisible(false)]
		public PropertyDescriptor SortProperty
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		[ComVisible(false)]
		public bool SupportsChangeNotification
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool SupportsSearching
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool SupportsSorting
		{
			get
			{
				return false;
			}
		}
	}
}
