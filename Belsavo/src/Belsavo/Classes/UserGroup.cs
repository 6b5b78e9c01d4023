/*
 * Reads and writes rows of the users_join_groups table, each linking one user to one group for a
 * date range within a company. UserGroupCollection builds a select that joins users and groups, so
 * every loaded row carries both internal and external ids. It hands the query and itself to
 * DatabaseService.LoadCollection. Items come from CreateItem, stamped with the collection's
 * company id, and are filled from their row by SetProperty. UserGroup.Save uses Status to choose
 * insert, update, delete or skip, and SaveWithExternId to choose whether user and group are
 * written by internal id or looked up by external id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using Evlarix.Business.Services;
using System.Collections.Generic;
using Tools.TraceS;
using System.Xml.Serialization;
using Belsavo.Classes.Log;
using Belsavo.BelsavoService;
using System.Runtime.InteropServices;

namespace Belsavo.Classes
{
	[Guid("9DAA2787-CC4E-304A-898B-48629D153972"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("Kelp.Eat.Belsavo.UserGroups")]
	[XmlRoot("UserGroupCollection", Namespace="http://wellarex.com/schemas/Belsavo/1.0/UserGroup", IsNullable=false)]
	public class UserGroupCollection : List<UserGroup>, IDataCollection, System.ComponentModel.IBindingList
	{
		/// <summary>
		/// Company the collection belongs to; the CompanyId setter copies it onto every item, and
		/// Create and CreateItem stamp it on new items.
		/// </summary>
		private int companyId;

		private DataTable table;

		public UserGroupCollection()
		{
		}
		/// <summary>
		/// Sets the field directly rather than through the property, which is enough because the
		/// new list has no items to update yet.
		/// </summary>
		public UserGroupCollection(int companyId)
		{
			this.companyId = companyId;
		}
		/// <summary>
		/// Goes through the CompanyId property so every non-null item copied from the array also
		/// gets the company id.
		/// </summary>
		public UserGroupCollection(UserGroup[] array, int companyId) : base(array)
		{
			this.CompanyId = companyId;
		}

		public int CompanyId
		{
			get	
			{
				return this.companyId;
			}
			set	
			{
				this.companyId = value;
				// Null entries are skipped, so a list holding nulls does not throw here.
				foreach (UserGroup item in this)
					if (item != null)
						item.CompanyId = value;
			}
		}

		/// <summary>
		/// Hides List.Add so the added item is returned; the untyped IList Add below also ends up
		/// here.
		/// </summary>
		public new UserGroup Add(UserGroup rec)
		{
			base.Add(rec);
			return rec;
		}

		public new void Clear()
		{
			base.Clear();
		}

		/// <summary>
		/// The new item is stamped with the company id but is not added to the collection.
		/// </summary>
		public UserGroup Create()
		{
			return new UserGroup(this.CompanyId);
		}

		[ComVisible(false)]
		internal UserGroup[] GetArray()
		{
			// Copies the items in list order; ConvertToServiceObject uses the copy.
			UserGroup[] array = new UserGroup[this.Count];
			int i = 0;
			foreach(UserGroup usergroup in this)
				array[i++]=usergroup;
			return array;
		}

		/// <param name="companyId">Id spoločnosti</param>
		[ComVisible(false)]
		public static UserGroupCollection GetUserGroupCollectionG(int companyId,int extGroupId)
		{
			// Every filter passed to the private builder must start with "where", because the
			// builder appends "and users.company_id = ..." after it.
			return GetUserGroupCollection(companyId, " where groups.ext_id = " + extGroupId);
		}

		/// <param name="companyId">Id spoločnosti</param>
		[ComVisible(false)]
		public static UserGroupCollection GetUserGroupCollectionU(int companyId,int extUserId)
		{
			return GetUserGroupCollection(companyId, "  where users.ext_id = " + extUserId);
		}

		/// <param name="companyId">Id spoločnosti</param>
		[ComVisible(false)]
		public static UserGroupCollection GetUserGroupCollectionG(int companyId, int extGroupId, DateTime from, DateTime to)
		{
			// Both bounds use .Date, so a time of day is dropped and whole days are compared; a
			// link matches only if it starts on or after from and ends on or before to.
			return GetUserGroupCollection(companyId, " where groups.ext_id = " + extGroupId + " and users_join_groups.date_from >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "' and  users_join_groups.date_to <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "'");
		}

		/// <param name="companyId">Id spoločnosti</param>
		[ComVisible(false)]
		public static UserGroupCollection GetUserGroupCollectionU(int companyId, int extUserId, DateTime from, DateTime to)
		{
			return GetUserGroupCollection(companyId, "  where users.ext_id = " + extUserId + " and users_join_groups.date_from >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "' and  users_join_groups.date_to <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "'");
		}

		/// <param name="companyId">Id spoločnosti</param>
		[ComVisible(false)]
		public static UserGroupCollection GetUserGroupCollection(int companyId, DateTime from, DateTime to)
		{
			// The same date window as above, applied to all users and groups of the company.
			return GetUserGroupCollection(companyId, "  where users_join_groups.date_from >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "' and users_join_groups.date_to <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + "'");
		}


		[ComVisible(false)]
		private static UserGroupCollection GetUserGroupCollection(int companyId, string whereStatement)
		{
			// Because of the later users.company_id filter, a link whose user row is missing gets
			// a null company_id and drops out, so the left join to users behaves like an inner
			// join. A missing group still leaves the row in with ext_group_id null.
			string sql = @"select users_join_groups.*, 
								  users.ext_id as ext_user_id , 
								  groups.ext_id as ext_group_id 
							from users_join_groups
								left join users
									on users.user_id = users_join_groups.user_id
								left join groups
									on groups.group_id = users_join_groups.group_id
						" + whereStatement +  @"
							  and users.company_id = "+companyId;

			// The collection is created with the company id so items made through CreateItem
			// during loading carry it.
			UserGroupCollection collection = new UserGroupCollection(companyId);
			DatabaseService.LoadCollection(sql, collection);
			return collection;
		}


		[ComVisible(false)]
		public static void DeleteUserGroup(int companyId, int userId, bool isExternId, Connection con)
		{
			// Removes every group link of one user. If isExternId is true, userId is taken as an
			// external id within the company; if false, it is an internal user_id and companyId
			// plays no part.
			string sql = "delete from users_join_groups ";
			sql += isExternId ? " where user_id in (select user_id from users where company_id = " +companyId + " and ext_id =" + userId + ") " : " where  user_id =" + userId;
			// Runs on the caller's connection and transaction, so the delete commits or rolls back
			// with the rest of the caller's work.
			SqlCommand cmd = new SqlCommand(sql, con.SqlConnection, con.Transaction);
			// A delete that matches no rows is only traced at Information level and does not
			// throw.
			if(cmd.ExecuteNonQuery() == 0)
				Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0, new Exception("Väzbu skupiny a užívateľa sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new  Exception(sql)));
		}

		[ComVisible(false)]
		internal static BelsavoService.UserGroup[] ConvertToServiceObject(UserGroupCollection obj)
		{
			// Works on a copied array of the items, in list order.
			return (BelsavoService.UserGroup[])Embedded.ChangeTypeObject(typeof(UserGroup[]), typeof(BelsavoService.UserGroup[]), obj.GetArray());
		}

		[ComVisible(false)]
		internal static UserGroupCollection ConvertFromServiceObject(BelsavoService.UserGroup[] obj, int companyId)
		{
			// The company id is not part of the service object, so the caller supplies it and it
			// is stored on the collection and its items.
			return new UserGroupCollection((UserGroup[])Embedded.ChangeTypeObject(obj.GetType(), typeof(UserGroup[]),obj), companyId);
		}

		#region IDataCollection Members

		[ComVisible(false)]
		public DataTable Table
		{
			get	
			{
				return this.table;
			}
			set	
			{
				this.table = value;
			}
		}

		/// <summary>
		/// Item factory used when a collection is filled from a table; each item gets this
		/// collection's company id.
		/// </summary>
		[ComVisible(false)]
		public IDataItem CreateItem()
		{
			return new UserGroup(this.CompanyId);
		}

		#endregion

		#region IList Members

		[ComVisible(false)]
		public object Add(object item)
		{
			// Anything that is not a UserGroup becomes null through "as", and that null is added
			// to the list.
			return this.Add(item as UserGroup);
		}

		#endregion

		#region IBindingList Members

		[ComVisible(false)]
		public void AddIndex(System.ComponentModel.PropertyDescriptor property)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public object AddNew()
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// The binding list reports itself as not editable, not sortable, not searchable and
		/// without change notification.
		/// </summary>
		[ComVisible(false)]
		public bool AllowEdit
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool AllowNew
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool AllowRemove
		{
			get
			{
				return false;
			}
		}

		[ComVisible(false)]
		public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public int Find(System.ComponentModel.PropertyDescriptor property, object key)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public bool IsSorted
		{
			get 
			{
				return false;
			}
		}

		public event System.ComponentModel.ListChangedEventHandler ListChanged;

		public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public void RemoveSort()
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		[ComVisible(false)]
		public System.ComponentModel.ListSortDirection SortDirection
		{
			get 
			{
				throw new System.Exception("The method or operation is not implemented.");
			}
		}

		[ComVisible(false)]
		public System.ComponentModel.PropertyDescriptor SortProperty
		{
			get 
			{
				throw new System.Exception("The method or operation is not implemented.");
			}
		}

		[ComVisible(false)]
		public bool SupportsChangeNotification
		{
			get 
			{
				return false;
			}
		}

		[ComVisible(false)]		
		public bool SupportsSearching
		{
			get 
			{
				return false;
			}
		}

		[ComVisible(false)]
		public bool SupportsSorting
		{
			get 
			{
				return false;
			}
		}

		#endregion
	}

	/// <summary>
	/// One user-to-group link with its validity dates. Status tells Save what to do with it, and
	/// SaveWithExternId tells Save which kind of id identifies the user and the group.
	/// </summary>
	[Guid("72B54233-5580-305C-8543-74B5B5D45E4B"), ProgId("Kelp.Eat.Belsavo.UserGroup"), ClassInterface(ClassInterfaceType.AutoDual), XmlRoot("UserGroup", Namespace="http://wellarex.com/schemas/Belsavo/1.0/UserGroup", IsNullable=false)]
	public class UserGroup : IDataItem
	{
		/// <summary>
		/// Internal group key; 0 means it has not been loaded or set.
		/// </summary>
		private int groupId;
		private int extGroupId;

		private int userId;
		/// <summary>
		/// External user id; in the SQL built by Save and Delete, 0 is matched as "is null".
		/// </summary>
		private int extUserId;

		private StatusCode status;

		private DateTime dateFrom;
		private DateTime dateTo;

		/// <summary>
		/// Defaults to true, so a new item is saved by resolving its external ids unless this is
		/// switched off.
		/// </summary>
		private bool saveWithExternId = true;

		private int companyId;
		private DataRow row;

		public UserGroup()
		{
		}

		public UserGroup(int companyId)
		{
			this.companyId = companyId;
		}

		[ComVisible(false), XmlIgnore]
		public int GroupId
		{
			get	
			{
				return this.groupId;
			}
			set	
			{
				this.groupId = value;
			}
		}

		public int ExtGroupId
		{
			get	
			{
				return this.extGroupId;
			}
			set	
			{
				this.extGroupId = value;
			}
		}


		[ComVisible(false), XmlIgnore]
		public int UserId
		{
			get	
			{
				return this.userId;
			}
			set	
			{
				this.userId = value;
			}
		}


		public int ExtUserId
		{
			get	
			{
				return this.extUserId;
			}
			set	
			{
				this.extUserId = value;
			}
		}

		public StatusCode Status
		{
			get	
			{
				return this.status;
			}
			set	
			{
				this.status = value;
			}
		}

		/// <summary>
		/// Every assignment, including the one from SetProperty, passes through
		/// GlobalClass.RoundDateTimeMiliseconds.
		/// </summary>
		public DateTime DateFrom
		{
			get	
			{
				return this.dateFrom;
			}
			set	
			{
				this.dateFrom = GlobalClass.RoundDateTimeMiliseconds(value);
			}
		}

		public DateTime DateTo
		{
			get	
			{
				return this.dateTo;
			}
			set	
			{
				this.dateTo = GlobalClass.RoundDateTimeMiliseconds(value);
			}
		}

		[ComVisible(false), XmlIgnore]
		public bool SaveWithExternId
		{
			get	
			{
				return this.saveWithExternId;
			}
			set	
			{
				this.saveWithExternId = value;
			}
		}
		#region IProperty
		[XmlIgnore, ComVisible(false)]
		public int CompanyId
		{
			get	
			{
				return this.companyId;
			}
			set	
			{
				this.companyId = value;
			}
		}

		[XmlIgnore, ComVisible(false)]
		public DataRow Row
		{
			get	
			{
				return this.row;
			}
			set	
			{
				this.row = value;
			}
		}

		/// <summary>
		/// Keeps the row and copies each column only when it is not DBNull, so a null column leaves
		/// the current value, 0 or default(DateTime), in place. The row must have all six columns,
		/// including the ext_user_id and ext_group_id aliases from the collection's select.
		/// </summary>
		[ComVisible(false)]
		public void SetProperty(DataRow row)
		{
			this.Row = row;
			if(this.Row["group_id"] != DBNull.Value)
				this.GroupId = (int)this.Row["group_id"];

			if(this.Row["user_id"] != DBNull.Value)
				this.UserId = (int)this.Row["user_id"];

			if(this.Row["ext_user_id"] != DBNull.Value)
				this.ExtUserId = (int)this.Row["ext_user_id"];

			if(this.Row["ext_group_id"] != DBNull.Value)
				this.ExtGroupId = (int)this.Row["ext_group_id"];


			if(this.Row["date_from"] != DBNull.Value)
				this.DateFrom = (DateTime)this.Row["date_from"];

			if(this.Row["date_to"] != DBNull.Value)
				this.DateTo = (DateTime)this.Row["date_to"];
		}

		/// <summary>
		/// Both flags are constant true.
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
			// Looks up the user and the group with "top 1" within the company by external id; an
			// external id of 0 is matched with "is null" instead of a parameter.
			string sqlAddWithExternId = @"insert into users_join_groups
									(user_id, group_id, date_from, date_to) 
								select	(select top 1 user_id from users where company_id = @company_id and ext_id "
													 + (this.ExtUserId == 0 ? "is null" : "=@ext_user_id") + @" ) ,
										(select top 1 group_id from groups where company_id = @company_id and ext_id " 
													 + (this.ExtGroupId == 0 ? "is null" : "=@ext_group_id") + @" ) ,
										@date_from, @date_to ";
		


			string sqlAddWithoutExternId = @"insert users_join_groups
									(user_id, group_id, date_from, date_to)  
								values (@user_id, @group_id, @date_from, @date_to)";

			// Picked before the status branches. It is the insert that runs if an update touches
			// no rows.
			string sqlAddFallback = this.SaveWithExternId ? sqlAddWithExternId : sqlAddWithoutExternId; 


			// Ignore and Loaded are checked first, so they return before id validation and write
			// nothing.
			if (this.Status == StatusCode.Ignore || this.Status == StatusCode.Loaded)
				return;

			//ak je SaveWithExternId == false
			if(!this.SaveWithExternId)
				if(this.UserId < 1 || this.GroupId < 1)
				{
					// Ids below 1 in the active mode are logged as a warning and the save stops
					// without an exception, leaving Status unchanged.
					Log.LogService.Log(TraceEventType.Warning, LogType.Error, LogSource.Program,
						0,
						"Nie je možné uložiť väzbu konto-skupina, pretože nie sú správne hodnoty interných ID.",
						this);
					return;
				}
			//ak je SaveWithExternId == true
			if(this.SaveWithExternId)
				if(this.ExtUserId < 1 || this.ExtGroupId < 1)
				{
					Log.LogService.Log(TraceEventType.Warning, LogType.Error, LogSource.Program,
						0,
						"Nie je možné uložiť väzbu konto-skupina, pretože nie sú správne hodnoty externých ID.",
						this);
					return;
				}

			// Delete is handled only after id validation, so an item whose ids are invalid for its
			// mode is not deleted through Save.
			if (this.Status == StatusCode.Delete)
			{
				this.Delete(con);
				return;
			}

			string sql = "";
			if(this.SaveWithExternId)
			{
				if (this.Status == StatusCode.Add)
					sql = sqlAddWithExternId;
				else if (this.Status == StatusCode.Changed)
				{
					sql = @"update users_join_groups set 
								group_id=(select top 1 group_id from groups where company_id = @company_id and ext_id " 
													 + (this.ExtGroupId == 0 ? "is null" : "=@ext_group_id") + @" ),
								user_id=(select top 1 user_id from users where company_id = @company_id and ext_id "
													 + (this.ExtUserId == 0 ? "is null" : "=@ext_user_id") + @" ),
								date_to=@date_to,
								date_from=@date_from";
					// If either internal id is unknown, the row to update is found through the
					// external ids as well. Otherwise the existing internal pair is matched.
					// Example: an item loaded with group_id 5 and user_id 9 whose ExtGroupId is
					// then changed is updated where group_id = 5 and user_id = 9 and moved to the
					// group looked up for the new external id.
					if(groupId == 0 || userId ==0)
					{
						sql += @" where 
								 group_id in (select top 1 group_id from groups where company_id = @company_id and ext_id " 
													 + (this.ExtGroupId == 0 ? "is null" : "=@ext_group_id") + @" )  and " +
												" user_id in "+ 
												" (select top 1 user_id from users where company_id = @company_id and ext_id "
													 + (this.ExtUserId == 0 ? "is null" : "=@ext_user_id") + @" ) ";
					}
					else
					{
						sql += " where group_id =" + this.groupId + 
										" and user_id = "  +this.userId;
					}
				}
				else
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode="+(int)this.Status+ ")!");
			}
			else
			{
				// In internal mode the statements use only @user_id, @group_id and the dates.
				if (this.Status == StatusCode.Add)
					sql = sqlAddWithoutExternId;
				else if (this.Status == StatusCode.Changed)
				{
					sql = @"update users_join_groups set 
								date_to=@date_to,
								date_from=@date_from,
								user_id=@user_id,
								group_id=@group_id ";
					if(groupId == 0 || userId ==0)
					{
						throw new Exception("Väzbu užívateľa a skupiny nie je možné uložiť (problémom je pravdepodobne zle načítané ID, prípadne nesprávne nastavený vnútorný stav).");
					}
					else
					{
						sql += " where group_id =" + this.groupId + 
										" and user_id = "  +this.userId;
					}
				}
				else
					throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode="+(int)this.Status+ ")!");
			}

			// All parameters are always added even if the chosen statement uses only some. A
			// GroupId of 0 or an external id of 0 is sent as DBNull.
			SqlParameter[] prms = new SqlParameter[]
				{
					new SqlParameter("@user_id", this.UserId),
					new SqlParameter("@group_id", this.GroupId == 0 ? DBNull.Value : (object)this.GroupId),
					new SqlParameter("@date_from", this.DateFrom),
					new SqlParameter("@date_to", this.DateTo),
					new SqlParameter("@ext_user_id", this.ExtUserId == 0 ? DBNull.Value : (object)this.ExtUserId),
					new SqlParameter("@ext_group_id", this.ExtGroupId == 0 ? DBNull.Value : (object)this.ExtGroupId),
					new SqlParameter("@company_id", this.CompanyId)

				};

			SqlCommand cmd = new SqlCommand(sql, con.SqlConnection, con.Transaction);
			cmd.Parameters.AddRange(prms);

			// An Add runs one insert. A Changed item whose update matches no rows is inserted with
			// the fallback statement instead, so a link deleted in the meantime is created again.
			if (this.Status == StatusCode.Add)
				cmd.ExecuteNonQuery();
			else
			{
				int rows = cmd.ExecuteNonQuery();
				if(rows == 0)
				{
					cmd.CommandText = sqlAddFallback;
					cmd.ExecuteNonQuery();
				}
			}

			// Marking the item Loaded makes a second Save a no-op until Status is changed again.
			this.Status = StatusCode.Loaded;
		}

		[ComVisible(false)]
		public void Delete(Connection con)
		{
			string sql = "delete from users_join_groups " ;
			// Internal mode needs both internal ids. External mode may resolve them by external id.
			if((groupId == 0 || userId ==0) && !this.SaveWithExternId)
			{
				throw new Exception("Väzbu užívateľa a skupiny nie je možné vymazať (problémom je pravdepodobne zle načítané ID dokladu).");
			}
			// When both internal ids are known they are used in either mode. Otherwise, in
			// external mode, user and group are looked up by external id within the company, with
			// 0 matched as "is null".
			sql +=
				(groupId != 0 && userId != 0 ? " where  group_id ="+this.groupId+" and user_id = "  +this.userId :
						(this.SaveWithExternId ? " where user_id in (select top 1 user_id from users where company_id = " +CompanyId + 
													" and ext_id " + (this.ExtUserId == 0 ? "is null" : ("="+this.ExtUserId)) +
													")  and group_id in (select top 1 group_id from groups where company_id = " +CompanyId + 
													" and ext_id " + (this.ExtGroupId == 0 ? "is null" : ("="+this.ExtGroupId)) +
													") " 
						: " " ));

			SqlCommand cmd = new SqlCommand(sql, con.SqlConnection, con.Transaction);
			// As in DeleteUserGroup, no matching row is only traced, not raised.
			if(cmd.ExecuteNonQuery() == 0)
				Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0, new Exception("Normu sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new  Exception(sql)));

			// Status becomes Delete once the statement has run, whether or not a row was removed.
			this.Status = StatusCode.Delete;
		}

		#endregion
	}
}
