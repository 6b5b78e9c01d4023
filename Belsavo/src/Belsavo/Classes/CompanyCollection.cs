/*
 * Holds Company records read from the companies table and exposes them to COM clients and to
 * data-binding controls. The static lookups build a select statement from a company id, an ico
 * value, or a login and password pair, then pass it with a new empty collection to
 * DatabaseService.LoadCollection. The IDataCollection members supply a table slot, a factory for
 * new items and an untyped Add that routes to the typed one. Two conversion methods copy the
 * records to and from the service's Company array type through Embedded.ChangeTypeObject.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using Evlarix.Business.Services;
using System.ComponentModel;

using Belsavo.BelsavoService;

namespace Belsavo.Classes
{
	[Guid( "6289E67D-3D4F-3FA4-A4D7-1C493E712011" )]
	[ClassInterface( ClassInterfaceType.AutoDual )]
	[XmlRoot( "CompanyCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Company", IsNullable = false )]
	[ProgId("Kelp.Eat.Belsavo.Companies")]
	public class CompanyCollection : List<Company>, IDataCollection, IBindingList
	{
		/// <summary>
		/// Backing field for Table; this class only stores and returns it and never reads it
		/// itself.
		/// </summary>
		DataTable table;

		#region IDataCollection Members

		[ComVisible(false)]
		public DataTable Table
		{
			get { return this.table; }
			set { this.table = value; }
		}

		[ComVisible(false)]
		public IDataItem CreateItem()
		{
			return new Company();
		}

		[ComVisible(false)]
		public object Add(object item)
		{
			// The as cast turns any non-Company argument into null, so Add("x") appends a null
			// entry and returns null.
			return this.Add(item as Company);
		}

		#endregion

		#region - constructors -

		public CompanyCollection()
		{
		}

		public CompanyCollection( Company[] array )
			: base( array )
		{
		}

		#endregion

		/// <summary>
		/// Hides List.Add, which returns void, so callers get the same record back; null is
		/// appended without a check.
		/// </summary>
		public new Company Add( Company rec )
		{
			base.Add( rec );
			return rec;
		}

		public new void Clear()
		{
			base.Clear();
		}

		public Company Create()
		{
			return new Company();
		}

		[ComVisible(false)]
		internal Company[] GetArray()
		{
			// Copies the records in enumeration order, so the array index matches the list index;
			// an empty collection yields a zero-length array.
			Company[] array = new Company[Count];

			int index = 0;
			foreach ( Company item in this )
				array[index++] = item;

			return array;
		}

		[ComVisible(false)]
		public static CompanyCollection GetCompanyCollection( int companyId )
		{
			// The integer is written straight into the text, so 42 gives "... where company_id =
			// 42".
			return GetCompanyCollection_( "select * from companies where company_id = " + companyId );
		}

		[ComVisible(false)]
		public static CompanyCollection GetCompanyCollection( string ico )
		{
			return GetCompanyCollection_( "select * from companies where ico = '" + EscapeSql( ico ) + "'" );
		}

		[ComVisible(false)]
		public static CompanyCollection GetCompanyCollection( string login, string passwordBase )
		{
			return GetCompanyCollection_( "select * from companies where login = '" + EscapeSql( login ) + "' and password = '" + EscapeSql( passwordBase ) + "'" );
		}

		private static string EscapeSql( string value )
		{
			// Doubles each single quote, so O'Neil becomes O''Neil inside the quoted literal; null
			// stays null, and the caller's concatenation then renders it as nothing between the
			// quotes.
			return value == null ? null : value.Replace( "'", "''" );
		}

		[ComVisible(false)]
		private static CompanyCollection GetCompanyCollection_( string cmd )
		{ 
			// Each lookup fills its own new collection, so results from earlier calls never mix
			// in.
			CompanyCollection coll = new CompanyCollection();
			DatabaseService.LoadCollection( cmd, coll );
			return coll;
		}

		[ComVisible(false)]
		internal static BelsavoService.Company[] ConvertToServiceObject( CompanyCollection obj )
		{
			// Converts the GetArray copy rather than the list itself; a null obj throws on the
			// GetArray call.
			return (BelsavoService.Company[])Embedded.ChangeTypeObject( typeof( Company[] ), typeof( BelsavoService.Company[] ), obj.GetArray() );
		}

		[ComVisible(false)]
		internal static CompanyCollection ConvertFromServiceObject( BelsavoService.Company[] obj )
		{
			// The runtime type of obj is the source type, so a null obj throws before any
			// conversion; the array constructor copies the converted items into the new
			// collection.
			return new CompanyCollection( (Company[])Embedded.ChangeTypeObject( obj.GetType(), typeof( Company[] ), obj ) );
		}


		#region IBindingList Members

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
			// AllowEdit, AllowNew and AllowRemove all return false, so bound controls offer no
			// editing, adding or removing.
			get { return false;	}
		}

		[ComVisible(false)]
		public bool AllowNew
		{
			get { return false; }
		}

		[ComVisible(false)]
		public bool AllowRemove
		{
			get { return false; }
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
			get { return false; }
		}

		/// <summary>
		/// Declared for IBindingList but never raised here, in line with SupportsChangeNotification
		/// returning false.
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
			get { throw new Exception("The method or operation is not implemented."); }
		}

		[ComVisible(false)]
		public PropertyDescriptor SortProperty
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		[ComVisible(false)]
		public bool SupportsChangeNotification
		{
			get { return false; }
		}

		[ComVisible(false)]
		public bool SupportsSearching
		{
			get { return false; }
		}

		[ComVisible(false)]
		public bool SupportsSorting
		{
			get { return false; }
		}

		#endregion
	}
}
