/*
 * Represents one menu entry for a day, menu number and kind. It is persisted through a
 * caller-supplied Connection and transaction, and Save acts on Status the same way as for kinds.
 * When SaveWithExternId is set, which is the default, the kind is not taken from KindId but looked
 * up in kinds by company and ExtKindId inside the SQL. After a save, orders and orders_history
 * rows that have no menu yet are linked to this menu, and its group links are removed through
 * MenuGroupCollection.DeleteMenuGroup. Delete unlinks orders before it removes the menu row.
 */
namespace Belsavo.Classes
{
    using System;
    using System.Diagnostics;
    using Evlarix.Business.Services;
    using System.Xml.Serialization;
    using System.Data.SqlClient;
    using System.Security.Cryptography;
    using System.Data;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Tools;

    [XmlRoot("Menu", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Menu", IsNullable = false)]
    [Guid("BCAADD45-FDF1-3DBC-94EF-E5B4E2F2EF7B")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Kelp.Eat.Belsavo.Menu")]
    public class Menu: IDataItem
    {
        int id;
        int kindId;
        DateTime day;
        string text;
        int menuNo;
        int companyId;
        int extId;
        string name;
        int extKindId;
        StatusCode status;
        private DataRow row;
        /// <summary>
        /// Defaults to true, so inserts and updates resolve kind_id from ExtKindId. When false,
        /// they use KindId, and an update needs a nonzero Id.
        /// </summary>
        private bool saveWithExternId = true;

        /// <summary>
        /// The CompanyId setter keeps this collection's CompanyId equal to the menu's.
        /// </summary>
        private MenuGroupCollection menuGroups = new MenuGroupCollection(0);

        public Menu()
        {
        }

        [ComVisible(false)]
        [XmlIgnore]
        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [ComVisible(false)]
        [XmlIgnore]
        public int KindId
        {
            get { return kindId; }
            set { kindId = value; }
        }

        public DateTime Day
        {
            get { return this.day; }
            // The value is stored after GlobalClass.RoundDateTimeMiliseconds, so Day may differ
            // from what was assigned. The stored value is what goes into @day and into the order
            // filters.
            set { this.day = GlobalClass.RoundDateTimeMiliseconds(value); }
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value.Trim(); }
        }

        public int MenuNo
        {
            get { return this.menuNo; }
            set { this.menuNo = value; }
        }

        [XmlIgnore]
        [ComVisible(false)]
        public int CompanyId
        {
            get { return this.companyId; }
            set { this.companyId = value; menuGroups.CompanyId = value; }
        }

        public int ExtId
        {
            get { return this.extId; }
            set { this.extId = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value.Trim(); }
        }

        public int ExtKindId
        {
            get { return this.extKindId; }
            set { this.extKindId = value; }
        }

        public StatusCode Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        [ComVisible(false)]
        [XmlIgnore]
        public bool SaveWithExternId
        {
            get { return this.saveWithExternId; }
            set { this.saveWithExternId = value; }
        }

        #region XML Get/Set Methods

        public MenuGroupCollection MenuGroups
        {
            get
            {
                try
                {
                    return this.menuGroups;
                }
                catch (Exception e) { Embedded.ThrowEx(e); }
                return null;
            }
            set
            {
                try
                {
                    this.menuGroups = value;
                }
                catch (Exception e) { Embedded.ThrowEx(e); }
            }
        }

        public int CountMenuGroups
        {
            get
            {
                try
                {
                    // A null collection, which is possible after assigning MenuGroups = null,
                    // counts as zero.
                    return this.menuGroups == null ? 0 : this.menuGroups.Count;
                }
                catch (Exception e) { Embedded.ThrowEx(e); }
                return 0;
            }
        }

        public void ClearMenuGroups()
        {
            try
            {
                if (this.menuGroups != null)
                {
                    this.menuGroups.Clear();
                }
            }
            catch (Exception e) { Embedded.ThrowEx(e); }
        }

        /// <summary>
        /// Builds a New group link carrying the menu's current Id and ExtId; isExternId decides
        /// whether groupId fills ExtGroupId or GroupId. Both ids are copied at this moment, so they
        /// must be set before groups are added.
        /// </summary>
        public void AddMenuGroupParam(int groupId, bool isExternId)
        {
            MenuGroup obj = new MenuGroup(companyId);
            obj.MenuId = Id;
            obj.ExtMenuId = ExtId;
            if (isExternId)
            {
                obj.ExtGroupId = groupId;
            }
            else
            {
                obj.GroupId = groupId;
            }
            obj.Status = StatusCode.New;
            AddMenuGroup(obj);
        }

        public void AddMenuGroup(MenuGroup item)
        {
            try
            {
                if (this.menuGroups == null)
                { this.menuGroups = new MenuGroupCollection(); }
                this.menuGroups.Add(item);
            }
            catch (Exception e) { Embedded.ThrowEx(e); }
        }

        public MenuGroup CreateMenuGroup()
        {
            try
            {
                return new MenuGroup();
            }
            catch (Exception e) { Embedded.ThrowEx(e); }
            return null;
        }

        #endregion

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
            // Copies columns the same way as for kinds: a DBNull column leaves the field
            // untouched. ExtKindId is not read from the row, so a loaded menu saved with
            // SaveWithExternId still true looks up its kind with ExtKindId 0, which the SQL
            // matches as ext_id is null.
            Row = row;

            if (Row["name"] != DBNull.Value)
            {
                Name = Row["name"].ToString().Trim();
            }
            if (Row["text"] != DBNull.Value)
            {
                Text = Row["text"].ToString().Trim();
            }
            if (Row["menu_id"] != DBNull.Value)
            {
                Id = (int)Row["menu_id"];
            }
            if (Row["kind_id"] != DBNull.Value)
            {
                KindId = (int)Row["kind_id"];
            }
            if (Row["day"] != DBNull.Value)
            {
                Day = (DateTime)Row["day"];
            }
            if (Row["menu_no"] != DBNull.Value)
            {
                MenuNo = (int)Row["menu_no"];
            }
            if (Row["company_id"] != DBNull.Value)
            {
                CompanyId = (int)Row["company_id"];
            }
            if (Row["ext_id"] != DBNull.Value)
            {
                ExtId = (int)Row["ext_id"];
            }
            Status = StatusCode.Loaded;
        }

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
            // The insert selects top 1 from kinds, so the new row gets the kind_id of the
            // company's kind whose external id is ExtKindId. If no such kind exists, nothing is
            // inserted and ExecuteScalar returns null, which raises the save error below. Example:
            // CompanyId 5 and ExtKindId 0 pick a kind of company 5 whose ext_id is null.
            string queryInsertByExternId = "insert into menu (kind_id ,[day] ,[text] ,menu_no ,company_id ,ext_id, [name])  " +
              " output INSERTED.menu_id   select top 1 kind_id, @day ,@text ,@menu_no ,@company_id ,@ext_id, @name from kinds where company_id = @company_id and ext_id " + (ExtKindId == 0 ? "is null" : "=@ext_kind_id ") + "  ";
            string queryInsert = "insert into menu (kind_id ,day ,text ,menu_no ,company_id ,ext_id, name)  output INSERTED.menu_id values (@kind_id ,@day ,@text ,@menu_no ,@company_id ,@ext_id, @name)";

            // Chosen once here and used only as the fallback insert when an update matches no row.
            string queryInsertBasedOnExtParameter = SaveWithExternId ? queryInsertByExternId : queryInsert;

            if (this.Status == StatusCode.Delete)
            {
                Delete(con); return;
            }
            if (this.Status == StatusCode.Ignore || this.Status == StatusCode.Loaded)
            {
                return;
            }
            string query = "";
            if (SaveWithExternId)
            {
                if (this.Status == StatusCode.New)
                {
                    query = queryInsertByExternId;
                }
                else if (this.Status == StatusCode.Changed || this.Status == StatusCode.Loaded)
                {
                    // kind_id is recomputed from ExtKindId on every update; if no kind matches,
                    // the subquery sets kind_id to NULL.
                    query = "update menu set kind_id=(select top 1 kind_id from kinds where company_id = @company_id and ext_id " + (ExtKindId == 0 ? "is null" : "=@ext_kind_id") + " ),day=@day,text=@text,menu_no=@menu_no,company_id=@company_id,ext_id=@ext_id,name=@name ";

                    // Without an Id, the row is matched by company and external id. An ExtId of 0
                    // is compared with is null to match the DBNull sent for 0.
                    if (this.id == 0)
                    { query += " where company_id = @company_id and ext_id " + (ExtId == 0 ? "is null" : "=@ext_id") + " "; }
                    else { query += " where menu_id =" + this.Id; }
                }
                else
                {
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
                }
            }
            else
            {
                if (this.Status == StatusCode.New)
                {
                    query = queryInsert;
                }
                else if (this.Status == StatusCode.Changed || this.Status == StatusCode.Loaded)
                {
                    query = "update menu set kind_id=@kind_id,day=@day,text=@text,menu_no=@menu_no,company_id=@company_id,ext_id=@ext_id,name=@name ";

                    // This mode has no external key to match on, so an Id of 0 cannot identify a
                    // row. The save stops and reports the menu name and date.
                    if (this.id == 0)
                    { 
                        throw new Exception("Jedlo " + Name + " pre deň " + day.Date + " nie je možné uložiť (problémom je pravdepodobne zle načítané ID dokladu, prípadne nesprávne nastavený vnútorný stav dokladu).");
                    } query += " where menu_id =" + this.Id;
                }
                else
                {
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
                }
            }


            // One parameter list serves every statement variant, so parameters that a given text
            // does not reference are still sent. Zero ext ids become DBNull so that they pair with
            // the is null forms above.
            SqlParameter[] parameters = new SqlParameter[] {
				new SqlParameter("@menu_id", this.Id),
				new SqlParameter("@kind_id", this.KindId),
				new SqlParameter("@day", this.Day),
				new SqlParameter("@text", this.Text == null ? (object)DBNull.Value : (object)this.Text), 
				new SqlParameter("@menu_no", this.MenuNo),
				new SqlParameter("@company_id", this.CompanyId),
                new SqlParameter("@ext_kind_id", this.ExtKindId == 0 ? (object)DBNull.Value : (object)this.ExtKindId), 
				new SqlParameter("@ext_id", this.ExtId == 0 ? (object)DBNull.Value : (object)this.ExtId), 
				new SqlParameter("@name", this.Name == null ? (object)DBNull.Value : (object)this.Name)
			};

            SqlCommand command = new SqlCommand(query, con.SqlConnection, con.Transaction);
            command.Parameters.AddRange(parameters);
            if (this.Status == StatusCode.New)
            {
                object id = command.ExecuteScalar();
                if (id == null)
                {
                    throw new Exception("Položku jedálneho lístka sa nepodarilo uložiť.", new Exception(command.CommandText));
                }
                Id = (int)id;
            }
            else
            {
                int i = command.ExecuteNonQuery();
                // A zero row count triggers an insert with the same bound parameters, using
                // whichever insert SaveWithExternId selected.
                if (i == 0)
                {//mozno sa nenasiel riadok kvoli insertu rovno aktualizujeme
                    command.CommandText = queryInsertBasedOnExtParameter;
                    object id = command.ExecuteScalar();
                    if (id == null)
                    {
                        throw new Exception("Položku jedálneho lístka sa nepodarilo aktualizovať.", new Exception(command.CommandText));
                    }
                    Id = (int)id;
                }
            }
            #region Aktualizovat orders_id
            // Links waiting orders to this menu. The rows must be for the same day and menu
            // number, have the kind_id stored on this menu row, and still have a null menu_id. Day
            // is formatted with DatabaseService.SqlDateTimeFormat and the invariant culture, so
            // the literal does not depend on the machine locale. When Id is still 0, as after an
            // update matched by external id, the statement uses its null forms.
            command = new SqlCommand("update orders set menu_id = " + (Id == 0 ? "null" : Id.ToString()) + " where day = '" + Day.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and kind_id in (select top 1 kind_id from menu where menu_id " + (Id == 0 ? "is null" : "= " + Id) + ") and menu_no = " + MenuNo + " and menu_id is null", con.SqlConnection, con.Transaction);
            command.ExecuteNonQuery();
            // Does the same for orders_history and also writes ExtId there, with null for 0.
            command.CommandText = "update orders_history set menu_id " + (Id == 0 ? "= null" : ("=" + Id)) + ", ext_menu_id " + (ExtId == 0 ? "= null" :("="+ExtId))+ " where day = '" + Day.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and kind_id in (select top 1 kind_id from menu where menu_id " + (Id == 0 ? "is null" : "=" + Id) + ") and menu_no = " + MenuNo + " and menu_id is null";
            command.ExecuteNonQuery();
            #endregion
            // Set before the group cleanup, so the menu is already marked Loaded if that step
            // fails.
            Status = StatusCode.Loaded;


            // Passes Id, or ExtId with the flag true when Id is 0, so the group links are found by
            // the same key the menu row was matched by. The entries in MenuGroups are not written
            // by this method.
            MenuGroupCollection.DeleteMenuGroup(this.companyId, this.id == 0? this.ExtId : this.id, this.id == 0, con);
        }

        [ComVisible(false)]
        public void Delete(Connection con)
        {
            // Group links are removed first, keyed the same way as the menu row.
            MenuGroupCollection.DeleteMenuGroup(this.companyId, this.id == 0 ? this.ExtId : this.id, this.id == 0, con);
            string query = "delete from menu ";
            query += id != 0 ? " where menu_id =" + this.Id : " where company_id =  " + this.CompanyId + " and ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId);

            // Built here but executed only after the order updates below.
            SqlCommand command = new SqlCommand(query, con.SqlConnection, con.Transaction);

            // The order updates run before the delete executes because their subqueries find the
            // menu row by company and external id, and that row would be gone afterward.
            query = "update orders set menu_id = null where " + (id != 0 ? " menu_id = " + this.Id : " menu_id in ( select top 1 menu_id from menu where company_id =  " + this.CompanyId + " and ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId) + " )");
            SqlCommand command2 = new SqlCommand(query, con.SqlConnection, con.Transaction);
            command2.ExecuteNonQuery();


            query = "update orders_history set menu_id = null where " + (id != 0 ? " menu_id = " + this.Id : " menu_id in ( select top 1 menu_id from menu where company_id =  " + this.CompanyId + " and ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId) + " )");
            command2.CommandText = query;
            command2.ExecuteNonQuery();


            // A row that is already missing is traced at Information level rather than thrown.
            if (command.ExecuteNonQuery() == 0)
            {
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0,
                    new Exception("Menu sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(command.CommandText)));
            }
            // Status stays Delete, so another call to Save deletes again.
            Status = StatusCode.Delete;
        }
        
    }
}
