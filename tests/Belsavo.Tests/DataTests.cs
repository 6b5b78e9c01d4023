/*
 * Tests the data layer without a database. The first test loads a user from a DataRow and checks
 * that its groups can be cleared. The second calls the private static DatabaseService.Delete
 * through reflection on a small parent and child graph. The Item classes used there record a
 * deletion in a field and never touch the Connection.
 */
using System;
using System.Data;
using System.Reflection;
using Belsavo.Classes;
using Evlarix.Business.Services;
using Xunit;

namespace Belsavo.Tests
{
    /// <summary>
    /// What the data layer reads and keeps before any SQL runs: rows loaded into items, a user's
    /// groups, and which children it deletes with their parent.
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void UserKeepsDenyPrintOrdersFromItsRowAndClearsItsGroups()
        {
            // Each column is typed object, so the row can hold any value; every column except
            // deny_print_orders stays DBNull in the new row.
            DataTable table = new DataTable();
            foreach (string column in ("user_id company_id ext_id status defOrderQuantity maxOrderQuantity def_menu_no name surname email password " +
                "user_no active allow_not_ordering system_type ordered_days kredit min_kredit disp_kredit no_account end_date start_date deny_print_orders").Split(' '))
                table.Columns.Add(column, typeof(object));
            // The row is never added to the table, but a detached row can still be read, which is
            // all SetProperty needs.
            DataRow row = table.NewRow();
            row["deny_print_orders"] = true;

            User user = new User();
            user.SetProperty(row);
            Assert.True(user.DenyPrintOrders);

            // One group is added first (id 3, valid for all of 2008), so the clear has something
            // to remove.
            user.AddUserGroupParam(3, true, new DateTime(2008, 1, 1), new DateTime(2008, 12, 31));
            user.ClearUserGroups();
            Assert.Equal(0, user.CountUserGroups);
        }

        /// <summary>
        /// Child is marked NoDelete(true), yet the second test expects it to be deleted with its
        /// parent.
        /// </summary>
        [NoDelete(true)]
        public class Child : Item { }

        /// <summary>
        /// Save does nothing and Delete only sets Deleted. The test can therefore read what was
        /// deleted, and a null Connection is never used.
        /// </summary>
        public class Item : IDataItem
        {
            public bool Deleted;
            public DataRow Row { get; set; }
            public void SetProperty(DataRow row) { }
            public bool CanSave { get { return true; } }
            public bool CanDelete { get { return true; } }
            public void Save(Connection con) { }
            public void Delete(Connection con) { Deleted = true; }
        }

        public class Parent : Item
        {
            private Child child = new Child();
            public Child Child { get { return child; } }
        }

        [Fact]
        public void ChildWhoseTypeSaysNoDeleteTrueIsDeletedWithItsParent()
        {
            Parent parent = new Parent();
            // Delete is private and static, so it is found by reflection with its exact parameter
            // list, IDataItem then Connection.
            MethodInfo delete = typeof(DatabaseService).GetMethod("Delete", BindingFlags.NonPublic | BindingFlags.Static, null,
                new Type[] { typeof(IDataItem), typeof(Connection) }, null);
            ResultCollection results = (ResultCollection)delete.Invoke(null, new object[] { parent, null });

            Assert.False(results.ExistError);
            Assert.True(parent.Deleted);
            Assert.True(parent.Child.Deleted);
        }
    }
}
