using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Comm;
using Dalbevan;
using Dalbevan.Classes;
using Terminal;
using Tools.Xml.Serialization;
using Xunit;
using Day = Dalbevan.Classes.Day;
using Menu = Dalbevan.Classes.Menu;
using PassedRecord = Dalbevan.Classes.PassedRecord;
using Record = Dalbevan.Classes.Record;
using User = Dalbevan.Classes.User;

namespace Dalbevan.Tests
{
    /// <summary>
    /// EmbeddedDalbevan driven as a host program drives it (the XML settings, then its methods), against the terminal
    /// stand-in on 127.0.0.1.
    /// </summary>
    public class EmbeddedDalbevanTests : IDisposable
    {
        /// <summary>
        /// A passed record of a dispensing terminal in its fixed-width layout, decoded by the
        /// assert in MenuPassedAndBookedRecordsFoodKindAndTables.
        /// </summary>
        const string Passed = "0F0266A16C  1210808110830?0";
        const string Booked = "B000000000010027080812121080811083015";
        /// <summary>
        /// No record files are given, so the tests fill its record lists directly.
        /// </summary>
        readonly TerminalStandIn terminal = new TerminalStandIn(0, "admin", null, null).Start();
        readonly EmbeddedDalbevan dalbevan = new EmbeddedDalbevan();

        public EmbeddedDalbevanTests()
        {
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("sk-SK");
        }

        public void Dispose()
        {
            terminal.Stop();
        }

        /// <summary>
        /// Web synchronisation is switched on only for ordering terminals; a wrong password can be
        /// passed to test the refused login.
        /// </summary>
        string Xml(ApplicationType type, string password = "admin")
        {
            Config config = new Config();
            config.EECPSettings.IpAddress = "127.0.0.1";
            config.EECPSettings.IpPort = terminal.Port;
            config.EECPSettings.PasswordValue = password;
            config.EECPSettings.ApplicationType = type;
            // Following the Order type, the same property as the terminal settings tests set on
            // their own.
            config.EECPSettings.WebSynchronization = type == ApplicationType.Order;
            return Serialization.SerializeToStr(config, typeof(Config));
        }

        void Open(ApplicationType type)
        {
            dalbevan.Initialize(Xml(type));
            dalbevan.Login();
        }

        static Menu NewMenu(EmbeddedDalbevan dalbevan, bool norm)
        {
            Menu menu = dalbevan.CreateMenu();
            // A norm takes a price (1.50) and a menu item takes a time and a name, both for 11
            // August 2008.
            if (norm)
                menu.SetNorm(new DateTime(2008, 8, 11), 1, 5, 1.50m);
            else
                menu.SetMenu(new DateTime(2008, 8, 11), 1, 2, new DateTime(2008, 8, 10, 14, 0, 0), "Rezeň");
            return menu;
        }

        static string PressInConfig(EmbeddedDalbevan dalbevan, bool ok)
        {
            // A WinForms timer ticks on the UI thread, so it can close the modal dialog while
            // ShowConfig blocks in its own message loop.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form is ConfigForm)
                    {
                        // Stopped before the click, so a later tick cannot press a button a second
                        // time.
                        timer.Stop();
                        ((Button)(ok ? form.AcceptButton : form.CancelButton)).PerformClick();
                        return;
                    }
            };
            timer.Start();
            // Returns the dialog's XML on OK and an empty string on Cancel; the timer is disposed
            // either way.
            try { return dalbevan.ShowConfig(); }
            finally { timer.Dispose(); }
        }

        [Fact]
        public void SettingsReachTheTerminalAndTheDialogReturnsThem()
        {
            string xml = Xml(ApplicationType.Pass);
            dalbevan.Initialize(xml);
            // Config paths name a property, with the index in brackets being the food kind's id.
            dalbevan.AddConfig("FoodKinds[1].ButtonNo", (object)1);
            dalbevan.AddConfig("FoodKinds[1].ActivatingTime", "8:00");
            dalbevan.AddConfig("FoodKinds[1].Text", "Raňajky");
            dalbevan.SendChangedSettings();
            // SendChangedSettings sent the three changes as a single FKN1 entry: button 1, time
            // 0800, text without diacritics.
            Assert.Contains(new KeyValuePair<string, string>("FKN1", "10800Ranajky"), terminal.Config);

            // Initializing again starts from the XML's values, and SendAllSettings then sends the
            // defaults too, DESS among them.
            dalbevan.Initialize(xml);
            dalbevan.SendAllSettings();
            Assert.Contains(new KeyValuePair<string, string>("DESS", "6000"), terminal.Config);

            // OK returns the settings as XML, which ConvertXmlToConfig reads back with the same
            // port.
            Assert.Equal(terminal.Port, dalbevan.ConvertXmlToConfig(PressInConfig(dalbevan, true)).EECPSettings.IpPort);
            Assert.Equal("", PressInConfig(dalbevan, false));
        }

