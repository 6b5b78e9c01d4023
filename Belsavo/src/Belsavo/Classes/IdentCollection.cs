/*
 * A list of Ident objects for COM and data-binding code, converted to and from web-service arrays.
 * GetArray copies the items into a plain array, which ConvertToServiceObject passes to
 * Embedded.ChangeTypeObject. ConvertFromServiceObject wraps the converted array in a new
 * collection. Every Allow and Supports flag of IBindingList reports false, so binding consumers
 * treat the list as not editable, sortable or searchable. The Table property only holds whatever
 * DataTable a caller assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Evlarix.Business.Services;

namespace Belsavo.Classes
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("01542D8E-2F12-3859-89FB-41192AADBBD4")]
    [ProgId("Kelp.Eat.Belsavo.Idents")]
    [XmlRoot("IdentCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Ident", IsNullable = false)]
    public class IdentCollection : List<Ident>, IDataCollection, IBindingList
    {
        private DataTable table;

        public IdentCollection() { }

        /// <summary>
        /// Items are copied from the array in order; the array itself is not kept.
        /// </summary>
        public IdentCollection(Ident[] array)
            : base(array)
        {
        }

        /// <summary>
        /// Returns the same instance it was given, so a caller can keep working with it after
        /// adding.
        /// </summary>
        public Ident Add(Ident rec)
        {
            base.Add(rec);
            return rec;
        }

        public new void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// The new Ident is not added; the caller must pass it to Add.
        /// </summary>
        public Ident Create()
        {
            return new Ident();
        }

        [ComVisible(false)]
        internal Ident[] GetArray()
        {
            // Items are copied in enumeration order, so index i in the array matches index i in
            // the list; an empty collection gives an empty array.
            Ident[] arr = new Ident[this.Count];
            int index = 0;
            foreach (Ident ident in this)
                arr[index++] = ident;

            return arr;
        }

        [ComVisible(false)]
        internal static BelsavoService.Ident[] ConvertToServiceObject(IdentCollection obj)
        {
            return (BelsavoService.Ident[])Embedded.ChangeTypeObject(typeof(Ident[]), typeof(Belsavo.BelsavoService.Ident[]), obj.GetArray());
        }

        [ComVisible(false)]
        internal static IdentCollection ConvertFromServiceObject(BelsavoService.Ident[] obj)
        {
            // The converted array becomes the collection's contents through the array constructor.
            return new IdentCollection((Ident[])Embedded.ChangeTypeObject(obj.GetType(), typeof(Ident[]), obj));
        }

        #region IDataCollection Members

        [ComVisible(false)]
        public DataTable Table
        {
            get { return table; }
            set { table = value; }
        }

        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            return null;
        }

        #endregion

        #region IList Members

        [ComVisible(false)]
        public object Add(object item)
        {
            // The as cast turns any object that is not an Ident into null. That null is added as
            // an entry and returned.
            return Add(item as Ident);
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

        [ComVisible(false)]
        public bool AllowEdit
        {
            // Together with AllowNew and AllowRemove, tells binding controls not to offer their
            // own edit, add or remove operations.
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
            // Because change notification is reported as unsupported, binding controls do not rely
            // on ListChanged to learn about additions or removals.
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
