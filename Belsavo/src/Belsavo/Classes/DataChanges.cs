using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.Data;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Tools;
using Tools.TraceS;

using Evlarix.Business.Services;
using System.Data.SqlClient;

namespace Belsavo.Classes
{
    /// <summary>
    /// Collection DataChanges.
    /// </summary>
    [XmlRoot(ElementName = "DataChangesCollection",
        Namespace = "http://wellarex.com/schemas/Belsavo/1.0/DataChanges", IsNullable = false),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("2D5158E7-9B66-3415-86E6-206B55C76D4C"),
    ProgId("Kelp.Eat.Belsavo.DataChangesCollection")
    ]
    public class DataChangesCollection : List<DataChanges>, IDataCollection
    {
        #region Fields
        private DataTable table;
        #endregion

        #region Constructors
        /// <summary>
        /// Default contructor.
        /// </summary>
        public DataChangesCollection() { }

        /// <summary>
        /// Contructor vytvori a naplni kolekciu zo pola.
        /// </summary>
        /// <param name="array">Pole, ktorym sa inicializuje kolekcia.</param>
        /// <remarks>
        /// Pre polia je toto jediny zapis v c#
        ///		string[] text = {"star", "je", "hviezda"} 
        ///		ArrayList al = new ArrayList(text);
        ///	</remarks>
        public DataChangesCollection(DataChanges[] array)
            : base(array) { }

        #endregion

        #region Methods

        /// <summary>
        /// Pridá nový prvok DataChanges do Kolekcie.
        /// </summary>
        /// <param name="rec">DataChanges.</param>
        /// <returns>Pridaný prvok.</returns>
        public DataChanges Add(DataChanges rec)
        {
            base.Add(rec);
            return rec;
        }

        /// <summary>
        /// Vymaže všetky prvky kolekcie
        /// </summary>
        public void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Vytvorí DataChanges.
        /// </summary>
        /// <returns>Nový Objekt.</returns>
        public DataChanges Create()
        {
            return new DataChanges();
        }

        [ComVisible(false)]
        internal DataChanges[] GetArray()
        {
            DataChanges[] retData = new DataChanges[Count];

            int i = 0;
            foreach (DataChanges item in this)
            {
                retData[i++] = item;
            }

            return retData;
        }
        #endregion

        #region Static

        [ComVisible(false)]
        public static DataChangesCollection GetDataChangesCollection()
        {
            return _GetDataChangesCollection(" ");
        }

        /// <summary>
        /// Získa kolekciu objednavok, obmedzenu na danu firmu.
        /// </summary>
        /// <param name="companyId">Id firmy, podla ktorej obmedzujeme data.</param>
        /// <returns>Kolekcia objednavok.</returns>
        [ComVisible(false)]
        public static DataChangesCollection GetDataChangesCollection(int companyId)
        {
            // The where fragment has no leading "and"; the helper adds one and appends it to the
            // existing "orders.status <> 1" condition.
            return _GetDataChangesCollection(" company_id = " + companyId);
        }

        [ComVisible(false)]
        private static DataChangesCollection _GetDataChangesCollection(string whereStatement)
        {
            // An "and" is added only when the fragment lacks one; the check is a plain substring
            // search, so any fragment that contains the letters "and" anywhere, for example inside
            // a column name, is left without it.
            if (!string.IsNullOrWhiteSpace(whereStatement) && (whereStatement.IndexOf("and") < 0))
            {
                // Example: " company_id = 5" becomes " and  company_id = 5". A blank " " is left
                // as it is.
                whereStatement = " and " + whereStatement;
            }
            // Each result row holds one company and the number of its orders whose status is not
            // 1; company_id comes from whichever joined table has it, and if both tables have it
            // the name is ambiguous.
            string selectStatement = "select count(order_id) as count_orders, company_id " +
                "from orders " +
                "inner join users on users.[user_id] = orders.[user_id] " + //takto spojime orders -> users
                " where orders.status <> 1 " + whereStatement +
                " group by company_id";
            DataChangesCollection collection = new DataChangesCollection();
            DatabaseService.LoadCollection(selectStatement, collection);
            return collection;
        }
        #endregion

