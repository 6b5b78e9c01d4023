// Stands in for the web canteen's SOAP service (BelsavoService.asmx): SOAP 1.1 document/literal on 127.0.0.1
// through HttpListener, path /BelsavoService.asmx. It keeps per company the XML items it is sent (users, orders,
// menu, ...) as Loaded, as the service's data layer saves them, and answers the Get calls from them, filtered by the
// ids, dates and changed flags given. Changed orders are those diners place on the web: AddWebOrder keeps them as New.
// A company is found by the login and password of the call's Ident (those of its record); FreeRegistration registers one.
// Start: BelsavoService.exe [port=50033] [login password [webOrdersFile]]   (login and password register a company at
// start; the file holds its web orders, one a line: user ext id, day (yyyy-MM-dd), kind ext id, quantity)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace BelsavoService
{
    public class BelsavoServiceStandIn : IDisposable
    {
        public const string Path = "/BelsavoService.asmx";
        private const string MessageTag = "|**| ";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://wellarex.com/schemas/Belsavo/1.0/BelsavoService";
        private const string Schemas = "http://wellarex.com/schemas/Belsavo/1.0/";
        private readonly object sync = new object();
        private readonly List<Account> accounts = new List<Account>();
        private readonly int requestedPort;
        private HttpListener listener;

        private class Account
        {
            public XElement Company;
            public Dictionary<string, List<XElement>> Items = new Dictionary<string, List<XElement>>();
        }

        public BelsavoServiceStandIn(int port)
        {
            requestedPort = port;
        }

        /// <summary>Port listened on (a free one when 0 was asked for).</summary>
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + Path; } }

        public BelsavoServiceStandIn Start()
        {
            Port = requestedPort;
            if (Port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            listener = new HttpListener();
            // The prefix is the port's root, so a request to any path is answered, whereas a
            // service at an .asmx URL gets only requests to that URL; Path serves only to build
            // Url.
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            // Requests are handled one after another on this single background thread, while an
            // ASP.NET host serves them concurrently.
            new Thread(Listen) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>Registers a company with these credentials (the password in plain text).</summary>
        public void AddAccount(string login, string password)
        {
            XNamespace c = Schemas + "Company";
            lock (sync)
            {
                Register(new XElement("Company", new XElement(c + "Login", login),
                    new XElement(c + "PasswordBase", Convert.ToBase64String(Encoding.Default.GetBytes(password)))));
            }
        }

        /// <summary>Keeps an order a diner placed on the web canteen, as New: "extUserId yyyy-MM-dd extKindId quantity".</summary>
        public void AddWebOrder(string login, string line)
        {
            XNamespace o = Schemas + "Order";
            string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            DateTime day = DateTime.ParseExact(fields[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            lock (sync)
            {
                Items(accounts.First(a => Value(a.Company, "Login") == login), "Orders").Add(new XElement(Ns + "Order",
                    new XElement(o + "Day", XmlConvert.ToString(day, XmlDateTimeSerializationMode.Unspecified)), new XElement(o + "Status", "New"),
                    new XElement(o + "ExtUserId", int.Parse(fields[0])), new XElement(o + "ExtKindId", int.Parse(fields[2])),
                    new XElement(o + "Quantity", int.Parse(fields[3]))));
            }
        }

        /// <summary>What a company keeps: the items of a kind ("Users", "Kinds", ...), or its record for "Company".</summary>
        public List<XElement> Kept(string login, string kind)
        {
            lock (sync)
            {
                Account account = accounts.First(a => Value(a.Company, "Login") == login);
                return (kind == "Company" ? new[] { account.Company } : Items(account, kind).ToArray()).Select(i => new XElement(i)).ToList();
            }
        }

        public static void Main(string[] args)
        {
            BelsavoServiceStandIn service = new BelsavoServiceStandIn(args.Length > 0 ? int.Parse(args[0]) : 50033).Start();
            if (args.Length > 2)
            {
                service.AddAccount(args[1], args[2]);
            }
            if (args.Length > 3)
            {
                foreach (string line in File.ReadAllLines(args[3]).Where(l => l.Trim() != ""))
                {
                    service.AddWebOrder(args[1], line);
                }
            }
            Console.WriteLine("Belsavo service stand-in at " + service.Url + ". Ctrl+C ends it.");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                XElement answer;
                // Any HTTP method is treated as a SOAP post: a GET without a body fails to parse
                // and gets a fault, whereas an .asmx URL answers GET with its help page.
                context.Response.StatusCode = 200;
                try
                {
                    // The method is taken from the name of the body's first element, the wrapped
                    // request element; the SOAPAction header, by which ASP.NET web services pick
                    // the method by default, is not read.
                    XElement call = XElement.Load(context.Request.InputStream).Element(Soap + "Body").Elements().First();
                    lock (sync)
                    {
                        answer = Answer(call.Name.LocalName, call.Elements().ToList());
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    // The fault carries only faultcode and faultstring, without the detail element
                    // that an ASP.NET web service adds to its faults.
                    answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"),
                        new XElement("faultstring", "Server was unable to process request. ---> " + ex.Message));
                }
                byte[] bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body", answer)).ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private XElement Answer(string method, List<XElement> args)
        {
            XElement response = new XElement(Ns + (method + "Response"));
            XElement result = new XElement(Ns + (method + "Result"));
            if (method == "HelloWorld")
            {
                result.Value = "Hello World";
                response.Add(result);
                return response;
            }
            if (method == "FreeRegistration")
            {
                XNamespace i = Schemas + "Ident";
                foreach (XElement sent in args[0].Elements())
                {
                    XElement company = Register(sent);
                    result.Add(new XElement(Ns + "Ident", new XElement(i + "EatVersion", Value(company, "EatVersion")),
                        new XElement(i + "Login", Value(company, "Login")), new XElement(i + "PasswordBase", Value(company, "PasswordBase"))));
                }
                response.Add(result);
                return response;
            }
            Account account = args.Count == 0 ? null : accounts.FirstOrDefault(a => Value(a.Company, "Login") == Value(args[0], "Login")
                && Value(a.Company, "PasswordBase") == Value(args[0], "PasswordBase") && Value(args[0], "Login") != "");
            if (account == null)
            {
                throw new Exception(MessageTag + "Nesprávne prihlasovacie meno alebo heslo." + MessageTag);
            }
            if (method == "TestAccount")
            {
                result.Value = MessageTag + "Účet " + Value(account.Company, "Login") + " je platný." + MessageTag;
            }
            else if (method == "GetSettings")
            {
                XNamespace s = Schemas + "Settings";
                result.Add(new XElement(s + "Ident", Value(account.Company, "Ident")),
                    new XElement(s + "LogicIdent", Value(account.Company, "LogicIdent")),
                    new XElement(s + "Active", Value(account.Company, "Active") == "true" ? "true" : "false"));
            }
            else if (method == "GetDataChanges1")
            {
                XNamespace d = Schemas + "DataChanges";
                result.Add(new XElement(Ns + "DataChanges", new XElement(d + "ChangedOrdersCount", Items(account, "Orders").Count(Changed)),
                    new XElement(d + "CompanyId", Value(account.Company, "Id"))));
            }
            else if (method == "SetCompanies")
            {
                XElement company = new XElement(args[1].Elements().First());
                foreach (string name in new[] { "Id", "Login", "PasswordBase" })
                {
                    Set(company, name, Value(account.Company, name));
                }
                account.Company = company;
                return response;
            }
            else if (method.StartsWith("Set"))
            {
                string kind = method.Substring(3);
                Store(Items(account, kind), kind, args[1].Elements(), args.Count > 2 && args[2].Value == "true");
                return response;
            }
            else if (method.StartsWith("Get"))
            {
                string kind = method.Substring(3).TrimEnd('1', '2', '3', '4', '5', '6', '7');
                result.Add(Filter(Items(account, kind), kind == "Orders" ? "ExtUserId" : "ExtId", args.Skip(1)));
            }
            else
            {
                throw new Exception("Unknown method " + method + ".");
            }
            response.Add(result);
            return response;
        }

        /// <summary>A company's record; a login or password it lacks is made up.</summary>
        private XElement Register(XElement company)
        {
            company = new XElement(company);
            Set(company, "Id", (accounts.Count + 1).ToString());
            if (Value(company, "Login") == "")
            {
                Set(company, "Login", "firma" + (accounts.Count + 1));
            }
            if (Value(company, "PasswordBase") == "")
            {
                Set(company, "PasswordBase", Convert.ToBase64String(Encoding.Default.GetBytes(Guid.NewGuid().ToString("N").Substring(0, 8))));
            }
            accounts.Add(new Account { Company = company });
            return company;
        }

        /// <summary>Adds or replaces the items sent, by Key, kept as Loaded; status Delete removes, Ignore skips;
        /// onlyStatus sets only the status of items already kept.</summary>
        private static void Store(List<XElement> kept, string kind, IEnumerable<XElement> sent, bool onlyStatus)
        {
            foreach (XElement item in sent)
            {
                string status = Value(item, "Status");
                XElement old = kept.FirstOrDefault(k => Key(kind, k) == Key(kind, item));
                if (onlyStatus)
                {
                    if (old != null)
                    {
                        Set(old, "Status", "Loaded");
                    }
                    continue;
                }
                if (status == "Ignore")
                {
                    continue;
                }
                kept.Remove(old);
                if (status != "Delete")
                {
                    XElement stored = new XElement(item);
                    if (Child(stored, "Status") != null)
                    {
                        Set(stored, "Status", "Loaded");
                    }
                    kept.Add(stored);
                }
            }
        }

        /// <summary>An int filters by the id field, true keeps the changed items and false the Loaded ones, two dates
        /// bound the Day's date part, both days included.</summary>
        private static IEnumerable<XElement> Filter(IEnumerable<XElement> items, string idField, IEnumerable<XElement> args)
        {
            bool from = true;
            foreach (XElement arg in args)
            {
                string value = arg.Value;
                int id;
                if (int.TryParse(value, out id))
                {
                    items = items.Where(i => Value(i, idField) == value);
                }
                else if (value == "true" || value == "false")
                {
                    bool changed = value == "true";
                    items = items.Where(i => Changed(i) == changed);
                }
                else
                {
                    DateTime date = Date(value).Date;
                    bool lower = from;
                    items = items.Where(i => lower ? Date(Value(i, "Day")).Date >= date : Date(Value(i, "Day")).Date <= date);
                    from = false;
                }
            }
            return items.ToList();
        }

        private static bool Changed(XElement item)
        {
            return Value(item, "Status") != "Loaded";
        }

        /// <summary>Orders by user, kind, menu number and day, as the service's Order.SaveEat matches them (a missing
        /// id is 0); the others by ExtId, order limits by type, history by all values.</summary>
        private static string Key(string kind, XElement item)
        {
            if (kind == "Orders")
            {
                return string.Join("|", new[] { "ExtUserId", "ExtKindId", "MenuNo" }.Select(n => Value(item, n) == "" ? "0" : Value(item, n)))
                    + "|" + Date(Value(item, "Day")).Ticks;
            }
            XElement key = Child(item, "ExtId") ?? Child(item, "OrderLimitType");
            return key != null ? key.Value
                : string.Join("|", item.Elements().Where(e => e.Name.LocalName != "Status").Select(e => e.Value));
        }

        private static List<XElement> Items(Account account, string kind)
        {
            if (!account.Items.ContainsKey(kind))
            {
                account.Items[kind] = new List<XElement>();
            }
            return account.Items[kind];
        }

        private static DateTime Date(string value)
        {
            return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Local);
        }

        private static XElement Child(XElement item, string name)
        {
            return item.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        private static string Value(XElement item, string name)
        {
            XElement child = Child(item, name);
            return child == null ? "" : child.Value;
        }

        /// <summary>Sets a child's value, adding it in the namespace of the item's other children if missing.</summary>
        private static void Set(XElement item, string name, string value)
        {
            XElement child = Child(item, name);
            if (child == null)
            {
                XElement first = item.Elements().FirstOrDefault();
                item.AddFirst(child = new XElement((first == null ? XNamespace.None : first.Name.Namespace) + name));
            }
            child.Value = value;
        }
    }
}
