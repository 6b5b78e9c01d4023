/*
 * Maps rows of the special_days table to SpecialDay objects and writes them back, and groups them
 * per company in SpecialDayCollection. The collection builds a select limited to one company, and
 * optionally to a date range, and has DatabaseService.LoadCollection fill it. Each SpecialDay's
 * Status decides what Save does: New inserts, Changed updates and falls back to an insert when no
 * row matched, Delete removes the row, and Ignore or Loaded do nothing. A successful save sets
 * Status to Loaded. Arrays convert to and from the BelsavoService.SpecialDay type through
 * Embedded.ChangeTypeObject.
 */
using System;


using System.Collections.Generic;

using System.Data;

using System.Data.SqlClient;

using System.Globalization;

using System.Runtime.CompilerServices;

using System.Runtime.InteropServices;

using System.Xml.Serialization;



using Belsavo.BelsavoService;



using Evlarix.Business.Services;

using Tools;



namespace Belsavo.Classes
{
	#region SpecialDayCollection



	/// <summary>
	/// A list of SpecialDay bound to one company id, which Create and CreateItem stamp onto every
	/// new item they make.
	/// </summary>
	[XmlRootAttribute("SpecialDayCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/SpecialDay",IsNullable = false), GuidAttribute("C03D4FED-3EBA-3B0C-9A4A-F38E0EA6E34D"), ClassInterfaceAttribute(ClassInterfaceType.AutoDual), ProgIdAttribute("Kelp.Eat.Belsavo.SpecialDays")]public class SpecialDayCollection : List<SpecialDay>, IDataCollection
	{
		#region Constructors



		public SpecialDayCollection() { }



		public SpecialDayCollection(int companyId)
		{

			this.companyId = companyId;

		}




		public SpecialDayCollection(SpecialDay[] array, int companyId)

			: base(array)
		{

			this.companyId = companyId;

		}



		#endregion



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
		/// Returns the same instance it was given, unlike List.Add, which returns nothing.
		/// </summary>
		public SpecialDay Add(SpecialDay rec)
		{

			base.Add(rec);

			return rec;

		}



		/// <summary>
		/// Only empties the list; companyId and table keep their values.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
		}



		public SpecialDay Create()
		{

			return new SpecialDay(CompanyId);

		}

		#region Fields



		private int companyId;
		/// <summary>
		/// Backs the IDataCollection Table property; no member shown here reads it.
		/// </summary>
		private DataTable table;

		#endregion



		[ComVisible(false)]
		internal SpecialDay[] GetArray()
		{

			// Copies the items into a new array in list order, so later changes to the list don't
			// show in the returned array.
			SpecialDay[] array = new SpecialDay[this.Count];

			int index = 0;

			foreach (SpecialDay specialDay in this)
			{

				array[index++] = specialDay;

			}

			return array;

		}




		[ComVisible(false)]
		public static SpecialDayCollection GetSpecialDayCollection(int companyId)
		{

			// An empty where string makes the private overload filter on company_id alone.
			return GetSpecialDayCollection(companyId, "");

		}







		[ComVisible(false)]
		public static SpecialDayCollection GetSpecialDayCollection(int companyId, DateTime from, DateTime to)
		{
			// Both bounds are inclusive and use only the date part (.Date), so a row whose day is
			// exactly the "to" date at midnight is included. The dates are formatted with
			// DatabaseService.SqlDateTimeFormat under the invariant culture, so the result doesn't
			// depend on the server's locale.
			return GetSpecialDayCollection(companyId, " where  day >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and day <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "'");
		}





		[ComVisible(false)]
		private static SpecialDayCollection GetSpecialDayCollection(int companyId, string whereStatement)
		{

			string sql = "select * from special_days ";

			// A non-empty whereStatement must already start with "where", because the company
			// filter is appended with "and". The range overload yields, for company 7: "select *
			// from special_days  where  day >= '…' and day <= '…'  and company_id = 7".
			if (whereStatement == "")

				sql += " where company_id = " + companyId;

			else

				sql += whereStatement + "  and company_id = " + companyId;



			// The result carries the company id even when no rows load, so Create on it still
			// stamps the right company.
			SpecialDayCollection obj = new SpecialDayCollection(companyId);



			DatabaseService.LoadCollection(sql, obj);

			return obj;

		}







		[ComVisible(false)]
		internal static BelsavoService.SpecialDay[] ConvertToServiceObject(SpecialDayCollection obj)
		{

			// The collection's companyId isn't carried over; only the items are converted.
			return (BelsavoService.SpecialDay[])Embedded.ChangeTypeObject(typeof(SpecialDay[]), typeof(BelsavoService.SpecialDay[]), obj.GetArray());

		}



		[ComVisible(false)]
		internal static SpecialDayCollection ConvertFromServiceObject(BelsavoService.SpecialDay[] obj, int companyId)
		{
			// The company id is passed separately because a plain service array has no
			// collection-level company id.
			return new SpecialDayCollection((SpecialDay[])Embedded.ChangeTypeObject(obj.GetType(), typeof(SpecialDay[]), obj), companyId);
		}







		[ComVisible(false)]
		public System.Data.DataTable Table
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
			// Same result as Create: an empty SpecialDay with this collection's company id.
			return new SpecialDay(CompanyId);
		}

