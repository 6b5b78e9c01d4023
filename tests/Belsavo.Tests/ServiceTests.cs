/*
 * Exercises Embedded, the host-side client of the canteen web service, against one in-process
 * BelsavoServiceStandIn shared by every test in the class. Each test except the first gets its own
 * account through FreeRegistration, so the data it sends and reads back is kept apart under its
 * own login. Set* calls upload what the Add* calls collected. Get* calls replace the matching
 * Embedded list with what the service returns, and the tests check those lists. Kept reads the
 * service's own store for a login, so a test can see what actually arrived without going back
 * through Embedded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using Belsavo.Classes;
using BelsavoService;
using Xunit;

using Menu = Belsavo.Classes.Menu;

namespace Belsavo.Tests
{
    // Embedded's jobs against the web canteen's service stand-in (in-process, on a free port of 127.0.0.1).
    public class ServiceTests
    {
        /// <summary>
        /// Static, so one service with one port serves every test in the class; port 0 lets it take
        /// a free port, and Start returns the running instance so it can be kept in one expression.
        /// </summary>
        private static readonly BelsavoServiceStandIn Service = new BelsavoServiceStandIn(0).Start();

        public ServiceTests()
        {
            // Runs before each test; the default thread culture also covers threads started later,
            // such as the reminder's, so all of them format with sk-SK.
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("sk-SK");
        }

        [Fact]
        public void RegistersTestsTheAccountAndRefusesWrongCredentials()
        {
            // Empty login and password: the account does not exist until FreeRegistration creates
            // it and fills Ident.Login.
            Embedded e = new Embedded();
            e.Initialize("", "", "1.0", Service.Url);
            Assert.Equal("Hello World", e.HelloWorld());
            // The company name set before registration is sent with it, as the Kept check that
            // follows shows.
            e.Company.Name = "Jedáleň Sever";
            e.FreeRegistration();
            Assert.Equal("Jedáleň Sever", Kept(e.Ident.Login, "Company", "Name"));
            Assert.Equal("Účet " + e.Ident.Login + " je platný.", e.TestAccount());

            Embedded wrong = new Embedded();
            // The password goes in Base64 of its Encoding.Default bytes, in the same form as
            // Ident.PasswordBase, so only its value is wrong here.
            wrong.Initialize(e.Ident.Login, Convert.ToBase64String(Encoding.Default.GetBytes("zlé")), "1.0", Service.Url);
            // The refusal comes back as a BelsavoException carrying the service's Slovak message,
            // raised on the first call that needs the login.
            Assert.Equal("Nesprávne prihlasovacie meno alebo heslo.", Assert.Throws<BelsavoException>(() => wrong.GetUsers1()).Message);
        }

        [Fact]
        public void GetCallsFilterByIdsDatesAndChangedFlags()
        {
            Embedded e = Registered();
            DateTime d = new DateTime(2024, 5, 13);
            foreach (int i in new[] { 1, 2 })
            {
                // Item 1 of each kind is sent as Loaded and item 2 as Changed, so the asserts
                // below can show which filters react to the status.
                StatusCode status = i == 1 ? StatusCode.Loaded : StatusCode.Changed;
                e.AddUser(new User { ExtId = i, Name = "U" + i, Status = status });
                e.AddViewer(new Viewer { ExtId = i, Name = "V" + i, Status = status });
                e.AddHistory(new History { ExtUserId = i, Day = d.AddDays(i) });
            }
            // the host's orders are kept as Loaded whatever their status; the web's own stay New (quantity tells them apart)
            e.AddOrder(new Order { ExtId = 1, ExtUserId = 7, Day = d, Quantity = 1, Status = StatusCode.Loaded });
            e.AddOrder(new Order { ExtId = 2, ExtUserId = 7, Day = d.AddDays(2), Quantity = 2, Status = StatusCode.New });
            e.SetUsers();
            e.SetViewers();
            e.SetHistory();
            e.SetOrders();
            // Orders the web side adds for this login. The first field is the user (7 or 8), the
            // day is 2024-05-15 (d plus 2 days), and the last field is the quantity (3 and 4); the
            // orders lambda identifies orders by that quantity.
            Service.AddWebOrder(e.Ident.Login, "7 2024-05-15 1 3");
            Service.AddWebOrder(e.Ident.Login, "8 2024-05-15 1 4");

            e.GetUsers1();
            Assert.Equal("1,2", string.Join(",", e.Users.Select(u => u.ExtId)));
            e.GetUsers2(2);
            Assert.Equal("U2", e.Users.Single().Name);
            e.GetUsers3(2, false);
            Assert.Equal("U2", e.Users.Single().Name);
            // True asks only for changed users and none come back, though U2 was sent as Changed,
            // because what the host sent is kept as unchanged.
            e.GetUsers4(true);
            Assert.Empty(e.Users);
            e.GetViewers1();
            Assert.Equal("V1,V2", string.Join(",", e.Viewers.Select(v => v.Name)));
            e.GetViewers2(1);
            Assert.Equal("V1", e.Viewers.Single().Name);
            e.GetViewers3(2, true);
            Assert.Empty(e.Viewers);
            e.GetViewers4(false);
            Assert.Equal("V1,V2", string.Join(",", e.Viewers.Select(v => v.Name)));
            e.GetHistory1();
            Assert.Equal(2, e.History.Count);
            // Bounds are compared by date, so 12:00 on the 15th (d + 2.5) still takes the history
            // of the 15th, which belongs to user 2; user 1's history on the 14th does not.
            e.GetHistory2(d.AddDays(2.5), d.AddDays(3));
            Assert.Equal(2, e.History.Single().ExtUserId);

            Func<string> orders = () => string.Join(",", e.Orders.Select(o => o.Quantity));
            // For user 7 this gives the host's orders 1 and 2 and the web order with quantity 3;
            // the web order of user 8 is left out.
            e.GetOrders1(7);
            Assert.Equal("1,2,3", orders());
            // The range is the 14th to the 15th, so order 1 on the 13th drops out, while order 2
            // and the web order, both on the 15th, remain.
            e.GetOrders2(7, d.AddDays(1), d.AddDays(2));
            Assert.Equal("2,3", orders());
            e.GetOrders3(7, true);
            Assert.Equal("3", orders());
            // User 8's only order is on the 15th, outside the range of the 13th to the 14th, so
            // the list comes back empty.
            e.GetOrders4(8, true, d, d.AddDays(1));
            Assert.Equal("", orders());
            // As with history, 12:00 on the 13th still covers order 1 on the 13th.
            e.GetOrders5(d.AddHours(12), d.AddDays(1));
            Assert.Equal("1", orders());
            e.GetOrders6(true, d, d.AddDays(2));
            Assert.Equal("3,4", orders());
            // False returns only the host's own orders (1, 2); true returns only the web's (3, 4),
            // as GetOrders6 above shows.
            e.GetOrders7(false);
            Assert.Equal("1,2", orders());
            e.GetDataChanges1();
            // The two changes counted are the two web orders, which no one has taken yet.
            Assert.Equal(2, e.DataChanges.ChangedOrdersCount);
            // the web orders taken and sent back as Loaded match the kept ones by user, kind, menu number and day
            e.GetOrders7(true);
            // Marking them Loaded before sending them back tells the service they were taken,
            // which clears the change count.
            foreach (Order o in e.Orders)
            {
                o.Status = StatusCode.Loaded;
            }
            e.SetOrders();
            e.GetDataChanges1();
            Assert.Equal(0, e.DataChanges.ChangedOrdersCount);
            e.GetOrders7(false);
            // The sent-back web orders now count among the host's orders.
            Assert.Equal("1,2,3,4", orders());
        }

        [Fact]
        public void SetCallsSendWhatIsReadBackOrKeptByTheService()
        {
            Embedded e = Registered();
            string login = e.Ident.Login;
            // Every field is filled so the whole-object comparison below checks that each of them
            // survives the round trip.
            User user = new User { ExtId = 3, Name = "Ján", Surname = "Novák", Email = "jan@jedalen.sk", UserNo = "007", Active = true, Kredit = 12.5m, StartDate = new DateTime(2024, 1, 1), Status = StatusCode.Changed };
            Order order = new Order { ExtId = 4, ExtUserId = 3, ExtKindId = 1, ExtMenuId = 2, ExtPaperId = 3, Quantity = 2, QuantityOut = 1, MenuNo = 1, TerminalId = 7, Day = new DateTime(2024, 5, 16), UpdateDate = new DateTime(2024, 5, 15, 10, 30, 0), Status = StatusCode.Changed };
            e.AddUser(user);
            e.AddOrder(order);
            e.SetUsers();
            e.SetOrders();
            e.GetUsers1();
            // The read-back copies come back as Loaded, so the local objects get the same status
            // before comparing; every other serialized property must match exactly.
            user.Status = order.Status = StatusCode.Loaded;
            Assert.Equal(Xml(user), Xml(e.Users.Single()));
            e.GetOrders1(3);
            Assert.Equal(Xml(order), Xml(e.Orders.Single()));

            // Company is the object Embedded holds, so editing it in place is what SetCompany
            // sends.
            Company company = e.Company;
            company.Name = "Jedáleň Stred";
            company.Street = "Hlavná 1";
            company.City = "Žilina";
            company.Ico = "12345678";
            company.Ident = "ID-1";
            company.LogicIdent = "L-1";
            company.Active = true;
            company.OrderedDays = 14;
            e.SetCompany();
            Assert.Equal("Jedáleň Stred|Hlavná 1|Žilina|12345678|14", string.Join("|", new[] { "Name", "Street", "City", "Ico", "OrderedDays" }.Select(f => Kept(login, "Company", f))));
            e.GetSettings();
            // Ident, LogicIdent and Active sent with the company come back through GetSettings
            // rather than as Company fields.
            Assert.Equal("ID-1|L-1|True", e.Settings.Ident + "|" + e.Settings.LogicIdent + "|" + e.Settings.Active);

            e.AddKind(new Kind { ExtId = 1, Name = "Polievka" });
            e.AddMenu(new Menu { ExtId = 2, ExtKindId = 1, Name = "Gulášová", Day = new DateTime(2024, 5, 16) });
            e.AddPaper(new Paper { ExtId = 3, PaperNo = "P-3", Price = 2.5m });
            e.AddGroup(new Group { ExtId = 4, Name = "Zamestnanci" });
            e.AddNorm(new Norm { ExtId = 5, ExtKindId = 1, Price = 1.8m });
            e.AddSpecialDay(new SpecialDay { ExtId = 6, Name = "Sviatok" });
            e.AddTerminal(new Terminal { ExtId = 7, SerialNo = "SN7" });
            // Takes the limit, its period and a status as an int.
            e.AddOrderLimit2(20, OrderLimitType.Week, (int)StatusCode.New);
            e.SetKinds();
            e.SetMenu();
            e.SetPapers();
            e.SetGroups();
            e.SetNorms();
            e.SetSpecialDays();
            e.SetTerminals();
            e.SetOrderLimits();
            // The norm price appears as 1.8 under sk-SK, where the culture would write 1,8, so the
            // kept values use invariant formatting.
            Assert.Equal("Polievka Gulášová P-3 Zamestnanci 1.8 Sviatok SN7 Week:20", string.Join(" ", Kept(login, "Kinds", "Name"),
                Kept(login, "Menu", "Name"), Kept(login, "Papers", "PaperNo"), Kept(login, "Groups", "Name"), Kept(login, "Norms", "Price"),
                Kept(login, "SpecialDays", "Name"), Kept(login, "Terminals", "SerialNo"), Kept(login, "OrderLimits", "OrderLimitType") + ":" + Kept(login, "OrderLimits", "Limit")));

            Viewer viewer = new Viewer { ExtId = 8, Name = "Rodič" };
            e.AddViewer(viewer);
            e.SetViewers();
            viewer.Name = "Iný";
            viewer.Status = StatusCode.Loaded;
            // Only the status travels: the local rename to Iný is not sent, so the service keeps
            // Rodič with the new status Loaded.
            e.SetViewersStatuses();
            e.GetViewers1();
            Assert.Equal("Rodič Loaded", e.Viewers.Single().Name + " " + e.Viewers.Single().Status);

            e.AddHistory(new History { ExtUserId = 3, ExtKindId = 1, Quantity = 1, Day = new DateTime(2024, 5, 16) });
            e.SetHistory();
            e.GetHistory1();
            Assert.Single(e.History);
            // Deletes the login's whole history, so the read that follows returns none.
            e.DeleteHistory();
            e.GetHistory1();
            Assert.Empty(e.History);
        }

        [Fact]
        public void EatMenuSaveToDBSendsTheFilesKindsGroupsMenuSpecialDaysAndCompany()
        {
            Embedded registered = Registered();
            // A second, unregistered Embedded serves only to build the XML document from its
            // collections and company.
            Embedded source = new Embedded();
            source.AddKind(new Kind { ExtId = 1, Name = "Polievka" });
            source.AddGroup(new Group { ExtId = 2, Name = "Študenti" });
            source.AddMenu(new Menu { ExtId = 3, ExtKindId = 1, Name = "Fazuľová", Day = new DateTime(2024, 5, 16) });
            source.AddSpecialDay(new SpecialDay { ExtId = 4, Name = "Sviatok", Day = new DateTime(2024, 5, 1) });
            source.Company.Name = "Jedáleň Juh";
            string xml = source.SaveToXml(false);

            // A third Embedded sends that XML under the registered account's login and password,
            // so the data lands under that login and not under any of the three objects.
            new Embedded().EatMenuSaveToDB(xml, Service.Url, registered.Ident.Login, registered.Ident.PasswordBase);
            string login = registered.Ident.Login;
            Assert.Equal("Polievka Študenti Fazuľová Sviatok Jedáleň Juh", string.Join(" ", Kept(login, "Kinds", "Name"), Kept(login, "Groups", "Name"),
                Kept(login, "Menu", "Name"), Kept(login, "SpecialDays", "Name"), Kept(login, "Company", "Name")));
        }

        [Fact]
        public void ReminderReportsWebOrdersUntilStopped()
        {
            Embedded e = Registered();
            // One order of today is sent as New and one web order is added, so the reminder has an
            // order to report.
            e.AddOrder(new Order { ExtId = 1, ExtUserId = 1, Day = DateTime.Today, Status = StatusCode.New });
            e.SetOrders();
            Service.AddWebOrder(e.Ident.Login, "1 2024-05-16 1 1");
            List<string> reminds = new List<string>();
            e.StartReminder(100);
            // Subscribed after start; the lock is needed because the handler and the waiting loop
            // below can run on different threads.
            e.Reminder.Remind += message => { lock (reminds) reminds.Add(message); };
            // Waits up to 10 seconds in steps of 20 ms, stopping at the first message; DoEvents
            // keeps this thread's message queue moving meanwhile.
            for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end && Count(reminds) == 0; Thread.Sleep(20))
            {
                Application.DoEvents();
            }
            // The message ends with the number of orders it found, here the one web order.
            Assert.EndsWith("Počet: 1", reminds.First());

            e.StopReminder();
            // Lets anything already under way finish, so seen counts every message raised before
            // the stop.
            Thread.Sleep(600);
            int seen = Count(reminds);
            // Waking the reminder through Ars after the stop must not raise another message.
            e.Reminder.Ars.Set();
            Thread.Sleep(600);
            Assert.Equal(seen, Count(reminds));
        }

        private static Embedded Registered()
        {
            Embedded e = new Embedded();
            e.Initialize("", "", "1.0", Service.Url);
            e.FreeRegistration();
            return e;
        }

        private static string Kept(string login, string kind, string field)
        {
            // Joins, with commas, the named child element of each item kept for the login and
            // kind; with one item there is one value, and a missing field makes First throw.
            return string.Join(",", Service.Kept(login, kind).Select(i => i.Elements().First(f => f.Name.LocalName == field).Value));
        }

        private static string Xml(object o)
        {
            StringWriter writer = new StringWriter();
            // Whole-object comparison: two objects match when XmlSerializer writes the same text
            // for both.
            new XmlSerializer(o.GetType()).Serialize(writer, o);
            return writer.ToString();
        }

        private static int Count(List<string> list)
        {
            // Takes the same lock as the Remind handler, so the count is read consistently.
            lock (list)
            {
                return list.Count;
            }
        }
    }
}
