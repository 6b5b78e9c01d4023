/*
 * Represents one row of the orders_history table, filled from a DataRow by SetProperty, and
 * exposed to COM, XML serialization and the IDataItem contract. Internal ids (user, menu, viewer,
 * kind) are excluded from XML, while the Ext ids, MenuNo, quantity and both timestamps are
 * written. Only removal is supported: Save passes to Delete when Status is Delete. Delete does not
 * remove the row. It rewrites system_type to HistoryType.Dactivated, matching the row by the
 * values this object holds.
 */
namespace Belsavo.Classes
{
	using System;
	using System.Data;
	using System.Globalization;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	using System.Runtime.InteropServices;
	using Evlarix.Business.Services;
	using System.Security.Cryptography;

	/// <summary>
	/// History summary description.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("5FDCFE79-D90A-3834-9ADF-BB7FC8982EA2")]
	[ProgId("Kelp.Eat.Belsavo.History")]
	[XmlRoot(Namespace = "http://wellarex.com/schemas/Belsavo/1.0/History", IsNullable = false, ElementName = "History")]
	public class History : IDataItem
	{
		/// <summary>
		/// Backing fields for HistoryType and Status. Status is the only input Save looks at.
		/// </summary>
		HistoryType historyType;
		StatusCode status;

		/// <summary>
		/// CompanyId
		/// </summary>
		private int companyId;
		/// <summary>
		/// MenuNo
		/// </summary>
		private int menuNo;
		/// <summary>
		/// UserId
		/// </summary>
		private int userId;
		/// <summary>
		/// ExtUserId
		/// </summary>
		private int extUserId;
		/// <summary>
		/// MenuId
		/// </summary>
		private int menuId;
		/// <summary>
		/// ExtMenuId
		/// </summary>
		private int extMenuId;
		/// <summary>
		/// ViewerId
		/// </summary>
		private int viewerId;
		/// <summary>
		/// ExtViewerId
		/// </summary>
		private int extViewerId;
		/// <summary>
		/// KindId
		/// </summary>
		private int kindId;
		/// <summary>
		/// ExtKindId
		/// </summary>
		private int extKindId;
		/// <summary>
		/// Quantity
		/// </summary>
		private int quantity;
		/// <summary>
		/// Day
		/// </summary>
		private DateTime day;
		private DateTime orderTime;
		/// <summary>
		/// Row
		/// </summary>
		System.Data.DataRow row;

		/// <summary>
		/// Initializes a new instance of the History class.
		/// </summary>
		public History()
		{
		}

		/// <summary>
		/// Initializes a new instance of the History class.
		/// </summary>
		/// <param name="companyId">Id of the company.</param>
		public History(int companyId) : this()
		{
			this.CompanyId = companyId;
		}

		/// <summary>
		/// XML never writes the enum form; HistoryTypeI carries the same field instead.
		/// </summary>
		[XmlIgnore]
		public HistoryType HistoryType
		{
			get
			{
				return historyType;
			}
			set
			{
				historyType = value;
			}
		}

