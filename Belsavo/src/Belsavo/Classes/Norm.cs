/*
 * Holds one price norm and writes it to the norms table through the Connection's SQL connection
 * and transaction. SetProperty fills the fields from a DataRow, callers set Status and
 * SaveWithExternId, and Save uses those two values to choose an insert, an update or a delete.
 * With SaveWithExternId true (the default), kind and group are found inside the SQL by the
 * company's external ids; otherwise KindId and GroupId are written directly. Zero ids and
 * DateTime.MinValue dates go to SQL as NULL, and a successful Save leaves Status at Loaded.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;

using Evlarix.Business.Services;
using Belsavo.Classes;

using System.Xml.Serialization;

namespace Belsavo.Classes 
{
	/// <summary>
	/// Cenová norma.
	/// </summary>
	[Guid("F9F9E55D-7471-3E9E-B021-E938537AB40B")]
	[ProgId("Kelp.Eat.Belsavo.Norm")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[XmlRoot("Norm", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Norm", IsNullable=false)]
	public class Norm : Evlarix.Business.Services.IDataItem
	{
		#region Atributy

		#region hodnoty z DB

		int id;
		
		decimal price;

		int extId;

		int kindId;
		int extKindId;

		int groupId;
		int extGroupId;

		DateTime dateFrom;
		DateTime dateTo;

		bool active;

		StatusCode status;

		int companyId;

		/// <summary>
		/// Keeps the last row given to SetProperty; nothing in Save or Delete reads it.
		/// </summary>
		DataRow row;

		/// <summary>
		/// Defaults to true, so a Norm whose flag is never set takes the external-id SQL paths in
		/// Save and Delete.
		/// </summary>
		bool saveWithExternId = true;

		#endregion hodnoty z DB


		#endregion Atributy

		#region konštruktory
		/// <summary>
		/// Konštruktor.
		/// </summary>
		public Norm()
		{
		}

		/// <summary>
		/// Konštruktor.
		/// </summary>
		public Norm(int companyId)
		{
			this.companyId = companyId;
		}


		#endregion konštruktory

		#region Properties

		[XmlIgnore]
		[ComVisible(false)]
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

		public decimal Price
		{
			get
			{
				return price;
			}
			set
			{
				price = value;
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

		[XmlIgnore]
		public int KindId
		{
			get
			{
				return kindId;
			}
			set
			{
				kindId = value;
			}
		}

		public int ExtKindId
		{
			get
			{
				return extKindId;
			}
			set
			{
				extKindId = value;
			}
		}

		[XmlIgnore]
		public int GroupId
		{
			get
			{
				return groupId;
			}
			set
			{
				groupId = value;
			}
		}

		public int ExtGroupId
		{
			get
			{
				return extGroupId;
			}
			set
			{
				extGroupId = value;
			}
		}

		public DateTime DateFrom
		{
			get
			{
				return dateFrom;
			}
			set
			{
				// The assigned value is passed through GlobalClass.RoundDateTimeMiliseconds before
				// it is stored; the assignment in SetProperty also goes through this setter.
				dateFrom = GlobalClass.RoundDateTimeMiliseconds(value);
			}
		}

		public DateTime DateTo
		{
			get
			{
				return dateTo;
			}
			set
			{
				dateTo = GlobalClass.RoundDateTimeMiliseconds(value);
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

		/// <summary>
		/// indikuje že sa má objekt ukladať s ext id alebo bez (používa sa pri insert schéme)
		/// </summary>
		[XmlIgnore]
		[ComVisible(false)]
		public bool SaveWithExternId
		{
			get
			{
				return saveWithExternId;
			}
			set
			{
				saveWithExternId = value;
			}
		}

		[XmlIgnore]
		[ComVisible(false)]
		public int CompanyId
		{
			get
			{
				return companyId;
			}
			set
			{
				companyId = value;
			}
		}

		[XmlIgnore]
		[ComVisible(false)]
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

		#endregion Properties

		#region metódy
		/// <summary>
		/// Nastaví atrflbúty objektu podľa zdroja dát.
		/// </summary>
		/// <param name="row">Zdroj dát.</param>
		[ComVisible(false)]
		public void SetProperty(DataRow row)
		{
			// Each column is copied only when it is not DBNull, so a NULL column keeps the field's
			// earlier value when an instance is reused. The casts need the exact CLR types (int,
			// DateTime, decimal, bool), or an InvalidCastException is thrown. Status and CompanyId
			// are not set here.
			this.Row = row;

			if(Row["norm_id"] != DBNull.Value)
			{
				Id = (int)Row["norm_id"];				
			}

			if(Row["ext_id"] != DBNull.Value)
			{
				ExtId = (int)Row["ext_id"];
			}

			if(Row["kind_id"] != DBNull.Value)
			{
				KindId = (int)Row["kind_id"];
			}

			if(Row["date_from"] != DBNull.Value)
			{
				DateFrom = (DateTime)Row["date_from"];
			}

			if(Row["date_to"] != DBNull.Value)
			{
				DateTo = (DateTime)Row["date_to"];
			}

			if(Row["group_id"] != DBNull.Value)
			{
				GroupId = (int)Row["group_id"];
			}

			if(Row["price"] != DBNull.Value) 
			{
				Price = (decimal)Row["price"];
			}
		
			if(Row["ext_kind_id"] != DBNull.Value) 
			{
				ExtKindId = (int)Row["ext_kind_id"];
			}

			if(Row["ext_group_id"] != DBNull.Value) 
			{
				ExtGroupId = (int)Row["ext_group_id"];
			}

			if(Row["active"] != DBNull.Value) 
			{
				Active = (bool)Row["active"];
			}
		}

		#endregion metody

		#region Evlarix.Business.Services.IDataItem Members
		/// <summary>
		/// CanSave and CanDelete always return true, so no norm is blocked before Save or Delete
		/// runs.
		/// </summary>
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

		[ComVisible(false)]
		public void Save(Connection con)
		{
			#region define
			// insert schema
			string insertWithExternId = 

				"insert into norms (kind_id, group_id, ext_id, date_from, date_to, price,active)  " + 
				" output INSERTED.norm_id select (select top 1 kind_id from kinds where company_id = @company_id and ext_id " + (ExtKindId == 0 ? "is null" : "=@ext_kind_id") + " ),(select top 1 group_id from groups where company_id = @company_id and ext_id " + (ExtGroupId == 0 ? "is null" : "=@ext_group_id") + " )," +
				" @ext_id, @date_from, @date_to, @price,@active ";

			// Unlike the external-id form, this insert writes the internal KindId and GroupId as
			// given. A value of 0 is inserted as NULL.
			string insertWithoutExternId = 
				"insert into norms (kind_id, group_id, ext_id, date_from, date_to, price,active) " +
				" output INSERTED.norm_id values (@kind_id, @group_id, @ext_id, @date_from, @date_to, @price,@active)";

			// output insert schema
			string insertSchema = SaveWithExternId ? insertWithExternId : insertWithoutExternId;

			#endregion define

			// Delete is handed to the Delete method, which sets Status itself. Ignore and Loaded
			// write nothing and leave Status unchanged.
			if(Status == StatusCode.Delete)
			{
				Delete(con); return;
			}
			else if(Status == StatusCode.Ignore || Status == StatusCode.Loaded)
			{
				return;
			}

			#region select command

			string cmdStr = "";

			if( SaveWithExternId)
			{
				if( Status == StatusCode.New)
				{
					cmdStr = insertWithExternId;
				}
				else if ( Status == StatusCode.Changed)
				{
					// This update also sets ext_id from @ext_id. Group and kind are found again by
					// external id, so a changed ExtGroupId or ExtKindId moves the norm to a
					// different group or kind.
					cmdStr = @"update norms set group_id=(select top 1 group_id from groups where company_id = @company_id and ext_id " + (ExtGroupId == 0 ? "is null" : "=@ext_group_id") + 
						" ),kind_id=(select top 1 kind_id from kinds where company_id = @company_id and ext_id " + (ExtKindId == 0 ? "is null" : "=@ext_kind_id") + 
						" ),price=@price,active=@active,date_to=@date_to,date_from=@date_from,ext_id=@ext_id ";

					// When Id is 0, the row is found by ExtId together with the resolved group and
					// kind. Example: ExtId 0, ExtGroupId 7, ExtKindId 0 gives "where ext_id is
					// null and group_id in (... ext_id =@ext_group_id) and kind_id in (... ext_id
					// is null)".
					if( Id == 0)
					{
						cmdStr = cmdStr + " where ext_id " + (ExtId == 0 ? "is null" : "=@ext_id") + 
							"  and group_id in (select top 1 group_id from groups where company_id = @company_id and ext_id " + (ExtGroupId == 0 ? "is null" : "=@ext_group_id") + " ) and " +  
							" kind_id in " +  
							" (select top 1 kind_id  from kinds  where company_id = @company_id and ext_id " + (ExtKindId == 0 ? "is null" : "=@ext_kind_id") + " ) ";
					}
					else
					{
						cmdStr = cmdStr + " where norm_id = @norm_id";
					}
				}
				else
				{
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
				}
			}
			else
			{
				if( Status == StatusCode.New)
				{
					cmdStr = insertWithoutExternId;
				}
				else if ( Status == StatusCode.Changed)
				{
					cmdStr = "update norms set price=@price,date_to=@date_to,date_from=@date_from,active=@active,kind_id=@kind_id,group_id=@group_id,ext_id=@ext_id ";
					
					if( Id == 0)
					{
						// Without external ids, the only key an update can use is norm_id, so a
						// Changed norm must have a nonzero Id.
						throw new Exception("Normu nie je možné uložiť (problémom je pravdepodobne zle načítané ID dokladu, prípadne nesprávne nastavený vnútorný stav dokladu).");
					}

					cmdStr = cmdStr + " where norm_id = @norm_id";
				}
				else
				{
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
				}
			}
			

			// All eleven parameters are added for every command, whether or not the SQL uses them.
			// Zero ids and DateTime.MinValue dates become DBNull, so KindId 0 sends @kind_id as
			// NULL.
			SqlParameter[] parameters = new SqlParameter[] 
				{
					new SqlParameter("@norm_id", Id), 
					new SqlParameter("@kind_id", KindId == 0 ? DBNull.Value : (object)KindId),
					new SqlParameter("@group_id", GroupId == 0 ? DBNull.Value : (object)GroupId),
					new SqlParameter("@ext_id", ExtId == 0 ? DBNull.Value : (object)ExtId),
					new SqlParameter("@date_from", DateFrom == DateTime.MinValue ? DBNull.Value : (object)DateFrom),
					new SqlParameter("@date_to", DateTo == DateTime.MinValue ? DBNull.Value : (object)DateTo),
					new SqlParameter("@company_id", CompanyId),
					new SqlParameter("@active", Active),
					new SqlParameter("@price", Price),
					new SqlParameter("@ext_kind_id", ExtKindId == 0 ? DBNull.Value : (object)ExtKindId),
					new SqlParameter("@ext_group_id", ExtGroupId == 0 ? DBNull.Value : (object)ExtGroupId)
				};

			SqlCommand cmd = new SqlCommand(cmdStr, con.SqlConnection, con.Transaction);
			cmd.Parameters.AddRange(parameters);
			#endregion select command

			if(Status == StatusCode.New)
			{
				// The single value comes from OUTPUT INSERTED.norm_id. The (int) cast needs
				// norm_id to be an int column.
				object obj = cmd.ExecuteScalar();
				if (obj == null)
				{
					throw new Exception("Normu sa nepodarilo uložiť.", new Exception(cmd.CommandText));
				}
				Id = (int)obj;
			}
			else
			{
				// If the update changed no rows, the same command runs again with insertSchema and
				// the parameters it already has, so a Changed norm with no matching row is
				// inserted and gets a new Id.
				int count = cmd.ExecuteNonQuery();
				if(count == 0)
				{
					// Ak nebol najdeny platny zaznam, povazuj dobre ulozenu novu normu za tu, ktoru chces zmenit. Polozka ma zlu extID (ext_id),jej doklad sa presunul do ineho depa atd.
					cmd.CommandText = insertSchema;
					
					object obj = cmd.ExecuteScalar();
					if (obj == null)
					{
						throw new Exception("Normu sa nepodarilo aktualizovať.", new Exception(cmd.CommandText));
					}
					Id = (int)obj;
				}
			}

			// Setting Loaded makes a repeat Save return early until Status is changed again.
			Status = StatusCode.Loaded;
		}

		[ComVisible(false)]
		public void Delete(Connection con)
		{
			// Rows are identified in a fixed order: a nonzero Id first, then ExtId when
			// SaveWithExternId is true. With neither, the method throws before any SQL runs.
			string cmdStr = "delete from norms ";
			#region delete definition
			if(Id != 0)
			{
				cmdStr = cmdStr + " where norm_id = @norm_id";
			}
			else if( SaveWithExternId)
			{
				if(ExtId != 0)
				{
					// This matches ext_id for any kind of the company, not by the norm's kind or
					// group.
					cmdStr = cmdStr + " where ext_id = @ext_id and kind_id in (select kind_id from kinds where company_id = @company_id ) ";
				}
				else
				{
					throw new Exception("Normu nie je možné vymazať. Nie sú dodané potrebné infromácie, podľa ktorých by bola norma identifikovaná.");
				}
			}
			else
			{
				throw new Exception("Normu nie je možné vymazať (problémom je pravdepodobne zle načítané ID dokladu).");
			}
			#endregion delete definition

			SqlCommand cmd = new SqlCommand(cmdStr, con.SqlConnection, con.Transaction);
			// All three parameters are always added; the chosen WHERE clause uses only some of
			// them.
			cmd.Parameters.AddWithValue("@norm_id", Id);
			cmd.Parameters.AddWithValue("@ext_id", ExtId);
			cmd.Parameters.AddWithValue("@company_id", CompanyId);

			// Zero affected rows is traced at Information level and does not throw.
			if(cmd.ExecuteNonQuery() == 0) 
			{
				// ak zaznam v databaze neexistuje nie je to chyba (moze to byt z mnoheho dovodu -preskakovanie duplicitnych operacii)
				Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, new Exception("Normu sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(cmdStr)));
			}

			// Status becomes Delete even when no row was removed, so a later Save on this object
			// calls Delete again.
			Status = StatusCode.Delete;
		}
		#endregion
	}
}
