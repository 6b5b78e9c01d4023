/*
 * Represents one user row. SetProperty fills the object from a DataRow, the properties expose it
 * to COM and XML, and Save writes it back through the Connection's SQL connection and transaction.
 * Status decides what Save does, and a successful insert or update leaves it as Loaded. The
 * CompanyId setter gives the user's group list the same company id. A nested HashService turns
 * byte arrays into dash-separated decimal text and back, and computes SHA-1 hashes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using Evlarix.Business.Services;
using System.Data.SqlClient;

namespace Belsavo.Classes
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("F083C5F1-21EC-3281-B6AC-3C552DC94C8C")]
    [ProgId("Kelp.Eat.Belsavo.User")]
    [XmlRoot(Namespace = "http://wellarex.com/schemas/Belsavo/1.0/User", IsNullable = false)]
    public class User : IDataItem
    {
        private string name;
        private string surname;
        /// <summary>
        /// Database key. Zero means the key is not known yet, which makes Save match the row by
        /// company and external id instead.
        /// </summary>
        private int id;
        private string email = "";
        private string idents;
        private string password = "";
        private bool active;
        private bool allowNotOrdering;
        private int companyId;
        private string userNo;
        private int extId;
        /// <summary>
        /// Drives Save: New inserts, Changed updates every column, Loaded updates only the status,
        /// and Delete and Ignore skip the write.
        /// </summary>
        private StatusCode status;
        private int defOrderQuantity;
        private int maxOrderQuantity;
        private int defaultMenuNo;
        private UserType userType;
        private int orderedDays = 2031647;
        private decimal kredit;
        private decimal minKredit;
        private decimal dispKredit;
        private decimal noAccount;
        private DateTime startDate = new DateTime(2001, 1, 1);
        private DateTime endDate = new DateTime(2351, 1, 1);
        private bool denyPrintOrders;
        /// <summary>
        /// Created with company id 0; the CompanyId setter later brings it in step with the user's
        /// company.
        /// </summary>
        private UserGroupCollection userGroups = new UserGroupCollection(0);

        /// <summary>
        /// Holds the last row passed to SetProperty; Save does not read it.
        /// </summary>
        private DataRow row;

        public User()
        {

        }

        public string Name
        {
            get { return name; }
            // Trim is applied, so null must not be assigned here; the same holds for Surname,
            // Email, Password and UserNo.
            set { name = value.Trim(); }
        }

        public string Surname
        {
            get { return surname; }
            set { surname = value.Trim(); }
        }

        /// <summary>
        /// Excluded from XML and COM; within this class it is filled by SetProperty, and by Save
        /// once the database returns the key.
        /// </summary>
        [ComVisible(false)]
        [XmlIgnore()]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value.Trim(); }
        }

        public string Idents
        {
            get { return idents; }
            set { idents = value; }
        }

        [XmlIgnore()]
        public string Password
        {
            get { return password; }
            set { password = value.Trim(); }
        }

        [ComVisible(true)]
        public string PasswordBase
        {
            // Base64 of the Encoding.Default bytes; an empty password gives an empty string.
            get { return System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(password)); }
            // Decoded text is stored without trimming. Invalid Base64 raises FormatException to
            // the caller and leaves the password unchanged.
            set { password = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(value)); }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public bool AllowNotOrdering
        {
            get { return allowNotOrdering; }
            set { allowNotOrdering = value; }
        }

        [ComVisible(false)]
        public int CompanyId
        {
            get { return companyId; }
            // Also pushes the id into the group collection, so userGroups must not be null when
            // this runs, for example after UserGroups was assigned null.
            set
            {
                companyId = value;
                userGroups.CompanyId = value;
            }
        }

        public string UserNo
        {
            get { return userNo; }
            set { userNo = value.Trim(); }
        }

        public int ExtId
        {
            get { return extId; }
            set { extId = value; }
        }

        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        public int DefOrderQuantity
        {
            get { return defOrderQuantity; }
            set { defOrderQuantity = value; }
        }

        public int MaxOrderQuantity
        {
            get { return maxOrderQuantity; }
            set { maxOrderQuantity = value; }
        }

        public int DefaultMenuNo
        {
            get { return defaultMenuNo; }
            set { defaultMenuNo = value; }
        }

        [XmlIgnore()]
        public UserType UserType
        {
            get { return userType; }
            set { userType = value; }
        }

        /// <summary>
        /// Integer mirror of UserType, which is XmlIgnore, so XML carries the type as a number. The
        /// cast accepts any integer, including ones with no named UserType value.
        /// </summary>
        public int UserTypeI
        {
            get { return (int)userType; }
            set { userType = (UserType)value; }
        }

        public int OrderedDays
        {
            get { return orderedDays; }
            set { orderedDays = value; }
        }

        public decimal Kredit
        {
            get { return kredit; }
            set { kredit = value; }
        }
        public decimal MinKredit
        {
            get { return minKredit; }
            set { minKredit = value; }
        }

        public decimal DispKredit
        {
            get { return dispKredit; }
            set { dispKredit = value; }
        }

        public decimal NoAccount
        {
            get { return noAccount; }
            set { noAccount = value; }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            // The value passes through GlobalClass.RoundDateTimeMiliseconds before it is stored,
            // so reading it back can differ from what was assigned; EndDate does the same.
            set { startDate = GlobalClass.RoundDateTimeMiliseconds(value); }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = GlobalClass.RoundDateTimeMiliseconds(value); }
        }

        public bool DenyPrintOrders
        {
            get { return denyPrintOrders; }
            set { denyPrintOrders = value; }
        }

        public UserGroupCollection UserGroups
        {
            get
            {
                try
                {
                    return userGroups;
                }
                catch (Exception exception)
                {
                    Embedded.ThrowEx(exception);
                }

                return null;
            }
            set
            {
                try
                {
                    userGroups = value;
                }
                catch (Exception exception)
                {
                    Embedded.ThrowEx(exception);
                }
            }
        }

        public int CountUserGroups
        {
            get
            {
                try
                {
                    // A null collection counts as zero instead of throwing.
                    return userGroups == null ? 0 : userGroups.Count;
                }
                catch (Exception exception)
                {
                    Embedded.ThrowEx(exception);
                }

                return 0;
            }
        }

        public void ClearUserGroups()
        {
            try
            {
                if (userGroups != null)
                {
                    userGroups.Clear();
                }
            }
            catch (Exception exception)
            {
                Embedded.ThrowEx(exception);
            }
        }

        /// <summary>
        /// Builds a group link for this user and adds it with status New. Id, ExtId and the company
        /// id are copied when this runs, so set them first; an Id that Save assigns later does not
        /// reach groups already added. groupId goes to ExtGroupId when isExternId is true,
        /// otherwise to GroupId.
        /// </summary>
        public void AddUserGroupParam(int groupId, bool isExternId, DateTime dateFrom, DateTime dateTo)
        {
            UserGroup userGroup = new UserGroup(companyId);
            userGroup.UserId = Id;
            userGroup.ExtUserId = ExtId;

            if (isExternId)
                userGroup.ExtGroupId = groupId;
            else
                userGroup.GroupId = groupId;

            userGroup.DateFrom = dateFrom;
            userGroup.DateTo = dateTo;
            userGroup.Status = StatusCode.New;

            AddUserGroup(userGroup);
        }

        public void AddUserGroup(UserGroup item)
        {
            try
            {
                if (userGroups == null)
                {
                    // Recreated if a caller had set UserGroups to null; unlike the field
                    // initializer, this construction is not given a company id.
                    userGroups = new UserGroupCollection();
                }
                userGroups.Add(item);
            }
            catch (Exception exception)
            {
                Embedded.ThrowEx(exception);
            }
        }

        public UserGroup CreateUserGroup()
        {
            try
            {
                // The returned group is not attached to this user; pass it to AddUserGroup.
                return new UserGroup();
            }
            catch (Exception exception)
            {
                Embedded.ThrowEx(exception);
            }

            return null;
        }

        [ComVisible(false)]
        [XmlIgnore()]
        public DataRow Row
        {
            get { return row; }
            set { row = value; }
        }

        /// <summary>
        /// Copies each column only when it is not DBNull, so a null column leaves the current or
        /// default value in place. Each named column must exist in the row, and each value must
        /// already have the cast type (int, bool, decimal or DateTime), or the indexer or cast
        /// throws. Example: a row with company_id 7 and a null kredit sets CompanyId and the
        /// groups' company to 7 and leaves Kredit as it was.
        /// </summary>
        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            Row = row;
            if (Row["user_id"] != System.DBNull.Value)
            {
                Id = (int)Row["user_id"];
            }
            if (Row["company_id"] != System.DBNull.Value)
            {
                // Goes through the setter, so the group collection gets the same company id.
                CompanyId = (int)Row["company_id"];
            }

            if (Row["ext_id"] != System.DBNull.Value)
            {
                ExtId = (int)Row["ext_id"];
            }

            if (Row["status"] != System.DBNull.Value)
            {
                Status = (StatusCode)(int)Row["status"];
            }
            if (Row["defOrderQuantity"] != System.DBNull.Value)
            {
                DefOrderQuantity = (int)Row["defOrderQuantity"];
            }
            if (Row["maxOrderQuantity"] != System.DBNull.Value)
            {
                MaxOrderQuantity = (int)Row["maxOrderQuantity"];
            }
            if (Row["def_Menu_No"] != System.DBNull.Value)
            {
                DefaultMenuNo = (int)Row["def_Menu_No"];
            }
            // Strings are trimmed here and again by the property setters.
            if (Row["name"] != System.DBNull.Value)
            {
                Name = Row["name"].ToString().Trim();
            }
            if (Row["surname"] != System.DBNull.Value)
            {
                Surname = Row["surname"].ToString().Trim();
            }
            if (Row["email"] != System.DBNull.Value)
            {
                Email = Row["email"].ToString().Trim();
            }
            if (Row["password"] != System.DBNull.Value)
            {
                Password = Row["password"].ToString().Trim();
            }
            if (Row["user_no"] != System.DBNull.Value)
            {
                UserNo = Row["user_no"].ToString().Trim();
            }
            if (Row["active"] != System.DBNull.Value)
            {
                Active = (bool)Row["active"];
            }
            if (Row["allow_not_ordering"] != System.DBNull.Value)
            {
                AllowNotOrdering = (bool)Row["allow_not_ordering"];
            }
            if (Row["system_type"] != System.DBNull.Value)
            {
                UserType = (UserType)((int)Row["system_type"]);
            }
            if (Row["def_menu_no"] != System.DBNull.Value)
            {
                DefaultMenuNo = (int)Row["def_menu_no"];
            }
            if (Row["ordered_days"] != System.DBNull.Value)
            {
                OrderedDays = (int)Row["ordered_days"];
            }

            if (Row["kredit"] != System.DBNull.Value)
            {
                Kredit = (decimal)Row["kredit"];
            }
            if (Row["min_kredit"] != System.DBNull.Value)
            {
                MinKredit = (decimal)Row["min_kredit"];
            }
            if (Row["disp_kredit"] != System.DBNull.Value)
            {
                DispKredit = (decimal)Row["disp_kredit"];
            }
            if (Row["no_account"] != System.DBNull.Value)
            {
                NoAccount = (decimal)Row["no_account"];
            }
            // Dates go through the setters, so loaded values are rounded too.
            if (Row["end_date"] != System.DBNull.Value)
            {
                EndDate = (DateTime)Row["end_date"];
            }
            if (Row["start_date"] != System.DBNull.Value)
            {
                StartDate = (DateTime)Row["start_date"];
            }
            if (Row["deny_print_orders"] != System.DBNull.Value)
            {
                DenyPrintOrders = (bool)Row["deny_print_orders"];
            }

        }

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

            // OUTPUT INSERTED.user_id makes ExecuteScalar return the new key. This text is reused
            // below when an update matches no row.
            string insert = "insert into users (allow_not_ordering,name,surname,email,password,active,company_id,user_no,ext_id,status," +
                " defOrderQuantity,maxOrderQuantity, system_type, def_menu_no,ordered_days,kredit,min_kredit,disp_kredit,no_account, start_date, end_date, deny_print_orders) " +
                " output INSERTED.user_id" +
                " values (@allow_not_ordering, @name,@surname,@email,@password,@active,@company_id,@user_no,@ext_id,@status," +
                " @defOrderQuantity,@maxOrderQuantity, @system_type, @def_menu_no,@ordered_days,@kredit,@min_kredit,@disp_kredit,@no_account, @start_date, @end_date,@deny_print_orders)";



            string comm = "";
            // Delete returns before any command is built, so idents and group links are not
            // touched on that path. Ignore also returns without writing, and any status not
            // handled here throws with its number in the message.
            if (Status == StatusCode.Delete)
            {
                Delete(con);
                return;
            }
            else
                if (Status == StatusCode.Ignore)
                    return;
                else
                    if (Status == StatusCode.New)
                        comm = insert;
                    else
                        if (Status == StatusCode.Changed ||
                            Status == StatusCode.Loaded)
                        {
                            // Changed writes every column; Loaded writes only the status column.
                            if (Status == StatusCode.Changed)
                            {
                                comm = "update users set name=@name,surname=@surname,email=@email,password=@password,active=@active,company_id=@company_id," +
                                    "allow_not_ordering=@allow_not_ordering,user_no=@user_no,ext_id=@ext_id,def_Menu_No=@def_Menu_No,defOrderQuantity=@defOrderQuantity," +
                                    "maxOrderQuantity=@maxOrderQuantity,system_type=@system_type,ordered_days=@ordered_days," +
                                    "kredit=@kredit,min_kredit=@min_kredit,disp_kredit=@disp_kredit,no_account=@no_account" +
                                    ", start_date=@start_date, end_date=@end_date,deny_print_orders=@deny_print_orders" +
                                    ",status=@status ";
                            }
                            else
                            {
                                comm = "update users set status=@status ";
                            }
                            // Without a key the row is matched by company and external id.
                            // Example: Id 0, ExtId 15 and company 7 give a where clause on
                            // company_id and ext_id = @ext_id; with ExtId 0 it matches rows whose
                            // ext_id is null.
                            if (id == 0)
                            {
                                comm += "where company_id = @company_id and ext_id " + (ExtId == 0 ? "is null" : @"=@ext_id");
                            }
                            else
                                comm += " where user_id = @user_id";
                        }
                        else
                            throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");

            // Every parameter is supplied to whichever command runs, so one list serves the
            // insert, both updates and the key lookup. Null strings become DBNull, and @status is
            // always Loaded, so the stored row ends in the Loaded state.
            SqlParameter[] param = {
                new SqlParameter("@user_id", Id),
	            new SqlParameter("@name", Name==null ? DBNull.Value : (object)Name),
	            new SqlParameter("@surname", Surname==null ? DBNull.Value : (object)Surname),
	            new SqlParameter("@email", Email==null ? DBNull.Value : (object)Email),
	            new SqlParameter("@password", Password==null ? DBNull.Value : (object)Password),
	            new SqlParameter("@active", Active), 
				new SqlParameter("@allow_not_ordering", AllowNotOrdering),
	            new SqlParameter("@company_id", CompanyId),
				new SqlParameter("@defOrderQuantity", DefOrderQuantity),
                new SqlParameter("@maxOrderQuantity", MaxOrderQuantity),
	            new SqlParameter("@user_no", UserNo==null ? DBNull.Value : (object)UserNo),
				new SqlParameter("@ext_id", ExtId),
                new SqlParameter("@system_type", (int)UserType),
                new SqlParameter("@def_menu_no", DefaultMenuNo),
                new SqlParameter("@ordered_days", OrderedDays),
                new SqlParameter("@kredit", Kredit),
                new SqlParameter("@min_kredit", MinKredit),
                new SqlParameter("@disp_kredit", DispKredit),
                new SqlParameter("@no_account", NoAccount),
                new SqlParameter("@start_date", StartDate),
                new SqlParameter("@end_date", EndDate),
                new SqlParameter("@deny_print_orders", DenyPrintOrders),
	            new SqlParameter("@status", StatusCode.Loaded)
				
				};

            // Runs on the caller's connection and transaction.
            SqlCommand cmd = new SqlCommand(comm, con.SqlConnection, con.Transaction);
            cmd.Parameters.AddRange(param);

            if (Status == StatusCode.New)
            {
                // A null scalar means no key came back; it is reported with the command text as
                // the inner exception.
                object obj = cmd.ExecuteScalar();
                if (obj == null)
                    throw new Exception("Užívateľa sa nepodarilo uložiť.", new Exception(cmd.CommandText));
                Id = (int)obj;
            }
            else
            {
                // When the update matches no row, the same command and parameters run again as an
                // insert. Example: a Changed user with Id 0 and ExtId 15, with no row for that
                // company and ext_id: the update returns 0, the insert runs, and Id takes the new
                // key.
                int rows = cmd.ExecuteNonQuery();
                if (rows == 0)
                {
                    cmd.CommandText = insert;
                    object obj = cmd.ExecuteScalar();
                    if (obj == null)
                        throw new Exception("Užívateľa sa nepodarilo aktualizovať.", new Exception(cmd.CommandText));
                    Id = (int)obj;
                }
                else
                {
                    // The update matched by company and ext_id, so the key is still unknown. It is
                    // read back from the first matching row, and Id stays unchanged if no row is
                    // found.
                    if (Id < 1 && extId > 0)
                    {
                        cmd.CommandText = "select top 1 user_id from users where company_id = @company_id and ext_id = @ext_id";
                        Object o = cmd.ExecuteScalar();

                        if (!ReferenceEquals(o, null))
                        {
                            Id = (int)o;
                        }
                    }
                }
            }
            // After this, saving again without changing Status only rewrites the status column.
            Status = StatusCode.Loaded;

            // Idents are deleted before they are inserted, so the stored set is replaced rather
            // than merged.
            DeleteIdents(con);
            InsertIdents(con);

            // Group links are removed by user key. Without a database id, the external id is
            // passed and the flag marks it as external.
            UserGroupCollection.DeleteUserGroup(companyId, (id == 0) ? ExtId : id, (id == 0), con);
        }

        public void InsertIdents(Connection con)
        {
        }

        [ComVisible(false)]
        public void Delete(Connection con)
        {

        }

        [ComVisible(false)]
        public void DeleteIdents(Connection con)
        {

        }

        internal class HashService
        {
            /// <summary>
            /// Writes each byte as a decimal number followed by a dash, for example {1, 255} gives
            /// "1-255-"; an empty array gives an empty string.
            /// </summary>
            public static string BytesToString(byte[] bytes)
            {
                string result = "";
                foreach (byte b in bytes)
                    result += b + "-";

                return result;
            }

            /// <summary>
            /// Parses with StringToDynamicBytes and copies the result into an array of the same
            /// length.
            /// </summary>
            public static byte[] StringToStaticBytes(string str)
            {
                List<byte> list = StringToDynamicBytes(str);
                byte[] arr = new byte[list.Count];
                int i = 0;
                foreach (byte b in list)
                    arr[i++] = b;

                return arr;
            }

            public static byte[] GetHash(string str)
            {
                System.Security.Cryptography.SHA1 sha = new System.Security.Cryptography.SHA1Managed();
                // SHA-1 over the UTF-8 bytes of str, giving 20 bytes.
                return sha.ComputeHash(ASCIIEncoding.UTF8.GetBytes(str));
            }

            /// <summary>
            /// Reverses BytesToString by taking the text up to each dash, trimming it and parsing
            /// it as a byte. Tokens that do not parse, such as "abc" or "300", are skipped without
            /// error. Tracing "1-255-": "1" is read, then "255", then the empty remainder ends the
            /// loop, giving {1, 255}. Null text gives an empty list.
            /// </summary>
            public static List<byte> StringToDynamicBytes(string text)
            {
                List<byte> bytes = new List<byte>();
                while (text != null)
                {
                    string strByte;
                    if (text.IndexOf('-') > -1)
                    {
                        strByte = text.Substring(0, text.IndexOf('-') + 1);
                        text = text.Remove(0, strByte.Length);
                        // Turns the trailing dash into a space so Trim removes it along with
                        // surrounding whitespace.
                        strByte = strByte.Replace('-', ' ').Trim();
                    }
                    else
                    {
                        strByte = text.Trim();
                        text = null;
                        // An empty tail, as left by a trailing dash, ends the loop without
                        // attempting a parse.
                        if (strByte.Length == 0)
                            break;
                    }
                    byte b = 0;
                    if (byte.TryParse(strByte, out b))
                        bytes.Add(b);
                }

                return bytes;
            }
        }
    }
}
