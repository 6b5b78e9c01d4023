/*
 * GroupCollection is a list of Group records for one company, exposed to COM and XML
 * serialization. GetGroupCollection builds a select over the groups table, joined to each group's
 * parent row, filtered by external id and company. It hands the SQL and an empty collection to
 * DatabaseService.LoadCollection. The company id given to the constructor is carried into each
 * item made by CreateItem. Two static helpers convert between this list and the service layer's
 * Group array through Embedded.ChangeTypeObject. For IBindingList, the collection reports that
 * editing, adding, removing, sorting, searching and change notification are not supported, and its
 * sort and index members throw.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Data;
using Evlarix.Business.Services;
using System.ComponentModel;

namespace Belsavo.Classes
{
    [XmlRoot("GroupCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Group", IsNullable = false)]
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("Kelp.Eat.Belsavo.Groups")]
    [Guid("A4634C71-A0C5-300E-8E36-2649BB5908BB")]
	public class GroupCollection : List<Group>, IDataCollection, IBindingList
    {
        /// <summary>
        /// Set only by the int constructor or the property. The parameterless and array
        /// constructors leave it at 0, and CreateItem passes it to every Group it creates.
        /// </summary>
        private int companyId;
        /// <summary>
        /// Only stored and returned through Table; nothing in this class reads it.
        /// </summary>
        private DataTable table;

        public GroupCollection() { }

        public GroupCollection(int companyId)
        {
            this.companyId = companyId;
        }

        /// <summary>
        /// List&lt;T&gt; copies the array's elements into the new list, and the company id stays 0.
        /// </summary>
        public GroupCollection(Group[] array)
            : base(array)
        { }

        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        /// <summary>
        /// This hides List.Add rather than overriding it, so a call through a List&lt;Group&gt;
        /// reference uses the base Add and gets no return value.
        /// </summary>
        public new Group Add(Group rec)
        {
            base.Add(rec);
            return rec;
        }

        public new void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Unlike CreateItem, this uses the parameterless constructor, so the new Group gets no
        /// company id.
        /// </summary>
        public Group Create()
        {
            return new Group();
        }

        [ComVisible(false)]
        internal Group[] GetArray()
        {
            // Copies the item references in enumeration order into a new array sized to Count,
            // which ConvertToServiceObject needs as its source.
            Group[] ret = new Group[this.Count];
            int i = 0;
            foreach (Group item in this)
            {
                ret[i++] = item;
            }
            return ret;
        }

        [ComVisible(false)]
        public static GroupCollection GetGroupCollection(int companyId, int extId)
        {
            // extId is an int, so only digits enter the SQL. For example, companyId 5 and extId 12
            // produce "where groups.ext_id = 12 and groups.company_id = 5".
            return GetGroupCollection(companyId, "  where groups.ext_id = " + extId);
        }

        [ComVisible(false)]
        private static GroupCollection GetGroupCollection(int companyId, string whereStatement)
        {
            // The left join keeps groups that have no parent, and their ext_parent_id comes back
            // null. whereStatement must begin with a where clause, because the company filter is
            // appended with "and".
            String selectStatement = "select groups.*, "
                                    + " parentgroup.ext_id as ext_parent_id from groups "
                                    + " left join groups as parentgroup on parentgroup.group_id = groups.parent_id "
                                    + whereStatement
                                    + "  and groups.company_id = " + companyId;
            // The collection is created with the company id so that items made through CreateItem
            // carry it.
            GroupCollection col = new GroupCollection(companyId);
            DatabaseService.LoadCollection(selectStatement, col);
            return col;
        }

        internal static BelsavoService.Group[] ConvertToServiceObject(GroupCollection obj)
        {
            return (BelsavoService.Group[])Embedded.ChangeTypeObject(typeof(Group[]), typeof(BelsavoService.Group[]), obj.GetArray());
        }

        internal static GroupCollection ConvertFromServiceObject(BelsavoService.Group[] obj)
        {
            // The result is a new collection whose company id is 0. A null obj throws on GetType
            // before any conversion runs.
            return new GroupCollection((Group[]) (Embedded.ChangeTypeObject(obj.GetType(), typeof(Group[]), obj)));
        }

        [ComVisible(false)]
        public DataTable Table
        {
            get
            {
                return table;
            }
            set
            {
                table = value;
            }
        }

        #region					------------- InterfaceIDataCollection------------

        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            // The item is built with the collection's company id, so a collection made with the
            // parameterless constructor yields groups with company id 0.
            return new Group(companyId);
        }

        #endregion

        #region					------------- InterfaceIList ------------

        [ComVisible(false)]
        public Object Add(Object item)
        {
            // "as" turns a non-Group argument into null, so null is appended and returned instead
            // of an exception being thrown.
            return Add(item as Group);
        }

        #endregion

        #region					------------- InterfaceIBindingList ------------

        [ComVisible(false)]
        public void AddIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        [ComVisible(false)]
        public Object AddNew()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// AllowEdit, AllowNew and AllowRemove all report false, which tells IBindingList consumers
        /// not to offer editing, adding or removing rows.
        /// </summary>
        [ComVisible(false)]
        public bool AllowEdit
        {
            get { return false; }
        }

        [ComVisible(false)]
        public bool AllowNew
        {
            get { return false; }
        }

        [ComVisible(false)]
        public bool AllowRemove
        {
            get { return false; }
        }

        [ComVisible(false)]
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        [ComVisible(false)]
        public int Find(PropertyDescriptor property, Object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both IsSorted and SupportsSorting report false, so a binder has no reason to read
        /// SortDirection or SortProperty, which throw when read.
        /// </summary>
        [ComVisible(false)]
        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing in this class raises this event. SupportsChangeNotification reports false to
        /// match.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        [ComVisible(false)]
        public void RemoveSort()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        [ComVisible(false)]
        public ListSortDirection SortDirection
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        [ComVisible(false)]
        public PropertyDescriptor SortProperty
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        [ComVisible(false)]
        public bool SupportsChangeNotification
        {
            get { return false; }
        }

        [ComVisible(false)]
        public bool SupportsSearching
        {
            get { return false; }
        }

        [ComVisible(false)]
        public bool SupportsSorting
        {
            get { return false; }
        }
        #endregion
    }
}
