namespace Belsavo.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using Evlarix.Business.Services;

    /// <summary>
    /// Collection of Settings
    /// </summary>
    [Guid("14BF2E94-8A27-3088-9FD6-95C75B2DD01E")]
    [ProgId("Kelp.Eat.Belsavo.Settings")]
    [XmlRoot(ElementName = "SettingsCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Settings", IsNullable = false)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
    public class SettingsCollection : List<Settings>, IDataCollection
    {
        #region variables

        private DataTable table;

        #endregion variables

        #region constructors

        public SettingsCollection()
        {
        }

        public SettingsCollection(Settings[] array)
            : base(array)
        {
        }

        #endregion constructors

        #region adding

        /// <summary>
        /// Hides List.Add so the item is returned, which lets the IDataCollection Add(object) below
        /// hand the same reference back to its caller.
        /// </summary>
        public new Settings Add(Settings rec)
        {
            // A null is stored as is; nothing here rejects it.
            base.Add(rec);
            return rec;
        }

        #endregion adding

        /// <summary>
        /// Hides List.Clear; it only forwards to the base list and leaves the Table property as it
        /// was.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
        }

        #region Objects Administration

        /// <summary>
        /// Creates new instance of Settings
        /// </summary>
        public Settings Create()
        {
            // Returns a new Settings with null Ident and LogicIdent and Active false; the item is
            // not added to this collection.
            return new Settings();
        }

        /// <summary>
        /// Gets collection made of array.
        /// </summary>
        [ComVisible(false)]
        internal Settings[] GetArray()
        {
            // The array is sized from Count before the loop, so the collection must not change
            // while it is copied; for five items the result holds exactly five slots, in list
            // order.
            Settings[] items = new Settings[Count];
            int i = 0;
            foreach (Settings item in this)
            {
                items[i++] = item;
            }
            return items;
        }

        /// <summary>
        /// Converts Settings from business object to service object.
        /// </summary>
        [ComVisible(false)]
        internal static Belsavo.BelsavoService.Settings[] ConvertToServiceObject(SettingsCollection obj)
        {
            // Throws on a null obj, because GetArray is called on it. An empty collection gives an
            // empty array to convert.
            return (Belsavo.BelsavoService.Settings[])Embedded.ChangeTypeObject(typeof(Settings[]), typeof(Belsavo.BelsavoService.Settings[]), obj.GetArray());
        }

        /// <summary>
        /// Converts Settings from service object to business object.
        /// </summary>
        [ComVisible(false)]
        internal static SettingsCollection ConvertFromServiceObject(Belsavo.BelsavoService.Settings[] obj)
        {
            // The runtime type of obj is taken as the source type, so a null array throws here
            // instead of giving an empty collection.
            return new SettingsCollection((Settings[])Embedded.ChangeTypeObject(obj.GetType(), typeof(Settings[]), obj));
        }

        #endregion Objects Administration

        #region IDataCollection Members

        /// <summary>
        /// Gets the table where all items was loaded.
        /// </summary>
        [ComVisible(false)]
        public DataTable Table
        {
            get { return table; }
            set { table = value; }
        }

        /// <summary>
        /// Gets the item where object was saved. Allow save Collection as item.
        /// </summary>
        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            // Returning null means DatabaseService.LoadCollection cannot use this collection: the
            // first row it reads sets Row on this null and throws. An empty result never reaches
            // that point.
            return null;
        }


        /// <summary>
        /// Adds an item to the collection
        /// </summary>
        [ComVisible(false)]
        public object Add(object item)
        {
            // An object that is not a Settings becomes null through "as" and is added as a null
            // entry rather than raising an error.
            return this.Add(item as Settings);
        }

        /// <summary>
        /// Adds the System.ComponentModel.PropertyDescriptor to the indexes used for searching. 
        /// Not supported
        /// </summary>
        [ComVisible(false)]
        public void AddIndex(System.ComponentModel.PropertyDescriptor property)
        {
            // Binding-list search, sorting and AddNew all throw; the Supports and Allow properties
            // report false so that callers check first and do not reach these methods.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Creates a new object to the list. 
        /// Not supported
        /// </summary>
        [ComVisible(false)]
        public object AddNew()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets whether you can update items in the list. 
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool AllowEdit
        {
            // Reports false even though the List base still allows items to be changed directly.
            get { return false; }
        }

        /// <summary>
        /// Gets whether you can add items to the list using System.ComponentModel.IBindingList.AddNew(). 
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool AllowNew
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether you can remove items from the list, using System.Collections.IList.Remove(System.Object) 
        /// or System.Collections.IList.RemoveAt(System.Int32). 
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool AllowRemove
        {
            // Reports false even though the List base still allows Remove and RemoveAt directly.
            get { return false; }
        }

        /// <summary>
        /// Sorts the list based on a System.ComponentModel.PropertyDescriptor and a System.ComponentModel.ListSortDirection. 
        /// Not suported
        /// </summary>
        [ComVisible(false)]
        public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns the index of the row that has the given System.ComponentModel.PropertyDescriptor. 
        /// Not suported
        /// </summary>
        [ComVisible(false)]
        public int Find(System.ComponentModel.PropertyDescriptor property, object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets whether the items in the list are sorted.
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Occurs when the list changes or an item in the list changes. 
        /// Not suported
        /// </summary>
        public event System.ComponentModel.ListChangedEventHandler ListChanged;

        /// <summary>
        /// Removes the System.ComponentModel.PropertyDescriptor from the indexes used for searching. 
        /// Not suported
        /// </summary>
        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Removes any sort applied using System.ComponentModel.IBindingList.ApplySort(System.ComponentModel.PropertyDescriptor,System.ComponentModel.ListSortDirection). 
        /// Not suported
        /// </summary>
        [ComVisible(false)]
        public void RemoveSort()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the direction of the sort. 
        /// Not suported
        /// </summary>
        [ComVisible(false)]
        public System.ComponentModel.ListSortDirection SortDirection
        {
            // Reading this throws, even though IsSorted is false; callers must check
            // SupportsSorting before they touch it.
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Gets the System.ComponentModel.PropertyDescriptor that is being used for sorting. 
        /// Not suported
        /// </summary>
        [ComVisible(false)]
        public System.ComponentModel.PropertyDescriptor SortProperty
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Gets whether a System.ComponentModel.IBindingList.ListChanged event is raised when the list changes 
        /// or an item in the list changes.
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool SupportsChangeNotification
        {
            // Matches ListChanged, which is declared but never raised in this class.
            get { return false; }
        }

        /// <summary>
        /// Gets whether the list supports searching using the System.ComponentModel.IBindingList.Find(System.ComponentModel.PropertyDescriptor,System.Object) method. 
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool SupportsSearching
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the list supports sorting. 
        /// Returns false
        /// </summary>
        [ComVisible(false)]
        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion IDataCollection Members
    }
}
