/*
 * Holds Menu records as a list that the data layer and COM callers can both use. The static
 * GetMenuCollection overloads build a select on the menu table for one company, optionally bounded
 * by the earliest and latest of a set of days. They hand the text and a new collection to
 * DatabaseService.LoadCollection. DeleteMenuCollection loads the stored menus for given days,
 * marks the matching ones with StatusCode.Delete, saves them through
 * DatabaseService.SaveCollection and logs each result. ConvertToServiceObject and
 * ConvertFromServiceObject copy between this collection and a BelsavoService.Menu array through
 * Embedded.ChangeTypeObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Belsavo.Classes;
using Belsavo.Classes.Log;
using System.Diagnostics;
using Evlarix.Business.Services;

namespace Belsavo.Classes
{

    /// <summary>
    /// AutoDual generates a dual class interface for COM under the fixed Guid and ProgId, and
    /// members marked ComVisible(false) stay out of it. XmlRoot sets the root element name and
    /// namespace used when XmlSerializer writes or reads the collection.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("00B1C07F-B83C-3777-9C62-5D2214712432"), ProgId("Kelp.Eat.Belsavo.Menus")]
    [XmlRoot("MenuCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Menu", IsNullable = false)]
    public class MenuCollection : List<Menu>, IDataCollection, IBindingList
    {

        /// <summary>
        /// Backing store of the IDataCollection Table property; it is null until the data layer
        /// assigns it.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public MenuCollection() { }

        public MenuCollection(Menu[] array)
            : base(array)
        { }
        /// <summary>
        /// Returns the same record it adds, so a caller can add and keep using it in one
        /// expression; a null record is added like any other, as List&lt;T&gt; allows.
        /// </summary>
        public Menu Add(Menu rec)
        {
            base.Add(rec);
            return rec;
        }
        /// <summary>
        /// Declared on this class with new, so it is a member of MenuCollection itself and not only
        /// of the generic base; it does exactly what List&lt;Menu&gt;.Clear does.
        /// </summary>
        public new void Clear()
        { 
            base.Clear();
        }
        /// <summary>
        /// Returns a blank Menu without adding it; the caller must pass it to Add to put it in the
        /// collection.
        /// </summary>
        public Menu Create()
        {
            return new Menu();
        }
        [ComVisible(false)]
        internal Menu[] GetArray()
        {
            // The array has exactly Count slots and gets the references in list order; the Menu
            // objects are shared, not copied, and an empty collection gives a zero-length array.
            Menu[] array = new Menu[Count];
            int i = 0;
            foreach (Menu menu in this)
                array[i++] = menu;

            return array;
        }
        [ComVisible(false)]
        public static MenuCollection GetMenuCollection(int companyId)
        {
            // Loads every menu row of the company, with no day filter.
            return GetMenuCollection("select * from menu where company_id = " + companyId);
        }
        [ComVisible(false)]
        public static MenuCollection GetMenuCollection(int companyId, DateTime[] days)
        {
            // A null or empty days array falls back to the unfiltered company load.
            if (days == null || days.Length == 0)
                return GetMenuCollection(companyId);
            // Both bounds start at the first element, so a one-day array gives min equal to max.
            DateTime max = days[0];
            DateTime min = days[0];
            // Only the two extremes are kept, so rows for dates between them come back too: for
            // days 3rd, 10th and 5th the range is 3rd to 10th, and the 4th and 6th to 9th are
            // loaded as well.
            foreach (DateTime day in days)
            {
                if (day > max)
                    max = day;
                if (day < min)
                    min = day;
            }
            // Dates use DatabaseService.SqlDateTimeFormat in the invariant culture, so the literal
            // does not depend on the thread's regional settings; min and max are formatted with
            // their time of day, as they are not cut to .Date here.
            string cmd = string.Format("select * from menu where company_id = {0} and day >= '{1}' and day <= '{2}' ", companyId, min.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture), max.ToString(DatabaseService.SqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture));
            return GetMenuCollection(cmd);
        }
        [ComVisible(false)]
        private static MenuCollection GetMenuCollection(string cmd)
        {
            // Shared end of the public overloads: makes an empty collection, lets LoadCollection
            // run cmd into it and returns it even when no row matched.
            MenuCollection collection = new MenuCollection();
            DatabaseService.LoadCollection(cmd, collection);
            return collection;
        }
        [ComVisible(false)]
        internal static BelsavoService.Menu[] ConvertToServiceObject(MenuCollection obj)
        {
            // GetArray flattens the list first; obj must not be null, since GetArray is called on
            // it.
            return (BelsavoService.Menu[])Embedded.ChangeTypeObject(typeof(Menu[]), typeof(BelsavoService.Menu[]), obj.GetArray());
        }
        [ComVisible(false)]
        internal static MenuCollection ConvertFromServiceObject(BelsavoService.Menu[] obj)
        {
            // The source type is read from obj at run time, and the converted Menu array seeds a
            // new collection through the array constructor; obj must not be null.
            return new MenuCollection((Menu[])Embedded.ChangeTypeObject(obj.GetType(), typeof(Menu[]), obj));
        }
        public static bool DeleteMenuCollection(Ident ident, int companyId, MenuCollection menu)
        {
            // Nothing to delete counts as success.
            if (menu == null || menu.Count == 0)
                return true;
            // Each menu is reduced to its calendar day with .Date; duplicate days are passed on as
            // they are.
            DateTime[] days = new DateTime[menu.Count];
            int i = 0;
            foreach (Menu me in menu)
                days[i++] = me.Day.Date;

            return DeleteMenuCollection(ident, companyId, days);
        }
        /// <summary>
        /// Returns true once the save and the logging finish, and false if anything in the try
        /// block throws, after logging the error with ident, companyId and days. With an empty days
        /// array the whole company's menus are loaded, but none match, so nothing is marked.
        /// </summary>
        public static bool DeleteMenuCollection(Ident ident, int companyId, DateTime[] days)
        {
            try
            {
                // The connection made here is not used; the load and the save below each make
                // their own.
                Evlarix.Business.Services.Connection.GetNewConnection();
                MenuCollection menu = GetMenuCollection(companyId, days);
                // The range load can return dates that are not in days, so each menu is marked
                // only when its .Date equals one of them; the others keep their status and are
                // saved unchanged.
                foreach (Menu me in menu)
                    if (Array.Exists(days, day => day.Date == me.Day.Date))
                        me.Status = StatusCode.Delete;

                ResultCollection results = DatabaseService.SaveCollection(menu);
                // Each result whose Item is a Menu gets that menu's ExtId as Tag before logging,
                // so the log can name the menu by its external id; other results keep their Tag.
                foreach (Result result in results)
                {
                    if (result.Item is Menu)
                        result.Tag = (result.Item as Menu).ExtId;
                }
                Classes.Log.LogService.LogResults(results, ident);
                return true;
            }
            catch (Exception err)
            {
                Classes.Log.LogService.Log(TraceEventType.Error, LogType.DatabaseAccess, LogSource.Order, 0, 
                    "Neznáma chyba pri vymazani jedalneho listka pred jeho naplnenim.", err, ident, companyId, days);
            }
            return false;
        }
        #region IDataCollection Members
        /// <summary>
        /// IDataCollection member; stores whatever the data layer assigns.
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
        /// <summary>
        /// Gives the data layer a blank Menu typed as IDataItem; like Create, it does not add it.
        /// </summary>
        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            return new Menu();
        }
        /// <summary>
        /// The as cast turns anything that is not a Menu into null, which is then added and
        /// returned.
        /// </summary>
        [ComVisible(false)]
        public object Add(object item)
        {
            return Add(item as Menu);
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
