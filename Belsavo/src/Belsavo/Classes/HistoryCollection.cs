/*
 * Holds History records from orders_history for one company. Loading always filters by company_id
 * and system_type HttpContact, optionally by a day range, and orders by order_time. The SQL is
 * handed to DatabaseService.LoadCollection, which fills the collection through the IDataCollection
 * members. GetArray and the Convert methods move the list to and from the BelsavoService.History[]
 * web service type through Embedded.ChangeTypeObject. The binding-list members report no editing,
 * sorting or searching, and the ones that would perform such work throw.
 */
namespace Belsavo.Classes
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	using System.Runtime.InteropServices;
	using Evlarix.Business.Services;
	using System.ComponentModel;
	using Tools.TraceS;

	/// <summary>
	///	HistoryCollection extends the generic List of History objects.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("FB5A84C0-9F27-390E-BDEF-2ED9294E585C")]
	[ProgId("Kelp.Eat.Belsavo.Histories")]
	[XmlRoot(Namespace = "http://wellarex.com/schemas/Belsavo/1.0/History", IsNullable = false, ElementName = "HistoryCollection")]
	public class HistoryCollection : System.Collections.Generic.List<History>, IDataCollection
	{
		/// <summary>
		/// CompanyId
		/// </summary>
		private int companyId;
		/// <summary>
		/// Table
		/// </summary>
		private System.Data.DataTable table;

		/// <summary>
		/// Leaves CompanyId at 0, so Create then produces records with companyId 0.
		/// </summary>
		public HistoryCollection()
		{
		}

		public HistoryCollection(int companyId)
		{
			this.CompanyId = companyId;
		}

		/// <summary>
		/// Copies the array's references into the list. A null array throws ArgumentNullException
		/// from the List constructor.
		/// </summary>
		public HistoryCollection(History[] array) : base (array)
		{
		}

		public HistoryCollection(History[] array, int companyId) : base (array)
		{
			this.CompanyId = companyId;
		}

		public int CompanyId
		{
			get
			{
				return companyId;
			}
			set
			{
				companyId = value;
			}
		}

		/// <summary>
		/// Returns the same instance it received, so a call can create, add and keep the reference
		/// in one expression.
		/// </summary>
		public History Add(History rec)
		{
			base.Add(rec);
			return rec;
		}

		/// <summary>
		/// Hides List.Clear but only forwards to it, so the result is the same whichever one is
		/// called.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
		}

		/// <summary>
		/// Unlike CreateItem, this passes the collection's CompanyId on to the new record.
		/// </summary>
		public History Create()
		{
			return new History(this.CompanyId);
		}

		/// <summary>
		/// You should never use this method except implementing web services !
		/// </summary>
		/// <returns>Array of History objects.</returns>
		[ComVisible(false)]
		internal History[] GetArray()
		{
			// Copies references in enumeration order into a new array sized to Count. The History
			// objects themselves are shared, not cloned.
			History[] array = new History[Count];
			int index = 0;

			foreach (History item in this)
			{
				array[index++] = item;
			}

			return array;
		}

        [ComVisible(false)]
        public static HistoryCollection GetHistoryCollection(int companyId)
        {
            // All HttpContact history for the company, with no date limit.
            return GetHistoryCollection(
                companyId,
                " where company_id = " + companyId +
                " and system_type = " + (int)HistoryType.HttpContact);
        }

        [ComVisible(false)]
        public static HistoryCollection GetHistoryCollection(int companyId, DateTime dateFrom, DateTime dateTo)
        {
            // Both bounds are truncated to midnight and compared inclusively. A range from one day
            // to the same day selects rows whose day equals that midnight.
            return GetHistoryCollection(
                companyId,
                " where company_id = " + companyId +
                " and system_type = " + (int)HistoryType.HttpContact +
                " and day >= '" + dateFrom.Date.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern, CultureInfo.InvariantCulture) + "'" +
                " and day <= '" + dateTo.Date.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern, CultureInfo.InvariantCulture) + "'");
        }

		/// <summary>
		/// Load History collection.
		/// </summary>
		/// <param name="companyId">Id of the company.</param>
		/// <param name="whereStatement">Sql statement for 'where' clausule.</param>
		/// <returns>History collection.</returns>
		[ComVisible(false)]
		static HistoryCollection GetHistoryCollection(int companyId, string whereStatement)
		{
			// whereStatement must begin with "where", because it is placed directly between the
			// table name and "order by".
			string sqlSelect = "select * from orders_history " + whereStatement + " order by order_time";
			HistoryCollection collection = new HistoryCollection(companyId);

			// The collection's CompanyId is set before loading. Items made through CreateItem
			// still take their company from each row's company_id.
			DatabaseService.LoadCollection(sqlSelect, collection);

			return collection;
		}

		/// <summary>
		/// Converts History[] to BelsavoService.History[].
		/// </summary>
		/// <param name="obj">History[] to convert.</param>
		/// <returns>BelsavoService.History[]</returns>
		[ComVisible(false)]
		internal static Belsavo.BelsavoService.History[] ConvertToServiceObject(HistoryCollection obj)
		{
			// Goes through GetArray, so the service array holds exactly Count elements in list
			// order.
			return (Belsavo.BelsavoService.History[])Embedded.ChangeTypeObject(typeof(History[]), typeof(Belsavo.BelsavoService.History[]), obj.GetArray());
		}

		/// <summary>
		/// Creates History[] from BelsavoService.History[]
		/// </summary>
		/// <param name="obj">BelsavoService.History[] to create History[] from.</param>
		/// <returns>History[].</returns>
		[ComVisible(false)]
		internal static HistoryCollection ConvertFromServiceObject(Belsavo.BelsavoService.History[] obj)
		{
			// The runtime type of obj is used as the source type, so obj must not be null.
			return new HistoryCollection((History[])Embedded.ChangeTypeObject(obj.GetType(), typeof(History[]), obj));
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

		/// <summary>
		/// Returns a History with companyId 0. The loader is expected to fill it from the row.
		/// </summary>
		[ComVisible(false)]
		public IDataItem CreateItem()
		{
			return new History();
		}

		[ComVisible(false)]
		public object Add(object item)
		{
			// Uses "as", so an argument that is not a History is added as null.
			return this.Add(item as History);
		}

		[ComVisible(false)]
		public void AddIndex(PropertyDescriptor property)
		{
			// Each member of this group that would index, create, sort or search throws a plain
			// Exception. The Allow and Supports flags below all return false, which tells binding
			// consumers not to call them.
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public object AddNew()
		{
			throw new Exception("The method or operation is not implemented.");
		}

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
