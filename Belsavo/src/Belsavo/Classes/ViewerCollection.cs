/*
 * Holds a list of Viewer objects for one company, loads them from the viewers table, converts them
 * to and from the service's Viewer arrays, and exposes them through IDataCollection and
 * IBindingList. Each GetViewerCollection overload builds a SELECT filtered by company, external id
 * and status, then passes it with a new collection for that company to
 * DatabaseService.LoadCollection. Create and CreateItem give new viewers the collection's
 * companyId. The IBindingList part reports the list as read-only, unsorted and without change
 * notification.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;

using Evlarix.Business.Services;

using Belsavo.Classes;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belsavo.Classes {
	/// <summary>
	/// Kolekcia viewerov.
	/// </summary>
	[Guid("4D7019F5-FC1A-3F16-AB26-A95B64D8E506")]
	[ProgId("Kelp.Eat.Belsavo.Viewers")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[XmlRoot("ViewerCollection", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Viewer", IsNullable=false)]
	public class ViewerCollection: System.Collections.Generic.List<Viewer>, Evlarix.Business.Services.IDataCollection, IBindingList
	{
		#region Atributy

		/// <summary>
		/// Passed to every Viewer made by Create and CreateItem; it does not filter what Add
		/// accepts.
		/// </summary>
		int companyId;

		/// <summary>
		/// Kept only for the IDataCollection Table property; no other code in this class uses it.
		/// </summary>
		DataTable table;

		#endregion Atributy

		#region Konštruktory

		/// <summary>
		/// Konštruktor.
		/// </summary>
		public ViewerCollection()
		{
		}
	
		/// <summary>
		/// Konštruktor.
		/// </summary>
		public ViewerCollection(Viewer[] array):base(array)
		{
		}

		/// <summary>
		/// Konštruktor.
		/// </summary>
		public ViewerCollection(int companyId)
		{
			this.companyId = companyId;
		}

		public ViewerCollection(Viewer[] array, int companyId):base(array)
		{
			this.companyId = companyId;
		}

		#endregion Konštruktory

		#region Properties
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

		#endregion Properties

		#region Methods
		/// <summary>
		/// Hides List.Add so COM callers get the added viewer back instead of void.
		/// </summary>
		[ComVisible(true)]
		public new Viewer Add(Viewer rec)
		{
			base.Add(rec);
			return rec;
		}

		[ComVisible(true)]
		public new void Clear()
		{
			base.Clear();
		}

		/// <summary>
		/// Makes a viewer for this company but does not add it; the caller must call Add.
		/// </summary>
		[ComVisible(true)]
		public Viewer Create()
		{
			return new Viewer(companyId);
		}

		[ComVisible(false)]
		public Viewer[] GetArray()
		{
			// Copies the references in list order into a new array; an empty collection gives a
			// zero-length array.
			Viewer[] array = new Viewer[Count];
			int i = 0;

			foreach(Viewer viewer in this)
			{
				array[i++] = viewer;
			}

			return array;
		}

		#endregion Methods

		#region GetViewerCollection
		/// <summary>
		/// Vráti Viewery.
		/// </summary>
		[ComVisible(false)]
		public static ViewerCollection GetViewerCollection(int companyId)
		{
			// "ext_id > 0" leaves out viewers whose ext_id is NULL, zero or negative.
			return GetViewerCollection(companyId, "select * from viewers where company_id = " + companyId + " and  ext_id > 0 ");
		}

		[ComVisible(false)]
		public static ViewerCollection GetViewerCollection(int companyId, int extViewerId)
		{
			return GetViewerCollection(companyId, "select * from viewers where company_id = " + companyId + " and ext_id = " + extViewerId );
		}

		[ComVisible(false)]
		public static ViewerCollection GetViewerCollection(int companyId, int extViewerId, bool changed)
		{
			// changed true selects "status <> 1" and false selects "status = 1". A row with NULL
			// status matches neither, because comparisons with NULL are not true in SQL.
			return GetViewerCollection(companyId, "select * from viewers where company_id = " + companyId + " and  ext_id = " + extViewerId + " and status " + (changed ? "<> 1" : "= 1"));
		}

		[ComVisible(false)]
		public static ViewerCollection GetViewerCollection(int companyId, bool changed)
		{
			return GetViewerCollection(companyId, "select * from viewers where company_id = " + companyId + " and  ext_id > 0 and status " + (changed ? "<> 1" : "= 1" ));
		}

		/// <summary>
		/// The text in cmd is passed unchanged to DatabaseService.LoadCollection. The other
		/// overloads build it only from int and bool values.
		/// </summary>
		[ComVisible(false)]
		public static ViewerCollection GetViewerCollection(int companyId, string cmd)
		{
			ViewerCollection viewers = new ViewerCollection(companyId);

			DatabaseService.LoadCollection(cmd, viewers);

			return viewers;
		}

		#endregion GetViewerCollection

		#region Conversion
		[ComVisible(false)]
		internal static Belsavo.BelsavoService.Viewer[] ConvertToServiceObject(ViewerCollection obj)
		{
			// Copies the list to an array and hands it to Embedded.ChangeTypeObject for the type
			// change. A null collection throws at GetArray.
			return (Belsavo.BelsavoService.Viewer[])Embedded.ChangeTypeObject(typeof(Viewer[]), typeof(Belsavo.BelsavoService.Viewer[]), obj.GetArray());
		}

		[ComVisible(false)]
		internal static ViewerCollection ConvertFromServiceObject(Belsavo.BelsavoService.Viewer[] obj)
		{
			// The result array becomes the list's initial contents, and companyId stays 0 because
			// this constructor does not set it.
			return new ViewerCollection((Viewer[])Embedded.ChangeTypeObject(obj.GetType(), typeof(Viewer[]), obj));
		}

		#endregion Conversion


		#region IDataCollection Members

		[ComVisible(false)]
		public DataTable Table
		{
			get
			{
				return table;
			}
			set
			{
				table = value;
			}
		}

		[ComVisible(false)]
		public Evlarix.Business.Services.IDataItem CreateItem()
		{
			return new Viewer(companyId);
		}

		#endregion

		#region IList Members
		/// <summary>
		/// A non-Viewer argument becomes null through "as", and that null is added to the list.
		/// </summary>
		[ComVisible(false)]
		public object Add(object item)
		{
			return Add(item as Viewer);
		}

		#endregion IList Members
		#region IBindingList Members
		/// <summary>
		/// IBindingList members for indexing, adding new items, sorting and searching throw, while
		/// AllowEdit, AllowNew and AllowRemove all return false.
		/// </summary>
		[ComVisible(false)]
		public void AddIndex(PropertyDescriptor property)
		{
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

		/// <summary>
		/// SupportsChangeNotification returns false, so binding clients are told not to expect this
		/// event.
		/// </summary>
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

		#endregion IBindingList Members
	}
}
