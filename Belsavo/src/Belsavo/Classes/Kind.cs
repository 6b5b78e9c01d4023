/*
 * Holds one row of the kinds table and loads, saves or deletes it through a Connection and
 * transaction that the caller supplies. SetProperty fills the fields from a DataRow and marks the
 * object Loaded. Before calling Save, the caller sets Status to New, Changed, Delete or Ignore,
 * and Save acts on that status. A row is matched by kind_id, or by company_id plus ext_id when Id
 * is 0, and an ExtId of 0 is written and matched as SQL NULL. When an update touches no row, Save
 * inserts one instead, and a successful save leaves Status at Loaded.
 */
namespace Belsavo.Classes
{
	using System;
	using System.Diagnostics;
	using Evlarix.Business.Services;
	using System.Xml.Serialization;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.Data;
	using System.Runtime.InteropServices;
	using Tools;

    [Guid("89D57D0E-26AA-3643-8F54-745BAB2083CF")]
    [XmlRoot("Kind", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Kind", IsNullable = false)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Kelp.Eat.Belsavo.Kind")]
    public class Kind : IDataItem
	{
		int id;
		string name;
		KindType kindType;
		int companyId;
		int extId;
		int order;
		int countMenu;
		bool active;
		StatusCode status;
		/// <summary>
		/// Keeps the row passed to the last SetProperty call for reference only. Save builds its
		/// SQL from the fields, not from this row.
		/// </summary>
		private DataRow row;

		#region XML Constructor

		public Kind()
		{
		}

