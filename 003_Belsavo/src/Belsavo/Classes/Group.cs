using System;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Tools.TraceS;

using Belsavo.BelsavoService;
using Evlarix.Business.Services;
using Belsavo.Database;
using System.Runtime.InteropServices;

namespace Belsavo.Classes
{
    [XmlRoot("Group", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Group", IsNullable = false)]
    [Guid("E7B53FF2-8A64-3A8C-84D4-88DD13C62568")]
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("Kelp.Eat.Belsavo.Group")]
    public class Group : IDataItem
    {
        private int id;
        private int parentId;
        private int extId;
        private String name;
        private String ident;

        private StatusCode status;
        private int userId;
        private int companyId;

        private DataRow row;

        public Group() { }

        public Group(int companyId)
        {
            this.companyId = companyId;
        }

        [ComVisible(false)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        [ComVisible(false)]
        public int ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }

        public int ExtId
        {
            get { return extId; }
            set { extId = value; }
        }

        public String Name
        {
            get { return name; }
            set { name = value.Trim(); }
        }

        public String Ident
        {
            get { return ident; }
            set { ident = value.Trim(); }
        }

        [ComVisible(false)]
        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        [ComVisible(false)]
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        [ComVisible(false)]
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        [ComVisible(false), XmlIgnore]
        public DataRow Row
        {
            get { return row; }
            set { row = value; }
        }

        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            this.Row = row;
            if(Row["ext_id"] != System.DBNull.Value) 
                this.ExtId = (int)Row["ext_id"];
            if(Row["ident"] != System.DBNull.Value) 
                this.Ident = Row["ident"].ToString().Trim();
            if(Row["name"] != System.DBNull.Value) 
                this.Name = Row["name"].ToString().Trim();
            if(Row["group_id"] != System.DBNull.Value) 
                this.Id = (int)Row["group_id"];
            if(Row["parent_id"] != System.DBNull.Value) 
                this.ParentId = (int)Row["parent_id"];
            if(Row["company_id"] != System.DBNull.Value) 
                this.CompanyId = (int)Row["company_id"];
        }

        [ComVisible(false)]
        public bool CanSave
        {
            get { return true; }
        }

        [ComVisible(false)]
        public bool CanDelete
        {
            // Groups are never deleted through this class.
            get { return false; }
        }

        [ComVisible(false)]
        public void Save(Connection con)
        {
            // A New group whose ExtId already exists in groups is saved as an update instead,
            // which avoids a duplicate external ID.
            if (Status == StatusCode.New)
            {
                // Only the status field changes; the update below still matches on group_id, so Id
                // must already be correct.
                if (DatabaseEquipment.ExistID(ExtId, con, "groups", "ext_id"))
                    status = StatusCode.Changed;
            }
            
            String statement = "";
            if (Status == StatusCode.New)
            {
                // scope_identity() returns the new group_id created in this scope, which becomes
                // Id.
                statement = @"insert into groups (ext_id, name, ident, parent_id, company_id) "
                          + @"values (@ext_id, @name, @ident, @parent_id, @company_id) select scope_Identity() ";
            }
            else if (Status == StatusCode.Changed)
            {
                statement = @"update groups set ext_id=@ext_id,name=@name,ident=@ident,parent_id=@parent_id,company_id=@company_id where group_id = @group_id";
            }

            SqlParameter[] collection = new SqlParameter[] 
            {
                new SqlParameter("@company_id"	, (object)this.CompanyId)
                , new SqlParameter("@group_id"	, (object)this.Id)
                , new SqlParameter("@ext_id"		, ExtId	== 0 ? System.DBNull.Value : (object)ExtId)
                , new SqlParameter("@ident"
                    , (object)Ident == System.DBNull.Value || Ident == null || Ident == "" ? System.DBNull.Value : (object)Ident)
                , new SqlParameter("@name"			, (object)Name == System.DBNull.Value || Name == null || Name == "" ? System.DBNull.Value : (object)Name)
                , new SqlParameter("@parent_id"	, parentId != 0 ? (object)parentId : System.DBNull.Value)
            };

            SqlCommand cmd = new SqlCommand(statement, con.SqlConnection, con.Transaction);
            cmd.Parameters.AddRange(collection);
            if (Status == StatusCode.New)
            {
                this.Id = Convert.ToInt32(cmd.ExecuteScalar());
            }
            else
            {
                // The cache log entry is written before the update runs, so it is recorded even if
                // the update then throws.
                EquipmentService.AddToCacheLog(GlobalDatabase.Version, "update sklad", Id);
                // Zero affected rows means no group has this group_id, which is reported as a
                // concurrent change.
                if (cmd.ExecuteNonQuery() == 0)
                    throw new Exception("Row was already changed");
            }
        }
    }
}
