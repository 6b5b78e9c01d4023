/*
 * Holds the Order records of one company as a list that the data layer and COM callers can both
 * use. Each public GetOrderCollection overload turns its filters (external user id, status rule
 * and an inclusive day range) into a where clause. It passes that clause with the company id to
 * the private loader. The loader joins orders to users, kinds, menu and papers, adds the company
 * condition and an exists test against orders_history, and fills a new collection through
 * DatabaseService.LoadCollection. The company id set through a constructor or CompanyId is given
 * to every Order that Create and CreateItem make.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Belsavo.Classes;
using Evlarix.Business.Services;

namespace Belsavo.Classes
{

    /// <summary>
    /// AutoDual generates a dual class interface for COM under the fixed Guid and ProgId, hiding
    /// the ComVisible(false) members; XmlRoot sets the root element name and namespace for
    /// XmlSerializer.
    /// </summary>
    [Guid("1EE72BB6-4D5D-3C93-83D8-7A62D476A198")]
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("Kelp.Eat.Belsavo.Orders")]
    [XmlRoot("OrderCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Order", IsNullable = false)]
    public class OrderCollection : List<Order>, IDataCollection, IBindingList
    {
        /// <summary>
        /// Company the collection belongs to; it stays 0 after the parameterless constructor until
        /// CompanyId is set.
        /// </summary>
        private int companyId;
        private DataTable table;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; companyId stays 0 here.
        /// </summary>
        public OrderCollection() { }
        public OrderCollection(int companyId)
        {
            this.companyId = companyId;
        }
        /// <summary>
        /// Copies the array's references into the list and records the company;
        /// ConvertFromServiceObject builds its result this way.
        /// </summary>
        public OrderCollection(Order[] array, int companyId)
            : base(array)
        {
            this.companyId = companyId;
        }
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
        public Order Add(Order rec)
        {
            // Returns the same order it adds, so a caller can add and keep using it in one
            // expression.
            base.Add(rec);
            return rec;
        }
        /// <summary>
        /// Declared on this class with new so it is a member of OrderCollection itself; the effect
        /// is that of List&lt;Order&gt;.Clear.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
        }
        public Order Create()
        {
            // The new Order is bound to this collection's company, but it is not added; the caller
            // must pass it to Add.
            return new Order(this.CompanyId);
        }
        [ComVisible(false)]
        internal Order[] GetArray()
        {
            // References are copied in list order into an array of exactly Count slots; the Order
            // objects are shared.
            Order[] array = new Order[Count];
            int i = 0;
            foreach (Order order in this)
                array[i++] = order;

            return array;
        }
        #region 
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, int extUserId)
        {
            // Filters only by external user id; the loader adds the company condition.
            return GetOrderCollection(companyId, "  where users.ext_id = " + extUserId);
        }
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, bool changed)
        {
            // changed true selects rows whose status is not 1, false selects rows whose status is
            // exactly 1; every overload with a changed flag uses this rule.
            return GetOrderCollection(companyId, "  where orders.status " + (changed ? "<> 1" : "= 1"));
        }
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, int extUserId, System.DateTime from, System.DateTime to)
        {
            // from.Date and to.Date drop the time of day, so both bounds are midnight of their
            // days and both comparisons are inclusive. The dates use an ISO pattern in the
            // invariant culture, so the literal depends on no regional calendar or separator.
            return GetOrderCollection(companyId, " where users.ext_id = " + extUserId + " and orders.day >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and orders.day <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) +"'");
        }
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, int extUserId, bool changed)
        {
            // External user plus the status rule, with no day limit.
            return GetOrderCollection(companyId, "  where users.ext_id = " + extUserId + " and orders.status " + (changed ? "<> 1" : "= 1"));
        }
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, int extUserId, bool changed, System.DateTime from, System.DateTime to)
        {
            // All three filters at once; for example from = 1 March 14:30 and to = 3 March 09:00
            // are compared as midnight of 1 March and midnight of 3 March.
            return GetOrderCollection(companyId, "  where users.ext_id = " + extUserId + " and orders.status " + (changed ? "<> 1" : "= 1") + " and orders.day >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and orders.day <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "'");
        }
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, System.DateTime from, System.DateTime to)
        {
            // Every user of the company within the inclusive day range, whatever the status.
            return GetOrderCollection(companyId, "  where orders.day >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and orders.day <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "'");
        }
        [ComVisible(false)]
        public static OrderCollection GetOrderCollection(int companyId, bool changed, System.DateTime from, System.DateTime to)
        {
            // Status rule and day range for all users of the company.
            return GetOrderCollection(companyId, "  where  orders.status " + (changed ? "<> 1" : "= 1") + " and orders.day >= '" + from.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "' and orders.day <= '" + to.Date.ToString(DatabaseService.SqlDateTimeFormat, CultureInfo.InvariantCulture) + "'");
        }
        #endregion
        [ComVisible(false)]
        private static OrderCollection GetOrderCollection(int companyId, string whereStatement)
        {
            // whereStatement must start with a where clause, because the company and exists
            // conditions are appended with and. The left joins expose the external ids of menu,
            // kind, paper and user as ext_menu_id, ext_kind_id, ext_paper_id and ext_user_id. As
            // users.company_id is tested in the where clause, an order with no matching user row
            // drops out despite the left join. The exists test keeps only orders with an
            // orders_history row for the same company, user, menu_no and kind_id whose order_time
            // equals the order's update_date and whose system_type is 1.
            string cmd = "select orders.*, menu.ext_id as ext_menu_id, kinds.ext_id as ext_kind_id, papers.ext_id as ext_paper_id,  users.ext_id as ext_user_id from orders " +
                    " left join users on users.user_id = orders.user_id " +
                    " left join kinds on kinds.kind_id = orders.kind_id " +
                    " left join menu on menu.menu_id = orders.menu_id " +
                    " left join papers on papers.paper_id = orders.paper_id " +
                whereStatement + "  and users.company_id = " + companyId +
            "  and exists(select null from orders_history where orders_history.company_id = users.company_id and   orders.user_id = orders_history.user_id and orders.menu_no = orders_history.menu_no and " +
                " orders.kind_id = orders_history.kind_id and " +
                " orders.update_date = orders_history.order_time and orders_history.system_type = 1 ) ";
            // The collection is created with companyId, so CreateItem makes Orders for that
            // company while it is filled.
            OrderCollection collection = new OrderCollection(companyId);
            DatabaseService.LoadCollection(cmd, collection);
            return collection;
        }
        [ComVisible(false)]
        internal static BelsavoService.Order[] ConvertToServiceObject(OrderCollection obj)
        {
            // GetArray flattens the list first; obj must not be null.
            return (BelsavoService.Order[])Embedded.ChangeTypeObject(typeof(Order[]), typeof(BelsavoService.Order[]), obj.GetArray());
        }
        [ComVisible(false)]
        internal static OrderCollection ConvertFromServiceObject(BelsavoService.Order[] obj, int companyId)
        {
            // The caller supplies companyId, which the new collection keeps for later Create and
            // CreateItem calls; obj must not be null, since GetType is called on it.
            return new OrderCollection((Order[])Embedded.ChangeTypeObject(obj.GetType(), typeof(Order[]), obj), companyId);
        }
        #region IDataCollection Members
        /// <summary>
        /// IDataCollection member; stores whatever the data layer assigns, null until then.
        /// </summary>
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
        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            // Same as Create: a blank Order bound to CompanyId, typed as IDataItem and not added.
            return new Order(this.CompanyId);
        }
        [ComVisible(false)]
        public object Add(object item)
        {
            // The as cast turns anything that is not an Order into null, which is then added and
            // returned.
            return Add(item as Order);
        }
        #endregion
        #region IBindingList Members
        [ComVisible(false)]
        public void AddIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        [ComVisible(false)]
        public object AddNew()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// AllowEdit, AllowNew and AllowRemove all report false, so a binding consumer that honors
        /// them treats the list as read-only.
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
        public void ApplySort(PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        [ComVisible(false)]
        public int Find(PropertyDescriptor property, Object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        [ComVisible(false)]
        public bool IsSorted
        {
            get { return false; }
        }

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
        public System.ComponentModel.ListSortDirection SortDirection
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        [ComVisible(false)]
        public PropertyDescriptor SortProperty
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        /// <summary>
        /// Reporting false tells binding consumers not to expect ListChanged events.
        /// </summary>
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
