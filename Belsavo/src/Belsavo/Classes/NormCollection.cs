/*
 * Provides a list of Norm items tied to one company id. The list can be filled from the norms
 * table by external id and/or a date range, or converted to and from the service-side Norm array.
 * The static loaders build a where clause, and the private overload adds the joins and the company
 * filter before handing the text and a new collection to DatabaseService.LoadCollection.
 * CreateItem and Create give new norms the collection's company id. The IBindingList members
 * report a read-only, unsorted list, and most of its optional operations throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Belsavo.BelsavoService;
using Evlarix.Business.Services;
using Tools;

namespace Belsavo.Classes
{
	[System.Xml.Serialization.XmlRoot("NormCollection", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Norm", IsNullable=false)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ProgId("Kelp.Eat.Belsavo.Norms")]
	[Guid("9BC3074B-47BD-3D84-B5B3-22195E54ADB3")]
	public class NormCollection : List<Norm>, IDataCollection, IBindingList
	{
		/// <summary>
		/// Passed to every Norm made by Create or CreateItem and appended to the loader query as
		/// the groups.company_id filter.
		/// </summary>
		private int companyId;
		
		public NormCollection()
		{
		}

		public NormCollection(int companyId)
		{
			this.companyId = companyId;
		}

		/// <summary>
		/// The base constructor copies the array's references into the list; the Norm objects
		/// themselves are shared, not cloned.
		/// </summary>
		public NormCollection(Norm[] array, int companyId) : base(array)
		{
			this.companyId = companyId;
		}

		#region Member Attributes

		#endregion
		#region Public Properties
		public int CompanyId
		{
			get { return companyId;}
			set { companyId = value;}
		}
		#endregion
		#region Method Members

		/// <summary>
		/// Hides List.Add to return the added item. It is reached only through a
		/// NormCollection-typed reference or the IBindingList Add below.
		/// </summary>
		public new Norm Add(Norm rec)
		{
			base.Add(rec);
			return rec;
		}

		public new void Clear()
		{
			base.Clear();
		}

		public Norm Create()
		{
			return new Norm(CompanyId);
		}

		#region Convert

		/// <summary>
		/// Copies the items in list order into an array of exactly Count elements;
		/// ConvertToServiceObject uses it as its input.
		/// </summary>
		[ComVisible(false)]
		internal Norm[] GetArray()
		{
			// create result array
			Norm[] result = new Norm[Count];
			// note current array index
			int i = 0;

			// iterate over all entries
			foreach(Norm norm in this)
			{
				result[i++] = norm;
			}

			// return array
			return result;
		}

		#endregion

		#endregion
		#region Loaders

		[ComVisible(false)]
		public static NormCollection GetNormCollection(int companyId, int extId)
		{
			// The extId is written into the SQL as a literal. The clause must start with "where"
			// because the private overload appends "and groups.company_id = ...".
			return GetNormCollection(companyId, "  where norms.ext_id = " + extId);
		}

		[ComVisible(false)]
		public static NormCollection GetNormCollection(int companyId, int extId, DateTime from, DateTime to)
		{
			// Both bounds are cut to midnight with .Date and formatted with the invariant culture.
			// Because date_from must be on or after from and date_to on or before to, only norms
			// lying wholly inside the range are returned.
			return GetNormCollection(companyId, " where norms.ext_id = " + extId 
				+ " and norms.date_from >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) +  "' and "
				+ " norms.date_to <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "'");
		}

		[ComVisible(false)]
		public static NormCollection GetNormCollection(int companyId, DateTime from, DateTime to)
		{
			return GetNormCollection(companyId, "  where norms.date_from >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture)
				+ "' and norms.date_to <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "'");
		}
		
		[ComVisible(false)]
		private static NormCollection GetNormCollection(int companyId, string whereStatement)
		{
			// The left joins add the external ids of the kind and the group. The trailing
			// groups.company_id test still drops any norm without a matching group, because a NULL
			// company_id fails the comparison.
			string commandText = "select norms.*,  kinds.ext_id as ext_kind_id , "
				+ " groups.ext_id as ext_group_id from norms "
				+ " left join kinds on kinds.kind_id = norms.kind_id "
				+ " left join groups on groups.group_id = norms.group_id "
				+ whereStatement
				+ "  and groups.company_id = " +companyId;

			// The company id is set before loading so that items made through CreateItem carry it.
			NormCollection col = new NormCollection(companyId);
			DatabaseService.LoadCollection(commandText, col);
			return col;
		}

		[ComVisible(false)]
		internal static Belsavo.BelsavoService.Norm[] ConvertToServiceObject(NormCollection obj)
		{
			// Converts the whole list through GetArray into a service-side Norm array using
			// Embedded.ChangeTypeObject.
			return (Belsavo.BelsavoService.Norm[]) Embedded.ChangeTypeObject(typeof(Belsavo.Classes.Norm[]), typeof(Belsavo.BelsavoService.Norm[]), obj.GetArray());
		}
		
		[ComVisible(false)]
		internal static NormCollection ConvertFromServiceObject(Belsavo.BelsavoService.Norm[] obj, int companyId)
		{
			// The reverse conversion; the company id is supplied by the caller and attached to the
			// new collection.
			return new Belsavo.Classes.NormCollection((Belsavo.Classes.Norm[]) Embedded.ChangeTypeObject(obj.GetType(), typeof(Belsavo.Classes.Norm[]), obj), companyId);
		}

		#endregion

		#region IDataCollection Members

		/// <summary>
		/// Only stored and returned here; the collection itself never fills or reads it.
		/// </summary>
		private DataTable table;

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
		public IDataItem CreateItem()
		{
			return new Norm(CompanyId);
		}

		#endregion

		#region IBindingList Members

		[ComVisible(false)]
		public object Add(object item)
		{
			// A non-Norm argument becomes null through "as", and that null is added to the list.
			return this.Add(item as Norm);
		}

		[ComVisible(false)]
		public void AddIndex(System.ComponentModel.PropertyDescriptor property)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public object AddNew()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// AllowEdit, AllowNew and AllowRemove all return false, so binding consumers treat the
		/// list as read-only.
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
		public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public int Find(System.ComponentModel.PropertyDescriptor property, object key)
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
		/// Nothing in this class raises the event, which matches SupportsChangeNotification
		/// returning false.
		/// </summary>
		public event ListChangedEventHandler ListChanged;

		public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public void RemoveSort()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Throws instead of returning a direction; callers should check IsSorted, which is always
		/// false, before reading it.
		/// </summary>
		[ComVisible(false)]
		public ListSortDirection SortDirection
		{
			get 
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		[ComVisible(false)]
		public System.ComponentModel.PropertyDescriptor SortProperty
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

		#endregion
	}
	}
