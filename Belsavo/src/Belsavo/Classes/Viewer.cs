/*
 * Maps rows of the viewers table to Viewer objects, each carrying a ViewerUserCollection of linked
 * users whose company id follows the viewer's. The password is held in plain form but read from
 * and written to the database as base64 through PasswordBase. Save picks insert, full update or
 * status-only update from Status and SaveBehavior, falls back to an insert when an update matches
 * no row, and logs a warning when another active viewer has the same email. After a save that is
 * not OnlyStatus, and before every delete, it calls ViewerUserCollection.DeleteViewerUser for this
 * viewer, inside the same connection and transaction.
 */
namespace Belsavo.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml.Serialization;

    using Evlarix.Business.Services;

    using Tools;

    /// <summary>
    /// One viewers row; Status and SaveBehavior together decide how Save writes it.
    /// </summary>
    [GuidAttribute("2BC9D54C-57E5-3B6F-991C-CCD10F85B0DD")][XmlRootAttribute("Viewer", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Viewer",IsNullable = false)][ProgIdAttribute("Kelp.Eat.Belsavo.Viewer")][ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]public class Viewer : IDataItem
    {
        private string name;
        private int id;
        private string email;
        private string ident;
        /// <summary>
        /// Starts as "" so PasswordBase can encode it before anything is assigned; the setter
        /// trims, so assigning null throws.
        /// </summary>
        private string password ="";
        private ViewerType viewerType;
        private bool active;
        private int companyId;
        private int extId;
        private StatusCode status;
        /// <summary>
        /// Starts bound to company 0; Viewer(int) replaces it, and the CompanyId setter keeps its
        /// CompanyId in step.
        /// </summary>
        private ViewerUserCollection viewerUsers = new ViewerUserCollection(0);
        private ViewerSaveBehavior saveBehavior;
        private DataRow row;

        public Viewer()
        {
        }

        public Viewer(int companyId)
        {
            this.companyId = companyId;
            viewerUsers = new ViewerUserCollection(companyId);
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value.Trim();
            }
        }

        [XmlIgnoreAttribute()]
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

        public string Email
        {
            get
            {
                // Both the getter and the setter lowercase the value (current culture), so reads
                // always come back lowercase and trimmed.
                if (!string.IsNullOrEmpty(email))
                    email = email.ToLower();
                return email;
            }
            set
            {
                // Trim makes assigning null throw NullReferenceException.
                email = value.Trim();

                if (!string.IsNullOrEmpty(email))
                    email = email.ToLower();
            }
        }

        public string Ident
        {
            get
            {
                return ident;
            }
            set
            {
                ident = value.Trim();
            }
        }

        [XmlIgnoreAttribute()]
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value.Trim();
            }
        }

        [ComVisible(true)]public string PasswordBase
        {
            get
            {
                // Encodes the password's Encoding.Default bytes as base64; for example "abc"
                // becomes "YWJj". Save stores this form in the password column.
                return Convert.ToBase64String(Encoding.Default.GetBytes(password));
            }
            set
            {
                // Input that is not valid base64 is swallowed, and the password keeps its previous
                // value.
                try
                {
                    password = Encoding.Default.GetString(Convert.FromBase64String(value));
                }
                catch (Exception)
                {
                }
            }
        }

        [XmlIgnoreAttribute()]
        public ViewerType ViewerType
        {
            get
            {
                return viewerType;
            }
            set
            {
                viewerType = value;
            }
        }

        /// <summary>
        /// Integer view of ViewerType for XML, since ViewerType is XmlIgnore'd; the cast doesn't
        /// check the range.
        /// </summary>
        public int ViewerTypeI
        {
            get
            {
                return (int)viewerType;
            }
            set
            {
                viewerType = (ViewerType)value;
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        [XmlIgnoreAttribute()]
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
                // If ViewerUsers was set to null, this line throws NullReferenceException.
                viewerUsers.CompanyId = value;
            }
        }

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

        public ViewerUserCollection ViewerUsers
        {
            get
            {
                try
                {
                    // With OnlyStatus the collection is hidden and null is returned, although
                    // CountViewerUsers still counts the field.
                    if (SaveBehavior == ViewerSaveBehavior.OnlyStatus)
                        return null;
                    else
                        return viewerUsers;
                }
                catch (System.Exception ex)
                {
                    // The return null below runs only if Embedded.ThrowEx returns without
                    // throwing.
                    Embedded.ThrowEx(ex);
                }
                return null;
            }
            set
            {
                try
                {
                    viewerUsers = value;
                }
                catch (System.Exception ex)
                {
                    Embedded.ThrowEx(ex);
                }
            }
        }

        public int CountViewerUsers
        {
            get
            {
                try
                {
                    return viewerUsers == null ? 0 : viewerUsers.Count;
                }
                catch (System.Exception ex)
                {
                    Embedded.ThrowEx(ex);
                }
                return 0;
            }
        }

        [ComVisibleAttribute(false)]
        public ViewerSaveBehavior SaveBehavior
        {
            get
            {
                return saveBehavior;
            }
            set
            {
                saveBehavior = value;
            }
        }

        public void ClearViewerUsers()
        {
            try
            {
                if (viewerUsers != null) viewerUsers.Clear();
            }
            catch (System.Exception ex)
            {
                Embedded.ThrowEx(ex);
            }
        }

        /// <summary>
        /// Builds a link copying this viewer's current Id and ExtId, so a viewer that hasn't been
        /// saved yet passes Id 0. isExternId decides whether userId goes to ExtUserId or UserId.
        /// </summary>
        public void AddViewerUserParam(int userId, bool isExternId)
        {
            ViewerUser viewerUser = new ViewerUser(companyId);
            viewerUser.ViewerId = this.Id;
            viewerUser.ExtViewerId = this.ExtId;
            if (isExternId)
                viewerUser.ExtUserId = userId;
            else
                viewerUser.UserId = userId;
            viewerUser.Status = StatusCode.New;

            this.AddViewerUser(viewerUser);
        }

        public void AddViewerUser(ViewerUser item)
        {
            try
            {
                // A collection recreated here uses the parameterless constructor and is not given
                // this viewer's company id.
                if (viewerUsers == null) viewerUsers = new ViewerUserCollection();
                viewerUsers.Add(item);
            }
            catch (System.Exception ex)
            {
                Embedded.ThrowEx(ex);
            }
        }

        public ViewerUser CreateViewerUser()
        {
            try
            {
                // The new ViewerUser has no company or viewer set and isn't added to the
                // collection; the caller must fill it and call AddViewerUser.
                return new ViewerUser();
            }
            catch (System.Exception ex)
            {
                Embedded.ThrowEx(ex);
                return null;
            }
    }

        [XmlIgnoreAttribute()]
        [ComVisibleAttribute(false)]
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
            // Only non-NULL columns are copied. Going through setters matters: CompanyId also
            // updates viewerUsers, Email is lowercased, and the password column is base64-decoded
            // by PasswordBase.
            this.Row = row;

            if (Row["viewer_id"] != DBNull.Value) Id = (int)Row["viewer_id"];
            if (Row["company_id"] != DBNull.Value) CompanyId = (int)Row["company_id"];
            if (Row["ext_id"] != DBNull.Value) ExtId = (int)Row["ext_id"];
            if (Row["status"] != DBNull.Value) Status = (StatusCode)(int)Row["status"];
            if (Row["ident"] != DBNull.Value) Ident = Row["ident"].ToString().Trim();
            if (Row["name"] != DBNull.Value) Name = Row["name"].ToString().Trim();
            if (Row["email"] != DBNull.Value) Email = Row["email"].ToString().Trim();
            if (Row["password"] != DBNull.Value) PasswordBase = Row["password"].ToString().Trim();
            if (Row["active"] != DBNull.Value) this.Active = (bool)Row["active"];
            if (Row["system_type"] != DBNull.Value) this.ViewerType = (ViewerType)(int)Row["system_type"];
        }

        [ComVisibleAttribute(false)][XmlIgnoreAttribute()]
        public bool CanSave
        {
            get
            {
                return true;
            }
        }

        [ComVisibleAttribute(false)][XmlIgnoreAttribute()]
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
            // Counts other active viewers with the same non-empty email. A known id excludes
            // itself by viewer_id; otherwise same ext_id in the same company counts as self.
            // Example: id 0, extId 5, companyId 3 appends " and (ext_id <> 5 or (ext_id = 5 and
            // company_id <> 3 ))". Rows whose ext_id is NULL match neither comparison and are not
            // counted.
            string sqlCheckExistsUser = "select count(*) from viewers where active =1 and email = @email and email is not null and email <> '' ";
            if (id > 0)
                sqlCheckExistsUser += " and viewer_id <> " + id;
            else
                sqlCheckExistsUser += " and (ext_id <> " + extId + 
                    " or (ext_id = " + extId + " and company_id <> " + companyId + " ))";

            string sqlInsertInto = @"insert into viewers ( email, password, active, company_id, status, ext_id, name,system_type, ident) " + 
        @" output INSERTED.viewer_id values (@email, @password, @active, @company_id, @status, @ext_id, @name,@system_type, @ident)";
            string sql = "";
            // Unlike Ignore, Loaded doesn't return here but falls through to an update of the
            // status column.
            if (Status == StatusCode.Delete) { Delete(con); return; } else if (Status == StatusCode.Ignore) { return; }
            if (Status == StatusCode.New)
            {
                sql = sqlInsertInto;
            }
            else if (Status == StatusCode.Changed || Status == StatusCode.Loaded)
            {
                // Only Changed without OnlyStatus rewrites every column. Loaded, or any OnlyStatus
                // viewer, just resets status.
                if (Status == StatusCode.Changed && SaveBehavior != ViewerSaveBehavior.OnlyStatus)
                {
                    sql = @"update viewers set name=@name,email=@email,ident=@ident,password=@password,system_type=@system_type,active=@active,company_id=@company_id,ext_id=@ext_id,status=@status ";
                }
                else
                {
                    sql = @"update viewers set status=@status ";
                }
                // With no viewer_id, the row is matched by company and external id, with ExtId 0
                // treated as NULL, as the insert stores it.
                if (id == 0) 
                   sql += "where company_id = @company_id and ext_id " + (ExtId == 0 ? "is null" : "=@ext_id") + " ";
                else
                   sql += " where viewer_id =" + Id;
            }
            else
                throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            // The email goes in lowercase and the password as base64. The status column is always
            // written as Loaded, whatever the current Status.
            SqlParameter[] param = new SqlParameter[] {
					new SqlParameter("@user_id", Id),
					new SqlParameter("@name", Name == null ? DBNull.Value : (object)Name),
					new SqlParameter("@email", Email == null ? DBNull.Value : (object)Email.ToLower()),
					new SqlParameter("@ident", this.Ident == null ? DBNull.Value : (object)this.Ident),
					new SqlParameter("@password", PasswordBase == null ? DBNull.Value : (object)PasswordBase),
					new SqlParameter("@active", Active),
					new SqlParameter("@system_type", (int)this.ViewerType),
					new SqlParameter("@company_id", CompanyId),
					new SqlParameter("@ext_id", (ExtId == 0 ? DBNull.Value : (object)ExtId)),
					new SqlParameter("@status", StatusCode.Loaded)
				};

            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(sql, con.SqlConnection, con.Transaction);
            sqlCommand.Parameters.AddRange(param);

            if (Status == StatusCode.New)
            {
                // The duplicate check reuses the same command and its parameters, so @email binds
                // here too. It only logs a warning; the insert still goes ahead.
                sqlCommand.CommandText = sqlCheckExistsUser;
                object countExistsUser = sqlCommand.ExecuteScalar();
                if (countExistsUser != null && ((int)countExistsUser) > 0)
                    Belsavo.Classes.Log.LogService.Log(System.Diagnostics.TraceEventType.Warning, Belsavo.Classes.Log.LogType.DATA, Belsavo.Classes.Log.LogSource.USER, 0,
                        "Existuje viac kónt s rovnakým emailom ('" + Email + "'), ktoré sú aktívne.", this, typeof(Viewer), null,
                        "CompanyId = " + companyId, sqlCheckExistsUser);

                sqlCommand.CommandText = sql;
                // OUTPUT INSERTED.viewer_id makes ExecuteScalar return the new key.
                object id = sqlCommand.ExecuteScalar();
                if (id == null)
                    throw new Exception("Konto sa nepodarilo uložiť.", new Exception(sqlCommand.CommandText));
                else
                    Id = (int)id;
            }
            else
            {
                int result = sqlCommand.ExecuteNonQuery();
                // An update that matched no row, including a Loaded status-only update, runs the
                // same duplicate check and then an insert.
                if (result == 0)
                {
                    sqlCommand.CommandText = sqlCheckExistsUser;
                    object countExistsUser = sqlCommand.ExecuteScalar();
                    if (countExistsUser != null && ((int)countExistsUser) > 0)
                        Belsavo.Classes.Log.LogService.Log(System.Diagnostics.TraceEventType.Warning, Belsavo.Classes.Log.LogType.DATA, Belsavo.Classes.Log.LogSource.USER, 0,
                            "Existuje viac kónt s rovnakým emailom ('" + Email + "'), ktoré sú aktívne.", this, typeof(Viewer), null,
                            "CompanyId = " + companyId, sqlCheckExistsUser);

                    sqlCommand.CommandText = sqlInsertInto;
                    object id = sqlCommand.ExecuteScalar();
                    if (id == null)
                        throw new Exception("Konto sa nepodarilo aktualizovať.", new Exception(sqlCommand.CommandText));
                    else
                        Id = (int)id;
                }
            }
            // Status is set before the viewer-user call below, so it is already Loaded if that
            // call throws.
            this.Status = StatusCode.Loaded;

            if (SaveBehavior != ViewerSaveBehavior.OnlyStatus)
            {
                // A viewer with no positive id is identified by ExtId with the flag true,
                // otherwise by its id with false. Example: id 0, ExtId 9 gives (companyId, 9,
                // true); after an insert, id is already positive.
                ViewerUserCollection.DeleteViewerUser(this.companyId, this.id < 1 ? this.ExtId : this.id, this.id < 1, con);
           }
        }


        [ComVisibleAttribute(false)]
        public void Delete(Connection con)
        {
            // Links are removed first, in the same transaction as the viewer row, so viewer-user
            // rows are gone before the viewer is deleted.
            ViewerUserCollection.DeleteViewerUser(this.companyId, this.id == 0 ? this.ExtId : this.id, this.id == 0, con);

            string sql = "delete from viewers ";
            // With both Id and ExtId at 0, the clause targets every row of the company whose
            // ext_id is NULL.
            if (id != 0)
                sql += " where viewer_id =" + Id;
            else
                sql += " where company_id =  " + CompanyId + " and ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId);

            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(sql, con.SqlConnection, con.Transaction);
            // Deleting zero rows is only traced at Information level; it does not throw.
            if (sqlCommand.ExecuteNonQuery() == 0)
                Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0,
                    new Exception("Konto sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(sql)));
            // Status stays Delete, so a later Save calls Delete again.
            this.Status = StatusCode.Delete;
        }
    }
}