        internal static BelsavoService.DataChanges[] ConvertToServiceObject(DataChangesCollection obj)
        {
            return (BelsavoService.DataChanges[])Embedded.ChangeTypeObject(typeof(DataChanges[]), typeof(BelsavoService.DataChanges[]), obj.GetArray());
        }

        internal static DataChangesCollection ConvertFromServiceObject(BelsavoService.DataChanges[] obj)
        {
            return new DataChangesCollection((DataChanges[])Embedded.ChangeTypeObject(obj.GetType(), typeof(DataChanges[]), obj));
        }
        #region IDataCollection Members [ComVisible(false)]

        [ComVisible(false)]
        public DataTable Table
        {
            get { return table; }
            set { table = value; }
        }

        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            return new DataChanges();
        }
        #endregion

        #region Shodne s DataChanges IList Members

        /// <summary>
        /// Adds an item to the <see cref="T:System.Collections.IList"></see>.
        /// </summary>
        /// <returns>
        /// The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection.
        /// </returns>
        /// <param name="value">The <see cref="T:System.Object"></see> to add to the <see cref="T:System.Collections.IList"></see>.</param>
        /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.IList"></see> is read-only.-or- The <see cref="T:System.Collections.IList"></see> has a fixed size. </exception>
        [ComVisible(false)]
        public object Add(object item)
        {
            return this.Add(item as DataChanges);
        }
        #endregion

        #region Nepodporovane - Shodne s DataChanges IBindingList Members

        /// <summary>
        /// Adds the <see cref="T:System.ComponentModel.PropertyDescriptor"></see> to the indexes used for searching.
        /// </summary>
        /// <param name="property">The <see cref="T:System.ComponentModel.PropertyDescriptor"></see> to add to the indexes used for searching.</param>
        [ComVisible(false)]
        public void AddIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Adds a new item to the list.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Object"></see> that represents the new item.
        /// </returns>
        [ComVisible(false)]
        public object AddNew()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets whether you can update items in the list.
        /// </summary>
        /// <returns>
        /// true if you can update the items in the list; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool AllowEdit
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether you can add items to the list using <see cref="M:System.ComponentModel.IBindingList.AddNew"></see>.
        /// </summary>
        /// <returns>
        /// true if you can add items to the list using <see cref="M:System.ComponentModel.IBindingList.AddNew"></see>; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool AllowNew
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether you can remove items from the list, using <see cref="M:System.Collections.IList.Remove(System.Object)"></see> or <see cref="M:System.Collections.IList.RemoveAt(System.Int32)"></see>.
        /// </summary>
        /// <returns>
        /// true if you can remove items from the list; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool AllowRemove
        {
            get { return false; }
        }

