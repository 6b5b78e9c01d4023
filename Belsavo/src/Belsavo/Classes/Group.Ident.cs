/*
 * Adds to the Group class a text identifier, which is trimmed whenever it is set, and a user id
 * that is hidden from COM clients.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Tools.TraceS;

using Belsavo.BelsavoService;
using Evlarix.Business.Services;
using System.Runtime.InteropServices;

namespace Belsavo.Classes
{
    public partial class Group : IDataItem
    {
        private String ident;

        private int userId;

        public String Ident
        {
            get { return ident; }
            // Trim is called on the incoming value, so assigning null throws a
            // NullReferenceException instead of storing null.
            set { ident = value.Trim(); }
        }

        [ComVisible(false)]
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }
    }
}
