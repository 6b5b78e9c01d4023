/*
 * Keeps Kind objects in an ordinary list and adds the members that the data layer and data binding
 * expect. Kinds can be created, appended, and converted to and from the web-service Kind array
 * through Embedded.ChangeTypeObject. Its IBindingList side reports the list as read-only and
 * unsorted. Its sort, search, index and AddNew members throw, and no code here raises ListChanged.
 */
using System;
using System.Collections.Generic;

namespace Belsavo.Classes
{
    using System.ComponentModel;
    using System.Data;
    using Evlarix.Business.Services;
    using System.Xml.Serialization;
    using System.Runtime.InteropServices;

    [Guid("D8A6F8BC-A7B6-3B08-A000-EA5198FAE286")]
    [XmlRoot("KindCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Kind", IsNullable = false)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Kelp.Eat.Belsavo.Kinds")]
    public class KindCollection : List<Kind>, IDataCollection, IBindingList
    {
        #region Row interface
        /// <summary>
        /// Holds the DataTable exposed through Table for the data-layer interface. Nothing in this
        /// class reads or fills it.
        /// </summary>
        private DataTable table;
        #endregion
        public KindCollection()
        {
        }

        public KindCollection(Kind[] array) : base(array) { }

        /// <summary>
        /// Returns the item it appended, so a caller can create and add in one expression.
        /// </summary>
        public Kind Add(Kind rec)
        {
            base.Add(rec);
            return rec;
        }

        public new void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Only constructs a Kind; the new object is not added to the list.
        /// </summary>
        public Kind Create()
        {
            return new Kind();
        }

        #region ws

        [ComVisible(false)]
        internal Kind[] GetArray()
        {
            // Copies the items in list order into a new array of exactly Count elements. An empty
            // list gives an empty array.
            Kind[] objLst = new Kind[this.Count];
            int i = 0;
            foreach (Kind o in this)
            {
                objLst[i++] = o;
            }
            return objLst;
        }

        internal static BelsavoService.Kind[] ConvertToServiceObject(KindCollection obj)
        {
            // Converts the local Kind array into the web-service type and leaves the collection
            // itself unchanged.
            return (BelsavoService.Kind[])Embedded.ChangeTypeObject(typeof(Kind[]), typeof(BelsavoService.Kind[]), obj.GetArray());
        }

        internal static KindCollection ConvertFromServiceObject(BelsavoService.Kind[] obj)
        {
            // The converted array seeds a new collection, which holds its own list of the
            // converted items.
            return new KindCollection((Kind[])Embedded.ChangeTypeObject(obj.GetType(), typeof(Kind[]), obj));
        }

        #endregion

        #region Row Interface Implementation

        [ComVisible(false)]
        public DataTable Table
        {
            get { return this.table; }
            set { this.table = value; }
        }

        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            return new Kind();
        }

        [ComVisible(false)]
        public object Add(object item)
        {
            // Casts with as, so an argument that is not a Kind is appended as a null entry instead
            // of raising an error.
            return Add(item as Kind);
        }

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
        /// Edit, add and remove are all reported as not allowed, so bound controls see the list as
        /// read-only.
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
        public int Find(PropertyDescriptor property, object key)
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
