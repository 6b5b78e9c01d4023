namespace Belsavo.Classes
{
	/// <summary>
	/// State of an object; the database keeps Loaded as 1 (status = 1).
	/// </summary>
	public enum StatusCode { New, Loaded, Changed, Delete, Ignore, Add }

	public enum CompanyType { WebRefectory }

	public enum HistoryType { HttpContact = 1, Dactivated }

	public enum ViewerSaveBehavior { All, OnlyStatus }

	public enum OrderLimitType { Day, Week, Month }

	// Kept as int in the system_type/group_type columns and in XML (the ...I properties).
	public enum KindType { }

	public enum GroupType { }

	public enum GroupSystemType { }

	public enum PaperType { }

	public enum DayType { }

	public enum UserType { }

	public enum ViewerType { }
}
