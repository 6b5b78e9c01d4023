/*
 * Tests EECP, the terminal protocol client, and EECPSettings against TerminalStandIn instances on
 * 127.0.0.1. Start gives each terminal a new password-protected listener backed by its own passed
 * and booked record files in a per-test temporary directory, and Dispose stops every terminal and
 * deletes that directory. Login and Connect open a session with the shared password, and each test
 * checks what the terminal received or sends back. Record strings are written in the terminal's
 * fixed-width layouts, so the tests also show how EECP parses them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Comm;
using Terminal;
using Xunit;

namespace Comm.Tests
{
    /// <summary>
    /// Comm.EECP and Comm.EECPSettings over TCP to the terminal stand-in on 127.0.0.1, a fresh one per test.
    /// </summary>
    public class EecpTests : IDisposable
    {
        private const string Password = "heslo";
        /// <summary>
        /// Every terminal this test starts, so Dispose can stop them all.
        /// </summary>
        private readonly List<TerminalStandIn> terminals = new List<TerminalStandIn>();
        /// <summary>
        /// A fresh directory per test instance, so record files never mix between tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "eecp-" + Guid.NewGuid().ToString("N"));

        public EecpTests()
        {
            // Set per test, for the current thread and for threads started later, such as the Task
            // in SetDateTimeSynchronizeRestart.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("sk-SK");
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            terminals.ForEach(t => t.Stop());
            Directory.Delete(dir, true);
        }

        private TerminalStandIn Start(int version = 1006, string passed = null, string booked = null)
        {
            // The file names include the count of terminals already started, so a second terminal
            // in the same test gets its own files.
            string passedFile = Path.Combine(dir, "passed" + terminals.Count), bookedFile = Path.Combine(dir, "booked" + terminals.Count);
            File.WriteAllText(passedFile, passed ?? "");
            File.WriteAllText(bookedFile, booked ?? "");
            // Port 0 takes a free port, and Version is the protocol version the terminal reports,
            // 1006 by default.
            TerminalStandIn terminal = new TerminalStandIn(0, Password, passedFile, bookedFile) { Version = version }.Start();
            terminals.Add(terminal);
            return terminal;
        }

        private static EECP Login(TerminalStandIn terminal)
        {
            EECP eecp = new EECP(terminal.Port, "127.0.0.1");
            // The test fails unless the login succeeds.
            Assert.True(eecp.Login(Password, true));
            return eecp;
        }

        [Fact]
        public void LoginReadsProtocolVersionAndRefusesWrongPassword()
        {
            TerminalStandIn terminal = Start(1005);
            // A wrong password makes Login return false instead of throwing.
            Assert.False(new EECP(terminal.Port, "127.0.0.1").Login("zle", true));
            // A terminal reporting 1005 gives EECPVersion.V1_5.
            Assert.Equal(EECPVersion.V1_5, Login(terminal).Version);
            terminal.Version = 1007;
            // A version the client does not know, 1007 here, makes Login throw an Exception of
            // exactly that type.
            Assert.Throws<Exception>(() => new EECP(terminal.Port, "127.0.0.1").Login(Password, true));
        }

        [Fact]
        public void SerialNumberFirmwareVersionAndSynchronisationState()
        {
            TerminalStandIn terminal = Start();
            EECP eecp = Login(terminal);
            Assert.Equal(terminal.SerialNumber, eecp.GetSerialNumber(true));
            Assert.Equal(terminal.Firmware, eecp.GetVersionFirmware(true));
            Assert.Equal("1006", eecp.GetVersionProtokol(true));
            // Before any synchronisation the state ends in a run of spaces followed by 0000.
            Assert.EndsWith("     0000", eecp.GetSynchronisationState(true));
        }

        [Fact]
        public void SetDateTimeSynchronizeRestart()
        {
            TerminalStandIn terminal = Start();
            EECP eecp = Login(terminal);
            Assert.True(eecp.SetDateTime(new DateTime(2024, 3, 5, 14, 7, 9)));
            // Set to true from here, so Synchronize and the reads after it must still work with
            // SplitAnswers on.
            terminal.SplitAnswers = true;
            Assert.True(eecp.Synchronize());
            // The state now begins with the clock as yyMMddHHmm, 2403051407 for 2024-03-05 14:07,
            // and ends in 1001.
            Assert.StartsWith("2403051407", eecp.GetSynchronisationState(true));
            Assert.EndsWith("     1001", eecp.GetSynchronisationState(true));
            Assert.True(eecp.Restart());
            // The terminal has closed the connection: an answer awaited on it fails, and does not hang.
            Task<string> closed = Task.Run(() => eecp.GetSerialNumber(true));
            // After Restart the terminal closes the connection. The read fails with an Exception
            // wrapped by Task.Wait; if it hung, Wait would return false after 10 seconds and
            // Assert.Throws would fail.
            Assert.IsType<Exception>(Assert.Throws<AggregateException>(() => closed.Wait(10000)).InnerException);
            // The date set before the restart survives it.
            Assert.Equal(new DateTime(2024, 3, 5), terminal.Clock.Date);
            // A fresh login after the restart still succeeds.
            Login(terminal);
        }

        [Fact]
        public void UsersAddedUpdatedDeleted()
        {
            TerminalStandIn terminal = Start();
            EECP eecp = Login(terminal);
            User jan = new User("0123456789AB", 7, "Ján Novák", "A", 12.5m, 3, "Žiaci", true, 2, 1m, false, Status.New);
            User eva = new User("BA9876543210", 12, "Eva Malá", "B", 0m, 4, "Učitelia", false, 0, 0m, true, Status.New);
            // False adds the users; each appears on the terminal as the line User.GetString
            // builds.
            Assert.True(eecp.AddUsers(new List<User> { jan, eva }, false));
            Assert.Equal(new[] { jan.GetString(), eva.GetString() }, terminal.Users);
            // The name field takes 20 characters from offset 16 and is written without diacritics,
            // so Ján Novák arrives as Jan Novak.
            Assert.Equal("Jan Novak", terminal.Users[0].Substring(16, 20).Trim());
            jan.Name = "Ján Veľký";
            // True updates the existing user, so the terminal still holds two lines, with Jan's
            // changed in first place.
            Assert.True(eecp.AddUsers(new List<User> { jan }, true));
            Assert.Equal(new[] { jan.GetString(), eva.GetString() }, terminal.Users);
            Assert.True(eecp.DeleteAllUsers());
            Assert.Empty(terminal.Users);
        }

        [Fact]
        public void MealOrdersUploadedReadBackDeletedCalculated()
        {
            TerminalStandIn terminal = Start();
            EECP eecp = Login(terminal);
            Func<int, int, int, int, int, Day> day = (d, m, kind, dinner, quantity) =>
                new Day { Date = new DateTime(2024, m, d), KindId = kind, DinnerNo = dinner, Quantity = quantity };
            List<EatRecord> orders = new List<EatRecord>
            {
                new EatRecord(7, new DayCollection { day(5, 3, 1, 2, 1), day(15, 3, 1, 3, 2), day(6, 3, 2, 1, 1) }),
                new EatRecord(12, new DayCollection { day(31, 3, 1, 1, 250), day(1, 4, 1, 4, 1) }),
                new EatRecord(7, new DayCollection { day(20, 3, 1, 2, 1) }),
            };
            // Taken before sending and compared with what is read back by summed quantity, so the
            // check does not depend on how the terminal splits or merges records, such as the two
            // records for user 7.
            Dictionary<string, int> sent = Orders(orders);
            Assert.True(eecp.AddEatRecord(orders));
            int count = eecp.GetRecordsCount();
            // The terminal counts 5 records for the six days sent.
            Assert.Equal(5, count);
            // Records are read one at a time by 1-based index.
            List<EatRecord> read = Enumerable.Range(1, count).Select(i => eecp.GetEatRecord(i, false)).ToList();
            Assert.Equal(sent, Orders(read));
            Assert.True(eecp.DeleteRecords(2));
            Assert.Equal(3, eecp.GetRecordsCount());
            Assert.True(eecp.Calculate());
            Assert.True(eecp.DeleteAllRecords());
            Assert.Equal(0, eecp.GetRecordsCount());
        }

        /// <summary>Quantity per user, kind, date and dinner number.</summary>
        private static Dictionary<string, int> Orders(List<EatRecord> records)
        {
            // Keys read user, kind, yyyy-MM-dd date and dinner, for example 7 1 2024-03-05 2 with
            // quantity 1; equal keys from different records add their quantities, so 250 for user
            // 12 on 31 March must come back as 250.
            return records.SelectMany(r => r.Days.Select(d => new { r.UserId, d }))
                .GroupBy(x => x.UserId + " " + x.d.KindId + " " + x.d.Date.ToString("yyyy-MM-dd") + " " + x.d.DinnerNo)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.d.Quantity));
        }

        [Fact]
        public void PassedRecordsReadInLayoutOfVersionAndDeleted()
        {
            // 1.5: code, kind, dinner, remaining, yyMMdd, HHmmss; 1.6: ..., HHmm, seconds as char, record type.
            TerminalStandIn v15 = Start(1005, "CARD00000001312240305120533\nCARD00000002101240306080000\n");
            // The seconds travel as one character, 48 plus the seconds, here (char)81 for 33
            // seconds; the last 1 is the record type.
            TerminalStandIn v16 = Start(1006, "CARD00000003421240305120" + "5" + (char)(48 + 33) + "1\n");
            EECP eecp = Login(v15);
            Assert.Equal(2, eecp.GetPassedRecordsCount());
            PassedRecord p = eecp.GetPassedRecord(1, false);
            // Reading the first 1.5 line: code CARD00000001, kind 3, dinner 1, remaining 2, 240305
            // and 120533, giving 2024-03-05 12:05:33; the 1.5 layout has no record type, which
            // reads as 0.
            Assert.Equal(new object[] { "CARD00000001", 3, 1, 2, new DateTime(2024, 3, 5, 12, 5, 33), 0 },
                new object[] { p.Code, p.FoodKind, p.FoodNo, p.FoodCount, p.Date, p.RecType });
            Assert.True(eecp.DeletePassedRecords(1));
            // After deleting one record, the former second record is now at index 1.
            Assert.Equal(new DateTime(2024, 3, 6, 8, 0, 0), eecp.GetPassedRecord(1, false).Date);
            Assert.True(eecp.DeleteAllPassedRecords());
            Assert.Equal(0, eecp.GetPassedRecordsCount());
            // The same parse on a 1006 terminal reads 4, 2, 1, 12:05 plus the 33-second character,
            // and record type 1.
            p = Login(v16).GetPassedRecord(1, false);
            Assert.Equal(new object[] { "CARD00000003", 4, 2, 1, new DateTime(2024, 3, 5, 12, 5, 33), 1 },
                new object[] { p.Code, p.FoodKind, p.FoodNo, p.FoodCount, p.Date, p.RecType });
        }

        [Fact]
        public void BookedRecordsReadAndDeleted()
        {
            const string first = "BOOK000000010007240305121240301101500", second = "BOOK000000020012240306211240302111500";
            TerminalStandIn terminal = Start(booked: first + "\n" + second + "\n");
            EECP eecp = Login(terminal);
            Assert.Equal(2, eecp.GetBookedRecordsCount());
            // Booked records come back as raw strings, exactly as the terminal stores them.
            Assert.Equal(first, eecp.GetBookedRecord(1, false));
            Assert.True(eecp.DeleteBookedRecords(1));
            Assert.Equal(second, eecp.GetBookedRecord(1, false));
            // SendString sends a bare command; the true appears to ask it to wait for the
            // terminal's answer, as the other reads do.
            Assert.True(eecp.SendString("DELETEALLBOOKEDRECORDS", true));
            Assert.Equal(0, eecp.GetBookedRecordsCount());
        }

        private static EECPSettings Connect(TerminalStandIn terminal)
        {
            // Unlike EECP, EECPSettings takes address, port and password as properties and opens
            // the session itself in Connect.
            EECPSettings settings = new EECPSettings { IpAddress = "127.0.0.1", IpPort = terminal.Port, PasswordValue = Password };
            Assert.True(settings.Connect());
            return settings;
        }

        [Fact]
        public void MealKindsUploadedSetAndDeleted()
        {
            TerminalStandIn terminal = Start();
            EECPSettings settings = Connect(terminal);
            settings.FoodKinds.Add(new FoodKind { Id = 3, ButtonNo = 2, Text = "Obed hlavný", ActivatingTime = "7:30" });
            settings.FoodKinds.Add(new FoodKind { Id = 4, ButtonNo = 7, Text = "Bez tlačidla" });
            Assert.True(settings.SendAllSettings());
            // Only the kind with button 2 becomes an FKN entry, keyed by its button, with the id
            // 3, the time as 0730 and the text without diacritics; the kind with button 7 is not
            // sent at all.
            Assert.Equal("FKN2=30730Obed hlavny", terminal.Config.Where(c => c.Key.StartsWith("FKN")).Select(c => c.Key + "=" + c.Value).Single());
            Assert.True(settings.EECP.SetFoodKind(3));
            // Kind 4 never reached the terminal, so it cannot be selected.
            Assert.False(settings.EECP.SetFoodKind(4));
            Assert.True(settings.EECP.DeleteFoodKinds());
            // After DeleteFoodKinds even kind 3 is refused.
            Assert.False(settings.EECP.SetFoodKind(3));
        }

        [Fact]
        public void SettingsSentChangedRelaysButtonsDeleted()
        {
            TerminalStandIn terminal = Start();
            EECPSettings settings = Connect(terminal);
            // Single fails the test if a key is missing or appears more than once.
            Func<string, string> config = key => terminal.Config.Single(c => c.Key == key).Value;

            Assert.True(settings.SendAllSettings());
            Assert.Equal("1", config("APPT"));
            Assert.Equal("90000", config("WSPT"));
            Assert.Equal("30", config("ARTD"));
            Assert.True(settings.DeleteConfig());
            Assert.Empty(terminal.Config);

            settings.SavePassedUsers = false;
            // After DeleteConfig, SendChangedProps sends only the one property changed since then.
            settings.SendChangedProps();
            Assert.Equal("SAPU=0", string.Join(";", terminal.Config.Select(c => c.Key + "=" + c.Value)));

            // VirtualRelays is zero-based: index 1 is relay 2 in the keys VRN2 and RTO2, and a
            // delay of 5 goes out as 50.
            settings.VirtualRelays[1].Delay = 5;
            Assert.True(settings.SendVirtualRelays());
            Assert.Equal("Virtualne rele 2", config("VRN2"));
            Assert.Equal("50", config("RTO2"));
            Assert.Equal("1000010000100001", config("VIRE"));
            Assert.True(settings.SendButtonConfig(1, 3, "Večera"));
            // Button 1 with kind 3 gives key FK03 and the value 01 followed by the text without
            // diacritics.
            Assert.Equal("01 Vecera", config("FK03"));
            Assert.True(settings.EECP.OpenVirtualRelay(12));
            Assert.Equal(new[] { 12 }, terminal.OpenedRelays);
        }

        [Fact]
        public void ChangedSettingsSentOnceAndToAnotherTerminalConnected()
        {
            TerminalStandIn terminal = Start();
            EECPSettings settings = Connect(terminal);
            settings.SetDefaultValues();
            settings.FoodKinds.Add(new FoodKind { Id = 3, ButtonNo = 2, Text = "Obed" });
            settings.AutoretTimeDefualt = 5;
            settings.TimeforTakeFreeFood = 12;
            settings.ShowUserName = false;
            settings.SendChangedProps();
            // Changes go out in the order they were made, and times are sent tenfold: 5 as 50 and
            // 12 as 120. A kind without an activating time leaves four spaces in its place.
            Assert.Equal("ARTD=50;TTFF=120;SHUN=0;FKN2=3    Obed", string.Join(";", terminal.Config.Select(c => c.Key + "=" + c.Value)));
            settings.NeedRestart = false;
            settings.SendChangedProps();
            // With nothing changed since the last send, sending again does not set NeedRestart.
            Assert.False(settings.NeedRestart);

            // Connected to another terminal, the settings log in to it before they go out.
            TerminalStandIn other = Start();
            // Connect with a port and address logs in to the new terminal, so the following
            // SendAllSettings reaches it with the value changed above.
            Assert.True(settings.Connect(other.Port, "127.0.0.1"));
            Assert.True(settings.SendAllSettings());
            Assert.Equal("0", other.Config.Single(c => c.Key == "SHUN").Value);
        }

        [Fact]
        public void TablesContentWrittenInCodePage1250()
        {
            TerminalStandIn terminal = Start(booked: "BOOK000000010007240305121240301101500\n");
            EECP eecp = Login(terminal);
            User jan = new User("0123456789AB", 7, "Jan", "A", 0m, 3, "Ziaci", true, 0, 0m, false, Status.New);
            Assert.True(eecp.AddUser(jan, false, false));
            // The value keeps its á, which code page 1250 can write.
            Assert.True(eecp.AddConfig("WSPA", "/jedálne"));
            string file = Path.Combine(dir, "servis.txt");
            // True here writes the tables to the given file and returns its path.
            Assert.Equal(file, eecp.GetTablesContent(true, file, false));
            string[] lines = File.ReadAllLines(file, Encoding.GetEncoding(1250));
            Assert.Contains(jan.GetString(), lines);
            Assert.Contains("BOOK000000010007240305121240301101500", lines);
            Assert.Contains("WSPA=/jedálne", lines);
            // The file ends with an </END> line closed by character 3.
            Assert.Equal("</END>\x03", lines.Last());
        }
    }
}
