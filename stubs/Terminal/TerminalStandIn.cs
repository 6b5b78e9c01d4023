// Stands in for the canteen terminal device: speaks the terminal's side of the EECP protocol over TCP on
// 127.0.0.1, keeps what it is sent (users, meal orders, menus, config, meal kinds, relays, clock) and answers
// from it. Passed (served) and booked records come from the files given at start, one record a line.
// Start: Terminal.exe [port=21209] [password=admin] [passedFile] [bookedFile] [version=1006]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Terminal
{
    public class TerminalStandIn
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly object sync = new object();
        private readonly int requestedPort;
        private TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TimeSpan clockOffset = TimeSpan.Zero;
        private DateTime syncDate = DateTime.Now;
        private string syncStatus = "0";
        private int syncCount = 0;

        public TerminalStandIn(int port, string password, string passedFile, string bookedFile)
        {
            requestedPort = port;
            Password = password ?? "";
            PassedRecords = ReadRecords(passedFile);
            BookedRecords = ReadRecords(bookedFile);
        }

        /// <summary>Port listened on (the one picked when 0 was asked for).</summary>
        public int Port { get; private set; }
        public string Password { get; set; }
        /// <summary>Protocol version answered to "GetVersion 2": 1001 (1.1) .. 1006 (1.6).</summary>
        public int Version { get; set; } = 1006;
        public string Firmware { get; set; } = "2.06";
        public string SerialNumber { get; set; } = "EECP00001";
        /// <summary>Sends the last byte of each answer (its CR) in a TCP segment of its own, as a slow link may.</summary>
        public bool SplitAnswers { get; set; }

        // What the terminal holds, in the layouts the client sends and reads.
        public List<string> Users { get; } = new List<string>();
        public List<string> Records { get; } = new List<string>();
        public List<string> PassedRecords { get; }
        public List<string> BookedRecords { get; }
        public List<string> Menus { get; } = new List<string>();
        /// <summary>AddConfig lines as key and value; meal kinds are the keys starting with "FKN".</summary>
        public List<KeyValuePair<string, string>> Config { get; } = new List<KeyValuePair<string, string>>();
        /// <summary>Virtual relays opened by SetRelay, in order.</summary>
        public List<int> OpenedRelays { get; } = new List<int>();
        public int CurrentFoodKind { get; private set; }
        public DateTime Clock { get { return DateTime.Now + clockOffset; } }

        public TerminalStandIn Start()
        {
            if (requestedPort != 0)
            {
                listener = new TcpListener(IPAddress.Loopback, requestedPort);
                listener.Start();
            }
            else
            {
                // A free port picked at random.
                Random random = new Random();
                while (listener == null)
                {
                    TcpListener candidate = new TcpListener(IPAddress.Loopback, random.Next(20000, 32768));
                    try
                    {
                        candidate.Start();
                        listener = candidate;
                    }
                    catch (SocketException)
                    {
                    }
                }
            }
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return this;
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        public static void Main(string[] args)
        {
            TerminalStandIn terminal = new TerminalStandIn(
                args.Length > 0 ? int.Parse(args[0]) : 21209,
                args.Length > 1 ? args[1] : "admin",
                args.Length > 2 ? args[2] : null,
                args.Length > 3 ? args[3] : null);
            if (args.Length > 4)
            {
                terminal.Version = int.Parse(args[4]);
            }
            terminal.Start();
            Console.WriteLine("Terminal stand-in listening on 127.0.0.1:" + terminal.Port + ". Ctrl+C ends it.");
            Thread.Sleep(Timeout.Infinite);
        }

        private static List<string> ReadRecords(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return new List<string>();
            }
            return File.ReadAllLines(file, Latin1).Where(l => l.Length > 0).ToList();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            bool logged = false;
            try
            {
                NetworkStream stream = client.GetStream();
                StringBuilder line = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b != '\r')
                    {
                        line.Append((char)b);
                        continue;
                    }
                    string command = line.ToString();
                    line.Clear();
                    bool restart = false;
                    List<string> answer;
                    lock (sync)
                    {
                        answer = Answer(command, ref logged, ref restart);
                    }
                    byte[] bytes = Latin1.GetBytes(string.Concat(answer.Select(a => a + "\r")));
                    int split = SplitAnswers ? bytes.Length - 1 : bytes.Length;
                    stream.Write(bytes, 0, split);
                    if (split < bytes.Length)
                    {
                        Thread.Sleep(200);
                        stream.Write(bytes, split, 1);
                    }
                    if (restart)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // The connection was dropped.
            }
            finally
            {
                client.Close();
                lock (clients)
                {
                    clients.Remove(client);
                }
            }
        }

        private List<string> Answer(string command, ref bool logged, ref bool restart)
        {
            int space = command.IndexOf(' ');
            string word = (space < 0 ? command : command.Substring(0, space)).ToUpperInvariant();
            string arg = space < 0 ? "" : command.Substring(space + 1);
            if (word == "LOGIN")
            {
                logged = arg == Password;
                return Bool(logged);
            }
            if (!logged)
            {
                return Bool(false);
            }
            int n;
            switch (word)
            {
                case "LOGOUT":
                    logged = false;
                    return Bool(true);
                case "RESTART":
                    logged = false;
                    restart = true;
                    return Bool(true);
                case "GETVERSION":
                    return Line(arg == "2" ? Version.ToString() : Firmware);
                case "GETSN":
                    return Line(SerialNumber);
                case "GETSSTT":
                    return Line(syncDate.ToString("yyMMddHHmmss") + syncStatus.PadLeft(6) + syncCount.ToString("000"));
                case "SETDATE":
                case "SETTIME":
                    DateTime value;
                    string format = word == "SETDATE" ? "yyyyMMdd" : "HHmmss";
                    if (!DateTime.TryParseExact(arg, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                    {
                        return Bool(false);
                    }
                    DateTime clock = Clock;
                    clock = word == "SETDATE" ? value.Date + clock.TimeOfDay : clock.Date + value.TimeOfDay;
                    clockOffset = clock - DateTime.Now;
                    return Bool(true);
                case "SYNCHRONIZE":
                    syncCount = syncStatus == "1" ? syncCount + 1 : 1;
                    syncStatus = "1";
                    syncDate = Clock;
                    return Bool(true);
                case "ADDUSER":
                    Users.Add(arg);
                    return Bool(true);
                case "UPDATEUSER":
                    n = Users.FindIndex(u => UserId(u) == UserId(arg));
                    if (n < 0)
                    {
                        Users.Add(arg);
                    }
                    else
                    {
                        Users[n] = arg;
                    }
                    return Bool(true);
                case "DELETEALLUSERS":
                    Users.Clear();
                    return Bool(true);
                case "ADDRECORD":
                    // kind, user id (4), yyMM, sequence, last-line flag, 31 day slots of 2 chars
                    if (arg.Length != 73)
                    {
                        return Bool(false);
                    }
                    Records.Add(arg);
                    return Bool(true);
                case "GETRECORDSCOUNT":
                    return Line(Records.Count.ToString());
                case "GETRECORD":
                    return Line(Get(Records, arg));
                case "DELETERECORDS":
                    return Delete(Records, arg);
                case "DELETEALLRECORDS":
                    Records.Clear();
                    return Bool(true);
                case "CALCULATE":
                    // Goes through the stored orders, a progress line ("1 k") for each.
                    List<string> progress = new List<string>();
                    for (int i = 1; i <= Records.Count; i++)
                    {
                        progress.Add("1 " + i);
                    }
                    progress.Add("1");
                    return progress;
                case "GETPASSEDUSERSCOUNT":
                    return Line(PassedRecords.Count.ToString());
                case "GETPASSEDUSER":
                    return Line(Get(PassedRecords, arg));
                case "DELETEPASSEDUSERS":
                    return Delete(PassedRecords, arg);
                case "DELETEALLPASSEDUSERS":
                    PassedRecords.Clear();
                    return Bool(true);
                case "GETBOOKEDRECORDSCOUNT":
                    return Line(BookedRecords.Count.ToString());
                case "GETBOOKEDRECORD":
                    return Line(Get(BookedRecords, arg));
                case "DELETEBOOKEDRECORDS":
                    return Delete(BookedRecords, arg);
                case "DELETEALLBOOKEDRECORDS":
                    BookedRecords.Clear();
                    return Bool(true);
                case "ADDCONFIG":
                    int eq = arg.IndexOf('=');
                    if (eq <= 0)
                    {
                        return Bool(false);
                    }
                    string key = arg.Substring(0, eq);
                    if (!key.StartsWith("FKN"))
                    {
                        Config.RemoveAll(c => c.Key == key);
                    }
                    Config.Add(new KeyValuePair<string, string>(key, arg.Substring(eq + 1)));
                    return Bool(true);
                case "DELETECONFIG":
                    Config.Clear();
                    return Bool(true);
                case "DELETEFOODKINDS":
                    Config.RemoveAll(c => c.Key.StartsWith("FKN"));
                    return Bool(true);
                case "SETFOODKIND":
                    // Only a meal kind loaded by AddConfig ("FKN<button>=<id char>...") can be switched to.
                    if (!int.TryParse(arg, out n) || !Config.Any(c => c.Key.StartsWith("FKN") && c.Value.Length > 0 && c.Value[0] - 48 == n))
                    {
                        return Bool(false);
                    }
                    CurrentFoodKind = n;
                    return Bool(true);
                case "SETRELAY":
                    if (!int.TryParse(arg, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n) || arg.Length != 1)
                    {
                        return Bool(false);
                    }
                    OpenedRelays.Add(n);
                    return Bool(true);
                case "ADDMENU":
                    Menus.Add(arg);
                    return Bool(true);
                case "DELETEALLMENU":
                    Menus.Clear();
                    return Bool(true);
                case "SERVIS":
                    List<string> dump = new List<string>();
                    dump.Add("<clock>");
                    dump.Add(Clock.ToString("yyyyMMddHHmmss"));
                    Table(dump, "users.dbf", Users);
                    Table(dump, "foodrecords.dbf", Records);
                    Table(dump, "processed.dbf", PassedRecords);
                    Table(dump, "bookedrecords.dbf", BookedRecords);
                    Table(dump, "menu.dbf", Menus);
                    Table(dump, "config", Config.Select(c => c.Key + "=" + c.Value));
                    Table(dump, "relays", OpenedRelays.Select(r => r.ToString()));
                    dump.Add("</END>\x03");
                    return dump;
                default:
                    return Bool(false);
            }
        }

        private static List<string> Bool(bool value)
        {
            return Line(value ? "1" : "0");
        }

        private static List<string> Line(string value)
        {
            return new List<string> { value };
        }

        /// <summary>User id of a user line (characters 12-15), -1 when they are no number.</summary>
        private static int UserId(string user)
        {
            int id;
            return user.Length >= 16 && int.TryParse(user.Substring(12, 4), out id) ? id : -1;
        }

        /// <summary>Record i, counted from 1; an empty line when there is none.</summary>
        private static string Get(List<string> table, string index)
        {
            int i;
            return int.TryParse(index, out i) && i >= 1 && i <= table.Count ? table[i - 1] : "";
        }

        /// <summary>Deletes the first n records, a progress line ("1 k") for each, then "1".</summary>
        private static List<string> Delete(List<string> table, string count)
        {
            int n;
            if (!int.TryParse(count, out n) || n < 0 || n > table.Count)
            {
                return Bool(false);
            }
            List<string> answer = new List<string>();
            for (int i = 1; i <= n; i++)
            {
                table.RemoveAt(0);
                answer.Add("1 " + i);
            }
            answer.Add("1");
            return answer;
        }

        private static void Table(List<string> dump, string name, IEnumerable<string> rows)
        {
            dump.Add("<" + name + ">");
            dump.AddRange(rows);
        }
    }
}