		[ComVisible(false)]
		public object Add(object item)
		{
			// The "as" cast turns any item that isn't a SpecialDay into null, so null is added to
			// the list and returned.
			return this.Add(item as SpecialDay);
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
        [ComVisible(false)]
        public bool AllowEdit
        {
            get { return false; }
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
            get { return false; }
        }

        public event System.ComponentModel.ListChangedEventHandler ListChanged;

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        [ComVisible(false)]
        public void RemoveSort()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        [ComVisible(false)]
        public System.ComponentModel.ListSortDirection SortDirection
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        [ComVisible(false)]
        public System.ComponentModel.PropertyDescriptor SortProperty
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

	}



	#endregion



    #region SpecialDay



	/// <summary>
	/// One row of special_days; Status, set by the caller or left by Save and Delete, decides what
	/// Save does.
	/// </summary>
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual), XmlRootAttribute("SpecialDay", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/SpecialDay",IsNullable = false), GuidAttribute("11E8D042-2FDB-37B5-80EC-3F4AB0FDEEBD"), ProgIdAttribute("Kelp.Eat.Belsavo.SpecialDay")]	public class SpecialDay : IDataItem
	{
		#region Constructors



		public SpecialDay() { }



		public SpecialDay(int companyId)
		{

			this.companyId = companyId;

		}



		#endregion



		private int id;



		[ComVisibleAttribute(false)]
		public int Id
		{

			get
			{

				return id;

			}

			set
			{

				id = value;

			}

		}



		private string name;

		public string Name
		{

			get
			{

				return name;

			}

			set
			{

				// Stored trimmed; assigning null throws NullReferenceException from Trim.
				name = value.Trim();

			}

		}



		private int extId;

		public int ExtId
		{

			get
			{

				return extId;

			}

			set
			{

				extId = value;

			}

		}



		private DayType dayType;

		[XmlIgnore()]
		public DayType DayType
		{

			get
			{

				return dayType;

			}

			set
			{

				dayType = value;

			}

		}



		/// <summary>
		/// Integer view of DayType for XML, since DayType itself is XmlIgnore'd; any int is
		/// accepted without a range check.
		/// </summary>
		public int DayTypeI
		{

			get
			{

				return (int)dayType;

			}

			set
			{

				dayType = (DayType)value;

			}

		}



		private DateTime day;

		public DateTime Day
		{

			get
			{

				return day;

			}

			set
			{

				// The value passes through GlobalClass.RoundDateTimeMiliseconds before it is
				// stored, so reading Day returns the adjusted value and not the raw input.
				day = GlobalClass.RoundDateTimeMiliseconds(value);

			}

		}



		private StatusCode status;

		public StatusCode Status
		{

			get
			{

				return status;

			}

			set
			{

				status = value;

			}

		}



		private int companyId;



		[ComVisibleAttribute(false)]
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





		private DataRow row;

		[ComVisibleAttribute(false), XmlIgnoreAttribute()]
		public DataRow Row
		{

			get
			{

				return row;

			}

			set
			{

				row = value;

			}

		}



		[ComVisibleAttribute(false)]
		public void SetProperty(DataRow row)
		{

			// Keeps the row and copies only non-NULL columns; a NULL column leaves the property's
			// earlier value. Status isn't touched here.
			this.Row = row;



			if (Row["name"] != DBNull.Value) Name = Row["name"].ToString().Trim();
			// The column must hold a boxed int: unboxing through (int) fails on other numeric
			// types such as short.
			if (Row["system_type"] != DBNull.Value) this.DayType = (DayType)(int)Row["system_type"];

			if (Row["day_id"] != DBNull.Value) Id = (int)Row["day_id"];

			if (Row["day"] != DBNull.Value) Day = (DateTime)Row["day"];

			if (Row["company_id"] != DBNull.Value) CompanyId = (int)Row["company_id"];

			if (Row["ext_id"] != DBNull.Value) ExtId = (int)Row["ext_id"];



		}



		[ComVisibleAttribute(false)]
		public bool CanSave
		{

			get
			{

				return true;

			}

		}



		[ComVisibleAttribute(false)]
		public bool CanDelete
		{

			get
			{

				return true;

			}

		}

		[ComVisibleAttribute(false)]
		public void Save(Connection con)
		{
			string insertStatement = "insert into special_days (system_type,name,day,company_id,ext_id) " + "output INSERTED.day_id values (" +
                "@system_type,@name,@day,@company_id,@ext_id)";

			// Deletion is handed off to Delete. Ignore and Loaded return without any database
			// call, so an unchanged loaded item costs nothing to save.
			if (Status == StatusCode.Delete) { Delete(con); return; } else if (Status == StatusCode.Ignore || Status == StatusCode.Loaded) { return; }



			string strSql = "";

			switch (Status)
			{

				case StatusCode.New:

					strSql = insertStatement;

					break;

				case StatusCode.Changed:

					if (Status == StatusCode.Changed)
					{

						strSql = "update special_days set name=@name,system_type=@system_type,company_id=@company_id,ext_id=@ext_id,day=@day ";

					}

					// With no day_id known, the row is matched by company and external id. ExtId 0
					// becomes "is null" because 0 is written as NULL. Example: Id 0, ExtId 12
					// gives "where company_id = @company_id and ext_id =@ext_id".
					if (id == 0)
						strSql += "where company_id = @company_id and ext_id " + (ExtId == 0 ? "is null" : "=@ext_id");

					else
						strSql += " where day_id =" + Id;

					break;

				// Every status that is not New or Changed ends here and throws, with the numeric
				// status in the message.
				default:

					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");

			}



			// A null Name and an ExtId of 0 are both sent as DBNull, so they are stored as NULL.
			SqlParameter[] param = 
				new SqlParameter[] {
					new SqlParameter("@day_id", this.Id),
					new SqlParameter("@name", this.Name == null ? DBNull.Value : (object)this.Name),
					new SqlParameter("@system_type", (int)this.DayType),
					new SqlParameter("@company_id", this.CompanyId),
					new SqlParameter("@ext_id", ExtId == 0 ? DBNull.Value : (object)ExtId),
					new SqlParameter("@day", Day),
				};



			System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(strSql, con.SqlConnection, con.Transaction);

			sqlCommand.Parameters.AddRange(param);



			if (Status == StatusCode.New)
			{

				// The insert's OUTPUT INSERTED.day_id makes ExecuteScalar return the new key,
				// which then becomes Id.
				object id = sqlCommand.ExecuteScalar();



				if (id == null)

					throw new Exception("Špeciálny deň sa nepodarilo uložiť.", new Exception(sqlCommand.CommandText));



				this.Id = (int)id;

			}

			else
			{

				int result = sqlCommand.ExecuteNonQuery();



				// An update that matched no row is retried as an insert with the same parameters,
				// so Changed acts as an upsert and Id takes the new key.
				if (result == 0)
				{

					sqlCommand.CommandText = insertStatement;



					object id = sqlCommand.ExecuteScalar();



					if (id == null)

						throw new Exception("Špeciálny deň sa nepodarilo aktualizovať.", new Exception(sqlCommand.CommandText));

					Id = (int)id;

				}

			}



			// After either path, a second Save call does nothing until Status is changed again.
			Status = StatusCode.Loaded;



		}



		[ComVisibleAttribute(false)]
		public void Delete(Connection con)
		{

			string sql = "delete from special_days ";
			// The row is identified by day_id when Id is set, otherwise by company and ExtId. With
			// both at 0 it throws before running any SQL.
			if (id != 0)
				sql += " where day_id =" + Id;
			else if (ExtId == 0)
				throw new Exception("Špeciálny deň nie je možné vymazať. Nie sú dodané potrebné informácie, podľa ktorých by bol deň identifikovaný.");
			else
				sql += " where company_id =  " + CompanyId + " and ext_id =" + ExtId;


			System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(sql, con.SqlConnection, con.Transaction);

			// Deleting zero rows is only traced at Information level; it does not throw, and
			// Status still becomes Delete.
			if (sqlCommand.ExecuteNonQuery() == 0)

				Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, new Exception("Špeciálny deň sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(sql)));



			// Status stays Delete, so a later Save runs Delete again.
			Status = StatusCode.Delete;

		}

	}



	#endregion



}
