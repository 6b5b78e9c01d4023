/*
 * Holds ViewerUser links for one company, is registered for COM under a ProgId, and can serve as
 * an IDataCollection target for a generic loader. Static helpers load the links of one viewer or
 * one user by external id, delete every link of a viewer, and convert arrays to and from the
 * BelsavoService proxy type. CompanyId flows from the collection into items made by Create or
 * CreateItem and, when the property is set, into every non-null item already in the list. The
 * constructors set only the collection's own field.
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
    [Guid("CFD0082F-D7D3-3AC4-834D-7C5AB8025942")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Kelp.Eat.Belsavo.ViewerUsers")]
    [XmlRoot("ViewerUserCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/ViewerUser", IsNullable = false)]
    public class ViewerUserCollection : List<ViewerUser>, IDataCollection
    {
        /// <summary>
        /// Read by Create and CreateItem; a value set through a constructor does not reach existing
        /// items.
        /// </summary>
        int companyId;
        #region Constructors
        public ViewerUserCollection() { }
        public ViewerUserCollection(int companyId)
        {
            this.companyId = companyId;
        }
        /// <summary>
        /// Items from the array are copied in order and keep their own CompanyId.
        /// </summary>
        public ViewerUserCollection(ViewerUser[] array, int companyId) : base(array) { this.companyId = companyId; }
        #endregion

        #region members

        public int CompanyId
        {
            get { return companyId; }
            set
            {
                companyId = value;
                // Skips nulls, which Add(object) can store when given an object that is not a
                // ViewerUser.
                foreach (ViewerUser item in this)
                    if (item != null)
                        item.CompanyId = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns the stored item so a COM caller can keep working with it; the list itself
        /// accepts null.
        /// </summary>
        public ViewerUser Add(ViewerUser rec)
        {
            base.Add(rec);
            return rec;
        }

        public void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// The new item carries this CompanyId but is not added to the list; call Add to keep it.
        /// </summary>
        public ViewerUser Create()
        {
            return new ViewerUser(CompanyId);
        }

        [ComVisible(false)]
        internal ViewerUser[] GetArray()
        {
            // Fills a new array of Count elements in list order.
            ViewerUser[] arr = new ViewerUser[this.Count];
            int i = 0;
            foreach (ViewerUser item in this)
                arr[i++] = item;
            return arr;
        }

        [ComVisible(false)]
        public static ViewerUserCollection GetViewerUserCollectionV(int companyId, int extViewerId)
        {
            // Loads the links of one viewer by its external id; for example, viewer ext id 11 in
            // company 3 filters on viewers.ext_id = 11 and users.company_id = 3.
            return GetViewerUserCollection(companyId, " viewers.ext_id = " + extViewerId);
        }

        [ComVisible(false)]
        public static ViewerUserCollection GetViewerUserCollectionU(int companyId, int extUserId)
        {
            return GetViewerUserCollection(companyId, "  users.ext_id = " + extUserId);
        }

        [ComVisible(false)]
        private static ViewerUserCollection GetViewerUserCollection(int companyId, string whereStatement)
        {
            // The left joins add ext_user_id and ext_viewer_id for SetProperty. The company filter
            // on users.company_id drops links whose user row is missing, since NULL never equals a
            // number. The caller's condition text follows where unchanged.
            string select = "select viewers_join_users.*," +
                            "  users.ext_id as ext_user_id ," +
                            "  viewers.ext_id as ext_viewer_id" +
                            " from viewers_join_users  " +
                            " left join users on users.user_id = viewers_join_users.user_id" +
                            " left join viewers on viewers.viewer_id = viewers_join_users.viewer_id where " + whereStatement +
                            "  and users.company_id = " + companyId;

            ViewerUserCollection viewerUsers = new ViewerUserCollection(companyId);
            // The loader gets an empty collection already set to companyId, so items made by
            // CreateItem are scoped to that company.
            DatabaseService.LoadCollection(select, viewerUsers);

            return viewerUsers;
        }

        [ComVisible(false)]
        public static void DeleteViewerUser(int companyId, int viewerId, bool isExternId, Connection con)
        {
            string sql = "delete from viewers_join_users ";
            sql += (isExternId == false) ? " where  viewer_id ="+ viewerId
                                         : " where viewer_id in (select viewer_id from viewers where company_id = " + companyId + " and ext_id ="+ viewerId +") ";
            SqlCommand com = new SqlCommand(sql, con.SqlConnection,con.Transaction);
            int upd = com.ExecuteNonQuery();
            if (upd == 0) // pokus o zmazanie neexistujucej
                Tools.TraceS.Trace.TraceData(TraceEventType.Information, 0,
                                 new Exception("Väzbu konta a užívateľa sa nepodarilo zmazať (v databáze sa už pravdepodobne nenachádza).",
                                               new Exception(sql)));
        }

        [ComVisible(false)]
        internal static Belsavo.BelsavoService.ViewerUser[] ConvertToServiceObject(ViewerUserCollection obj)
        {
            // GetArray's copy is converted from the local array type to the service proxy array
            // type.
            return (Belsavo.BelsavoService.ViewerUser[])Embedded.ChangeTypeObject(typeof(ViewerUser[]),
                                             typeof(Belsavo.BelsavoService.ViewerUser[]),
                                             obj.GetArray());
        }
        [ComVisible(false)]
        internal static ViewerUserCollection ConvertFromServiceObject(BelsavoService.ViewerUser[] obj, int companyId)
        {
            // A null obj throws at obj.GetType(). The converted items keep their CompanyId, while
            // the new collection gets companyId.
            return new ViewerUserCollection((ViewerUser[])Embedded.ChangeTypeObject(obj.GetType(), typeof(ViewerUser[]), obj), companyId);
        }

        #region IDataCollection Members
        /// <summary>
        /// Kept to satisfy IDataCollection; no member here reads it.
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
            // Same as Create, so loaded items carry this collection's CompanyId.
            return this.Create();
        }

        [ComVisible(false)]
        public object Add(object item)
        {
            // An object of another type becomes null through the as cast and is stored as a null
            // entry.
            return this.Add(item as ViewerUser);
        }

        /// <summary>
        /// AddNew and the sorting, searching and index members throw on each call, while the Allow,
        /// Supports and IsSorted flags return false to match.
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
        /// Not raised anywhere in this class, consistent with SupportsChangeNotification being
        /// false.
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