		#endregion
		[ComVisible(false)]
		public int Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value.Trim(); }
		}

		[XmlIgnore]
		public KindType KindType
		{
			get { return this.kindType; }
			set { this.kindType = value; }
		}

        /// <summary>
        /// Integer view of the same field as KindType. Because KindType is XmlIgnore, this is the
        /// form the kind type takes in XML. Any int is accepted, including values that have no
        /// named KindType member.
        /// </summary>
        public int KindTypeI
        {
            get { return (int)this.kindType; }
            set { this.kindType = (Belsavo.Classes.KindType) value; }
        }

		[ComVisible(false)]
		public int CompanyId
		{
			get { return this.companyId; }
			set { this.companyId = value; }
		}

		public int ExtId
		{
			get { return this.extId; }
			set { this.extId = value; }
		}

		public int Order
		{
			get { return this.order; }
			set { this.order = value; }
		}

		public int CountMenu
		{
			get { return this.countMenu; }
			set { this.countMenu = value; }
		}

		public bool Active
		{
			get { return this.active; }
			set { this.active = value; }
		}

		public StatusCode Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		[ComVisible(false)]
		[XmlIgnore]
		public DataRow Row
		{
			get { return this.row; }
			set { this.row = value; }
		}

		[ComVisible(false)]
		public void SetProperty(DataRow row)
		{
			Row = row;
			// A column is copied only when it is not DBNull, so a null column leaves the field at
			// its previous value. Every listed column must exist in the row. The casts unbox
			// directly, so the int columns must hold Int32 and active must hold a Boolean.
			if (Row["name"] != DBNull.Value)
			{
				Name = Row["name"].ToString().Trim();
			}
			if (Row["ext_id"] != DBNull.Value)
			{
				ExtId = (int)Row["ext_id"];
			}
            // The column name includes the brackets, so the row must carry the name [order]
            // exactly.
            if (Row["[order]"] != DBNull.Value)
            {
                Order = (int)Row["[order]"];
            }
            if (Row["system_type"] != DBNull.Value)
            {
                this.KindType = (KindType)((int)Row["system_type"]);
            }
            if (Row["company_id"] != DBNull.Value)
            {
                CompanyId = (int)Row["company_id"];
            }
            if (Row["kind_id"] != DBNull.Value)
            {
                Id = (int)Row["kind_id"];
            }
            if (Row["active"] != DBNull.Value)
            {
                Active = (bool)Row["active"];
            }
            if (Row["count_menu"] != DBNull.Value)
            {
                CountMenu = (int)Row["count_menu"];
            }
            Status = StatusCode.Loaded;
		}

		#region Custom Logic
        
		[ComVisible(false)]
		public bool CanSave
		{
			 get 
			{
				return true;
			 }
		}

		[ComVisible(false)]
		public bool CanDelete
		{
			get 
			{
				return true;
			}
		}

		/// <summary>
		/// Save subjektu
		/// </summary>
		[ComVisible(false)]
		public void Save(Connection con)
		{
            // The OUTPUT clause returns the generated kind_id as a single value, which
            // ExecuteScalar reads. The same text is reused as the fallback when an update finds no
            // row.
            string queryInsert = "insert into kinds (" +
                                                "name " +
                                                ",system_type " +
                                                ",company_id " +
                                                ",ext_id " +
                                                ",[order]" +
                                                ",active" +
                                                ",count_menu" +
                                                ")" +
                "  output INSERTED.kind_id " + 
            "values (" +
                                                "@name " +
                                                ",@system_type " +
                                                ",@company_id " +
                                                ",@ext_id "+
                                                ",@order" +
                                                ",@active" +
                                                ",@count_menu" +
                                                ")";

			if(this.Status == StatusCode.Delete)
			{
                Delete(con);
				return;
			}
			// A Loaded object is treated as already in step with the database, so Save does
			// nothing until Status is changed.
			if(this.Status == StatusCode.Ignore || this.Status == StatusCode.Loaded)
			{
				return;
			}
			string query = "";
			if (this.Status == StatusCode.New)
			{
				query = queryInsert;
			}
			else if(this.Status == StatusCode.Changed)
			{
				if (this.Status == StatusCode.Changed)
				{
                    query = "update kinds set name=@name,system_type=@system_type,company_id=@company_id,ext_id=@ext_id,count_menu=@count_menu,active=@active,[order]=@order ";
				}
                // Without an Id, the row is found by company and external id. An ExtId of 0 is
                // sent as DBNull, so it is matched with is null. Example: CompanyId 5 and ExtId 0
                // give where company_id = @company_id and ext_id is null.
                if (this.id == 0) { query += "where company_id = @company_id and ext_id " + (ExtId == 0 ? "is null" : "=@ext_id"); }
				else { query += " where kind_id =" + this.Id; }
			}
			else
			{
				throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" +  (int)Status +")!");
			}


			// Every parameter is attached to every command, including @kind_id, which no statement
			// text references. The fallback insert reuses this same parameter list.
			SqlParameter[] parameters = new SqlParameter[] {
				new SqlParameter("@kind_id", this.Id),
				new SqlParameter("@name", this.Name == null ? (object)DBNull.Value : (object)this.Name), 
				new SqlParameter("@system_type", (int)this.KindType),
                new SqlParameter("@company_id",this.CompanyId),
				new SqlParameter("@ext_id", this.ExtId == 0 ? (object)DBNull.Value : (object)this.ExtId), 
				new SqlParameter("@count_menu", this.CountMenu), 
				new SqlParameter("@active", this.Active), 
				new SqlParameter("@order", this.Order) 
			};

            SqlCommand command = new SqlCommand(query, con.SqlConnection, con.Transaction);
            command.Parameters.AddRange(parameters);
            if (this.Status == StatusCode.New)
            {
                object id = command.ExecuteScalar();
                if (id == null)
                {
                    throw new Exception("Druh sa nepodarilo uložiť."
                        ,new Exception(command.CommandText));
                }
                Id = (int)id;
            }
            else
            {
                int i = command.ExecuteNonQuery();
                // Zero affected rows means no matching row exists. The same command is then rerun
                // as an insert with the parameters already bound, and the returned key becomes Id.
                if (i == 0)
                {//mozno sa nenasiel riadok kvoli insertu rovno aktualizujeme
                    command.CommandText = queryInsert;
                    object id = command.ExecuteScalar();
                    if (id == null)
                    {
                        throw new Exception("Druh sa nepodarilo aktualizovať.", new Exception(command.CommandText));
                    }
                    Id = (int)id;

                }
            }
            Status = StatusCode.Loaded;
        }

		[ComVisible(false)]
		public void Delete(Connection con)
		{
            string query = "delete from kinds ";

            // Deletes by kind_id when it is known, otherwise by company_id and ext_id. The values
            // are written straight into the statement text.
            query += id != 0 ? " where kind_id =" + this.Id : " where company_id =  " + this.CompanyId + " and ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId);
            
            SqlCommand command = new SqlCommand(query, con.SqlConnection, con.Transaction);


            // A delete that removes nothing is only traced at Information level, not thrown, so
            // deleting a row that is already gone still completes.
            if (command.ExecuteNonQuery() == 0)
            {
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0, 
                    new Exception("Druh sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(query)));
            }
			// Status stays Delete afterward, so another call to Save repeats the delete.
			Status = StatusCode.Delete;
		}
		#endregion
	}
}
