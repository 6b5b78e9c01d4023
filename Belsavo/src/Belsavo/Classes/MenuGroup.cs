/*
 * Represents one link between a menu row and a group row in menu_join_groups, and writes it using
 * the caller's connection and transaction. An item is filled either from a loaded DataRow through
 * SetProperty or by XML deserialization, which carries only the external ids and Status. Save
 * dispatches on Status: Ignore and Loaded do nothing, Delete goes to Delete, New inserts, and
 * Changed updates, falling back to an insert when no row matched. SaveWithExternId, true by
 * default, chooses whether rows are addressed by internal menu_id/group_id or by resolving ext_id
 * values within CompanyId. After a write, Status becomes Loaded, or Delete after a delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Belsavo.Classes.Log;
using Belsavo.BelsavoService;
using Evlarix.Business.Services;
using System.Diagnostics;
using Tools.TraceS;

namespace Belsavo.Classes
{
    [XmlRoot("MenuGroup", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/MenuGroup", IsNullable = false)]

    public class MenuGroup : IDataItem
    {
        #region members

        /// <summary>
        /// Internal key of the menu row; it stays 0 until set or loaded, and Save and Delete treat
        /// 0 as unknown.
        /// </summary>
        private int menuId;
        private int extMenuId;
        private int groupId;
        private int extGroupId;
        private StatusCode status;

        private int companyId;
        /// <summary>
        /// True by default, so a deserialized item addresses rows by external ids unless a caller
        /// switches the flag off.
        /// </summary>
        private bool saveWithExternId = true;
        private DataRow row;

        /// <summary>
        /// Internal ids, the mode flag and the company are left out of XML, so a serialized link
        /// carries only ExtMenuId, ExtGroupId and Status.
        /// </summary>
        [XmlIgnore]
        public int MenuId { get { return menuId; } set { menuId = value; } }

        public int ExtMenuId { get { return extMenuId; } set { extMenuId = value; } }
        [XmlIgnore]
        public int GroupId { get { return groupId; } set { groupId = value; } }
        public int ExtGroupId { get { return extGroupId; } set { extGroupId = value; } }
        public StatusCode Status { get { return status; } set { status = value; } }


        [XmlIgnore]
        public bool SaveWithExternId { get { return saveWithExternId; } set { saveWithExternId = value; } }


        [XmlIgnore]
        public int CompanyId { get { return companyId; } set { companyId = value; } }


        #endregion

        #region Constructors
        public MenuGroup() { }

        public MenuGroup(int companyId)
        {
            this.companyId = companyId;
        }
        #endregion

        /// <summary>
        /// The source row; public, as IDataItem requires.
        /// </summary>
        [XmlIgnore]
        public DataRow Row
        {
            get { return row; }
            set { row = value; }
        }

        /// <summary>
        /// Copies the four id columns from the row. A DBNull column leaves the field at its current
        /// value, as happens for an ext id from an unmatched left join. Each column must exist in
        /// the row and hold an int, or the indexer or the cast throws.
        /// </summary>
        public void SetProperty(DataRow row)
        {
            Row = row;
            if (Row["menu_id"] != DBNull.Value) MenuId = (int)Row["menu_id"];
            if (Row["group_id"] != DBNull.Value) GroupId = (int)Row["group_id"];

            if (Row["ext_group_id"] != DBNull.Value) ExtGroupId = (int)Row["ext_group_id"];
            if (Row["ext_menu_id"] != DBNull.Value) ExtMenuId = (int)Row["ext_menu_id"];
        }

        public bool CanSave { get { return true; } }
        public bool CanDelete { get { return true; } }

        /// <summary>
        /// Runs at most two statements on con.SqlConnection within con.Transaction. An unknown
        /// Status throws, while missing ids only log a warning and return without writing.
        /// </summary>
        public void Save(Connection con)
        {

            // Each subquery takes a single row (top 1) of the company whose ext_id equals the
            // parameter, or whose ext_id is null when the external id is 0. With ExtGroupId 12 and
            // ExtMenuId 7, it inserts the internal ids found for 12 and 7.
            string insertWithExternId = "insert into menu_join_groups (group_id, menu_id)  " +
                " select (select top 1 group_id from groups where company_id = @company_id and ext_id "+((ExtGroupId == 0) ? "is null" : "=@ext_group_id") + " ),(select top 1 menu_id from menu where company_id = @company_id and ext_id " + ((ExtMenuId==0)?"is null":"=@ext_menu_id") + " )  " +
              " ";
            string insertWithoutExternId = "insert menu_join_groups (group_id, menu_id) VALUES (@group_id, @menu_id)";
            // Chosen before the status checks, so a Changed item whose update matched no row is
            // inserted in the same addressing mode.
            string insertFallback = SaveWithExternId ? insertWithExternId : insertWithoutExternId;

            // Ignore and Loaded mean there is nothing to write, so these statuses skip validation
            // and logging.
            if (Status == StatusCode.Ignore || Status == StatusCode.Loaded) return ;
            string command = "";
            // The id checks run before the Delete branch as well, so a delete with ids missing for
            // the active mode is only logged and never executed.
            if (SaveWithExternId == false)
            {
                if (GroupId < 1 || MenuId < 1)
                {
                    Log.LogService.Log(TraceEventType.Warning, LogType.Data, LogSource.WebService, 0,
                                                "Nie je možné uložiť väzbu položka-skupina, pretože nie sú správne hodnoty interných ID.",
                                                this);
                    return ;
                }
            }
            if (SaveWithExternId)
            {
                if (ExtGroupId < 1 || ExtMenuId < 1)
                {
                    Log.LogService.Log(TraceEventType.Warning, LogType.Data, LogSource.WebService, 0,
                                                "Nie je možné uložiť väzbu položka-skupina, pretože nie sú správne hodnoty externých ID.",
                                                this);
                    return ;
                }
            }

            if (Status == StatusCode.Delete)
            {
                Delete(con);
                return;
            }
            if (SaveWithExternId)
            {
                if (Status == StatusCode.New) { command = insertWithExternId; }
                else if (Status == StatusCode.Changed)
                {
                    command = "update menu_join_groups set " +
                        "menu_id=(select top 1 menu_id from menu where company_id = @company_id and ext_id "+((ExtMenuId==0)?"is null":"=@ext_menu_id")+" ),group_id=(select top 1 group_id from groups where company_id = @company_id and ext_id " + ((ExtGroupId == 0) ? "is null" : "=@ext_group_id") + " )";
                    // When either internal id is unknown, the row to update is found through the
                    // same ext_id subqueries; otherwise the loaded internal pair is matched
                    // directly.
                    if (menuId == 0 || groupId == 0)
                        command += " where " +
                            " menu_id in (select top 1 menu_id from menu where company_id = @company_id and ext_id "+((ExtMenuId==0)?"is null":"=@ext_menu_id")+" ) " +
                            " and " +
                            " group_id in " +
                            " (select top 1 group_id from groups where company_id = @company_id and ext_id " + ((ExtGroupId == 0) ? "is null" : "=@ext_group_id") + " ) ";
                    else
                        command += " where menu_id =" + menuId + " and group_id = " + groupId;
                }
                else
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + Status+ ")!");
            }
            else
            {
                if (Status == StatusCode.New) { command = insertWithoutExternId; }
                else if (Status == StatusCode.Changed)
                {
                    command = "update menu_join_groups set " +
                        "group_id=@group_id,menu_id=@menu_id ";
                    // In internal mode, an update without a known pair throws instead of logging,
                    // because there is nothing to match.
                    if (menuId == 0 || groupId == 0)
                        throw new Exception("Väzbu položky a skupiny nie je možné uložiť (problémom je pravdepodobne zle načítané ID, prípadne nesprávne nastavený  vnútorný stav).");
                    // The where clause uses the same fields that fill @group_id and @menu_id, so
                    // it matches the row holding the current pair. When no row holds it, zero rows
                    // are affected and the fallback insert runs.
                    command += " where menu_id =" + menuId + " and group_id = " + groupId;
                }
                else
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + Status+ ")!");
            }

            // All five parameters are always attached, and a statement that does not reference one
            // leaves it unused. An ext id of 0 is sent as DBNull.
            SqlParameter[] param = new SqlParameter[]{
                    new SqlParameter("@group_id", GroupId),
                    new SqlParameter("@menu_id", MenuId), 
                             
                             
                             new SqlParameter("@ext_group_id", (ExtGroupId!=0)?(object)ExtGroupId:DBNull.Value), 
                             new SqlParameter("@ext_menu_id",(ExtMenuId!=0)? (object)ExtMenuId : DBNull.Value),
                    new SqlParameter("@company_id", this.CompanyId)

                                  };
            SqlCommand com = new SqlCommand(command, con.SqlConnection, con.Transaction);
            com.Parameters.AddRange(param);
            // A New item is inserted without checking the affected count. A Changed item whose
            // update touched no row is inserted with insertFallback, reusing the same parameters.
            if (Status == StatusCode.New)
                        com.ExecuteNonQuery();
            else
            {
                int upd = com.ExecuteNonQuery();
                if (upd == 0)
                {
                    com.CommandText = insertFallback;
                    com.ExecuteNonQuery();
                }
            }
            // Marking the item Loaded makes a second Save a no-op until Status changes again.
            Status = StatusCode.Loaded;
        }
        /// <summary>
        /// Deletes by the internal pair when both ids are known; otherwise, in external mode, it
        /// deletes through ext_id subqueries, and in internal mode with a missing id it throws. For
        /// example, menuId 0, CompanyId 3, ExtMenuId 7 and ExtGroupId 9 give "where menu_id in
        /// (select top 1 menu_id from menu where company_id = 3 and ext_id =7)" plus the same kind
        /// of group_id condition for ext_id 9.
        /// </summary>
        public void Delete(Connection con)
        {
            string sql = "delete from menu_join_groups ";

            if ((menuId == 0 || groupId == 0) && SaveWithExternId == false)
                throw new Exception("Väzbu položky a skupiny nie je možné vymazať (problémom je pravdepodobne zle načítané ID dokladu).");
            sql += (menuId != 0 && groupId != 0) ? " where  menu_id =" + menuId + " and group_id = " + groupId
                                                  : SaveWithExternId ? " where menu_id in (select top 1 menu_id from menu where company_id = " + CompanyId + " and ext_id " + ((ExtMenuId == 0) ? "is null" : "=" + ExtMenuId) + ")" +
                                                  " and group_id in (select top 1 group_id from groups where company_id = " + CompanyId + " and ext_id " + ((ExtGroupId == 0) ? "is null" : "=" + ExtGroupId) + ") "
                                        : " ";
            SqlCommand com = new SqlCommand(sql, con.SqlConnection, con.Transaction);
            int upd = com.ExecuteNonQuery();
            // A delete that matches nothing is only traced at Information level, with the SQL text
            // as the inner exception, and no exception escapes.
            if (upd == 0) // pokus o zmazanie neexistujucej
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0,
                                 new Exception("Väzbu skupiny a jedla  sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",
                                               new Exception(sql)));
            // Status stays Delete, so a later Save runs Delete again instead of returning early.
            Status = StatusCode.Delete;
        }
    }


}
