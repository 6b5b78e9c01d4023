/*
 * Maps one record of the companies table between a DataRow, XML and the database. SetProperty
 * copies the non-null columns of a loaded row into the properties. Save then acts on Status:
 * Delete forwards to Delete, Ignore does nothing, New inserts and reads back the generated
 * company_id, Changed rewrites the editable columns, Loaded rewrites only the status, and any
 * other value throws. Rows are matched by company_id, or by login plus encoded password while Id
 * is still 0. GetAreaId fills a missing area before writing, and the two static methods update a
 * single row on their own new connection.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using Evlarix.Business.Services;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Belsavo.Classes.Log;
using Tools.TraceS;

namespace Belsavo.Classes
{
	[Guid("812E7A02-1C5B-33BF-9F8E-E93DFC45B9D7")]
	[ProgId ("Kelp.Eat.Belsavo.Company")]
	[XmlRoot("Company", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Company", IsNullable=false)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Company :
#region interfaces
IDataItem
#endregion
  {
	#region Fields
	private string name;		
	private string internalName;
	private string street;		
	private string psc;			
	private string city;			
	private string ico;			
	private string icDph;
	private string dic;			
	private string contact;		
	private string bankName;		
	private string bankAccount;	
	private string phone;
	private string fax;
	private string email;
	private string www;
	private string html;			
	private string login;
	private string passwordPlain = "";
	private string password = "";
	/// <summary>
	/// Stays WebRefectory unless SetProperty finds a non-null system_type column or a caller
	/// assigns another type.
	/// </summary>
	private CompanyType companyType = CompanyType.WebRefectory;
	private bool printToken;
	/// <summary>
	/// The default of 31 survives loading when the ordered_days column is null, because SetProperty
	/// skips null columns.
	/// </summary>
	private int orderedDays = 31;
	private bool showPayedPapersPrice = true;
	private string passwordBase;
	private StatusCode status;
	private int id;
	private int areaId;
	private bool active;
	private DateTime updateDate;
	/// <summary>
	/// The DataRow last passed to SetProperty, kept through the Row property.
	/// </summary>
	private DataRow row;
	#endregion

		#region constructors
		/// <summary>
		/// Konstruktor 
		/// </summary>
		public Company() {}
		#endregion
		#region properties
		public string Name	
		{
			get{return name;}
			// Every string setter here trims its value, so assigning null throws
			// NullReferenceException; assign an empty string to clear a value.
			set{name = value.Trim();}
		}			

		public string InternalName
		{
			get { return internalName; }
			set { internalName = value.Trim(); }
		}
		public string Street
		{
			get{return street;}	
			set{street = value.Trim();}	
		}		

		public string PSC		
		{
			get{return psc;}		
			set{psc = value.Trim();}		
		}			

		public string City			
		{
			get{return city;}
			set{city = value.Trim();}
		}				

		public string Ico			
		{
			get{return ico;}
			set{ico = value.Trim();}
		}				

		public string IcDph
		{
			get
			{
				return icDph;
			}
			set
			{
				icDph = value.Trim();
			}
		}
		public string Dic			
		{
			get{return dic;}
			set{dic = value.Trim();}
		}				
			
		public string Contact		
		{
			get{return contact;}
			set{contact = value.Trim();}
		}			

		public string BankName		
		{
			get{return bankName;}
			set{bankName = value.Trim();}
		}			

		public string BankAccount	
		{
			get{return bankAccount;}
			set{bankAccount = value.Trim();}
		}			

		public string Phone
		{
			get{return phone;}
			set{phone = value.Trim();}
		}
		
		public string Fax
		{
			get{return fax;}
			set{fax = value.Trim();}
		}
		
		public string Email
		{
			get{return email;}
			set{email = value.Trim();}
		}

		public string WWW
		{
			get{return www;}
			set{www = value.Trim();}
		}

		public string Html			
		{
			get{return html;}
			set{html = value.Trim();}
		}			

		public string Login
		{
			get{return login;}
			set{login = value.Trim();}
		}

		/// <summary>
		/// Plain and decoded passwords are left out of XML; the password reaches XML only through
		/// PasswordBase, which is not ignored.
		/// </summary>
		[XmlIgnore]
		public string PasswordPlain 
		{
			get{return passwordPlain;}
			set{passwordPlain = value.Trim();}
		}

		[XmlIgnore]
		public string Password 
		{
			get{return password;}
			set{password = value.Trim();}
		}
		
		public CompanyType CompanyType
		{
			get{return companyType;}
			set{companyType = value;}
		}

		public bool PrintToken
		{
			get{return printToken;}
			set{printToken = value;}
		}

		[ComVisible(false)]
		public string PasswordBase
		{
			// Encodes the password's Encoding.Default bytes as Base64, e.g. "ab" gives bytes 0x61
			// 0x62 and so "YWI=".
			get
			{
				return Convert.ToBase64String(Encoding.Default.GetBytes(password));
			}
			set
			{
				// Decodes in reverse and, unlike the Password setter, does not trim; a value that
				// is not valid Base64 throws FormatException.
				password = Encoding.Default.GetString(Convert.FromBase64String(value));
			}
		}

		
		#region pomocne properties pre eat
		public string Ident
		{
			get{return ident;}
			set{ident = value.Trim();}
		}
		public string LogicIdent
		{
			get{return logicIdent;}
			set{logicIdent = value.Trim();}
		}

		public string EatVersion
		{
			get{return eatVersion;}
			set{eatVersion = value.Trim();}
		}

		public string PrivateIdentKey
		{
			get{return privateIdentKey;}
			set{privateIdentKey = value.Trim();}
		}

		public bool CheckInEmptyMenu
		{
			get{return checkInEmptyMenu;}
			set{checkInEmptyMenu = value;}
		}

		public bool CheckOutEmptyMenu
		{
			get{return checkOutEmptyMenu;}
			set{checkOutEmptyMenu = value;}
		}

		/// <summary>
		/// No range check is made; any int is stored and written as ordered_days.
		/// </summary>
		public int OrderedDays
		{
			get
			{
				return orderedDays;
			}
			set
			{
				orderedDays = value;
			}
		}

		/// <summary>
		/// Backing fields for the properties in this region, read from the ident, logic_ident,
		/// eat_version, private_ident_key and empty-menu columns.
		/// </summary>
		private string ident;
		private string logicIdent;
		private string eatVersion;
		private string privateIdentKey;
		private bool checkInEmptyMenu;
		private bool checkOutEmptyMenu;

		#endregion

		public StatusCode Status		
		{
			get{return status;}
			set{status = value;}
		}			

		/// <summary>
		/// A value of 0 means the key is not known yet; Save, Delete and GetAreaId then match the
		/// row by login and encoded password.
		/// </summary>
		[ComVisible(false)]
		public int Id			
		{
			get{return id;}
			set{id = value;}
		}			

		[ComVisible(false)]
		public int AreaId			
		{
			get{return areaId;}
			set{areaId = value;}
		}			

		public bool Active			
		{
			get{return active;}
			set{active = value;}
		}			

		public DateTime UpdateDate			
		{
			get{return updateDate;}
			// Every assignment, including the one in SetProperty, passes through
			// GlobalClass.RoundDateTimeMiliseconds before it is stored.
			set{updateDate = GlobalClass.RoundDateTimeMiliseconds(value);}
		}			

		public bool ShowPayedPapersPrice
		{
			get
			{
				return showPayedPapersPrice;
			}
			set
			{
				showPayedPapersPrice = value;
			}
		}
		#endregion

		#region static methods

		/// <summary>
		/// Writes eat_version and update_date for one company on a new connection, outside any
		/// caller's transaction; the affected row count is not checked.
		/// </summary>
		public static void ChangeLastUpdateDate(int companyId,DateTime updateDate,string eatVersion)
		{
			var con			=	Connection.GetNewConnection();

			// The date is formatted with DatabaseService.SqlDateTimeFormat under the invariant
			// culture, so the text does not depend on the machine's culture.
			string sql		=	"update companies set eat_version = @eat_version, update_date = '" + updateDate.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "' where company_id =" + companyId;
			SqlCommand cmd	=	new SqlCommand(sql, con.SqlConnection);
			// A null eatVersion throws here at Trim, before the connection is opened.
			cmd.Parameters.AddWithValue("@eat_version", eatVersion.Trim());
			// Open sits outside the try, so the finally block only closes a connection that
			// actually opened.
			con.SqlConnection.Open();
			try {cmd.ExecuteNonQuery();}
			finally
			{
				if(con != null && con.SqlConnection != null)
					con.SqlConnection.Close();
			}
		}

		/// <summary>
		/// Sets login and password for one company on a new connection and returns whether a row
		/// was changed. Null arguments become empty strings, and passwordBase is stored as given in
		/// the same column Save fills from PasswordBase.
		/// </summary>
		public static bool UpdateIdent(int companyId,string login,string passwordBase)
		{
			var con			=	Connection.GetNewConnection();
			string sql		=	String.Format("update companies set login = @login, password = @password where company_id = {0}",companyId);
			var cmd			=	new SqlCommand(sql, con.SqlConnection);
			cmd.Parameters.AddWithValue("@login", login ?? "");
			cmd.Parameters.AddWithValue("@password", passwordBase ?? "");
			con.SqlConnection.Open();
			try 
			{
				var updated = cmd.ExecuteNonQuery();
				// No row with that company_id: the failure is logged as Critical together with the
				// SQL, and false is returned.
				if(updated == 0)
				{
					LogService.Log(System.Diagnostics.TraceEventType.Critical,LogType.Select,LogSource.Object,0,"Nepodarilo sa aktualizovať meno a heslo pre pristup.",
								"CompanyId = " + companyId,
								"UpdateCmd=" + sql + "\n");
					return false;

				}else
				{
					return true;
				}
			}
			finally
			{
				if(con != null && con.SqlConnection != null)
					con.SqlConnection.Close();
			}

		}
		#endregion

		#region DataItem members

		[ComVisible(false)]
		[XmlIgnore]
		public DataRow Row
		{
			get{return row;}
			set{row = value;}
		}

		/// <summary>
		/// Each listed column must exist in the row's table, or the indexer throws
		/// ArgumentException. Null columns leave the current value in place. The casts unbox
		/// directly, so the stored types must match exactly: int for area_id, company_id and
		/// ordered_days, bool for the flags, DateTime for update_date. Login and Password are not
		/// read from the row.
		/// </summary>
		[ComVisible(false)]
		public void SetProperty(DataRow row)
		{
			Row = row;
			if(Row["name"] != DBNull.Value)				this.Name = Row["name"].ToString().Trim();
			if(Row["street"] != DBNull.Value)			this.Street = Row["street"].ToString().Trim();
			if(Row["psc"] != DBNull.Value)				this.PSC = Row["psc"].ToString().Trim();
			if(Row["city"] != DBNull.Value)				this.City = Row["city"].ToString().Trim();
			if(Row["ico"] != DBNull.Value)				this.Ico = Row["ico"].ToString().Trim();
			if(Row["ic_dph"] != DBNull.Value)			this.IcDph = Row["ic_dph"].ToString().Trim();
			if(Row["dic"] != DBNull.Value)				this.Dic = Row["dic"].ToString().Trim();
			if(Row["contact"] != DBNull.Value)			this.Contact = Row["contact"].ToString().Trim();
			if(Row["bank_name"] != DBNull.Value)		this.BankName = Row["bank_name"].ToString().Trim();
			if(Row["bank_account"] != DBNull.Value)		this.BankAccount = Row["bank_account"].ToString().Trim();
			if(Row["phone"] != DBNull.Value)			this.Phone = Row["phone"].ToString().Trim();
			if(Row["fax"] != DBNull.Value)				this.Fax = Row["fax"].ToString().Trim();
			if(Row["email"] != DBNull.Value)			this.Email = Row["email"].ToString().Trim();
			if(Row["www"] != DBNull.Value)				this.WWW = Row["www"].ToString().Trim();
			if(Row["update_date"] != DBNull.Value)		this.UpdateDate = (DateTime)Row["update_date"];
			if(Row["html"] != DBNull.Value)				this.Html = Row["html"].ToString().Trim();
			if(Row["eat_version"] != DBNull.Value)		this.EatVersion = Row["eat_version"].ToString().Trim();
			if(Row["private_ident_key"] != DBNull.Value)this.PrivateIdentKey = Row["private_ident_key"].ToString().Trim();
			if(Row["password_plain"] != DBNull.Value)	this.PasswordPlain = Row["password_plain"].ToString().Trim();
			// Status and CompanyType are unboxed from the column value, which needs a boxed value
			// of the enum's underlying type.
			if(Row["status"] != DBNull.Value)			this.Status = (StatusCode)Row["status"];
			if(Row["area_id"] != DBNull.Value)			this.AreaId = (int)Row["area_id"];
			if(Row["company_id"] != DBNull.Value)		this.Id = (int)Row["company_id"];
			if(Row["active"] != DBNull.Value)			this.Active = (bool)Row["active"];
			if(Row["check_in_empty_menu"] != DBNull.Value) this.CheckInEmptyMenu = (bool)Row["check_in_empty_menu"];
			if(Row["check_out_empty_menu"] != DBNull.Value) this.CheckOutEmptyMenu = (bool)Row["check_out_empty_menu"];
			if(Row["print_token"] != DBNull.Value)		this.PrintToken = (bool)Row["print_token"];
			if(Row["ident"] != DBNull.Value)			this.Ident = Row["ident"].ToString().Trim();
			if(Row["logic_ident"] != DBNull.Value)		this.LogicIdent = Row["logic_ident"].ToString().Trim();
			if(Row["internal_name"] != DBNull.Value)		this.InternalName = Row["internal_name"].ToString().Trim();
			if(Row["system_type"] != DBNull.Value)		this.CompanyType = (CompanyType)Row["system_type"];
			if(Row["ordered_days"] != DBNull.Value)		this.OrderedDays = (int)Row["ordered_days"];
			if(Row["show_payed_papers_price"] != DBNull.Value)		this.ShowPayedPapersPrice = (bool)Row["show_payed_papers_price"];
		}

		/// <summary>
		/// Both flags are constant true, so callers checking them never skip a company.
		/// </summary>
		public bool CanSave
		{
			get{return true;}
		}

		public bool CanDelete
		{
			get{return true;}
		}
		
		/// <summary>
		/// Uses the caller's connection and transaction without opening it, so the connection must
		/// already be open.
		/// </summary>
		[ComVisible(false)]
		public void Save(Connection con)
		{
			// OUTPUT INSERTED.company_id makes the insert return the generated key as a result
			// row, which ExecuteScalar reads below.
			var cmdInsert = "insert into companies "
							+ "(active,check_in_empty_menu,check_out_empty_menu, name, street ,psc ,city ,ico ,dic ,contact ,bank_name ,bank_account ,phone ,fax ,email ,www  ,html  ,status, ident, logic_ident, system_type,"
							+ "internal_name, login, password, area_id,private_ident_key,password_plain,eat_version,ic_dph, ordered_days,print_token,show_payed_papers_price) " 
							+ " "
							+ " output INSERTED.company_id "
							+ " values "
							+ "(@active,@check_in_empty_menu,@check_out_empty_menu, @name, @street ,@psc ,@city ,@ico ,@dic ,@contact ,@bank_name ,@bank_account ,@phone ,@fax ,@email ,@www ,@html ,@status, @ident, @logic_ident, @system_type ,@internal_name, "
							+ "@login, @password ,@area_id,@private_ident_key,@password_plain,@eat_version,@ic_dph, @ordered_days,@print_token,@show_payed_papers_price)"
							;
			string cmd = "";

			// A company marked for deletion is removed and the method returns at once, skipping
			// area lookup and parameters.
			if(this.Status == StatusCode.Delete)
			{
				this.Delete(con);
				return;
			}

			if(this.Status == StatusCode.Ignore)
			{
				return;
			}
			if(this.Status ==  StatusCode.New)
			{
				cmd = cmdInsert;	//INSERT
			}
			else if (this.Status == StatusCode.Changed || this.Status == StatusCode.Loaded)
			{
				if(this.Status == StatusCode.Changed)
				{
					// Changed rewrites these columns only; active, ident, logic_ident,
					// system_type, internal_name, login, password, private_ident_key and
					// password_plain keep their database values.
					cmd = 	
						"update companies set [name]=@name,street=@street,psc=@psc,city=@city,"
						+ "ico=@ico,ic_dph=@ic_dph,dic=@dic,area_id=@area_id,contact=@contact,bank_name=@bank_name,bank_account=@bank_account,"
						+ "phone=@phone,fax=@fax,email=@email,eat_version=@eat_version,"
						+ "check_in_empty_menu=@check_in_empty_menu,check_out_empty_menu=@check_out_empty_menu,show_payed_papers_price=@show_payed_papers_price,print_token=@print_token,"
						+ "ordered_days=@ordered_days,www=@www,html=@html,status=@status ";

				}
				else
				{
					// A Loaded company only has its status column rewritten.
					cmd = "update companies set status=@status ";
				}

				// With no key yet, the row is found by login and the Base64 password bound below.
				if(this.id == 0)
				{
					cmd = cmd  + " where [login] =  @login and password = @password";
				}
				else
				{
					cmd = cmd + " where company_id =" + this.Id;
				}
			}
			else
			{
				// An unhandled status throws before any SQL runs.
				throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode="+(int)Status+")!");
			}
		
		
			// The area is resolved before the parameters are built so @area_id carries it; when
			// GetAreaId returns 0, @area_id is sent as DBNull.
			if(this.AreaId < 1)
				AreaId = this.GetAreaId(con);

			// One array serves every command shape; statements ignore parameters they do not name.
			// Null strings become DBNull, except login and password, which become empty strings.
			var paras = new SqlParameter[]
							{
								new SqlParameter("@company_id"				, this.Id)
							,	new SqlParameter("@name"					, this.Name			== null ? DBNull.Value : (object)this.Name)
							,	new SqlParameter("@street"					, this.Street		== null ? DBNull.Value : (object)this.Street)
							,	new SqlParameter("@psc"						, this.PSC			== null ? DBNull.Value : (object)this.PSC)
							,	new SqlParameter("@city"					, this.City			== null ? DBNull.Value : (object)this.City)
							,	new SqlParameter("@ico"						, this.Ico			== null ? DBNull.Value : (object)this.Ico)
							,	new SqlParameter("@ic_dph"					, this.IcDph		== null ? DBNull.Value : (object)this.IcDph)
							,	new SqlParameter("@dic"						, this.Dic			== null ? DBNull.Value : (object)this.Dic)
							,	new SqlParameter("@ident"					, this.Ident		== null ? DBNull.Value : (object)this.Ident)
							,	new SqlParameter("@logic_ident"				, this.LogicIdent	== null ? DBNull.Value : (object)this.LogicIdent)
							,	new SqlParameter("@system_type"				, (int)this.CompanyType)
							,	new SqlParameter("@contact"					, this.Contact		== null ? DBNull.Value : (object)this.Contact)
							,	new SqlParameter("@bank_name"				, this.BankName		== null ? DBNull.Value : (object)this.BankName)
							,	new SqlParameter("@bank_account"			, this.BankAccount	== null ? DBNull.Value : (object)this.BankAccount)
							,	new SqlParameter("@phone"					, this.Phone		== null ? DBNull.Value : (object)this.Phone)
							,	new SqlParameter("@fax"						, this.Fax			== null ? DBNull.Value : (object)this.Fax)
							,	new SqlParameter("@internal_name"			, this.InternalName	== null ? DBNull.Value : (object)this.InternalName)
							,	new SqlParameter("@email"					, this.Email		== null ? DBNull.Value : (object)this.Email)
							,	new SqlParameter("@www"						, this.WWW			== null ? DBNull.Value : (object)this.WWW)
							,	new SqlParameter("@active"					, this.Active)
							,	new SqlParameter("@check_in_empty_menu"		, this.CheckInEmptyMenu)
							,	new SqlParameter("@check_out_empty_menu"	, this.CheckOutEmptyMenu)
							,	new SqlParameter("@show_payed_papers_price"	, this.ShowPayedPapersPrice)
							,	new SqlParameter("@print_token"				, this.PrintToken)
							,	new SqlParameter("@ordered_days"			, this.OrderedDays)
							,	new SqlParameter("@login"					, this.Login != null ? this.Login : "")
							,   new SqlParameter("@password"				, this.PasswordBase != null ? this.PasswordBase : "")
							,	new SqlParameter("@html"					, this.Html			== null ? DBNull.Value : (object)this.Html)
							,	new SqlParameter("@status"					, StatusCode.Loaded)
							,	new SqlParameter("@area_id"					, this.AreaId > 0 ? (object)this.AreaId : DBNull.Value)
							,	new SqlParameter("@private_ident_key"		, this.PrivateIdentKey	== null ? DBNull.Value : (object)this.PrivateIdentKey)
							,	new SqlParameter("@password_plain"			, this.PasswordPlain	== null ? DBNull.Value : (object)this.PasswordPlain)
							,	new SqlParameter("@eat_version"				, this.EatVersion		== null ? DBNull.Value : (object)this.EatVersion)
							};
							
			SqlCommand command = new SqlCommand(cmd, con.SqlConnection,con.Transaction);
			command.Parameters.AddRange(paras);

			if(this.Status ==  StatusCode.New)
			{
				// ExecuteScalar returns the first column of the first row, here the new
				// company_id; null means nothing came back and the save throws with the SQL as
				// inner exception.
				var newId = command.ExecuteScalar();
				if(newId == null)
					throw new Exception("Jedáleň sa nepodarilo uložiť.",new Exception(command.CommandText));
				this.Id = (int)newId;
			}else
			{
				// An update that matches no row is only logged as an error; the method still goes
				// on to mark the object Loaded.
				var updated =  command.ExecuteNonQuery();
				if(updated == 0)
				{
					LogService.Log(System.Diagnostics.TraceEventType.Error,LogType.Select,LogSource.Object,0,"Aktualizácia hlavičky jedálne - jedáleň sa nenašla.",	"UpdateCmd=" + cmd + "\n",this);

				}
			}
			// After a successful insert or update the object counts as loaded, so a repeated Save
			// without changes only rewrites the status.
			Status = StatusCode.Loaded;
		}
		
		/// <summary>
		/// Vrati ID areas pre dane jedalen, pokial sa nenachadza v tomto company objekte.
		/// </summary>
		/// <param name="con"></param>
		/// <returns></returns>
		private int GetAreaId(Connection con)
		{
			// Tries in order: the company's own area_id in companies; then areas matching both
			// Name and PSC; then areas matching PSC alone. When several match, the first returned
			// row is used and a warning is logged. 0 means no area was found.
			if(AreaId > 0)
				return this.AreaId;

			string cmd = "select area_id from companies ";
			if(this.id == 0)
			{
				cmd = cmd  + " where [login] =  @login and password = @password";
			}
			else
			{
				cmd = cmd + " where company_id =" + this.Id;
			}

			// One command is reused for every query, with only CommandText changing; it carries
			// all four parameters so each query finds the ones it names.
			var sc			= new SqlCommand(cmd,con.SqlConnection, con.Transaction);
			sc.Parameters.AddWithValue("@login", this.Login ?? "");
			sc.Parameters.AddWithValue("@password", this.PasswordBase);
			sc.Parameters.AddWithValue("@name", this.Name ?? "");
			sc.Parameters.AddWithValue("@code", this.PSC ?? "");
			var id			= sc.ExecuteScalar();
			// The area from companies is used only when it is a positive number; null or 0 falls
			// through to the areas table.
			if(id != null && id != DBNull.Value && ((int)id) > 0)
			{
				return (int)id;
			}else
			{
				string selectGetArea	= "select      area_id  from areas where name = @name and code = @code"; 
				string selectCountArea	= "select count(area_id) from areas where name = @name and code = @code";
				
				sc.CommandText			= selectCountArea;
				// count(area_id) comes back as int, so the unbox below works; a null result is
				// logged and gives 0.
				var ob					= sc.ExecuteScalar();
				int count				= 0;
				if(ob == null)
				{
					LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,"Nepodarilo sa zistiť počet oblastí, ku ktorým jedáleň patrí.", "Sql vrátil null. Prikaz: " + selectCountArea, this);
					return 0;
				}
				count		= (int)ob;
				if(count >= 1)
				{
					// No ORDER BY is given, so which of several matching rows ExecuteScalar
					// returns is up to the server.
					sc.CommandText = selectGetArea;
					id = sc.ExecuteScalar();
					if(id == null || id == DBNull.Value)
					{
						LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,"Nepodarilo sa zistiť oblasť, ku ktorej jedáleň patrí.", "Sql vrátil null a mal vrátiť area_id. Prikaz: " + selectGetArea, this);
						return 0;
					}
					if(count > 1)
					{
						LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,String.Format("Pre jedáleň {0} s PSČ {1} sa našlo viac oblastí ({2}), kam by mohla byť zaradená. Automaticky bola zaradená do prvej možnej oblasti.",this.Name,this.PSC,count),this);
					}
					return (int)id;

				}else
				{
					// skusim najst len podla PSC
					selectGetArea	= "select      area_id  from areas where code = @code"; 
					// Second pass counts and selects by code alone, using the @code parameter
					// already bound to PSC.
					selectCountArea	= "select count(area_id) from areas where code = @code";
				
					sc.CommandText			= selectCountArea;
					ob						= sc.ExecuteScalar();
					 count					= 0;
					if(ob == null)
					{
						LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,"Nepodarilo sa zistiť počet oblastí, ku ktorým jedáleň patrí.", "Sql vrátil null. Prikaz: " + selectCountArea, this);
						return 0;
					}
					count		= (int)ob;
					if(count >= 1)
					{
						sc.CommandText = selectGetArea;
						id = sc.ExecuteScalar();
						if(id == null || id == DBNull.Value)
						{
							LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,"Nepodarilo sa zistiť oblasť, ku ktorej jedáleň patrí.", "Sql vrátil null a mal vrátiť area_id. Prikaz: " + selectGetArea, this);
							return 0;
						}
						if(count > 1)
						{
							LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,String.Format("Pre jedáleň {0} s PSČ {1} sa našlo viac oblastí ({2}), kam by mohla byť zaradená. Automaticky bola zaradená do prvej možnej oblasti.",this.Name,this.PSC,count),this);
						}
						return (int)id;
					}else
					{
						// Neither pass matched, so the warning is logged and 0 is returned, which
						// Save turns into a null area_id.
						LogService.Log(System.Diagnostics.TraceEventType.Warning,LogType.Select,LogSource.Object,this.Id,String.Format("Pre jedáleň {0} s PSČ {1} sa nenašla žiadna oblasť, kam by mohla byť zaradená.",this.Name,this.PSC), this);
						return 0;
					}
				}
			}
		}

		/// <summary>
		/// Deletes by company_id, or by login and encoded password while Id is 0, inside the
		/// caller's transaction.
		/// </summary>
		[ComVisible(false)]
		public void Delete(Connection con)
		{
			string cmd = "delete from companies ";
			cmd = cmd + ((id==0)?(" where login =  @login and password = @password"):(" where company_id =" + Id));

			SqlCommand command = new SqlCommand(cmd, con.SqlConnection,con.Transaction);
			command.Parameters.AddWithValue("@login", Login ?? "");
			command.Parameters.AddWithValue("@password", PasswordBase);
			var result = command.ExecuteNonQuery();
			// Deleting a row that is already gone is not an error; it is only traced at
			// Information level.
			if(result == 0)
			{
				Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information,0,new Exception("Jedáleň sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",new Exception(cmd)));
			}
			// Status is set to Delete even when no row was removed.
			Status = StatusCode.Delete;
		}

		#endregion

	}
}
