/*
 * Maps one row of the groups table onto a Group and writes it back according to its Status.
 * SetProperty fills the fields from a DataRow and marks the item Loaded. Save then either does
 * nothing, deletes, inserts or updates, and falls back from a zero-row update to an insert.
 * SaveWithExternId (true by default) makes every statement find the parent group through
 * ExtParentId within the same company instead of using ParentId, and lets an item without an Id be
 * matched by its external ids. Both Save and Delete run on the caller's Connection and its
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using Tools;
using Evlarix.Business.Services;

namespace Belsavo.Classes
{
	[System.Xml.Serialization.XmlRoot("Group", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Group", IsNullable=false)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ProgId("Kelp.Eat.Belsavo.Group")]
	[Guid("6B1949BF-A2EB-3BE2-B6C1-90F754A9F06C")]
	public partial class Group : IDataItem
	{
		public Group()
		{
		}

		/// <summary>
		/// Only companyId is set here; every other field keeps its default, so Order is 1 and
		/// SaveWithExternId is true.
		/// </summary>
		public Group(int companyId)
		{
			this.companyId = companyId;
		}

		#region Member Attributes

		private int id;
		private string name;
		private GroupType groupType;
		private int companyId;
		private int extId;
		private int extParentId;
		private int parentId;
		private GroupSystemType groupSystemType;
		private bool active;
		private StatusCode status;
		private string code;
		private int colour;
		/// <summary>
		/// Holds the row last passed to SetProperty; nothing else here writes it.
		/// </summary>
		private DataRow row;
		/// <summary>
		/// Defaults to true, so a Group saves through the ext_id lookups unless a caller switches
		/// this off.
		/// </summary>
		private bool saveWithExternId = true;
		private int order = 1;

		#endregion
		#region Public Properties

		[XmlIgnore]
		[ComVisible(false)]
		public int Id
		{
			get { return id;}
			set { id = value; }
		}

		public string Name
		{
			get { return name;}
			// Trims on every assignment, so a null value throws NullReferenceException;
			// SetProperty only assigns Name when the column is not DBNull.
			set { name = value.Trim(); }
		}

		[XmlIgnore]
		public GroupType GroupType
		{
			get { return groupType;}
			set { groupType = value; }
		}

		/// <summary>
		/// Integer view of the same groupType field, serialized in place of the XmlIgnore'd enum
		/// property; the cast does not check that the number is a defined member.
		/// </summary>
		public int GroupTypeI
		{
			get { return (int) groupType;}
			set { groupType = (GroupType) value; }
		}

		[XmlIgnore]
		[ComVisible(false)]
		public int CompanyId
		{
			get { return companyId;}
			set { companyId = value; }
		}
		
		public int ExtId
		{
			get { return extId;}
			set { extId = value; }
		}

		public int ExtParentId
		{
			get { return extParentId;}
			set { extParentId = value; }
		}

		[XmlIgnore]
		public int ParentId
		{
			get { return parentId;}
			set { parentId = value; }
		}

		[XmlIgnore]
		public GroupSystemType GroupSystemType
		{
			get { return groupSystemType;}
			set { groupSystemType = value; }
		}

		public int GroupSystemTypeI
		{
			get { return (int) groupSystemType;}
			set { groupSystemType = (GroupSystemType) value; }
		}

		public bool Active
		{
			get { return active;}
			set { active = value; }
		}

		public StatusCode Status
		{
			get { return status;}
			set { status = value; }
		}

		[ComVisible(false)]
		[XmlIgnore]
		public bool SaveWithExternId
		{
			get { return saveWithExternId;}
			set { saveWithExternId = value; }
		}

		public int Order
		{
			get { return order;}
			set { order = value; }
		}

		public string Code
		{
			get { return code;}
			set { code = value; }
		}

		public int Colour
		{
			get { return colour;}
			set { colour = value; }
		}

		[ComVisible(false)]
		[XmlIgnore]
		public DataRow Row
		{
			get { return row;}
			set { row = value; }
		}


		#endregion
		#region Method members

		#region IDataItem Members
		/// <summary>
		/// Each column is copied only when it is not DBNull, so a null column leaves the current or
		/// default value in place. The direct casts require int and bool column types. The indexer
		/// throws if a named column is missing from the row.
		/// </summary>
		[ComVisible(false)]
		public void SetProperty(DataRow row)
		{
			Row = row;
			
			if(Row["name"] != DBNull.Value)
			{
				Name = Row["name"].ToString().Trim();
			}
			if(Row["ext_id"] != DBNull.Value)
			{
				ExtId = (int) Row["ext_id"];
			}
			if(Row["parent_id"] != DBNull.Value)
			{
				ParentId = (int) Row["parent_id"];
			}

			if(Row["system_type"] != DBNull.Value)
			{
				GroupSystemType = (GroupSystemType) (int) Row["system_type"];
			}
			
			if(Row["group_type"] != DBNull.Value)
			{
				GroupType = (GroupType) (int) Row["group_type"];
			}

			if(Row["company_id"] != DBNull.Value)
			{
				CompanyId = (int) Row["company_id"];
			}
			
			if(Row["group_id"] != DBNull.Value)
			{
				Id = (int) Row["group_id"];
			}

			if(Row["active"] != DBNull.Value)
			{
				Active = (bool) Row["active"];
			}

			if(Row["[order]"] != DBNull.Value)
			{
				Order = (int) Row["[order]"];
			}

			if(Row["colour"] != DBNull.Value)
			{
				Colour = (int) Row["colour"];
			}

			if(Row["code"] != DBNull.Value)
			{
				Code = Row["code"].ToString().Trim();
			}

			if(Row["ext_parent_id"] != DBNull.Value)
			{
				ExtParentId = (int) Row["ext_parent_id"];
			}
			// Marking the item Loaded makes a later Save a no-op until a caller sets Status to
			// New, Changed or Delete.
			Status = StatusCode.Loaded;
		}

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
			// INSERT ... SELECT resolves parent_id with a subquery that finds a group in the same
			// company whose ext_id equals @ext_parent_id, or whose ext_id is null when ExtParentId
			// is 0. If no group matches, parent_id is inserted as NULL. OUTPUT INSERTED.group_id
			// returns the new key to ExecuteScalar.
			string insertByExternId = "insert into groups (parent_id, company_id,ext_id, name, group_type, system_type,active,colour "
				+ ", [order], code) "
				+ "  output INSERTED.group_id "
				+ "select (select top 1 group_id from groups where company_id = @company_id "
				+ "and ext_id "
				+ (ExtParentId == 0 ? "is null" : "=@ext_parent_id") 
				+ " ), @company_id,@ext_id, @name, @group_type, @system_type,@active, @colour "
				+ ", @order, @code ";

			// Plain insert that stores ParentId as given, without any lookup.
			string insert = "insert into groups (parent_id, company_id,ext_id, name, group_type, system_type,active"
				+ ",colour , [order], code) "
				+ "  output INSERTED.group_id "
				+ "values (@parent_id ,@company_id,@ext_id, @name, @group_type, @system_type,@active, @colour "
				+ ", @order, @code )";

			// Picked before the status checks so that an update affecting no rows can be retried
			// as an insert on the same command.
			string insertCommand = SaveWithExternId ? insertByExternId : insert;

			// Delete sets Status to Delete, not Loaded, and this early return skips the Loaded
			// assignment at the end.
			if(this.Status == StatusCode.Delete)
			{
				this.Delete(con);
				return;
			}
			if(this.Status == StatusCode.Ignore || this.Status == StatusCode.Loaded)
			{
				return;
			}
			
			string cmdStatement = "";
			SqlParameter[] parameters;

			if(SaveWithExternId)
			{
				if(Status == StatusCode.New)
				{
					cmdStatement =  insertByExternId;
				}
				else if(Status == StatusCode.Changed)
				{
					// Resolves the parent through the same ext_id subquery used by
					// insertByExternId.
					cmdStatement =  "update groups "
						+ "set parent_id=(select top 1 group_id from groups where company_id = @company_id "
						+ "and ext_id "
						+ (ExtParentId == 0 ? "is null" : "=@ext_parent_id") 
						+ " ),company_id=@company_id,ext_id=@ext_id"
						+ ",active=@active,name=@name,colour=@colour,code=@code,[order]=@order,group_type=@group_type,system_type=@system_type ";

					// Without a database id, the target row is found by external ids. For example,
					// ExtId 0 with ExtParentId 0 gives "where ext_id is null and company_id =
					// @company_id and parent_id is null".
					if(id == 0)
					{
						cmdStatement +=   " where ext_id "
							+ (ExtId == 0 ? "is null" : "=@ext_id") 
							+ "  and   company_id = @company_id  and  parent_id "
							+ (ExtParentId == 0 ? "is null" : " in (select top 1 group_id from groups where company_id = @company_id and ext_id =@ext_parent_id)");
					}
					else
					{
						cmdStatement +=   " where group_id =" +Id;
					}
				}
				else
				{
					// Any status other than New or Changed reaching this point throws.
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int) Status + ")!");
				}
			}
			else
			{
				if(Status == StatusCode.New)
				{
					cmdStatement =  insert;
				}
				else if(Status == StatusCode.Changed)
				{
					cmdStatement =  "update groups "
						+ "set parent_id=@parent_id,company_id=@company_id,ext_id=@ext_id"
						+ ",name=@name,colour=@colour,code=@code,[order]=@order,active=@active,group_type=@group_type,system_type=@system_type ";
			
					// Without external ids there is no other way to find the row, so an update
					// needs a nonzero id.
					if(id == 0)
					{
						throw new Exception("Skupinu " + Name + " nie je možné uložiť (problémom je pravdepodobne zle načítané ID , prípadne nesprávne nastavený vnútorný stav).");
					}
					else
					{
						cmdStatement +=   " where group_id =" + Id;
					}
				}
				else
				{
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int) Status + ")!");
				}
			}

			// One parameter set serves every statement. Null Name or Code, Colour 0 and
			// ExtParentId 0 are sent as NULL. ExtId 0 is sent as 0.
			parameters = new SqlParameter[]
						 {
							 new SqlParameter("@parent_id",ParentId),
							 new SqlParameter("@company_id", CompanyId),
							 new SqlParameter("@name", Name == null ? DBNull.Value : (object) Name),
							 new SqlParameter("@code", Code == null ? DBNull.Value : (object) Code),
							 new SqlParameter("@colour", Colour != 0 ? (object) Colour : DBNull.Value),
							 new SqlParameter("@order", Order),
							 new SqlParameter("@ext_id", ExtId),
							 new SqlParameter("@group_type", (int) GroupType),
							 new SqlParameter("@system_type", (int) GroupSystemType),
							 new SqlParameter("@group_id", Id),
							 new SqlParameter("@active", active),
							 new SqlParameter("@ext_parent_id", ExtParentId == 0 ? DBNull.Value : (object) ExtParentId)
						 };
			
			// Enlisting in con.Transaction lets the caller commit or roll back this save together
			// with other work.
			SqlCommand cmd = new SqlCommand(cmdStatement, con.SqlConnection, con.Transaction);
			cmd.Parameters.AddRange(parameters);

			if(Status == StatusCode.New)
			{
				// ExecuteScalar yields the group_id from the OUTPUT clause, and null when no row
				// came back.
				object res = cmd.ExecuteScalar();

				if(res == null)
				{
					throw new Exception("Skupinu sa nepodarilo uložiť.", new Exception(cmd.CommandText));
				}

				Id = (int) res;
			}
			else
			{
				int res = cmd.ExecuteNonQuery();

				// No row matched the update, so the same parameters are reused with the insert
				// text. For example, a Changed group with id 0 and no row with its ext_id is
				// inserted and gets its new Id.
				if(res == 0)
				{
					cmd.CommandText = insertCommand;
					object insertedId = cmd.ExecuteScalar();
					
					if(insertedId == null)
					{
						throw new Exception("Skupinu sa nepodarilo aktualizovať.", new Exception(cmd.CommandText));
					}
					
					Id = (int) insertedId;
				}
			}
			
			// Resetting to Loaded makes a repeated Save do nothing until Status changes again.
			Status = StatusCode.Loaded;
		}

		[ComVisible(false)]
		public void Delete(Connection con)
		{
			string commandText = "delete from groups ";
			string whereStatement;

			// An item with no id can only be located through external ids.
			if(id == 0 && !SaveWithExternId)
			{
				throw new Exception("Skupinu " + Name + " nie je možné vymazať (problémom je pravdepodobne zle načítané ID).");
			}

			// A known id takes precedence even when SaveWithExternId is true.
			if(id != 0)
			{
				whereStatement = " where group_id =" + Id;
			}
			else if(SaveWithExternId)
			{
					// Values are written into the SQL as literals. The parent is matched with "in"
					// over the ext_id subquery, so ExtParentId 0 targets the parent whose ext_id
					// is null, unlike the update in Save, where 0 means parent_id is null.
					whereStatement = " where  company_id = " + CompanyId + " and ext_id " 
						+ (ExtId == 0 ? "is null" : "=" + ExtId) 
						+ " and parent_id in (select top 1 group_id from groups where company_id = " + CompanyId
						+ " and ext_id "
						+ (ExtParentId == 0 ? "is null" : "=" + ExtParentId) 
						+ ") ";
			}
			else
			{
				whereStatement = " ";
			}

			commandText += whereStatement;

			SqlCommand cmd = new SqlCommand(commandText, con.SqlConnection, con.Transaction);
			int res = cmd.ExecuteNonQuery();

			// A delete that affects nothing is only traced as information and does not throw.
			if(res == 0)
			{
				Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0, new Exception("Skupinu sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(commandText)));
			}

			// Status stays Delete, so calling Save again runs Delete again.
			Status = StatusCode.Delete;
		}

		#endregion

		#endregion
	}
}