        [Fact]
        public void TwoDigitFoodKindsAndLimitsAsTheTerminalTakesThem()
        {
            dalbevan.Initialize(Xml(ApplicationType.Pass));
            dalbevan.AddConfig("FoodKinds[1].Text", "Raňajky");
            // A two-digit index, 12, reaches food kind 12 rather than being cut to one digit.
            dalbevan.AddConfig("FoodKinds[12].Text", "Obed");
            Assert.Equal("Raňajky", dalbevan.Conf.EECPSettings.FoodKinds.GetFoodKind(1).Text);
            Assert.Equal("Obed", dalbevan.Conf.EECPSettings.FoodKinds.GetFoodKind(12).Text);

            Dalbevan.Classes.FoodKind kind = new Dalbevan.Classes.FoodKind { Id = 1, ButtonNo = 1, ActivatingTime = new DateTime(2008, 8, 11, 8, 0, 0), Text = "Raňajky" };
            Assert.Equal("FKN1=10800Ranajky", kind.GetString());
            // A maximum of 10 is refused by the User setter with a plain Exception.
            Assert.Throws<Exception>(() => new User().MaxFoodCount = 10);
        }

        [Fact]
        public void LoginLogoutAndRestart()
        {
            dalbevan.Initialize(Xml(ApplicationType.Pass, "wrong"));
            // The wrong password surfaces as a DalbevanException rather than a false result.
            Assert.Throws<DalbevanException>(() => dalbevan.Login());

            Open(ApplicationType.Pass);
            dalbevan.Restart();
            // The restart ends the session, so a new Login is needed and must succeed.
            dalbevan.Login();
            dalbevan.Logout();

            Open(ApplicationType.Pass);
            dalbevan.RestartWithWait(true);
        }

        [Fact]
        public void ClockSerialNumberAndSynchronisationState()
        {
            Open(ApplicationType.Order);
            dalbevan.SetDateTime(new DateTime(2008, 8, 11, 8, 0, 0));
            // The terminal's clock keeps running, so up to 30 seconds later is accepted.
            Assert.InRange(terminal.Clock, new DateTime(2008, 8, 11, 8, 0, 0), new DateTime(2008, 8, 11, 8, 0, 30));
            Assert.Equal(terminal.SerialNumber, dalbevan.GetSerialNumber());
            SynchronisationState state = dalbevan.GetSynchronisationState();
            Assert.Equal("0", state.StatusCode);
            Assert.False(state.IsError);
            dalbevan.Logout();
        }

        [Fact]
        public void UsersAndRecords()
        {
            Open(ApplicationType.Pass);
            User user = new User();
            user.Code = "0F0266A16C";
            user.UserId = 27;
            user.Name = "Karol Benko";
            dalbevan.AddUser(user);
            dalbevan.SendUsers(true, false);
            // Sending the same user a second time with the second flag true must not add a second
            // line on the terminal.
            dalbevan.SendUsers(true, true);
            // The line starts with the code padded to 12 characters, the id padded to 4, then the
            // name.
            Assert.StartsWith("0F0266A16C  27  Karol Benko", Assert.Single(terminal.Users));
            dalbevan.DeleteAllUsers();
            Assert.Empty(terminal.Users);

            Record record = dalbevan.CreateRecord();
            record.UserId = 27;
            foreach (int[] d in new[] { new[] { 8, 5, 1, 1, 2 }, new[] { 8, 15, 2, 3, 1 }, new[] { 9, 3, 1, 1, 1 } })
                record.AddDay(new Day { Date = new DateTime(2008, d[0], d[1]), KindID = d[2], DinnerNo = d[3], Quantity = d[4] });
            dalbevan.AddRecord(record);
            dalbevan.SendRecords(true);
            // The terminal holds one record per day sent.
            Assert.Equal(3, terminal.Records.Count);

            Func<IEnumerable<Record>, string[]> days = records => records.SelectMany(r => r.Days.Select(d =>
                r.UserId + " " + d.Date.ToString("yyyy-MM-dd") + " " + d.KindID + " " + d.DinnerNo + " " + d.Quantity)).OrderBy(s => s).ToArray();
            string[] sent = days(dalbevan.Records);
            dalbevan.GetRecords(true);
            Assert.Equal(sent, days(dalbevan.Records));

            Assert.True(dalbevan.Calculate(true));
            // Deleting one record leaves the other two.
            dalbevan.DeleteRecords(1, true);
            Assert.Equal(2, terminal.Records.Count);
            dalbevan.DeleteAllRecords();
            Assert.Empty(terminal.Records);
            dalbevan.Logout();
        }

