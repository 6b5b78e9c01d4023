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
    /// Collection OrderLimit.
    /// </summary>
    [XmlRoot(ElementName = "OrderLimitCollection",
        Namespace = "http://wellarex.com/schemas/Belsavo/1.0/OrderLimit", IsNullable = false),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("B88FADD7-9AC5-3063-9C91-BBB18CC6DA30"),
    ProgId("Kelp.Eat.Belsavo.OrderLimits")
    ]
    public class OrderLimitCollection : List<OrderLimit>, IDataCollection
    {
        #region Fields
        private DataTable table;
        #endregion

        #region Constructors
        /// <summary>
        /// Default contructor.
        /// </summary>
        public OrderLimitCollection() { }

        /// <summary>
        /// Contructor vytvori a naplni kolekciu zo pola.
        /// </summary>
        /// <param name="array">Pole, ktorym sa inicializuje kolekcia.</param>
        /// <remarks>
        /// Pre polia je toto jediny zapis v c#
        ///		string[] text = {"star", "je", "hviezda"} 
        ///		ArrayList al = new ArrayList(text);
        ///	</remarks>
        public OrderLimitCollection(OrderLimit[] array)
            : base(array) { }

        #endregion

        #region Methods

        /// <summary>
        /// Pridá nový prvok OrderLimit do Kolekcie.
        /// </summary>
        /// <param name="rec">OrderLimit.</param>
        /// <returns>Pridaný prvok.</returns>
        public OrderLimit Add(OrderLimit rec)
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
        /// Vytvorí OrderLimit.
        /// </summary>
        /// <returns>Nový Objekt.</returns>
        public OrderLimit Create()
        {
            return new OrderLimit();
        }

        [ComVisible(false)]
        internal OrderLimit[] GetArray()
        {
            OrderLimit[] retData = new OrderLimit[Count];

            int i = 0;
            foreach (OrderLimit item in this)
            {
                retData[i++] = item;
            }

            return retData;
        }
        #endregion

        #region Static

        [ComVisible(false)]
        public static OrderLimitCollection GetOrderLimitCollection(int companyId)
        {
            return _GetOrderLimitCollection(" where company_id = " + companyId);
        }

        [ComVisible(false)]
        private static OrderLimitCollection _GetOrderLimitCollection(string whereStatement)
        {
            string selectStatement = "select * from order_limits " + whereStatement;
            OrderLimitCollection collection = new OrderLimitCollection();
            DatabaseService.LoadCollection(selectStatement, collection);
            return collection;
        }
        #endregion

        /// <summary>
        /// Copies the items into the web service type through Embedded.ChangeTypeObject; a null
        /// collection throws at GetArray.
        /// </summary>
        internal static BelsavoService.OrderLimit[] ConvertToServiceObject(OrderLimitCollection obj)
        {
            return (BelsavoService.OrderLimit[])Embedded.ChangeTypeObject(typeof(OrderLimit[]), typeof(BelsavoService.OrderLimit[]), obj.GetArray());
        }

        /// <summary>
        /// obj.GetType() is read first, so a null array throws before any conversion takes place.
        /// </summary>
        internal static OrderLimitCollection ConvertFromServiceObject(BelsavoService.OrderLimit[] obj)
        {
            return new OrderLimitCollection((OrderLimit[])Embedded.ChangeTypeObject(obj.GetType(), typeof(OrderLimit[]), obj));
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
            return new OrderLimit();
        }
        #endregion

        #region Shodne s OrderLimit IList Members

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
            return this.Add(item as OrderLimit);
        }
        #endregion

        #region Nepodporovane - Shodne s OrderLimit IBindingList Members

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
    /// Business Object OrderLimit.
    /// </summary>

    [XmlRoot(ElementName = "OrderLimit",
        Namespace = "http://wellarex.com/schemas/Belsavo/1.0/OrderLimit", IsNullable = false),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("617F8F1E-9201-3981-BBCF-CC8544091DA7"),
    ProgId("Kelp.Eat.Belsavo.OrderLimit")
    ]
    public class OrderLimit : IDataItem
    {

        #region Fields

        private int id;
        private int companyId;
        private OrderLimitType orderLimitType;

        private int limit;

        private StatusCode status;

        /// <summary>
        /// Data row - aby sme pracovali najskor s tymto objektom pred ukladanim. Primarne pre IDataItem.
        /// </summary>
        private DataRow row;
        #endregion

        #region Public Properties

        //Tieto property nejdu cez public, pretoze sa maju nastavit iba ked sa robi nacitanie zo sql kvoli Row datarowu.
        [ComVisible(false)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        [ComVisible(false)]
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        public OrderLimitType OrderLimitType
        {
            get { return orderLimitType; }
            set { orderLimitType = value; }
        }

        public int Limit
        {
            get { return limit; }
            set { limit = value; }
        }


        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        [XmlIgnore, ComVisible(false)]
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
        public OrderLimit()
        { }

        #endregion

        #region IDataItem Members
        [ComVisible(false)]
        public void SetProperty(DataRow row)
        {
            Row = row;

            if (Row["company_id"] != DBNull.Value)
            {
                this.CompanyId = (int)Row["company_id"];
            }

            if (Row["limit_id"] != DBNull.Value)
            {
                this.Id = (int)Row["limit_id"];
            }

            if (Row["limit"] != DBNull.Value)
            {
                this.Limit = (int)Row["limit"];
            }

            if (Row["system_type"] != DBNull.Value)
            {
                this.OrderLimitType = (OrderLimitType)(int)Row["system_type"];
            }

            // Loaded means Save does nothing until Status is changed to New, Changed or Delete.
            Status = StatusCode.Loaded;
        }

        [ComVisible(false)]
        public bool CanSave
        {
            get { return true; }
        }

        [ComVisible(false)]
        public bool CanDelete
        {
            get { return true; }
        }

        [ComVisible(false)]
        public void Save(Connection con)
        {
            // OUTPUT INSERTED.limit_id returns the new key to ExecuteScalar.
            string insertStatement = @"insert into order_limits (company_id,limit,system_type)  output INSERTED.limit_id values (@company_id,@limit,@system_type)";
            // Delete comes first so an object marked for deletion is never skipped by the
            // Ignore/Loaded check.
            if (this.Status == StatusCode.Delete)
            {
                this.Delete(con);
                return;
            }

            //Ked je stav Ignore(kedy sa status ani nezmenil) alebo Loaded(ulozene), nebudeme vobec ulozit
            if ((Status == StatusCode.Ignore) || (Status == StatusCode.Loaded))
            {
                return;
            }

            string commandText = "";
            switch (this.Status)
            {
                case StatusCode.New:
                    {
                        commandText = insertStatement;
                        break;
                    }
                case StatusCode.Changed:
                    {
                        if (Status == StatusCode.Changed)
                        {
                            commandText = "update order_limits set limit=@limit,system_type=@system_type,company_id=@company_id ";
                        }
                        // Without an id the row is matched by company and limit type, which is
                        // only unambiguous if each company has at most one limit of each type.
                        if (this.id == 0)
                        {
                            // Example: CompanyId 5, OrderLimitType stored as 2 gives "where
                            // company_id = @company_id and system_type = @system_type", which
                            // updates every row of that company with that type.
                            commandText += " where company_id = @company_id and system_type = @system_type";
                        }
                        else
                        {
                            commandText += " where limit_id =" + this.Id;
                        }
                        break;
                    }
                default:
                    throw new Exception("Neznámy stav objektu pri ukladaní (StatusCode=" + (int)Status + ")!");
            }


            // The insert fallback below reuses these parameters; @limit_id is not referenced by
            // either statement.
            SqlParameter[] parameters = new SqlParameter[]
                {                          
                    new SqlParameter("@limit_id",Id),
					new SqlParameter("@company_id",CompanyId),
					new SqlParameter("@limit",Limit),
                    new SqlParameter("@system_type",(int)OrderLimitType)
                };


            SqlCommand dCmd = new SqlCommand(commandText, con.SqlConnection, con.Transaction);

            dCmd.Parameters.AddRange(parameters);

            if (Status == StatusCode.New)
            {
                object scalar = dCmd.ExecuteScalar();
                if (scalar == null)
                {
                    throw new Exception("Časový limit objednávania sa nepodarilo uložiť.", new Exception(dCmd.CommandText));
                }
                Id = (int)scalar; //konvertna zlyha aj ked null, tak je vyssie Scalar osetren
            }
            else
            {
                int executeResult = dCmd.ExecuteNonQuery();
                // An update that matched no row falls back to an insert, so a Changed limit with
                // no existing row is created.
                if (executeResult == 0) //ak sme nic neupdatovali kvoli null id skusi insertnut
                {
                    dCmd.CommandText = insertStatement;
                    object scalar = dCmd.ExecuteScalar();
                    if (scalar == null)
                    {
                        throw new Exception("Časový limit objednávania sa nepodarilo aktualizovať.", new Exception(dCmd.CommandText));
                    }
                    Id = (int)scalar;
                }
            }

            Status = StatusCode.Loaded;
        }

        [ComVisible(false)]
        public void Delete(Connection con)
        {
            string deleteStatement = "delete from order_limits ";
            // The same key rule as the update: limit_id when known, otherwise company plus type;
            // both are ints, so they are written into the SQL text directly.
            if (id != 0)
            {
                deleteStatement += " where limit_id =" + Id;
            }
            else
            {
                deleteStatement += " where company_id =  " + CompanyId + " and system_type = " + (int)OrderLimitType;
            }
            SqlCommand dCmd = new SqlCommand(deleteStatement, con.SqlConnection, con.Transaction);
            // A missing row is only traced, so deleting twice or deleting an unsaved limit does
            // not throw.
            if (dCmd.ExecuteNonQuery() == 0)
            {
                Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, new Exception("Časový limit objednávania sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).", new Exception(deleteStatement)));
            }

            Status = StatusCode.Delete;
        }


        #endregion
    }
}
