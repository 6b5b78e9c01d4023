/*
 * Holds User records as a list that the data layer and COM callers can both use. The
 * GetUserCollection overloads build selects on the users table for one company. These can be
 * narrowed to one external user id and to the status rule, where true means status other than 1
 * and false means exactly 1. The public string overload runs the given command and fills a new
 * collection through DatabaseService.LoadCollection. ConvertToServiceObject and
 * ConvertFromServiceObject copy between this collection and a BelsavoService.User array through
 * Embedded.ChangeTypeObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Belsavo.Classes;
using Evlarix.Business.Services;

namespace Belsavo.Classes
{
    /// <summary>
    /// AutoDual generates a dual class interface for COM under the fixed Guid and ProgId; Add,
    /// Clear and Create are marked ComVisible(true), while the lookup, conversion and binding
    /// members are hidden with ComVisible(false).
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("140AA228-A2D8-33A7-8418-CABACAD344C9"), ProgId("Kelp.Eat.Belsavo.Users")]
    [XmlRoot("UserCollection", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/User", IsNullable = false)]
    public class UserCollection : List<User>, IDataCollection, IBindingList
    {
        /// <summary>
        /// Backing store of the IDataCollection Table property; it is null until the data layer
        /// assigns it.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public UserCollection() { }

        public UserCollection(User[] array)
            : base(array) { }
        [ComVisible(true)]
        public User Add(User rec)
        {
            // Returns the same user it adds, so a caller can add and keep using it in one
            // expression.
            base.Add(rec);
            return rec;
        }
        [ComVisible(true)]
        public new void Clear()
        {
            base.Clear();
        }
        [ComVisible(true)]
        public User Create()
        {
            // Returns a blank User without adding it.
            return new User();
        }
        [ComVisible(false)]
        public User[] GetArray()
        {
            User[] array = new User[Count];
            int i = 0;
            foreach (User user in this)
                array[i++] = user;

            return array;
        }
        [ComVisible(false)]
        public static UserCollection GetUserCollection(int companyId)
        {
            return GetUserCollection("select * from users where company_id = " + companyId);
        }
        [ComVisible(false)]
        public static UserCollection GetUserCollection(int companyId, int extUserId)
        {
            // Every row with that ext_id in the company is loaded, so the result can hold more
            // than one user.
            return GetUserCollection("select * from users where company_id = " + companyId + " and ext_id = " + extUserId);
        }
        [ComVisible(false)]
        public static UserCollection GetUserCollection(int companyId, int extUserId, bool changed)
        {
            // changed true keeps rows whose status is not 1, false keeps rows whose status is
            // exactly 1.
            return GetUserCollection("select * from users where company_id = " + companyId + " and  ext_id = " + extUserId + " and status " + (changed ? "<> 1" : "= 1"));
        }
        [ComVisible(false)]
        public static UserCollection GetUserCollection(int companyId, bool changed)
        {
            return GetUserCollection("select * from users where company_id = " + companyId + " and status " + (changed ? "<> 1" : "= 1"));
        }
        [ComVisible(false)]
        public static UserCollection GetUserCollection(string cmd)
        {
            // Public, so callers can run their own select; the text goes to LoadCollection as
            // given, and an empty collection comes back when no row matches.
            UserCollection collection = new UserCollection();
            DatabaseService.LoadCollection(cmd, collection);
            return collection;
        }
        [ComVisible(false)]
        internal static BelsavoService.User[] ConvertToServiceObject(UserCollection obj)
        {
          // GetArray flattens the list first; obj must not be null.
          return (BelsavoService.User[])Embedded.ChangeTypeObject(typeof(User[]), typeof(BelsavoService.User[]), obj.GetArray());
        }
        [ComVisible(false)]
        internal static UserCollection ConvertFromServiceObject(BelsavoService.User[] obj)
        {
            // The source type is read from obj at run time, and the converted array seeds a new
            // collection; obj must not be null.
            return new UserCollection((User[])Embedded.ChangeTypeObject(obj.GetType(), typeof(User[]), obj));
        }
        #region IDataCollection Members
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
            // Gives the data layer a blank User typed as IDataItem; it is not added.
            return new User();
        }
        [ComVisible(false)]
        public object Add(object item)
        {
            // The as cast turns anything that is not a User into null, which is then added and
            // returned.
            return Add(item as User);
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
