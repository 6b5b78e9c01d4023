/*
 * Maps one order (consumer, dish, day) to and from the orders table and writes it in one of two
 * modes chosen by BehaveOrder. SetProperty fills the fields from a DataRow. Save and Delete
 * dispatch to the Eat or Terminal variants, which build SQL text at run time and run it on the
 * connection's SqlConnection and transaction. Status steers each save: Delete removes the row,
 * Ignore does nothing, New inserts, and Changed or Loaded update. External ids of 0 become "is
 * null" conditions in sub-selects that look up internal user, kind, menu and paper ids within the
 * company.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using System.Xml.Serialization;

using System.Runtime.InteropServices;


using Evlarix.Business.Services;
using Tools.TraceS;


namespace Belsavo.Classes
{



	/// <summary>
	/// Objednávky.
	/// 
	/// Od nejakého času sa objednávky ukladajú v tvare: odoberajúci,pokrm,deň.
	/// 
	/// Pre komunikáciu s jedálňou je potrebné pracovať s priradenými priradenými [PaperId] a zadávať cez ňu quantity 
	/// alebo cez priradenie [MenuId] (to je vytvorenie stravného lístka a pokrm je lístka [KindId]) a [Quantity].
	/// </summary>
	[Guid("B47BE92C-07E8-300D-BD8E-D9D02EC3F661")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[ProgId("Kelp.Eat.Belsavo.Order")]
	[XmlRoot("Order", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Order", IsNullable=false)]  public class Order : IDataItem
	{

        /// <summary>
        /// V akom režime sa má objednávka ukladať?
        /// </summary>
        public enum Behave  { 
            /// <summary>
            /// Objednávky sú sa vytvárajú pre preferované jedlá v Jedle.
            /// </summary>
            Eat,
            /// <summary>
            /// Objednávky sa vytvárajú pre preferované jedlá v termináloch.
            /// </summary>
            Terminal
        }



	
		/// <summary>
		/// Internal order_id; it is filled by SetProperty or by the OUTPUT clause of an insert, and
		/// DeleteEat prefers it over every other filter when it is nonzero.
		/// </summary>
		private int id;
		private int userId;
		private int menuId;
		private DateTime day;

		/// <summary>
		/// Steers Save and is rewritten by it: Loaded after a save that runs its SQL, Delete after
		/// a delete that runs its SQL.
		/// </summary>
		private StatusCode status;

		/// <summary>
		/// Internal dish id; it is sent directly only on the internal-id path of SaveEat and in
		/// DeleteEat.
		/// </summary>
		private int kindId;
		/// <summary>
		/// External ids use 0 for "not set"; the SQL builders turn 0 into "ext_id is null" and
		/// otherwise compare with the matching parameter.
		/// </summary>
		private int extUserId;
		private int extKindId;
		private int extMenuId;
		private int extId;
		/// <summary>
		/// Internal paper id, written only by the internal-id path of SaveEat; the other paths look
		/// it up from ExtPaperId.
		/// </summary>
		private int paperId;
        private int extPaperId;

		
		/// <summary>
		/// Scopes every lookup sub-select to one company's users, kinds, menu and papers.
		/// </summary>
		private int companyId;

		//počet objednaných
		private int quantity;
		//počet odobraných
		private int quantityOut;

		/// <summary>
		/// Left unset it is Eat, the first enum member, so Save and Delete use the Eat variants
		/// unless Terminal is chosen.
		/// </summary>
		private Behave behave;

        /// <summary>
        /// Menu number; the Terminal path uses it with the day to find menu_id, and the Eat path
        /// matches rows on it directly.
        /// </summary>
        private int menuNo;

        /// <summary>
        /// Written only by SaveTerminal; the Changed updates in SaveEat set terminal_id to null.
        /// </summary>
        private int terminalId;

		/// <summary>
		/// The last row given to SetProperty; nothing else in this class reads it back.
		/// </summary>
		private DataRow row;

        /// <summary>
        /// Defaults to true, so SaveEat and DeleteEat locate rows through external ids unless a
        /// caller switches to internal ids.
        /// </summary>
        private bool saveWithExternId = true;
        

        /// <summary>
        /// Set when the object is built, without the rounding setter; both save modes compare it
        /// with the stored update_date to decide whether a row may be overwritten.
        /// </summary>
        private DateTime updateDate = DateTime.Now;

        /// <summary>
        /// CompanyId stays 0 here, so company-scoped lookups need it set afterwards.
        /// </summary>
        public Order() { }
        public Order(int companyId) { this.companyId = companyId; }

        #region property
            /// <summary>
            /// ID objednávky.
            /// </summary>
            [XmlIgnore , ComVisibleAttribute(false)]
            public int Id { get { return id; } set { id = value; } }
		    /// <summary>
            /// Definujte iba ak vkladáme objednávku z administrácie ! Id používateľa.
            /// </summary>
            [XmlIgnore, ComVisibleAttribute(false)]
            public int UserId { get { return userId; } set { userId = value;  } }
		    /// <summary>
            /// Definujte iba ak vkladáme objednávku z administrácie ! ID stravneho lístka.
            /// </summary>
            [ComVisibleAttribute(false)]
            [XmlIgnore]
            public int MenuId { get { return menuId; } set { menuId = value; } }

            /// <summary>
            /// časť objednávky - deň
            /// </summary>
            public DateTime Day { get { return day; } set { day = GlobalClass.RoundDateTimeMiliseconds(value); } }
            /// <summary>
            /// Status.
            /// </summary>
            public StatusCode Status { get { return status; } set { status = value; } }

            /// <summary>
            /// Definujte iba ak vkladáme objednávku z administrácie ! ID jedla.
            /// </summary>
            [ComVisibleAttribute(false)]
            [XmlIgnore]
            public int KindId { get { return kindId; } set { kindId = value; } }

            /// <summary>
            /// Externé (alternatívne) ID používateľa.
            /// </summary>
            public int ExtUserId { get { return extUserId; } set { extUserId = value; } }
            /// <summary>
            /// Externé (alternatívne) ID jedla.
            /// </summary>
            public int ExtKindId { get { return extKindId; } set { extKindId = value; } }
            /// <summary>
            /// Externé (alternatívne) ID stravného lístka.
            /// </summary>
            public int ExtMenuId { get { return extMenuId; } set { extMenuId = value; } }
            /// <summary>
            /// Externé (alternatívne) ID objednávky.
            /// </summary>
            public int ExtId { get { return extId; } set { extId = value; } }
            /// <summary>
            /// ID z papers.paper_id.
            /// </summary>
		    [ComVisibleAttribute(false)]
            [XmlIgnore]
            public int PaperId { get { return paperId; } set { paperId = value; } }
            /// <summary>
            /// Resolved to papers.paper_id by a company-scoped sub-select in the external-id
            /// inserts and updates.
            /// </summary>
            public int ExtPaperId { get { return extPaperId; } set { extPaperId = value; } }

             /// <summary>
             /// True: the Eat mode finds rows by external user, kind, menu and paper ids. False: it
             /// uses UserId, MenuId, KindId, PaperId and Id directly.
             /// </summary>
             [ComVisibleAttribute(false), XmlIgnore]
            public bool SaveWithExternId { get { return saveWithExternId; } set { saveWithExternId = value; } }
	        
        

		    /// <summary>
            /// Definujte iba ak vkladáme objednávku z administrácie ! ID podniku.
            /// </summary>
		    [ XmlIgnore, ComVisibleAttribute(false)]
            public int CompanyId { get { return companyId; } set { companyId = value; } }



		    /// <summary>
            /// Definujte iba ak vkladáme objednávku z administrácie ! Počet objednaných
            /// </summary>
            public int Quantity { get { return quantity; } set { quantity = value;  } }
		    /// <summary>
            /// Definujte iba ak vkladáme objednávku z administrácie ! Počet odobraných
            /// </summary>
            public int QuantityOut {
                get { return quantityOut; }
                set { quantityOut = value;  } }


            /// <summary>
            /// Dátum zmeny.
            /// </summary>
            public DateTime UpdateDate { get { return updateDate; } set { updateDate = GlobalClass.RoundDateTimeMiliseconds(value); } }
		
		    /// <summary>
		    /// Chooses which pair of Save/Delete methods the dispatchers call; any value besides
		    /// Eat and Terminal makes them throw.
		    /// </summary>
		    [  ComVisibleAttribute(false), XmlIgnore]
            public Behave BehaveOrder { get { return behave; } set { behave = value; } }


            /// <summary>
            /// res (reservations) table => menu_no
            /// </summary>
            [ComVisibleAttribute(true)]
            public int MenuNo { get { return menuNo; } set { menuNo = value; } }

            /// <summary>
            /// Sent as NULL by SaveTerminal when 0.
            /// </summary>
            [ComVisibleAttribute(true)]
            public int TerminalId { get { return terminalId; } set { terminalId = value; } }


            /// <summary>
            /// Datový riadok, ktorý je spojený s objektom.
            /// Viď. SetProperty
            /// </summary>
            [XmlIgnore, ComVisibleAttribute(false)]
            public DataRow Row { get { return row; } set { row = value; } }

	#endregion

        /// <summary>
        /// Načíta vlastnosti objektu z DataRow
        /// </summary>
        /// <param name="row">Objekt</param>
        [ComVisibleAttribute(false)]
        public void SetProperty(DataRow row)
        {
            // The row must carry every column read below, because DataRow's string indexer throws
            // for an unknown column name.
            this.Row= row;

            // A DBNull column leaves the field as it was, so reusing an instance keeps earlier
            // values for null columns.
            if(Row["order_id"]!= DBNull.Value) Id = (int)Row["order_id"];
				if(Row["user_id"]!= DBNull.Value) UserId = (int)Row["user_id"];
				if(Row["menu_id"]!= DBNull.Value) MenuId = (int)Row["menu_id"];
				// Goes through the Day setter, so the stored value is rounded the same way as a
				// value set by a caller.
				if(Row["day"]!= DBNull.Value) Day = (DateTime)Row["day"];
				// The column holds an int, which is unboxed first and then cast to the enum; a
				// direct cast from object to StatusCode would fail.
				if(Row["status"]!= DBNull.Value) Status = (StatusCode)(int)Row["status"];
		
            if(Row["kind_id"]!= DBNull.Value) KindId = (int)Row["kind_id"];
            
            if(Row["quantity"]!= DBNull.Value) Quantity = (int)Row["quantity"];
			if(Row["quantity_out"]!= DBNull.Value) QuantityOut = (int)Row["quantity_out"];

			if(Row["update_date"]!= DBNull.Value) UpdateDate = (DateTime)Row["update_date"];



			// menu_no and terminal_id come from the orders row itself, not from the menu table.
			if(Row["menu_no"]!= DBNull.Value) MenuNo = (int)Row["menu_no"];
			if(Row["terminal_id"]!= DBNull.Value) TerminalId = (int)Row["terminal_id"];


            if (Row["paper_id"] != DBNull.Value) PaperId = (int)Row["paper_id"];

            // External ids read here are what the external-id save and delete paths later compare
            // against.
            if(Row["ext_id"]!= DBNull.Value) ExtId = (int)Row["ext_id"];
            if(Row["ext_menu_id"]!= DBNull.Value) ExtMenuId = (int)Row["ext_menu_id"];
				if(Row["ext_kind_id"]!= DBNull.Value) ExtKindId = (int)Row["ext_kind_id"];
				if(Row["ext_user_id"]!= DBNull.Value) ExtUserId = (int)Row["ext_user_id"];
            if (Row["ext_paper_id"] != DBNull.Value) ExtPaperId = (int)Row["ext_paper_id"];
        }


        /// <summary>
        /// Vráti true, ak je správne nastavený interný stav objektu.
        /// </summary>
        [ComVisibleAttribute(false)]
        public bool CanSave { get { return true; } }
        /// <summary>
        /// Vráti true, ak je správne nastavený interný stav objektu a existuje možnosť vymazania.
        /// </summary>
        [ComVisibleAttribute(false)]
        public bool CanDelete { get { return true; } }
        /// <summary>
        /// Uloží alebo aktualizuje objekt do databázy.
        /// </summary>
        /// <param name="con">Spojenie.</param>
        [ComVisibleAttribute(false)]
        public void Save(Connection con)
        {
			// Save and Delete both go through BehaveOrder, so a Delete status inside SaveEat or
			// SaveTerminal reaches the matching delete variant.
			switch(this.BehaveOrder)
			{
				case Behave.Eat:
					this.SaveEat(con);
					break;
	
				case Behave.Terminal:
					this.SaveTerminal(con);
					break;
	
				default:
					throw new Exception("Neznámy stav (spôsob správania sa k ukladaniu) objektu objednávky.");
			}
        }
        /// <summary>
        /// Zmaže objekt z databázy.
        /// </summary>
        /// <param name="con">Spojenie.</param>
        [ComVisibleAttribute(false)]
        public void Delete(Connection con)
        {   
			switch(this.BehaveOrder)
			{
				case Behave.Eat:
					this.DeleteEat(con);
					break;
	
				case Behave.Terminal:
					this.DeleteTerminal(con);
					break;
	
				default:
					throw new Exception("Neznámy stav (spôsob správania sa k ukladaniu) objektu objednávky.");
			}
        }

		[ComVisibleAttribute(false)]
		public void SaveTerminal(Connection con)
		{
			// Kept outside the branches so the fallback count query below can reuse the same where
			// clause without the update_date condition.
			string extFilter = "";

			// Every internal id is looked up inside @company_id. The menu is found by menu_no and
			// day, not by an external menu id. With ExtUserId 0 the user part reads "ext_id is
			// null", with ExtUserId 17 it reads "ext_id =@ext_user_id". A sub-select that finds
			// nothing inserts NULL in that column.
			string insertSql = "insert into orders (user_id,menu_id,kind_id, paper_id,day,status, quantity,update_date, menu_no,terminal_id)   output INSERTED.order_id select "+
				"(select top 1 user_id from users where company_id = @company_id and ext_id "+ ( this.ExtUserId == 0 ? "is null" : "=@ext_user_id" )+" ),"+
					"(select top 1 menu_id from menu where company_id = @company_id and menu_no = @menu_no and [day] = @day),"+
					"(select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( this.ExtKindId == 0 ? "is null" : "=@ext_kind_id" )+" ),"+
					"(select top 1 paper_id from papers where company_id = @company_id and ext_id "+ ( this.ExtPaperId == 0 ? "is null" : "=@ext_paper_id" )+" ),"+
					"@day,@status,@quantity,@update_date, @menu_no, @terminal_id";

			// Goes through the dispatcher, which calls DeleteTerminal when BehaveOrder is
			// Terminal; Status ends as Delete.
			if(this.Status == StatusCode.Delete)
			{
				this.Delete(con);
				return;
			}
			else if(this.Status == StatusCode.Ignore)
			{
				// Ignore returns before any SQL and leaves Status as it is.
				return;
			}


			string sql = "";
			if(this.Status == StatusCode.New) 
			{
				sql = insertSql;
			}
			else if(this.Status == StatusCode.Changed || this.Status == StatusCode.Loaded)
			{
				if(this.Status == StatusCode.Changed)
				{
					// The new menu_id must match both the menu number and day and the kind found
					// from ExtKindId; user, kind and paper are not rewritten.
					sql = "update orders set menu_id = (select top 1 menu.menu_id from menu where menu.company_id = @company_id and menu.menu_no = @menu_no and menu.[day] = @day and kind_id in "+
				"(select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( ExtKindId == 0 ? "is null" : "=@ext_kind_id" )+" )),status=@status,quantity=@quantity,menu_no = @menu_no,terminal_id = @terminal_id,update_date=@update_date ";
				}
				else
				{	// Loaded (otvorili sme gui editor)
					// A Loaded order only rewrites the status column.
					sql = "update orders set status=@status ";//zatial nechame zmeny
				}

				// Rows are matched by user, kind and day; menu_no is not part of this filter.
				extFilter = " where [user_id] in "+
					"(select top 1 [user_id] from users where company_id = @company_id and ext_id "+ ( ExtUserId == 0 ? "is null" : "=@ext_user_id" )+" ) "+
					" and kind_id in "+
					"(select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( ExtKindId == 0 ? "is null" : "=@ext_kind_id" )+" ) "+
					" and [day] = @day  ";

				sql+=extFilter;
				//pokiaľ je záznam staršie, ako záznam pri ktorom bola prevedená zmena
				sql+=" and update_date < @update_date";
			}
			else
			{
				throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode="+(int)Status+")!");
			}

			// Parameters that the chosen SQL text does not mention are still attached.
			SqlParameter[] sqlParams = new SqlParameter[]
			{
				new SqlParameter("@day", this.Day),
				new SqlParameter("@update_date", this.UpdateDate),
				new SqlParameter("@menu_no", this.MenuNo),
				new SqlParameter("@company_id", CompanyId == 0 ? (object)DBNull.Value : (object)CompanyId),
				new SqlParameter("@status", StatusCode.Loaded),

				new SqlParameter("@ext_kind_id", ExtKindId == 0 ? (object)DBNull.Value : ExtKindId),
				new SqlParameter("@ext_user_id", ExtUserId == 0 ? (object)DBNull.Value : ExtUserId),

				new SqlParameter("@quantity", this.Quantity),
				new SqlParameter("@quantity_out", this.QuantityOut),

				new SqlParameter("@ext_menu_id", ExtMenuId == 0 ? (object)DBNull.Value : ExtMenuId),
				new SqlParameter("@ext_paper_id", ExtPaperId == 0 ? (object)DBNull.Value : ExtPaperId),
				new SqlParameter("@ext_id", ExtId == 0 ? (object)DBNull.Value: ExtId),
					new SqlParameter("@terminal_id", TerminalId == 0 ? (object)DBNull.Value: TerminalId),
			};

			SqlCommand cm = new SqlCommand(sql,con.SqlConnection,con.Transaction);
			cm.Parameters.AddRange(sqlParams);

			if(this.Status == StatusCode.New)
			{
				// The insert returns the new order_id through OUTPUT INSERTED, so ExecuteScalar
				// yields it directly; null means nothing was inserted.
				object retVal = cm.ExecuteScalar();
				if(retVal == null) throw new Exception("Objednávku sa nepodarilo uložiť.",new Exception(cm.CommandText));
				this.Id = (int)retVal;
			}
			else
			{

				// Update and delete return the affected row count, and that count decides the
				// follow-up step.
				int retVal = cm.ExecuteNonQuery();
				if(retVal == 0)
				{
					//zistíme, či existuje objednávka v databáze - asi nie je potrebné
					cm.CommandText = "select count(*) from orders "+ extFilter;
					// Zero updated rows means either no matching order or only rows that are not
					// older. The count, run without the update_date condition, separates the two,
					// so a newer row is never duplicated by an insert.
					object countRes = cm.ExecuteScalar();
					if(countRes != null && (int)countRes == 0)// neexistuje
					{
						// The command keeps its parameters, so the insert reuses the values bound
						// above.
						cm.CommandText = insertSql;
						object insertedId = cm.ExecuteScalar();
						if(insertedId == null) throw new Exception("Objednávku sa nepodarilo aktualizovať.",new Exception(cm.CommandText));
						this.Id = (int)insertedId;
					}
				}
				else if(retVal>1)	// zmazanie duplicít k aktuálnemu záznamu
				{	// jednoducho zmazeme iba update_date == od tohoto updatu
					cm.CommandText = "delete top ("+(retVal-1)+") from orders ";
					cm.CommandText = cm.CommandText+extFilter+" and update_date = @update_date";
					int deletedCount = cm.ExecuteNonQuery();
					// Zero deletions leave the duplicates in place; this is logged as critical
					// instead of throwing.
					if(deletedCount == 0)
					{
						Log.LogService.Log(System.Diagnostics.TraceEventType.Critical,Log.LogType.Example,Log.LogSource.Process,0,"Interná chyba pri mazaní duplicitných objednávok: Stravník si objednal jedlo na terminály a zrušil objednávku viacej jedál. V databáze však zostalo viac rovnaných záznamov.",this);
					}
					else
					{
						Log.LogService.Log(System.Diagnostics.TraceEventType.Information,Log.LogType.Example,Log.LogSource.Process,0,"Stravník si terminálom zrušil objednávku viacerých jedál.",this);
					}
				}
			}
			// Reached also when the row existed but was newer and nothing was written.
			this.Status = StatusCode.Loaded;
		}
		[ComVisibleAttribute(false)]
		public void DeleteTerminal(Connection con)
		{
			// Only the assignment below is used as the command text.
			string sql = "delete from orders ";

			// A row must match the user, the menu found by menu number, date and kind, the kind,
			// and the full day value.
			sql = "delete from orders "+
			" where user_id in ("+
			"select top 1 user_id from users where company_id = @company_id and ext_id "+ 
			( ExtUserId == 0 ? "is null" : "=@ext_user_id"  )
			+")  and menu_id in "+
			"(select top 1 menu_id from menu where company_id = @company_id and menu_no = @menu_no and [day] = @menu_day and kind_id in (select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( ExtKindId == 0 ? "is null" : "=@ext_kind_id" )+" )) "+
			" and kind_id in "+
			"(select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ 
			( ExtKindId == 0 ? "is null" : "=@ext_kind_id"  )
			+") "+
			" and [day] = @day";

			SqlCommand sqlC = new SqlCommand(sql,con.SqlConnection,con.Transaction);
			// The raw values are bound even when 0; the 0 cases use "is null" in the text, so
			// those parameters are then not used.
			sqlC.Parameters.AddWithValue("@company_id", CompanyId);
			sqlC.Parameters.AddWithValue("@ext_user_id", ExtUserId);
			sqlC.Parameters.AddWithValue("@ext_kind_id", ExtKindId);
			sqlC.Parameters.AddWithValue("@menu_no", menuNo);
			// @menu_day takes the date without time for the menu lookup, while @day keeps the full
			// value for orders.[day].
			sqlC.Parameters.AddWithValue("@menu_day", day.Date);
			sqlC.Parameters.AddWithValue("@day", Day);

			// A delete that touches no row is only traced at Information level and does not throw.
			if( sqlC.ExecuteNonQuery()==0 )
				Trace.TraceData(System.Diagnostics.TraceEventType.Information,0,new Exception("Objednávku sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",new Exception(sql)));
			
			
			// Set after any run, even when no row was removed.
			Status = StatusCode.Delete;
           
		}

		[ComVisibleAttribute(false)]
		public void SaveEat(Connection con)
		{
			//insertu-om sa hádže vyhladané ID oproti externám alternatívam
			string insertWithExternId = "insert into orders (user_id,menu_id,kind_id, paper_id, day,status, quantity,quantity_out,ext_id,update_date, menu_no)   output INSERTED.order_id select "+
				"(select top 1 user_id from users where company_id = @company_id and ext_id "+ ( ExtUserId == 0 ? "is null" : "=@ext_user_id" )+" ),"+
				"(select top 1 menu_id from menu where company_id = @company_id and ext_id "+ ( ExtMenuId == 0 ? "is null" : "=@ext_menu_id" )+" ),"+
				"(select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( ExtKindId == 0 ? "is null" : "=@ext_kind_id" )+" ),"+
				"(select top 1 paper_id from papers where company_id = @company_id and ext_id "+ ( ExtPaperId == 0 ? "is null" : "=@ext_paper_id" )+" ),"+
				"@day,@status,@quantity,@quantity_out,@ext_id,@update_date, @menu_no";

			// insertu-om sa hádžu ID vnútorné, ktoré sú získané zo stránky obsahujúcej objednávky
			string insertWithoutExternId = "insert into orders (user_id,menu_id,kind_id, paper_id,day,status,quantity,quantity_out,ext_id,update_date, menu_no)  output INSERTED.order_id values (@user_id,@menu_id,@kind_id,@paper_id,@day,@status,@quantity,@quantity_out,@ext_id,@update_date, @menu_no)";

			// Captured here, while Status still holds the caller's value.
			string insertQuery = this.SaveWithExternId ?insertWithExternId:insertWithoutExternId;

			// Goes through the dispatcher; with BehaveOrder Eat this reaches DeleteEat.
			if(this.Status == StatusCode.Delete)
			{
				this.Delete(con);
				return;
			}
			else if(this.Status == StatusCode.Ignore)
			{
				// Ignore leaves Status unchanged and runs no SQL.
				return;
			}
			string sql = "";
			string updateWhere = "";
			if(this.SaveWithExternId)
			{
				// With external ids the status is forced to Changed, so this path always tries an
				// update first. A new order gets inserted by the fallback below when no row
				// matches.
				this.Status = StatusCode.Changed;
				if(this.Status == StatusCode.New)
				{
					sql = insertWithExternId;
				}
				else if(this.Status == StatusCode.Changed || this.Status == StatusCode.Loaded)
				{
					if(this.Status == StatusCode.Changed)
					{
						// Rewrites user, menu and paper from external lookups plus the plain
						// fields. kind_id is not rewritten because it is part of the row match,
						// and terminal_id is cleared.
						sql = "update orders set "+
							"user_id=(select top 1 user_id from users where company_id = @company_id and ext_id "+ ( ExtUserId == 0 ? "is null" : "=@ext_user_id" )+" ),"+
							"menu_id  = (select top 1 menu_id from menu where company_id = @company_id and ext_id "+ ( ExtMenuId == 0 ? "is null" : "=@ext_menu_id" ) +  " ),"+
							"paper_id = (select top 1 papers.paper_id from papers where papers.company_id = @company_id and papers.ext_id "+ ( ExtPaperId == 0 ? "is null" : "=@ext_paper_id" ) + " )," +
							"day=@day,menu_no=@menu_no,status=@status,quantity=@quantity,terminal_id=null,quantity_out=@quantity_out,update_date=@update_date,ext_id=@ext_id";
					}
					else
					{
						sql = "update orders set status=@status ";//zatial nechame zmeny
					}

					// Rows are matched by user, kind, menu number and day; the count fallback
					// reuses this clause.
					updateWhere = " where user_id in "+
						"(select top 1 user_id from users where company_id = @company_id and ext_id "+ ( ExtUserId == 0 ? "is null" : "=@ext_user_id" )+" ) "+
						" and kind_id in "+
						"(select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( ExtKindId == 0 ? "is null" : "=@ext_kind_id" )+" ) "+
						" and menu_no = @menu_no  and [day] = @day  ";


					sql+=updateWhere;
				}
				else
				{
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode="+(int)Status+")!");
				}
			}
			else 
			{
				if(this.Status == StatusCode.New)
				{
					// Inserts the internal ids as given; zero ids become NULL through the
					// parameter list below.
					sql = insertWithoutExternId;
				}
				else if(this.Status == StatusCode.Changed || this.Status == StatusCode.Loaded)
				{
					if(this.Status == StatusCode.Changed)
					{
						sql = "update orders set "+
							"user_id=@user_id,menu_id=@menu_id,kind_id=@kind_id,paper_id=@paper_id,"+
							"day=@day,menu_no=@menu_no,ext_id=@ext_id,status=@status,terminal_id=null,"+
							"quantity_out=@quantity_out,update_date=@update_date,quantity=@quantity ";
					}
					else
					{
						sql = "update orders set status=@status ";//zatial nechame zmeny
					}
					// Updating by internal ids needs a loaded order_id; without one the where
					// clause would match no row.
					if(this.id == 0) throw new Exception("Objednávku nie je možné uložiť (problémom je pravdepodobne zle načítané ID dokladu, prípadne nesprávne nastavený vnútorný stav dokladu).");

					// Internal-id updates target a single row by order_id.
					updateWhere += " where order_id = @order_id";

					sql+=updateWhere;
				}
				else
				{
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode="+(int)Status+")!");
				}
			}
			// Parameters that the chosen SQL text does not mention are still attached.
			SqlParameter[] param = new SqlParameter[]
			{
				new SqlParameter("@order_id", this.Id),
				new SqlParameter("@user_id", this.UserId == 0 ? (object)DBNull.Value : UserId),
				new SqlParameter("@menu_id", this.MenuId == 0 ? (object)DBNull.Value : MenuId),

				new SqlParameter("@paper_id", this.PaperId == 0 ? (object)DBNull.Value : PaperId),

				new SqlParameter("@day", this.Day),
				new SqlParameter("@menu_no", this.MenuNo),

				new SqlParameter("@status", StatusCode.Loaded),

				new SqlParameter("@kind_id", KindId == 0 ? (object)DBNull.Value : KindId),
				new SqlParameter("@ext_kind_id", ExtKindId == 0 ? (object)DBNull.Value : ExtKindId),
				new SqlParameter("@ext_menu_id", ExtMenuId == 0 ? (object)DBNull.Value : ExtMenuId),
				new SqlParameter("@ext_user_id", ExtUserId == 0 ? (object)DBNull.Value : ExtUserId),
				new SqlParameter("@ext_paper_id", ExtPaperId == 0 ? (object)DBNull.Value : ExtPaperId),
				new SqlParameter("@company_id", CompanyId),

				new SqlParameter("@quantity", this.Quantity),
				new SqlParameter("@quantity_out", this.QuantityOut),

				new SqlParameter("@update_date", this.UpdateDate),
				new SqlParameter("@ext_id", this.ExtId == 0 ? (object)DBNull.Value: ExtId),
			};

			SqlCommand cm = new SqlCommand(sql,con.SqlConnection,con.Transaction);
			cm.Parameters.AddRange(param);

			if(this.Status == StatusCode.New)
			{
				// OUTPUT INSERTED.order_id makes ExecuteScalar return the new id.
				object retVal = cm.ExecuteScalar();
				if(retVal == null) throw new Exception("Objednávku sa nepodarilo uložiť.",new Exception(cm.CommandText));
				this.Id = (int)retVal;
			}
			else
			{
				// Here the condition is "<=", so a row with the same update_date is still
				// overwritten, while the Terminal mode needs the stored row to be strictly older.
				cm.CommandText+= " and update_date <= @update_date ";
				int retVal = cm.ExecuteNonQuery();
				if(retVal == 0)
				{
					//zistíme, či existuje objednávka v databáze
					cm.CommandText = "select count(*) from orders "+ updateWhere;
					// The count uses updateWhere without the update_date condition, so an existing
					// but newer row blocks the insert.
					object countRes = cm.ExecuteScalar();
					if(countRes != null && (int)countRes == 0)// neexistuje
					{
						// Uses insertQuery, chosen before the status was touched, so the fallback
						// insert resolves ids the same way as the chosen update branch: external
						// lookups or direct internal values.
						cm.CommandText = insertQuery;
						object insertedId = cm.ExecuteScalar();
						if(insertedId == null) throw new Exception("Objednávku sa nepodarilo aktualizovať.",new Exception(cm.CommandText));
						this.Id = (int)insertedId;
					}
				}
			}
			// Reached also when a newer row existed and nothing was written.
			this.Status = StatusCode.Loaded;
		}
		
		[ComVisibleAttribute(false)]
		public void DeleteEat(Connection con)
		{
			// The where clause appended below decides which of the fallbacks runs.
			string sql = "delete from orders ";

			// The filters are tried in order of precedence: internal Id first, then kind, user,
			// menu number and day when internal ids are in use, then ExtId, then ExtUserId with a
			// null ext_id, the kind, menu number and day. When none apply, nothing is deleted and
			// Status is left unchanged.
			if(id != 0) sql+=" where order_id = @order_id";
			else if(!this.SaveWithExternId) sql+=" where kind_id = @kind_id and user_id = @user_id and menu_no = @menu_no and [day] = @day";
				// alternatívy
			else if(ExtId != 0) sql+=" where ext_id = @ext_id and user_id in (select user_id from users where company_id = @company_id)";
			else if(ExtId == 0 && ExtUserId != 0) sql+=
					" where ext_id "+ ( ExtId == 0 ? "is null" : "= @ext_id" )+
					" and user_id in (select top 1 user_id from users where company_id = @company_id and ext_id "+ ( ExtUserId == 0 ? "is null" : "=@ext_user_id" ) +") "+//iba ext má nejaký význam
					" and kind_id in (select top 1 kind_id from kinds where company_id = @company_id and ext_id "+ ( ExtKindId == 0 ? "is null" : "=@ext_kind_id" ) +") and menu_no = @menu_no and [day] = @day";
            else
                return;

			// Every parameter is bound whatever filter was chosen; unused ones are ignored by the
			// server.
			SqlCommand sqlC = new SqlCommand(sql,con.SqlConnection,con.Transaction);
			sqlC.Parameters.AddWithValue("@order_id", this.Id);
			sqlC.Parameters.AddWithValue("@kind_id", KindId);
			sqlC.Parameters.AddWithValue("@user_id", UserId);
			sqlC.Parameters.AddWithValue("@ext_id", ExtId);
			sqlC.Parameters.AddWithValue("@company_id", CompanyId);
			sqlC.Parameters.AddWithValue("@ext_user_id", ExtUserId);
			sqlC.Parameters.AddWithValue("@ext_kind_id", ExtKindId);
			sqlC.Parameters.AddWithValue("@menu_no", MenuNo);
			// An unset day goes as NULL, so the branches that do not match on the day still run.
			sqlC.Parameters.AddWithValue("@day", Day == DateTime.MinValue ? (object)DBNull.Value : Day);

			// Zero deleted rows are only traced, not thrown.
			if( sqlC.ExecuteNonQuery()==0 )
				Trace.TraceData(System.Diagnostics.TraceEventType.Information,0,new Exception("Objednávku sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",new Exception(sql)));
			
			
			// Reached only when a filter was chosen above; the early return keeps the old Status.
			Status = StatusCode.Delete;
           
		}
    }
}
