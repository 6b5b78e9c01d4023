/*
 * A Paper is one document row of the papers table. It is filled from a DataRow by SetProperty and
 * written back by Save or Delete, inside the caller's connection and transaction. Status drives
 * Save: Delete hands off to Delete, Ignore and Loaded do nothing, New inserts, and Changed updates
 * and falls back to an insert when no row matched. SaveWithExternId chooses between two sets of
 * statements. One set finds user_id from the company's users by external user id; the other writes
 * UserId directly. After a successful save Status becomes Loaded, and after a delete it becomes
 * Delete.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using Evlarix.Business.Services;
using Tools.TraceS;
using System.Diagnostics;

namespace Belsavo.Classes
{
    [XmlRoot("Paper", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Paper", IsNullable = false)]
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("Kelp.Eat.Belsavo.Paper")]
    [Guid("9F397168-B2F8-3667-8D5E-915AC724A084")]
	public class Paper : IDataItem
    {
        private int id;
        private String text;
        private PaperType paperType;
        private int extId;
        private String paperNo;
        private StatusCode status;
        private DateTime date;
        private int userId;
		private int extUserId;
        private int companyId;
        /// <summary>
        /// Defaults to true, so a new instance is saved and deleted by external ids unless this is
        /// switched off.
        /// </summary>
        private bool saveWithExternId = true;

        public Paper() { }

        public Paper(int companyId)
        {
            // Only this constructor sets the company, which Save writes to company_id and uses to
            // look up users.
            this.companyId = companyId;
        }

        [ComVisible(false)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public String Text
        {
            get { return text; }
            // Trim is applied to the incoming value, so assigning null throws instead of clearing
            // the text.
            set { text = value.Trim(); }
        }

        [XmlIgnore]
        public PaperType PaperType
        {
            get { return paperType; }
            set { paperType = value; }
        }

        /// <summary>
        /// This is the int form of PaperType, which XML serialization writes in place of the
        /// ignored enum. The setter casts any int without checking that it names a defined
        /// PaperType.
        /// </summary>
        public int PaperTypeI
        {
            get { return (int)paperType; }
            set { paperType = (PaperType)value; }
        }

        public int ExtId
        {
            get { return extId; }
            set { extId = value; }
        }

        public String PaperNo
        {
            get { return paperNo; }
            set { paperNo = value; }
        }

        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Unlike the other prices, Price has no nullable twin and is always written as a value.
        /// </summary>
        public decimal Price
        { get; set; }

        /// <summary>
        /// The getter reads a missing value as 0, but the setter always stores a value. A price
        /// never set reads 0 and is saved as database null. A price set to 0 reads 0 and is saved
        /// as 0. The five price properties below follow the same pattern.
        /// </summary>
        public decimal PricePlan
        {
            get
            {
                return PricePlanNullable != null ? (decimal)PricePlanNullable : 0;
            }
            set
            {
                PricePlanNullable = value;
            }
        }

        public decimal PriceTrans
        {
            get
            {
                return PriceTransNullable != null ? (decimal)PriceTransNullable : 0;
            }
            set
            {
                PriceTransNullable = value;
            }
        }

        public decimal PriceFee
        {
            get
            {
                return PriceFeeNullable != null ? (decimal)PriceFeeNullable : 0;
            }
            set
            {
                PriceFeeNullable = value;
            }
        }

        public decimal PriceFeeLW
        {
            get
            {
                return PriceFeeLWNullable != null ? (decimal)PriceFeeLWNullable : 0;
            }
            set
            {
                PriceFeeLWNullable = value;
            }
        }

        public decimal PricePayed
        {
            get
            {
                return PricePayedNullable != null ? (decimal)PricePayedNullable : 0;
            }
            set
            {
                PricePayedNullable = value;
            }
        }

        public decimal PriceEmp
        {
            get
            {
                return PriceEmpNullable != null ? (decimal)PriceEmpNullable : 0;
            }
            set
            {
                PriceEmpNullable = value;
            }
        }

        /// <summary>
        /// These nullable twins are what Save sends to the database; null becomes database null.
        /// </summary>
        [ComVisible(false)]
        public decimal? PricePlanNullable
        { get; set; }
        [ComVisible(false)]
        public decimal? PriceTransNullable
        { get; set; }
        [ComVisible(false)]
        public decimal? PriceFeeNullable
        { get; set; }
        [ComVisible(false)]
        public decimal? PriceFeeLWNullable
        { get; set; }
        [ComVisible(false)]
        public decimal? PricePayedNullable
        { get; set; }
        [ComVisible(false)]
        public decimal? PriceEmpNullable
        { get; set; }

        public DateTime Date
        {
            get { return date; }
            // Every assignment, including the one in SetProperty, passes through
            // GlobalClass.RoundDateTimeMiliseconds.
            set { date = GlobalClass.RoundDateTimeMiliseconds(value); }
        }

        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }

		public int ExtUserId
		{
			get { return extUserId; }
			set { extUserId = value; }
		}

        [ComVisible(false)]
        public bool SaveWithExternId
        {
            get { return saveWithExternId; }
            set { saveWithExternId = value; }
        }

        [ComVisible(false)]
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        [ComVisible(false), XmlIgnore]
        public DataRow Row
        { get; set; }

        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            // Each column is copied only when it is not DBNull, so null columns leave the current
            // value untouched. Every listed column must exist in the row, and the casts require
            // int, decimal and DateTime column types, or the cast throws.
            this.Row = row;

            if (Row["text"] != System.DBNull.Value)
                this.Text = Row["text"].ToString().Trim();
            if (Row["ext_id"] != System.DBNull.Value)
                this.ExtId = (int)Row["ext_id"];
            if (Row["paper_no"] != System.DBNull.Value)
                this.PaperNo = Row["paper_no"].ToString().Trim();
            // The column is unboxed as int first and then cast to the enum, so a column stored
            // with a different integer type would fail the cast.
            if (Row["system_type"] != System.DBNull.Value)
                this.PaperType = (PaperType)((int)Row["system_type"]);
            if (Row["user_id"] != System.DBNull.Value)
                this.UserId = (int)Row["user_id"];
            if (Row["price"] != System.DBNull.Value)
                this.Price = (decimal)Row["price"];
            // Loading goes through the non-nullable setters, so a non-null column makes its
            // nullable twin non-null, and a null column leaves the twin as it was.
            if (Row["price_plan"] != System.DBNull.Value)
                this.PricePlan = (decimal)Row["price_plan"];
            if (Row["price_trans"] != System.DBNull.Value)
                this.PriceTrans = (decimal)Row["price_trans"];
            if (Row["price_fee"] != System.DBNull.Value)
                this.PriceFee = (decimal)Row["price_fee"];
            if (Row["price_feelw"] != System.DBNull.Value)
                this.PriceFeeLW = (decimal)Row["price_feelw"];
            if (Row["price_payed"] != System.DBNull.Value)
                this.PricePayed = (decimal)Row["price_payed"];
            if (Row["price_emp"] != System.DBNull.Value)
                this.PriceEmp = (decimal)Row["price_emp"];
            if (Row["paper_id"] != System.DBNull.Value)
                this.Id = (int)Row["paper_id"];
            if (Row["paper_date"] != System.DBNull.Value)
                this.Date = (DateTime)Row["paper_date"];
			if (Row["ext_user_id"] != System.DBNull.Value)
				this.ExtUserId = (int)Row["ext_user_id"];
            if (Row["company_id"] != System.DBNull.Value)
                this.CompanyId = (int)Row["company_id"];
        }

        [ComVisible(false)]
        public bool CanSave
        {
            // Both CanSave and CanDelete are always true, with no check on status or ids.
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
            // The user_id comes from a subquery over the company's users, matched by external user
            // id. When ExtUserId is 0 the match is "ext_id is null". The insert selects a single
            // row rather than using VALUES, and OUTPUT returns the new paper_id.
            String insertWithExternId = "insert into papers (user_id,text ,ext_id ,paper_no ,system_type ,price,price_plan,price_trans,price_fee,price_feelw,price_payed,price_emp,paper_date, company_id)   output INSERTED.paper_id select (select top 1 user_id from users where company_id = @company_id and ext_id " + (ExtUserId == 0 ? "is null" : "=@ext_user_id") + " ), @text ,@ext_id ,@paper_no ,@system_type ,@price,@price_plan,@price_trans,@price_fee,@price_feelw,@price_payed,@price_emp,@paper_date, @company_id";
            // This form writes UserId straight into user_id instead of looking it up.
            String insertWithoutExternId = "insert into papers (text ,ext_id ,paper_no ,system_type ,user_id,price,price_plan,price_trans,price_fee,price_feelw,price_payed,price_emp,paper_date, company_id)  output INSERTED.paper_id values (@text ,@ext_id ,@paper_no ,@system_type ,@user_id,@price,@price_plan,@price_trans,@price_fee,@price_feelw,@price_payed,@price_emp,@paper_date, @company_id)";
            // Chosen up front because the fallback insert after an update that matched nothing
            // uses this statement.
            String insertStatement = (SaveWithExternId ? insertWithExternId : insertWithoutExternId);
                        
            // A Delete status is handled before any statement is built and never reaches the
            // insert or update code.
            if (Status == StatusCode.Delete)
            {
                Delete(con);
                return;
            }
            // Ignore and Loaded write nothing and leave Status unchanged.
            if (Status == StatusCode.Ignore || Status == StatusCode.Loaded)
                return;
            
            String statement = "";
            if (SaveWithExternId)
            {
                if (Status == StatusCode.New)
                {
                    statement = insertWithExternId;
                }
                else if (Status == StatusCode.Changed)
                {
                    statement = @"update papers set " 
                              + @"user_id=(select top 1 user_id from users where company_id = @company_id and ext_id " + (ExtUserId == 0 ? "is null" : "=@ext_user_id") + " )"
                              + @",text=@text,ext_id=@ext_id,paper_no=@paper_no,system_type=@system_type,price=@price,price_plan=@price_plan,price_trans=@price_trans"
                              + @",price_fee=@price_fee,price_feelw=@price_feelw,price_payed=@price_payed,price_emp=@price_emp" 
                              + @",company_id=@company_id,paper_date=@paper_date";
                    // Without a paper_id, the row is matched by external id, by the company user
                    // with the external user id, and by type. For example, ExtId 0 and ExtUserId 7
                    // give "where ext_id is null and user_id in (...ext_id =@ext_user_id) and
                    // system_type = @system_type".
                    if (id == 0)
                        statement = statement + " where ext_id " + (ExtId == 0 ? "is null" : "=@ext_id") + @"  and user_id in (select top 1 user_id from users where company_id = @company_id and ext_id " 
                                                                     + (ExtUserId == 0 ? "is null" : "=@ext_user_id") + @" )  and system_type = @system_type ";
                    else
                        statement = statement + " where paper_id =" + Id;
                }
                else
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            }
            else
            {
                if (Status == StatusCode.New)
                {
                    statement = insertWithoutExternId;
                }
                else if (Status == StatusCode.Changed)
                {
                    statement = @"update papers set text=@text,ext_id=@ext_id,paper_no=@paper_no,system_type=@system_type"
                              + @",user_id=@user_id,price=@price,price_plan=@price_plan,price_trans=@price_trans"
                              + @",price_fee=@price_fee,price_feelw=@price_feelw,price_payed=@price_payed,price_emp=@price_emp"
                              + @",company_id=@company_id,paper_date=@paper_date";
                    // Without external ids, a Changed document can only be found by paper_id, so
                    // an Id of 0 ends the save here.
                    if (id == 0)
                        throw new Exception("Doklad " + PaperNo + " s cenou " + Price + " nie je možné uložiť (problémom je pravdepodobne zle načítané ID dokladu, prípadne nesprávne nastavený vnútorný stav dokladu).");
                    else
                        statement = statement + " where paper_id =" + Id;
                }
                else
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            }

            // Every parameter is always attached even if the chosen statement does not use it; a
            // zero ExtId, UserId or ExtUserId, a null PaperNo and a null nullable price are sent as
            // database null.
            SqlParameter[] parameters = new SqlParameter[] 
            {
                new SqlParameter("@text"	    ,(object)Text		?? System.DBNull.Value),
                new SqlParameter("@ext_id"	    ,ExtId	== 0    ? System.DBNull.Value : (object)ExtId),
				new SqlParameter("@paper_no"	,(object)PaperNo		?? System.DBNull.Value),
                new SqlParameter("@system_type"	,(int)PaperType	),
				new SqlParameter("@user_id"		,UserId == 0		? System.DBNull.Value : (object)UserId),
                new SqlParameter("@price"		,Price		),
				new SqlParameter("@price_plan"	,PricePlanNullable	!= null			? (object)PricePlanNullable			: System.DBNull.Value),
				new SqlParameter("@price_trans"	,PriceTransNullable != null			? (object)PriceTransNullable		: System.DBNull.Value),
                new SqlParameter("@price_fee"	,PriceFeeNullable != null			? (object)PriceFeeNullable			: System.DBNull.Value),
                new SqlParameter("@price_feelw" ,PriceFeeLWNullable != null			? (object)PriceFeeLWNullable		: System.DBNull.Value),
                new SqlParameter("@price_payed" ,PricePayedNullable != null			? (object)PricePayedNullable		: System.DBNull.Value),
                new SqlParameter("@price_emp"   ,PriceEmpNullable != null			? (object)PriceEmpNullable		    : System.DBNull.Value),
                new SqlParameter("@paper_id"    ,this.Id),
                new SqlParameter("@paper_date"  ,this.Date), 
                new SqlParameter("@ext_user_id" ,ExtUserId == 0     ? System.DBNull.Value : (object)ExtUserId),
				new SqlParameter("@company_id"  ,this.CompanyId)
            };

            // The command joins the caller's connection and transaction, so it commits or rolls
            // back with the rest of that work.
            SqlCommand cmd = new SqlCommand(statement, con.SqlConnection, con.Transaction);
            cmd.Parameters.AddRange(parameters);
            // A new document goes straight to the insert below, and an update that matched no rows
            // becomes that insert, so a Changed document missing from the database is created.
            if (Status == StatusCode.New || cmd.ExecuteNonQuery() == 0)
            {
                // For a New document the || short-circuits and the update step never runs, so
                // statement, which is already the insert, is not executed twice. The same
                // parameter set is reused.
                cmd.CommandText = insertStatement;
                // ExecuteScalar returns the paper_id from the OUTPUT clause. If no row comes back,
                // the result is null and an exception is thrown carrying the SQL text as its inner
                // exception.
                Object val = cmd.ExecuteScalar();
                if (val == null)
                    throw new Exception("Doklad sa nepodarilo aktualizovať.", new Exception(cmd.CommandText));
                // Storing the new key makes later updates and deletes match by paper_id instead of
                // by external ids.
                Id = (int)val;
            }

            // Marking the document Loaded makes a repeated Save do nothing until Status is changed
            // again.
            Status = StatusCode.Loaded;
        }

        [ComVisible(false)]
        public void Delete(Connection con)
        {
            // Orders pointing at the paper are detached first, by the same key, so no order keeps
            // the id of a removed paper.
            String statementIn = "update orders set paper_id = null  ";
            String statement = @"delete from papers ";
            // Without external ids, the paper can only be identified by Id.
            if ((id == 0) && !SaveWithExternId)
                throw new Exception("Doklad " + PaperNo + " s cenou " + Price + " nie je možné vymazať (problémom je pravdepodobne zle načítané ID dokladu).");

            // A known paper_id always takes precedence over external ids.
            if (Id != 0)
            {
                statement = statement + @" where paper_id =" + Id;
                statementIn = statementIn + " where paper_id =" + Id;
            }
            else if (SaveWithExternId)
            {
                if (ExtId != 0)
                {
                    // All appended values are ints. Unlike Save, this matches any user of the
                    // company rather than the external user. For example, ExtId 40, CompanyId 5
                    // and PaperTypeI 2 give "where ext_id =40 and user_id in (select user_id from
                    // users where company_id = 5) and system_type = 2".
                    statement = statement + " where ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId) + @"  and user_id in (select user_id from users where company_id = " +
                        CompanyId + ") and  system_type = " + PaperTypeI;
                    statementIn = statementIn + " where paper_id in ( select paper_id from papers where ext_id " + (ExtId == 0 ? "is null" : "=" + ExtId) + @"  and user_id in (select user_id from users where company_id = " +
                        CompanyId + ") and  system_type = " + PaperTypeI + ")";
                }
                else
                {
                    // With Id 0 and ExtId 0 the paper cannot be identified, so nothing is deleted.
                    throw new Exception("Doklad nie je možné vymazať. Nie sú dodané potrebné infromácie, podľa ktorých by bol doklad identifikovaný.");
                }
            }

            SqlCommand cmd = new SqlCommand(statement, con.SqlConnection, con.Transaction);
            SqlCommand cmdIn = new SqlCommand(statementIn, con.SqlConnection, con.Transaction);

            // The orders update runs before the delete, inside the same transaction.
            cmdIn.ExecuteNonQuery();
            // A delete that removed no row is only traced at Information level and does not throw.
            // Status is still set to Delete.
            if (cmd.ExecuteNonQuery() == 0)
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0,
                    new Exception("Doklad sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(statement)));

            // With Status Delete, a later Save calls Delete again instead of writing the document.
            Status = StatusCode.Delete;
        }
    }
}