        [Fact]
        public void MenuPassedAndBookedRecordsFoodKindAndTables()
        {
            // Preloaded before Open, so the reads below find two of each.
            terminal.PassedRecords.AddRange(new[] { Passed, Passed });
            terminal.BookedRecords.AddRange(new[] { Booked, Booked });
            terminal.Config.Add(new KeyValuePair<string, string>("FKN1", "10800Ranajky"));
            Open(ApplicationType.Order);

            dalbevan.AddMenu(NewMenu(dalbevan, false));
            dalbevan.AddMenu(NewMenu(dalbevan, true));
            dalbevan.SendMenu(true);
            // The name is written without diacritics and padded to 80 characters, and the norm
            // price 1.50 goes out as 150 right-aligned in six characters.
            Assert.Equal(new[] { "1080811112" + "0808101400" + "Rezen".PadRight(80), "10808111" + "2" + "  5" + "   150" }, terminal.Menus);
            dalbevan.DeleteAllMenu();
            Assert.Empty(terminal.Menus);

            dalbevan.FillPassedRecords(true);
            PassedRecord passed = dalbevan.PassedRecords[0];
            // Reading the Passed line: code 0F0266A16C padded to 12, kind 1, food 2, count 1,
            // 080811, 0830 and the seconds character ? (63 minus 48 = 15), giving 2008-08-11
            // 08:30:15, with record type 0.
            Assert.Equal(new object[] { "0F0266A16C  ", 1, 2, 1, new DateTime(2008, 8, 11, 8, 30, 15), 0 },
                new object[] { passed.Code, passed.FoodKind, passed.FoodNo, passed.FoodCount, passed.Date, passed.RecType });
            dalbevan.DeletePassedRecords(1, true);
            Assert.Single(terminal.PassedRecords);
            dalbevan.DeleteAllPassedRecords();
            Assert.Empty(terminal.PassedRecords);

            dalbevan.FillBookedRecords(true);
            BookedRecord booked = dalbevan.BookedRecords[0];
            // Reading the Booked line: code B00000000001, user 0027, date 080812, kind 1, food 2,
            // quantity 1 and the sign-off 080811083015.
            Assert.Equal(new object[] { "B00000000001", 27, new DateTime(2008, 8, 12), 1, 2, 1, new DateTime(2008, 8, 11, 8, 30, 15) },
                new object[] { booked.Code, booked.UserId, booked.Date, booked.KindId, booked.FoodNo, booked.Quantity, booked.DateSignOff });
            dalbevan.DeleteBookedRecords(1, true);
            Assert.Single(terminal.BookedRecords);
            dalbevan.DeleteAllBookedRecords();
            Assert.Empty(terminal.BookedRecords);

            dalbevan.SetFoodKind(1);
            Assert.Equal(1, terminal.CurrentFoodKind);
            // Kind 1 exists in the terminal's config as FKN1, while kind 7 does not, so selecting
            // 7 throws.
            Assert.Throws<DalbevanException>(() => dalbevan.SetFoodKind(7));
            dalbevan.Logout();

            string file = Path.GetTempFileName();
            // Called after Logout, since it connects from the XML by itself.
            Assert.Equal(file, dalbevan.GetTablesContent(Xml(ApplicationType.Order), file, false));
            Assert.Contains("FKN1=10800Ranajky", File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void CompleteJobsOnADispensingTerminal()
        {
            string xml = Xml(ApplicationType.Pass);
            terminal.PassedRecords.Add(Passed);
            terminal.BookedRecords.Add(Booked);
            terminal.Config.Add(new KeyValuePair<string, string>("FKN2", "20800Obed"));
            User user = new User();
            user.UserId = 3;
            dalbevan.AddUser(user);
            // Created with new rather than CreateRecord; AddRecord takes either.
            Record record = new Record();
            record.UserId = 3;
            record.AddDay(new Day { Date = new DateTime(2008, 8, 11), KindID = 2, DinnerNo = 1, Quantity = 1 });
            dalbevan.AddRecord(record);
            dalbevan.AddMenu(NewMenu(dalbevan, false));

            dalbevan.CompleteSendUsers(xml, false);
            dalbevan.CompleteSendRecords(xml);
            Assert.Single(terminal.Users);
            Assert.Single(terminal.Records);
            dalbevan.ClearRecords();
            dalbevan.CompleteGetRecords(xml);
            Assert.Equal(1, dalbevan.CountRecords);
            dalbevan.CompleteDeleteRecords(xml);
            dalbevan.CompleteDeleteUsers(xml);
            Assert.Empty(terminal.Records);
            Assert.Empty(terminal.Users);

            dalbevan.CompleteSendMenu(xml);
            // On a dispensing terminal CompleteSendMenu sends nothing, while CompleteSendMenu2
            // with true sends the menu.
            Assert.Empty(terminal.Menus);
            dalbevan.CompleteSendMenu2(xml, true);
            Assert.Single(terminal.Menus);
            dalbevan.CompleteDeleteMenu(xml);
            // Likewise CompleteDeleteMenu leaves the menu in place on this terminal, and
            // CompleteDeleteMenu2 with true removes it.
            Assert.Single(terminal.Menus);
            dalbevan.CompleteDeleteMenu2(xml, true);
            Assert.Empty(terminal.Menus);

            dalbevan.CompleteGetPassedRecords(xml);
            Assert.Equal(1, dalbevan.CountPassedRecords);
            dalbevan.CompleteDeletePassedRecords(xml, 1);
            Assert.Empty(terminal.PassedRecords);
            dalbevan.CompleteGetBookedRecords(xml);
            dalbevan.CompleteDeleteBookedRecords(xml, 1);
            // Here the booked record is not read into the client and stays on the terminal after
            // the delete.
            Assert.Equal(0, dalbevan.CountBookedRecords);
            Assert.Single(terminal.BookedRecords);

            dalbevan.CompleteSetFoodKind(xml, 2);
            Assert.Equal(2, terminal.CurrentFoodKind);
            dalbevan.CompleteSetDateTime(xml);
            Assert.InRange(terminal.Clock, DateTime.Now.AddSeconds(-30), DateTime.Now.AddSeconds(30));
            Assert.Equal(terminal.SerialNumber, dalbevan.CompleteGetSerialNo(xml));
            // The synchronisation state reads 1 here, against 0 on the ordering terminal.
            Assert.Equal("1", dalbevan.CompleteGetSynchronisationState(xml).StatusCode);
        }

        [Fact]
        public void CompleteJobsOnAnOrderingTerminal()
        {
            string xml = Xml(ApplicationType.Order);
            terminal.PassedRecords.Add(Passed);
            terminal.BookedRecords.AddRange(new[] { Booked, Booked });
            dalbevan.AddMenu(NewMenu(dalbevan, true));

            // On an ordering terminal the plain CompleteSendMenu and CompleteDeleteMenu both act.
            dalbevan.CompleteSendMenu(xml);
            Assert.Single(terminal.Menus);
            dalbevan.CompleteDeleteMenu(xml);
            Assert.Empty(terminal.Menus);

            dalbevan.CompleteGetPassedRecords(xml);
            dalbevan.CompleteDeletePassedRecords(xml, 1);
            // Here the passed record is neither counted nor deleted, the opposite of the
            // dispensing terminal.
            Assert.Equal(0, dalbevan.CountPassedRecords);
            Assert.Single(terminal.PassedRecords);
            dalbevan.CompleteGetBookedRecords(xml);
            // Both booked records are read, and deleting one leaves one on the terminal.
            Assert.Equal(2, dalbevan.CountBookedRecords);
            dalbevan.CompleteDeleteBookedRecords(xml, 1);
            Assert.Single(terminal.BookedRecords);

            Assert.Equal("0", dalbevan.CompleteGetSynchronisationState(xml).StatusCode);
        }
    }
}
