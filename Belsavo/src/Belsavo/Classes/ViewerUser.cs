/*
 * Represents one link between a viewer and a user in viewers_join_users, and writes it using the
 * caller's connection and transaction. Data comes in through SetProperty from a loaded DataRow,
 * which is kept for later updates, or through XML or COM, where only ExtViewerId, ExtUserId and
 * Status are exposed. Save routes by Status: Ignore and Loaded return, Delete goes to Delete, New
 * inserts, Changed updates and inserts when no row matched, and any other status throws with its
 * numeric value. SaveWithExternId, true by default, picks whether rows are located by internal ids
 * or by ext_id lookups scoped to CompanyId.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Belsavo.Classes.Log;
using Evlarix.Business.Services;
using System.Diagnostics;
using Tools.TraceS;

namespace Belsavo.Classes
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("38E25FA2-6905-3ABB-86BF-5C970A48D89B")]
    [ProgId("Kelp.Eat.Belsavo.ViewerUser")]
    [XmlRoot("ViewerUser", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/ViewerUser", IsNullable = false)]
    public class ViewerUser : IDataItem
    {
        #region members

        /// <summary>
        /// Internal viewer key; Save and Delete treat 0 as unknown.
        /// </summary>
        private int viewerId;

        private int extViewerId;
        private int userId;
        private int extUserId;
        private StatusCode status;
        private int companyId;
        /// <summary>
        /// Defaults to true, so items deserialized from XML or created over COM use external ids
        /// unless the flag is switched off.
        /// </summary>
        private bool saveWithExternId = true;
        private DataRow row;

        /// <summary>
        /// Internal ids, the mode flag, the company and Row are excluded from both XML and COM, so
        /// outside callers work only with external ids and Status.
        /// </summary>
        [XmlIgnore]
        [ComVisible(false)]
        public int ViewerId { get { return viewerId; } set { viewerId = value; } }

        public int ExtViewerId { get { return extViewerId; } set { extViewerId = value; } }
        [XmlIgnore]
        [ComVisible(false)]
        public int UserId { get { return userId; } set { userId = value; } }
        public int ExtUserId { get { return extUserId; } set { extUserId = value; } }
        public StatusCode Status { get { return status; } set { status = value; } }

        [XmlIgnore]
        [ComVisible(false)]
        public bool SaveWithExternId { get { return saveWithExternId; } set { saveWithExternId = value; } }


        [XmlIgnore]
        [ComVisible(false)]
        public int CompanyId { get { return companyId; } set { companyId = value; } }


        #endregion

        #region Constructors
        public ViewerUser() { }

        public ViewerUser(int companyId)
        {
            this.companyId = companyId;
        }
        #endregion

        [XmlIgnore]
        [ComVisible(false)]
        public DataRow Row
        {
            get { return row; }
            set { row = value; }
        }

        /// <summary>
        /// Reads viewer_id, user_id, ext_user_id and ext_viewer_id from the row, skipping DBNull so
        /// the field keeps its value. The row is kept in Row, where the internal-mode update later
        /// reads the original pair. Each column must be present and of int type, or the indexer or
        /// the cast throws.
        /// </summary>
        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            Row = row;
            if (Row["viewer_id"] != DBNull.Value) ViewerId = (int)Row["viewer_id"];
            if (Row["user_id"] != DBNull.Value) UserId = (int)Row["user_id"];

            if (Row["ext_user_id"] != DBNull.Value) ExtUserId = (int)Row["ext_user_id"];
            if (Row["ext_viewer_id"] != DBNull.Value) ExtViewerId = (int)Row["ext_viewer_id"];
        }

        [ComVisible(false)]
        public bool CanSave { get { return true; } }
        [ComVisible(false)]
        public bool CanDelete { get { return true; } }

        [ComVisible(false)]
        public void Save(Connection con)
        {
            // The subqueries take a single (top 1) users or viewers row of the company with the
            // given ext_id, or with a null ext_id when the external id is 0. For ExtUserId 4 and
            // ExtViewerId 11, the pair inserted is the internal ids found for 4 and 11.
            string insertWithExternId = "insert into viewers_join_users (user_id, viewer_id) " +
                " select (select top 1 user_id from users where company_id = @company_id and ext_id " + ((ExtUserId == 0) ? "is null" : "=@ext_user_id") + " ),(select top 1 viewer_id from viewers where company_id = @company_id and ext_id " + ((ExtViewerId == 0) ? "is null" : "=@ext_viewer_id") + " ) " +
              " ";
            string insertWithoutExternId = "insert viewers_join_users (user_id, viewer_id)" +
                " VALUES (@user_id, @viewer_id)";
            // Fixed up front, so a Changed link with no matching row is inserted in the same mode
            // it was updated in.
            string insertFallback = SaveWithExternId ? insertWithExternId : insertWithoutExternId;

            if (Status == StatusCode.Ignore || Status == StatusCode.Loaded) return;
            string command = "";
            // These checks come before the Delete branch, so a Delete with ids missing for the
            // current mode is logged as a warning and skipped.
            if (SaveWithExternId == false)
            {
                if (UserId < 1 || ViewerId < 1)
                {
                    Log.LogService.Log(TraceEventType.Warning, LogType.Data, LogSource.WebService, 0,
                                                "Nie je možné uložiť väzbu konto-užívateľ, pretože nie sú správne hodnoty interných ID.",
                                                this);
                    return;
                }
            }
            if (SaveWithExternId)
            {
                if (ExtUserId < 1 || ExtViewerId < 1)
                {
                    Log.LogService.Log(TraceEventType.Warning, LogType.Data, LogSource.WebService, 0,
                                                "Nie je možné uložiť väzbu konto-užívateľ, pretože nie sú správne hodnoty externých ID.",
                                                this);
                    return;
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
                    command = "update viewers_join_users set " +
                        "viewer_id=(select top 1 viewer_id from viewers where company_id = @company_id and ext_id " + ((ExtViewerId == 0) ? "is null" : "=@ext_viewer_id") + " ),user_id=(select top 1 user_id from users where company_id = @company_id and ext_id " + ((ExtUserId == 0) ? "is null" : "=@ext_user_id") + " )";
                    // Without both loaded internal ids, the target row is found through the ext_id
                    // subqueries; with them, the where clause names that pair directly.
                    if (viewerId == 0 || userId == 0)
                        command += " where " +
                            " viewer_id in (select top 1 viewer_id from viewers where company_id = @company_id and ext_id " + ((ExtViewerId == 0) ? "is null" : "=@ext_viewer_id") + " ) " +
                            " and " +
                            " user_id in " +
                            " (select top 1 user_id from users where company_id = @company_id and ext_id " + ((ExtUserId == 0) ? "is null" : "=@ext_user_id") + " ) ";
                    else
                        command += " where viewer_id =" + viewerId + " and user_id = " + userId;
                }
                else
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            }
            else
            {
                if (Status == StatusCode.New) { command = insertWithoutExternId; }
                else if (Status == StatusCode.Changed)
                {
                    command = "update viewers_join_users set " +
                        "user_id=@user_id,viewer_id=@viewer_id ";
                    // Without the old internal IDs there is no row to target, so this throws
                    // instead of logging. A loaded link is found by the pair in its row, as
                    // UserId and ViewerId may hold the new pair by now.
                    if (viewerId == 0 || userId == 0)
                        throw new Exception("Väzbu konta a užívateľa nie je možné uložiť (problémom je pravdepodobne zle načítané ID, prípadne nesprávne nastavený vnútorný stav).");
                    // Row values are concatenated in their text form. With a loaded row of viewer
                    // 5 and user 8 and UserId then set to 9, the statement sets user_id to 9 where
                    // viewer_id = 5 and user_id = 8.
                    command += row == null ? " where viewer_id =" + viewerId + " and user_id = " + userId
                                           : " where viewer_id =" + row["viewer_id"] + " and user_id = " + row["user_id"];
                }
                else
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            }

            // Every parameter is attached whether or not the statement uses it, and a zero ext id
            // is sent as DBNull.
            SqlParameter[] param = new SqlParameter[]{
                    new SqlParameter("@user_id", UserId),
                    new SqlParameter("@viewer_id", ViewerId), 
                             
                             
                             new SqlParameter("@ext_user_id", (ExtUserId!=0)?(object)ExtUserId:DBNull.Value), 
                             new SqlParameter("@ext_viewer_id",(ExtViewerId!=0)? (object)ExtViewerId : DBNull.Value),
                    new SqlParameter("@company_id", this.CompanyId)

                                  };
            SqlCommand com = new SqlCommand(command, con.SqlConnection, con.Transaction);
            com.Parameters.AddRange(param);
            // The affected count of a New insert is not checked. An update that matched nothing is
            // retried as insertFallback with the same parameters.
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
            // Loaded makes a repeated Save return immediately until Status is set again.
            Status = StatusCode.Loaded;
        }
        /// <summary>
        /// Deletes by the internal pair when both ids are nonzero; otherwise, in external mode, it
        /// deletes through ext_id subqueries, and in internal mode with a zero id it throws before
        /// any SQL runs. With viewerId 0, CompanyId 3, ExtUserId 4 and ExtViewerId 11, the where
        /// clause selects the user_id for ext_id =4 and the viewer_id for ext_id =11 in company 3.
        /// </summary>
        [ComVisible(false)]
        public void Delete(Connection con)
        {
            string sql = "delete from viewers_join_users ";

            if ((viewerId == 0 || userId == 0) && SaveWithExternId == false)
                throw new Exception("Väzbu konta a užívateľa nie je možné vymazať (problémom je pravdepodobne zle načítané ID dokladu).");
            sql += (viewerId != 0 && userId != 0) ? " where  viewer_id =" + viewerId + " and user_id = " + userId
                                                  : SaveWithExternId ? " where user_id in (select top 1 user_id from users where company_id = " + CompanyId + " and ext_id " + ((ExtUserId == 0) ? "is null" : "=" + ExtUserId) + ")" +
                                                  " and viewer_id in (select top 1 viewer_id from viewers where company_id = " + CompanyId + " and ext_id " + ((ExtViewerId == 0) ? "is null" : "=" + ExtViewerId) + ") "
                                        : " ";
            SqlCommand com = new SqlCommand(sql, con.SqlConnection, con.Transaction);
            int upd = com.ExecuteNonQuery();
            // Matching no row is traced at Information level with the SQL as the inner exception,
            // not thrown.
            if (upd == 0) // pokus o zmazanie neexistujucej
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0,
                                 new Exception("Väzbu konta a užívateľa  sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",
                                               new Exception(sql)));
            // Status remains Delete, so a later Save repeats the delete instead of returning
            // early.
            Status = StatusCode.Delete;
        }
    }
}