		/// <summary>
		/// Integer view of historyType, serialized in place of HistoryType. The setter casts
		/// without checking, so any int is stored, including ones with no named HistoryType member.
		/// </summary>
		public int HistoryTypeI
		{
			get
			{
                return (int)historyType;
			}
			set
			{
                historyType = (HistoryType)value;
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
		/// Hidden from both COM and XML. A deserialized History keeps companyId at 0 until it is
		/// set again or SetProperty reads company_id.
		/// </summary>
		[ComVisible(false)]
		[XmlIgnore]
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

		[ComVisible(true)]
		public int MenuNo
		{
			get
			{
				return menuNo;
			}
			set
			{
				menuNo = value;
			}
		}

		/// <summary>
		/// The internal ids are XmlIgnore and their Ext counterparts are serialized. After an XML
		/// round trip only the Ext ids hold values, so Delete then takes its Ext-id branches.
		/// </summary>
		[XmlIgnore]
		public int UserId
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		public int ExtUserId
		{
			get
			{
				return extUserId;
			}
			set
			{
				extUserId = value;
			}
		}

		[XmlIgnore]
		public int MenuId
		{
			get
			{
				return menuId;
			}
			set
			{
				menuId = value;
			}
		}

		public int ExtMenuId
		{
			get
			{
				return extMenuId;
			}
			set
			{
				extMenuId = value;
			}
		}

		[XmlIgnore]
		public int ViewerId
		{
			get
			{
				return viewerId;
			}
			set
			{
				viewerId = value;
			}
		}

		public int ExtViewerId
		{
			get
			{
				return extViewerId;
			}
			set
			{
				extViewerId = value;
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

		public int Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				quantity = value;
			}
		}

		public DateTime Day
		{
			get
			{
				return day;
			}
			// The value is stored as returned by GlobalClass.RoundDateTimeMiliseconds, not raw.
			// Delete compares only Day.Date, so any time part never reaches the SQL.
			set
			{
				day = GlobalClass.RoundDateTimeMiliseconds(value);
			}
		}

		public DateTime OrderTime
		{
			get
			{
				return orderTime;
			}
			// Also passes through RoundDateTimeMiliseconds. Delete formats this value down to
			// milliseconds and compares it for equality with order_time, so the stored precision
			// decides whether a row matches.
			set
			{
				orderTime = GlobalClass.RoundDateTimeMiliseconds(value);
			}
		}

		[XmlIgnore]
		[ComVisible(false)]
		public System.Data.DataRow Row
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
		/// Keeps the row in Row, then copies each column into its property. Every column named
		/// below must exist in the row, or the DataRow indexer throws. The casts are unboxing
		/// casts, so columns must hold exactly int or DateTime values.
		/// </summary>
		[ComVisible(false)]
		public void SetProperty(System.Data.DataRow row)
		{
			this.Row = row;

            // A DBNull column leaves the property at its current value: 0, DateTime.MinValue, or
            // whatever was set before the call.
            if (Row["system_type"] != DBNull.Value)
            {
                // The column is unboxed to int first, then converted to the enum.
                HistoryType = (HistoryType)(int)Row["system_type"];
            }
			if (Row["day"] != DBNull.Value)
			{
				this.Day = (DateTime)Row["day"];
			}
			if (Row["order_time"] != DBNull.Value)
			{
				this.OrderTime = (DateTime)Row["order_time"];
			}
			if (Row["user_id"] != DBNull.Value)
			{
				this.UserId = (int)Row["user_id"];
			}
			if (Row["ext_user_id"] != DBNull.Value)
			{
				this.ExtUserId = (int)Row["ext_user_id"];
			}
			if (Row["menu_id"] != DBNull.Value)
			{
				this.MenuId = (int)Row["menu_id"];
			}
			if (Row["ext_menu_id"] != DBNull.Value)
			{
				this.ExtMenuId = (int)Row["ext_menu_id"];
			}
			if (Row["kind_id"] != DBNull.Value)
			{
				this.KindId = (int)Row["kind_id"];
			}
			if (Row["ext_kind_id"] != DBNull.Value)
			{
				this.ExtKindId = (int)Row["ext_kind_id"];
			}
			if (Row["viewer_id"] != DBNull.Value)
			{
				this.ViewerId = (int)Row["viewer_id"];
			}
			if (Row["ext_viewer_id"] != DBNull.Value)
			{
				this.ExtViewerId = (int)Row["ext_viewer_id"];
			}
			if (Row["quantity"] != DBNull.Value)
			{
				this.Quantity = (int)Row["quantity"];
			}
			// This overwrites a companyId given to the constructor whenever the column is not
			// null.
			if (Row["company_id"] != DBNull.Value)
			{
				this.CompanyId = (int)Row["company_id"];
			}
			if (Row["menu_no"] != DBNull.Value)
			{
				this.MenuNo = (int)Row["menu_no"];
			}
		}

		/// <summary>
		/// Both flags are constant true and do not depend on Status.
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

		#region << IDataItem implementation >>

		/// <summary>
		/// Any Status other than Delete throws, so inserts and updates have to go through other
		/// code.
		/// </summary>
		[ComVisible(false)]
		public void Save(Connection con)
		{
			if (Status == StatusCode.Delete)
			{
				Delete(con);
			}
			else
			{
				throw new Exception("Iná funkcia ako vymazanie a načítanie, nie je pre históriu implementovaná.");
			}
		}

		[ComVisible(false)]
		public void Delete(Connection con)
		{
			// A soft delete: matching rows get system_type set to Dactivated and stay in the
			// table.
			string strSqlDelete = "update orders_history set system_type = " + (int)HistoryType.Dactivated;

			// Day is truncated to midnight and printed with the sortable pattern
			// (yyyy-MM-ddTHH:mm:ss). OrderTime adds ".fff". The row must also still carry the
			// system_type this object holds, so repeating a call after success finds nothing.
			strSqlDelete += " where day = '" + this.Day.Date.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern, CultureInfo.InvariantCulture) + "'" +
				" and company_id = " + this.CompanyId +
				" and quantity = " + this.Quantity +
				" and system_type = " + this.HistoryTypeI +
                " and order_time = '" + this.OrderTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern + ".fff", CultureInfo.InvariantCulture) + "' ";

			// The internal ids are used only when kind, menu and user ids are all non-zero. If any
			// one is 0, the match falls back to the Ext ids.
			if (kindId != 0 && menuId != 0 && userId != 0)
			{
				strSqlDelete += " and menu_id = " + this.MenuId +
						" and kind_id = " + this.KindId +
						" and user_id = " + this.UserId;
			}
			else
			{
				// In the Ext branches a 0 id becomes "is null". For example, ExtKindId 0 and
				// ExtUserId 7 produce "and ext_kind_id is null and ext_user_id = 7".
				if (ExtMenuId != 0)
				{
					strSqlDelete += " and ext_menu_id " +
						(ExtMenuId == 0 ? "is null" : "=" + ExtMenuId) +
						"  and ext_kind_id " +
						(ExtKindId == 0 ? "is null" : "=" + ExtKindId) +
						"  and ext_user_id " +
						(ExtUserId == 0 ? "is null" : "=" + ExtUserId) +
						" ";
				}
				else
				{
					// With no ExtMenuId, the menu is matched by menu_no instead.
					strSqlDelete += " and menu_no = " + this.MenuNo +
						" and ext_kind_id " +
						(ExtKindId == 0 ? "is null" : "=" + ExtKindId) +
						" and ext_user_id " +
						(ExtUserId == 0 ? "is null" : "= " + ExtUserId) +
						" ";
				}
			}

            // Runs on the caller's connection and transaction, so the update commits or rolls back
            // with that transaction.
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strSqlDelete, con.SqlConnection, con.Transaction);
            // When zero rows are affected, the method does not throw. It writes an Information
            // trace whose inner exception carries the SQL text.
            if (cmd.ExecuteNonQuery() == 0)
            {
                Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, new Exception("Historiu sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(strSqlDelete)));
            }

			// Status is set to Delete after the command runs, even when no row matched.
			Status = StatusCode.Delete;
		}
		#endregion
	}
}
