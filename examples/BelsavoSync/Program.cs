// Example host program: does what a canteen program does with Kelp.Eat.Belsavo.Embedded, one sync with the
// web canteen's service: sends a user and an order, reads them back, then the orders diners placed on the web.
// Run: BelsavoSync.exe <serviceUrl> <login> <password>
using System;
using System.Globalization;
using System.Text;
using System.Threading;

using Belsavo;
using Belsavo.Classes;

namespace BelsavoSync
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exit codes: 1 for missing arguments, 2 for a BelsavoException, and 0 after a full
            // sync; other exceptions are not caught.
            if (args.Length < 3)
            {
                Console.WriteLine("BelsavoSync.exe <serviceUrl> <login> <password>");
                return 1;
            }
            // Slovak culture applies to the whole thread, so the {3:d} dates and the other
            // formatting below follow sk-SK.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sk-SK");
            Embedded embedded = new Embedded();
            embedded.ShowProgressBar = false;
            try
            {
                embedded.Initialize(args[1], Convert.ToBase64String(Encoding.Default.GetBytes(args[2])), "1.0", args[0]);
                Console.WriteLine("HelloWorld: " + embedded.HelloWorld());
                Console.WriteLine("TestAccount: " + embedded.TestAccount());

                // ExtId 7 is the key that the order's ExtUserId and the later GetOrders3 call
                // refer to.
                User user = embedded.CreateUser();
                user.ExtId = 7;
                user.Name = "Ján";
                user.Surname = "Novák";
                user.Active = true;
                embedded.AddUser(user);
                embedded.SetUsers();

                Order order = embedded.CreateOrder();
                order.ExtId = 1;
                order.ExtUserId = 7;
                order.ExtKindId = 2;
                order.Day = DateTime.Today.AddDays(1);
                order.Quantity = 1;
                order.Status = StatusCode.New;
                embedded.AddOrder(order);
                embedded.SetOrders();

                embedded.GetUsers1();
                foreach (User u in embedded.Users)
                {
                    Console.WriteLine("User {0}: {1} {2}, active {3}", u.ExtId, u.Name, u.Surname, u.Active);
                }
                embedded.GetOrders3(7, false);
                foreach (Order o in embedded.Orders)
                {
                    Console.WriteLine("Order {0} read back: user {1}, kind {2}, {3:d}, quantity {4}, {5}", o.ExtId, o.ExtUserId, o.ExtKindId, o.Day, o.Quantity, o.Status);
                }
                embedded.GetOrders7(true);
                foreach (Order o in embedded.Orders)
                {
                    Console.WriteLine("Changed order on the web: user {0}, kind {1}, {2:d}, quantity {3}, {4}", o.ExtUserId, o.ExtKindId, o.Day, o.Quantity, o.Status);
                }
                embedded.GetSettings();
                Console.WriteLine("Settings: ident '{0}', logic ident '{1}', active {2}",
                    embedded.Settings.Ident, embedded.Settings.LogicIdent, embedded.Settings.Active);
                embedded.GetDataChanges1();
                Console.WriteLine("Changed orders on the web: " + embedded.DataChanges.ChangedOrdersCount);
                return 0;
            }
            catch (BelsavoException ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                return 2;
            }
        }
    }
}
