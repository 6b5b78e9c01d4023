/*
 * Terminal maps one row of the terminals table to an object and writes it back through a
 * caller-supplied Connection, whose SqlConnection and Transaction every command uses. SetProperty
 * copies the columns in and marks the object Loaded. Save chooses its action from Status: Delete
 * goes to Delete, Ignore and Loaded do nothing, New inserts, and Changed updates and falls back to
 * an insert when no row matched. When Id is 0, the row is found by company_id together with ext_id
 * instead of terminal_id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

using Tools;
using Tools.TraceS;

using Evlarix.Business.Services;
using System.Xml.Serialization;

namespace Belsavo.Classes
{
    /// <summary>
    /// Business Object Terminal.
    /// </summary>
    [XmlRoot(ElementName = "Terminal",
        Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Terminal", IsNullable = false),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("C3137371-F836-3CBC-8181-B9A25BA9F368"),
    ProgId("Kelp.Eat.Belsavo.Terminal")
    ]
    public class Terminal : IDataItem
    {
        #region Fields

        /// <summary>
        /// Zero means no database key is known yet. In that case Save and Delete match the row by
        /// company and ext_id instead.
        /// </summary>
        private int id;
        private string name;
        private int companyId;
        /// <summary>
        /// Zero stands for a database NULL. It is sent as DBNull and matched with "is null".
        /// </summary>
        private int extId;
        
        private string serialNo;
               
        private bool active;
        private StatusCode status;
        private DateTime updateDate;

        /// <summary>
        /// Data row - aby sme pracovali najskor s tymto objektom pred ukladanim. Primarne pre IDataItem.
        /// </summary>
        private DataRow row;
        #endregion


        #region Public Properties

        [ComVisible(false)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }



        public string Name
        {
            get { return name; }
            // Trimming in the setter means assigning null throws. A Name that was never assigned
            // stays null, and Save sends it as DBNull.
            set { name = value.Trim(); }
        }

        [ComVisible(false)]
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }

        }

        public int ExtId
        {
            get { return extId; }
            set { extId = value; }
        }

        /// <summary>
        /// As with Name, assigning null throws because of Trim, and an unset SerialNo is sent to
        /// the database as NULL.
        /// </summary>
        public string SerialNo
        {
            get { return serialNo; }
            set { serialNo = value.Trim(); }
        }


        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        public DateTime UpdateDate
        {
            get { return updateDate; }
            // Every assigned value, including the one read in SetProperty, goes through
            // GlobalClass.RoundDateTimeMiliseconds before it is stored.
            set { updateDate = GlobalClass.RoundDateTimeMiliseconds(value); }
        }


        

        [XmlIgnore,ComVisible(false)]
        public DataRow Row
        {
            get { return row; }
            set { row = value; }
        }



        #endregion

        #region Constructors
        /// <summary>
        /// Default contructor.
        /// </summary>
        public Terminal()
        { }
        #endregion

        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            Row = row;
            // A column is copied only when it is not DBNull, so null columns leave fields at their
            // defaults (0, false, null, DateTime.MinValue). The casts expect int, bool and
            // DateTime column types; any other type throws InvalidCastException.
            if (Row["name"] != DBNull.Value)
            {
                this.Name = Row["name"].ToString().Trim();
            }
            if (Row["ext_id"] != DBNull.Value)
            {
                this.ExtId = (int)Row["ext_id"];
            }
            if (Row["serial_no"] != DBNull.Value)
            {
                this.SerialNo = Row["serial_no"].ToString().Trim();
            }

            if (Row["company_id"] != DBNull.Value)
            {
                this.CompanyId = (int)Row["company_id"];
            }
            if (Row["terminal_id"] != DBNull.Value)
            {
                this.Id = (int)Row["terminal_id"];
            }
            if (Row["active"] != DBNull.Value)
            {
                this.Active = (bool)Row["active"];
            }
            if (Row["update_date"] != DBNull.Value)
            {
                this.UpdateDate = (DateTime)Row["update_date"];
            }
            // Loaded means the object matches the row, so Save skips it until Status is changed.
            Status = StatusCode.Loaded;
        }


        #region IDataItem Members

        [ComVisible(false)]
        public bool CanSave
        {
            get { return true; }
        }

        [ComVisible(false)]
        public bool CanDelete
        {
            get { return true; }
        }

        [ComVisible(false)]
        public void Save(Connection con)
        {
            string insertStatement = @"insert into terminals (name ,serial_no ,company_id ,ext_id ,update_date,active)  output INSERTED.terminal_id values (@name ,@serial_no ,@company_id ,@ext_id ,@update_date,@active)";
            // A Delete status takes priority over every other path and does no insert or update.
            if (this.Status == StatusCode.Delete)
            {
                this.Delete(con);
                return;
            }

            //Ked je stav Ignore(kedy sa status ani nezmenil) alebo Loaded(ulozene), nebudeme vobec ulozit
            if ((Status == StatusCode.Ignore) || (Status == StatusCode.Loaded))
            {
                return;
            }

            string commandText = "";
            switch (this.Status)
            {
                case StatusCode.New:
                    {
                        commandText = insertStatement;
                        break;
                    }
                case StatusCode.Changed:
                    {
                        if (Status == StatusCode.Changed)
                        {
                            commandText = "update terminals set name=@name,update_date=@update_date,company_id=@company_id,ext_id=@ext_id,active=@active,serial_no=@serial_no ";
                        }
                        if (this.id == 0)
                        {
                            // Example: Id 0, CompanyId 5, ExtId 0 gives "where company_id =
                            // @company_id and ext_id is null". An "= NULL" comparison would match
                            // no row.
                            commandText += " where company_id = @company_id and ext_id " + (ExtId == 0 ? "is null" : "=@ext_id") + " ";
                        }
                        else
                        {
                            // Id is an int, so concatenating it puts only digits into the SQL
                            // text.
                            commandText += " where terminal_id =" + this.Id;
                        }
                        break;
                    }
                // Any status other than the five handled above stops the save here, before a
                // command is built.
                default:
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            }


            // The same parameter set serves the insert, the update and the fallback insert. Only
            // the statements that name a parameter use it.
            SqlParameter[] parameters = new SqlParameter[]
                {                          
                    new SqlParameter("@terminal_id",Id),
					new SqlParameter("@name",Name ?? (object)DBNull.Value),
					new SqlParameter("@update_date",UpdateDate),
                    new SqlParameter("@company_id",CompanyId),
                    new SqlParameter("@ext_id", ExtId==0?DBNull.Value:(object)ExtId),
                    new SqlParameter("@active",Active),
                    new SqlParameter("@serial_no",SerialNo ?? (object)DBNull.Value),
                };


            SqlCommand dCmd = new SqlCommand(commandText, con.SqlConnection, con.Transaction);

            dCmd.Parameters.AddRange(parameters);

            if (Status == StatusCode.New)
            {
                // The OUTPUT INSERTED.terminal_id clause returns the new key as the scalar. The
                // cast to int expects an int column.
                object scalar = dCmd.ExecuteScalar();
                if (scalar == null)
                {
                    throw new Exception("Terminál sa nepodarilo uložiť.", new Exception(dCmd.CommandText));
                }
                Id = (int)scalar;
            }
            else
            {
                int executeResult = dCmd.ExecuteNonQuery();
                // If the update touched no row, the same command and parameters are run again as
                // the insert. A Changed terminal that is missing from the table is therefore
                // created and gets a fresh Id.
                if (executeResult == 0) //ak sme nic neupdatovali kvoli null id skusi insertnut
                {
                    dCmd.CommandText = insertStatement;
                    object scalar = dCmd.ExecuteScalar();
                    if (scalar == null)
                    {
                        throw new Exception("Terminál sa nepodarilo aktualizovať.", new Exception(dCmd.CommandText));
                    }
                    Id = (int)scalar;
                }
            }

            // Status is reset only after the command succeeded; an exception leaves it New or
            // Changed.
            Status = StatusCode.Loaded;
        }

        [ComVisible(false)]
        public void Delete(Connection con)
        {
            string deleteStatement = "delete from terminals ";
            // Example: Id 0, CompanyId 5, ExtId 12 gives "where company_id =  5 and ext_id =12".
            // With ExtId 0 it gives "ext_id is null".
            if (id != 0)
            {
                deleteStatement += " where terminal_id =" + Id;
            }
            else
            {
                deleteStatement += " where company_id =  " + CompanyId + " and ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId);
            }
            SqlCommand dCmd = new SqlCommand(deleteStatement, con.SqlConnection, con.Transaction);
            // Deleting no row is not treated as an error. It is only traced at Information level,
            // and the status still changes.
            if (dCmd.ExecuteNonQuery() == 0)
            {
                Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, new Exception("Terminál sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(deleteStatement)));
            }

            // The status stays Delete, so a later Save runs Delete again instead of inserting.
            Status = StatusCode.Delete;
        }
        #endregion
    }
}