        /// <summary>
        /// Sorts the list based on a <see cref="T:System.ComponentModel.PropertyDescriptor"></see> and a <see cref="T:System.ComponentModel.ListSortDirection"></see>.
        /// </summary>
        /// <param name="property">The <see cref="T:System.ComponentModel.PropertyDescriptor"></see> to sort by.</param>
        /// <param name="direction">One of the <see cref="T:System.ComponentModel.ListSortDirection"></see> values.</param>
        [ComVisible(false)]
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns the index of the row that has the given <see cref="T:System.ComponentModel.PropertyDescriptor"></see>.
        /// </summary>
        /// <param name="property">The <see cref="T:System.ComponentModel.PropertyDescriptor"></see> to search on.</param>
        /// <param name="key">The value of the <paramref name="property"></paramref> parameter to search for.</param>
        /// <returns>
        /// The index of the row that has the given <see cref="T:System.ComponentModel.PropertyDescriptor"></see>.
        /// </returns>
        [ComVisible(false)]
        public int Find(PropertyDescriptor property, object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets whether the items in the list are sorted.
        /// </summary>
        /// <returns>
        /// true if <see cref="M:System.ComponentModel.IBindingList.ApplySort(System.ComponentModel.PropertyDescriptor,System.ComponentModel.ListSortDirection)"></see> has been called and <see cref="M:System.ComponentModel.IBindingList.RemoveSort"></see> has not been called; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Occurs when the list changes or an item in the list changes.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// Removes the <see cref="T:System.ComponentModel.PropertyDescriptor"></see> from the indexes used for searching.
        /// </summary>
        /// <param name="property">The <see cref="T:System.ComponentModel.PropertyDescriptor"></see> to remove from the indexes used for searching.</param>
        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Removes any sort applied using <see cref="M:System.ComponentModel.IBindingList.ApplySort(System.ComponentModel.PropertyDescriptor,System.ComponentModel.ListSortDirection)"></see>.
        /// </summary>
        [ComVisible(false)]
        public void RemoveSort()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the direction of the sort.
        /// </summary>
        /// <returns>
        /// One of the <see cref="T:System.ComponentModel.ListSortDirection"></see> values.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The list is not sorted. Check <see cref="P:System.ComponentModel.IBindingList.IsSorted"></see> to see whether the list is sorted before calling this method.</exception>
        [ComVisible(false)]
        public ListSortDirection SortDirection
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Gets the <see cref="T:System.ComponentModel.PropertyDescriptor"></see> that is being used for sorting.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.ComponentModel.PropertyDescriptor"></see> that is being used for sorting.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The list is not sorted. Check <see cref="P:System.ComponentModel.IBindingList.IsSorted"></see> to see whether the list is sorted before calling this method.</exception>
        [ComVisible(false)]
        public PropertyDescriptor SortProperty
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Gets whether a <see cref="E:System.ComponentModel.IBindingList.ListChanged"></see> event is raised when the list changes or an item in the list changes.
        /// </summary>
        /// <returns>
        /// true if a <see cref="E:System.ComponentModel.IBindingList.ListChanged"></see> event is raised when the list changes or when an item changes; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool SupportsChangeNotification
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the list supports searching using the <see cref="M:System.ComponentModel.IBindingList.Find(System.ComponentModel.PropertyDescriptor,System.Object)"></see> method.
        /// </summary>
        /// <returns>
        /// true if the list supports searching using the <see cref="M:System.ComponentModel.IBindingList.Find(System.ComponentModel.PropertyDescriptor,System.Object)"></see> method; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool SupportsSearching
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the list supports sorting.
        /// </summary>
        /// <returns>
        /// true if the list supports sorting; otherwise, false.
        /// </returns>
        [ComVisible(false)]
        public bool SupportsSorting
        {
            get { return false; }
        }
        #endregion
    }


    /// <summary>
    /// Business Object DataChanges.
    /// </summary>

    [XmlRoot(ElementName = "DataChanges",
        Namespace = "http://wellarex.com/schemas/Belsavo/1.0/DataChanges", IsNullable = false),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("DC73D8FA-16A4-3759-97C2-30001C072F44"),
    ProgId("Kelp.Eat.Belsavo.DataChanges")
    ]
    public class DataChanges : IDataItem
    {

        #region Fields

        private int changedOrdersCount;

        private int companyId;

        /// <summary>
        /// Data row - aby sme pracovali najskor s tymto objektom pred ukladanim. Primarne pre IDataItem.
        /// </summary>
        private DataRow row;
        #endregion

        #region Public Properties

        public int ChangedOrdersCount
        {
            get { return changedOrdersCount; }
            set { changedOrdersCount = value; }
        }

        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }


        [ComVisible(false), XmlIgnore]
        public DataRow Row
        {
            get { return row; }
            set { row = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default contructor.
        /// </summary>
        public DataChanges()
        { }
        #endregion

        #region IDataItem Members
        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            Row = row;

            if (Row["count_orders"] != DBNull.Value)
            {
                this.ChangedOrdersCount = (int)Row["count_orders"];
            }
            if (Row["company_id"] != DBNull.Value)
            {
                this.CompanyId = (int)Row["company_id"];
            }

        }

        /// <summary>
        /// False tells the data layer these aggregate rows are not saved or deleted; the Save and
        /// Delete bodies below are empty to match.
        /// </summary>
        [ComVisible(false)]
        public bool CanSave
        {
            get { return false; }
        }

        [ComVisible(false)]
        public bool CanDelete
        {
            get { return false; }
        }

        [ComVisible(false)]
        public void Save(Connection con)
        {
        }

        [ComVisible(false)]
        public void Delete(Connection con)
        {
        }

        #endregion
    }


}
