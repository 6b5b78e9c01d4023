/*
 * Holds a list of MenuGroup links for one company, exposes it to COM under a ProgId, and lets a
 * generic loader fill it through IDataCollection. Static methods load the links of one group or
 * one menu by external id, delete all links of a menu, and convert arrays to and from the
 * BelsavoService proxy type through Embedded.ChangeTypeObject. The collection's company id is
 * handed to items made by Create and CreateItem and pushed to existing items when CompanyId is
 * set, so their Save and Delete calls scope ext_id lookups to that company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Belsavo.Classes.Log;
using Belsavo.BelsavoService;
using Evlarix.Business.Services;
using Tools.TraceS;

namespace Belsavo.Classes
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [XmlRoot("MenuGroupCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/MenuGroup", IsNullable = false)]
    [Guid("689310F2-DF15-3452-9DF6-5CA246856782")]
    [ProgId("Kelp.Eat.Belsavo.MenuGroups")]
    public class MenuGroupCollection : List<MenuGroup>, IDataCollection
    {
        /// <summary>
        /// The constructors set this field without touching the items; only the CompanyId setter
        /// pushes a value down to them.
        /// </summary>
        int companyId;
        #region Constructors
        public MenuGroupCollection() { }
        public MenuGroupCollection(int companyId)
        {
            this.companyId = companyId;
        }
        /// <summary>
        /// Copies the array's items in order. Each item keeps its own CompanyId, because this
        /// constructor sets the field rather than the property.
        /// </summary>
        public MenuGroupCollection(MenuGroup[] array, int companyId) : base(array) { this.companyId = companyId; }
        #endregion

        #region members

        public int CompanyId
        {
            get { return companyId; }
            set
            {
                // Null entries are skipped, such as the ones Add(object) stores for an object that
                // is not a MenuGroup.
                companyId = value;
                foreach (MenuGroup item in this)
                    if (item != null)
                        item.CompanyId = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns the added item so callers, COM clients included, can keep working with it; a
        /// null is stored as is.
        /// </summary>
        public MenuGroup Add(MenuGroup rec)
        {
            base.Add(rec);
            return rec;
        }

        public void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Makes an item for this company without adding it to the list.
        /// </summary>
        public MenuGroup Create()
        {
            return new MenuGroup(CompanyId);
        }

        [ComVisible(false)]
        internal MenuGroup[] GetArray()
        {
            // Copies the items in list order into a new array sized to Count.
            MenuGroup[] arr = new MenuGroup[this.Count];
            int i = 0;
            foreach (MenuGroup item in this)
                arr[i++] = item;
            return arr;
        }

        [ComVisible(false)]
        public static MenuGroupCollection GetMenuGroupCollectionG(int companyId, int extGroupId)
        {
            // Loads the links of the group with external id extGroupId; for example, company 3 and
            // id 12 filter on groups.ext_id = 12 and menu.company_id = 3.
            return GetMenuGroupCollection(companyId, " groups.ext_id = " + extGroupId);
        }

        [ComVisible(false)]
        public static MenuGroupCollection GetMenuGroupCollectionU(int companyId, int extMenuId)
        {
            return GetMenuGroupCollection(companyId, "  menu.ext_id = " + extMenuId);
        }

        [ComVisible(false)]
        private static MenuGroupCollection GetMenuGroupCollection(int companyId, string whereStatement)
        {
            // The left joins supply ext_menu_id and ext_group_id for SetProperty. Because the
            // company filter is on menu.company_id, a link whose menu row is missing yields NULL
            // there and is dropped. The caller's condition text is appended directly after where.
            string select = "select menu_join_groups.*," +
                            "  menu.ext_id as ext_menu_id ," +
                            "  groups.ext_id as ext_group_id" +
                            " from menu_join_groups  " +
                            " left join menu on menu.menu_id = menu_join_groups.menu_id" +
                            " left join groups on groups.group_id = menu_join_groups.group_id where " + whereStatement +
                            "  and menu.company_id = " + companyId;

            MenuGroupCollection menuGroups = new MenuGroupCollection(companyId);
            // DatabaseService.LoadCollection receives the query and an empty collection that
            // already carries companyId for the items it creates.
            DatabaseService.LoadCollection(select, menuGroups);

            return menuGroups;
        }

        [ComVisible(false)]
        public static void DeleteMenuGroup(int companyId, int menuId, bool isExternId, Connection con)
        {
            string sql = "delete from menu_join_groups ";
            sql += (isExternId == false) ? " where  menu_id ="+ menuId
                                         : " where menu_id in (select menu_id from menu where company_id = " + companyId + " and ext_id =" + menuId+ ") ";
            SqlCommand com = new SqlCommand(sql, con.SqlConnection, con.Transaction);
            int upd = com.ExecuteNonQuery();
            if (upd == 0) // pokus o zmazanie neexistujucej
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0,
                                 new Exception("Väzbu skupiny a jedla sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",
                                               new Exception(sql)));
        }

        [ComVisible(false)]
        internal static Belsavo.BelsavoService.MenuGroup[] ConvertToServiceObject(MenuGroupCollection obj)
        {
            // Passes a fresh array from GetArray together with the source and target array types.
            return (Belsavo.BelsavoService.MenuGroup[])Embedded.ChangeTypeObject(typeof(MenuGroup[]),
                                             typeof(Belsavo.BelsavoService.MenuGroup[]),
                                             obj.GetArray());
        }
        [ComVisible(false)]
        internal static MenuGroupCollection ConvertFromServiceObject(BelsavoService.MenuGroup[] obj, int companyId)
        {
            // obj.GetType() dereferences obj, so a null array throws here. The converted items
            // keep whatever CompanyId they carry; only the collection's field is set.
            return new MenuGroupCollection((MenuGroup[])Embedded.ChangeTypeObject(obj.GetType(), typeof(MenuGroup[]), obj), companyId);
        }

        #region IDataCollection Members
        /// <summary>
        /// Stored for IDataCollection; nothing in this class reads it.
        /// </summary>
        private DataTable m_table;

        [ComVisible(false)]
        public DataTable Table
        {
            get
            {
                return m_table;
            }
            set
            {
                m_table = value;
            }
        }

        [ComVisible(false)]
        public IDataItem CreateItem()
        {
            // Items built for a loader get this collection's CompanyId.
            return new MenuGroup(CompanyId);
        }

        [ComVisible(false)]
        public object Add(object item)
        {
            // The as cast turns an object of another type into null, and that null is then added
            // to the list.
            return this.Add(item as MenuGroup);
        }

        /// <summary>
        /// Sorting, searching, indexing and AddNew throw on every call, matching the false values
        /// that the Allow, Supports and IsSorted members report.
        /// </summary>
        [ComVisible(false)]
        public void AddIndex(System.ComponentModel.PropertyDescriptor property)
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
        public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        [ComVisible(false)]
        public int Find(System.ComponentModel.PropertyDescriptor property, object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        [ComVisible(false)]
        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing in this class raises the event, in line with SupportsChangeNotification
        /// returning false.
        /// </summary>
        public event System.ComponentModel.ListChangedEventHandler ListChanged;

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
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
        public System.ComponentModel.PropertyDescriptor SortProperty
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
