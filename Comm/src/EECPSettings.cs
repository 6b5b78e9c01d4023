/*
 * Holds the configuration of one terminal, shows it in a WinForms PropertyGrid and writes it to
 * the device through an EECP session. The Connect overloads choose the serial or TCP/IP link,
 * build or reuse the EECP object and log in with the decrypted password. They then call Refresh,
 * which hides or shows grid rows by link type, application type, peripheral functions and protocol
 * version. dynamicAttributeManager keeps a snapshot of each property's value as its default.
 * SendChangedProps compares current values against that snapshot and routes each changed one
 * through a Send method, which turns a Setting into its short command code with GetShortText. The
 * eecp object and the connected and login flags are shared by every sending path, and each
 * accepted write sets NeedRestart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using Tools.ComponentModel.Design;

namespace Comm
{
    [XmlRoot("EECPSettings", Namespace = "http://wellarex.com/schemas/EntryPoint/1.0/EECPSettings.xsd", IsNullable = false)]
    public class EECPSettings : Tools.ComponentModel.Design.ExpandableObject, Tools.ComponentModel.Design.IDynamicAttributeManager
    {
        #region Privates attributes

        /// <summary>
        /// The session that every send, login and restart goes through. InitializeEecp and
        /// CommunicationTest replace it when it is null, when its link type differs from
        /// connectionType, or when its link is down. The Connect overloads replace it with the link
        /// they are given.
        /// </summary>
        private EECP eecp;
        /// <summary>
        /// Raised by each write the terminal accepts, and also by SendFoodKinds, SendVirtualRelays
        /// and DeleteConfig. In the shown code only Restart and the public setter clear it.
        /// </summary>
        private bool needRestart;
        /// <summary>
        /// Result of the communication test in Connect. Send and SendFoodKinds accept either this
        /// flag or an eecp whose Connected is true as a usable link. SendButtonConfig and
        /// SendVirtualRelays check only this flag.
        /// </summary>
        private bool connected = false;
        /// <summary>
        /// True once the terminal has accepted the password, and also exposed as IsLogged. Login
        /// returns early while it is set. A rebuilt EECP, Disconect and Restart all clear it, so
        /// the next send logs in again.
        /// </summary>
        private bool login = false;
        private bool cardsAccessType = false;
        private bool askAboutDirection = false;
        private object readers;
        private bool webSynchronization;
        private int webSynchronizationTolerance;
        private bool automaticRelay = false;
        /// <summary>
        /// Bit mask behind AutomaticRelay1 to AutomaticRelay4: bit 0 belongs to relay 1 and bit 3
        /// to relay 4. It is read and written only through GetBit and SetBit.
        /// </summary>
        private int automaticRelayInt = 0;
        /// <summary>
        /// Stays null until VirtualRelays is first read. That getter fills it with four default
        /// relays whenever it is null or holds fewer than four.
        /// </summary>
        private VirtualRelayCollection virtualRelays;
        /// <summary>
        /// The three Item fields mirror the int fields reader3DefaultFunction,
        /// reader1DefaultFunction and reader3ReaderType. Every setter on one side also updates the
        /// other, so the Item picked in the grid and the number stay in step.
        /// </summary>
        private Item reader3DefaultFunctionItem;
        private Item reader1DefaultFunctionItem;
        private Item reader3ReaderTypeItem;
        private CommunicationType connectionType = CommunicationType.TcpIp;
        private int comPort = 1;
        private int baudRate = 38400;
        private string ipAddress = "192.168.1.200";
        private int ipPort = EECP.TpcIpPort;
        /// <summary>
        /// Keeps only the crypted form of the password. PasswordValue decrypts it for display and
        /// login. Password exposes the crypted text, and because PasswordValue is XmlIgnore, that
        /// crypted text is what XML serialization writes.
        /// </summary>
        private string password = Tools.Security.Cryptography.CheckPointSecurity.CryptCode("admin");
        /// <summary>
        /// Sent to the terminal as its plain number. In SendChangedProps it goes through the
        /// generic Send with ToString, for example "6000".
        /// </summary>
        private int defaultSession = 6000;
        private bool canOpenDoor = true;
        private FunctionInternalReader functionR1 = FunctionInternalReader.On;
        private FunctionReaderRS232 functionR3 = FunctionReaderRS232.DalbevanCP;
        private FunctionReaderTcpIP functionR4 = FunctionReaderTcpIP.DalbevanCP;
        private FunctionReaderExternReader functionR2 = FunctionReaderExternReader.DalbevanCP;
        private ReaderType functionR3Type = ReaderType.Elatec;
        private int functionR3NetronixNonsensibilityTime = 2;
        private ExtDiplBixolonShowingType extBixolonShowingType = ExtDiplBixolonShowingType.Extended;
        private string extBixolonEconomicalModeTime = "00:00";
        private ExternReaderType functionR2Type = ExternReaderType.Elatec;
        private int reader3DefaultFunction = -1;
        private int reader1DefaultFunction = -1;
        private int reader3ReaderType = 1;
        private int reader3NetronixTime = 2;
        private int restartTimeSpan;
        private bool autoChangeFoodKind = true;
        private bool savePassedUsers = true;
        private ApplicationType applicationType = ApplicationType.Pass;
        /// <summary>
        /// Holds ten times the value shown in seconds. The default 30 appears in the grid as 3, and
        /// SendAutoretTimeDefualt writes 30 to the terminal.
        /// </summary>
        private int autoretTimeDefault = 30;
        /// <summary>
        /// Holds ten times the grid value: the default 100 is shown as 10, and 100 is what the
        /// terminal receives.
        /// </summary>
        private int timeforTakeFreeFood = 100;
        /// <summary>
        /// Unlike the two fields above, this one is not scaled. The grid value in seconds is also
        /// the value sent.
        /// </summary>
        private int timeForEnterToken = 7;
        private bool showUserName = true;
        private string tCPDNSServer = "195.146.128.60";
        private string masterCard1 = "";
        private string masterCard2 = "";
        private string masterCard3 = "";
        private string webSynchronizationDnsHost = "services.lorvito.sk";
        private string webSynchronizationDnsIp = "127.0.0.1";
        private WebSynchronizationDnsType webSynchronizationDnsType = WebSynchronizationDnsType.Dns;
        private string webSynchronizationPath = "/Belsavo";
        private int webSynchronizationPort = 80;
        /// <summary>
        /// Holds 6000 times the grid value in minutes. The default 90000 is shown as 15, and
        /// SendWebSynchronizationPeriodTime sends the raw 90000.
        /// </summary>
        private int webSynchronizationPeriodTime = 90000;
        /// <summary>
        /// Holds 100 times the grid value: the default 3000 is shown as 30, and the raw 3000 is
        /// what gets sent.
        /// </summary>
        private int webSynchronizationSpeedTime = 3000;
        private FoodKindCollection foodKinds = new FoodKindCollection();
        /// <summary>
        /// For these two nullable settings, null means "not set". SendFreeUserId and
        /// SendAllowEnterToken then return without writing anything, so the terminal keeps its own
        /// value until one is assigned here.
        /// </summary>
        private int? freeUserId = null;
        private bool? allowEnterToken = null;
        /// <summary>
        /// The Item numbers are 1 and 2, and Reader3ReaderType looks up an entry by the index
        /// Number - 1. Setting 2 therefore selects readerTypes[1], whose Number is 2.
        /// </summary>
        private object[] readerTypes = new object[] {
            new Item(1, "Elatec"),
            new Item(2, "Netronix")
        };
        /// <summary>
        /// Index 0 holds Number -1, and every later index i holds Number i. This lets
        /// Reader1DefaultFunction and Reader3DefaultFunction use a function number directly as an
        /// index. For example, 7 selects readerItems[7], whose Number is 7, while -1 maps to index
        /// 0.
        /// </summary>
        private object[] readerItems = new object[] {
            new Item(-1, "Definovaná terminálom"),
            new Item(1, "Tlačidlo 1-F1"),
            new Item(2, "Tlačidlo 1-F2"),
            new Item(3, "Tlačidlo 1-F3"),
            new Item(4, "Tlačidlo 1-F4"),
            new Item(5, "Tlačidlo 1-F5"),
            new Item(6, "Tlačidlo 1-F6"),
            new Item(7, "Tlačidlo 2-F1"),
            new Item(8, "Tlačidlo 2-F2"),
            new Item(9, "Tlačidlo 2-F3"),
            new Item(10, "Tlačidlo 2-F4"),
            new Item(11, "Tlačidlo 2-F5"),
            new Item(12, "Tlačidlo 2-F6"),
            new Item(13, "Tlačidlo 3-F1"),
            new Item(14, "Tlačidlo 3-F2"),
            new Item(15, "Tlačidlo 3-F3"),
            new Item(16, "Tlačidlo 3-F4"),
            new Item(17, "Tlačidlo 3-F5"),
            new Item(18, "Tlačidlo 3-F6")};  
        /// <summary>
        /// Restart check times as "H:mm" text. An empty string means the check is off. The setters
        /// turn "00:00" into "" and reject anything that fails to parse as a time.
        /// </summary>
        private string tcpIpRestartTime1 = "5:43";
        private string tcpIpRestartTime2 = "13:43";
        private string tcpIpRestartTime3 = "";
        /// <summary>
        /// Stores the per-property Browsable and DefaultValue attributes. The DefaultValue entries
        /// are the snapshot that SendChangedProps compares current values against.
        /// </summary>
        private Tools.ComponentModel.Design.DynamicAttributeManager dynamicAttributeManager = new Tools.ComponentModel.Design.DynamicAttributeManager();


        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Reader3ReaderTypeItem is set through its property so that reader3ReaderType takes the
        /// chosen Item's Number, 1. The two default-function Items point at readerItems[0] to agree
        /// with the -1 defaults of their int fields.
        /// </summary>
        public EECPSettings()
            : base()
        {
            // Both Items must be readerItems[0] (Number -1) here. Any other entry would make the
            // Item disagree with reader3DefaultFunction and reader1DefaultFunction, which start at
            // -1.
            reader3DefaultFunctionItem = (Item)readerItems[0];
            reader1DefaultFunctionItem = (Item)readerItems[0];
            // Refresh follows, to set the first row visibility. With eecp still null, its
            // protocol-version checks count as passed, so the version-dependent rows start
            // visible.
            Reader3ReaderTypeItem = (Item)ReaderTypes[0];

            // init dynamic attributes
            Refresh();
        }

        #endregion

        #region Properties

        #region Internals

        /// <summary>
        /// Assigning a session here leaves connected and login unchanged. Send still treats an
        /// assigned eecp whose Connected is true as a usable link.
        /// </summary>
        [Browsable(false), XmlIgnore, IgnoreDefaultValue(true)]
        public EECP EECP
        {
            get { return eecp; }
            set { eecp = value; }
        }

        [IgnoreDefaultValue(true), Browsable(false), XmlIgnore]
        public bool NeedRestart
        {
            get { return needRestart; }
            set { needRestart = value; }
        }

        /// <summary>
        /// Read-only from outside. Only Connect, Disconect and Restart write the field behind it.
        /// </summary>
        [XmlIgnore, Browsable(false), IgnoreDefaultValue(true)]
        public bool Connected
        {
            get { return connected; }
        }

        [XmlIgnore, Browsable(false), IgnoreDefaultValue(true)]
        public bool IsLogged
        {
            get { return login; }
            set { login = value; }
        }

        /// <summary>
        /// Read-only text row in the connection category. It reflects the session in eecp at the
        /// moment the grid asks.
        /// </summary>
        [ReadOnly(true), DisplayName("Verzia kom. protokolu"), IgnoreDefaultValue(true), Browsable(true), Description("Verzia komunikačného protokolu terminálu.")]
        [Category(CategoryConnection), OrderProperty(500), XmlIgnore]
        public string VersionEECPProtokol
        {
            // Shows a fixed placeholder while no session exists. Otherwise it shows the
            // Description of eecp.Version via EnumTypeConverter, so the grid shows a readable
            // protocol version.
            get { return (eecp == null ? "nevyčítaná" : Tools.ComponentModel.Design.EnumTypeConverter.GetDescription(eecp.Version)); }
        }

        #endregion Internals

        #region 1. Connection

        /// <summary>
        /// Changing this does not reconnect. The next InitializeEecp or CommunicationTest sees the
        /// mismatch with eecp.CommunicationType and builds a new EECP. Refresh must run before the
        /// grid swaps the serial rows for the TCP/IP rows.
        /// </summary>
        [Description("Akým typom spojenia sa bude komunikovať pri nastavovaní."), OrderProperty(10), Category(CategoryConnection)]
        [DisplayName("Typ pripojenia k terminálu"), Browsable(true)]
        public CommunicationType ConnectionType
        {
            get { return connectionType; }
            set { connectionType = value; }
        }

        /// <summary>
        /// ComPort and BaudRate are used only to build a serial EECP. Refresh shows them only while
        /// ConnectionType is SerialPort. Neither carries a Setting attribute, so SendChangedProps
        /// never writes them to the terminal.
        /// </summary>
        [Browsable(true), DisplayName("Komunikačný port"), Description("Číslo komunikačného portu pri komunikácii cez RS232.")]
        [OrderProperty(20), Category(CategoryConnection)]
        public int ComPort
        {
            get { return comPort; }
            set { comPort = value; }
        }

        [OrderProperty(30), DisplayName("Komunikačná rýchlosť"), Description("Rychlosť komunikácie pri komunikácii cez RS232.")]
        [Category(CategoryConnection), Browsable(true)]
        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        /// <summary>
        /// Used only to build a TCP/IP EECP. It has no Setting attribute, so no send path writes it
        /// to the device. Refresh shows it, and IpPort, only for the TCP/IP link.
        /// </summary>
        [OrderProperty(40), DisplayName("IP adresa *"), Description("IP adresa pri komunikácii cez TCP/IP. (* neposiela sa do zariadenia. Zmena je možná iba na zariadení.)")]
        [Category(CategoryConnection), Browsable(true)]
        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        [DisplayName("Komunikačný port *"), Description("Číslo komunikačného portu pri komunikáci cez TCP/IP. (* neposiela sa do zariadenia. Zmena je možná iba na zariadení.)")]
        [OrderProperty(50), Browsable(true), Category(CategoryConnection)]
        public int IpPort
        {
            get { return ipPort; }
            set { ipPort = value; }
        }

        /// <summary>
        /// Read-only in the grid. The getter decrypts the stored field on each read, and the setter
        /// crypts before storing, so the field never holds plain text.
        /// </summary>
        [Setting(Setting.Password), OrderProperty(60), Browsable(true), PasswordPropertyText(true), XmlIgnore, ReadOnly(true)]
        [DisplayName("Heslo"), Description("Prístupové heslo na zariadenie."), Category(CategoryConnection)]
        public string PasswordValue
        {
            // Login sends this decrypted value to the terminal.
            get { return Tools.Security.Cryptography.CheckPointSecurity.DecryptCode(password); }
            set { password = Tools.Security.Cryptography.CheckPointSecurity.CryptCode(value); }
        }
        /// <summary>
        /// Raw crypted value. SetDefaultValues records its default under the name "Password", but
        /// it carries no Setting attribute, so SendChangedProps cannot send it.
        /// </summary>
        [Browsable(false)]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        #endregion

        #region 2. Bassic

        [DisplayName("Neznáme karty"), OrderProperty(10), Browsable(false), XmlIgnore, Description("Povoľuje identifikáciu neznámej karty (Neznáma karta, je karta, ktorá sa nie je nahraná v zariadení).")]
        [Category(CategoryBasic)]
        public bool CardsAccessType
        {
            get { return cardsAccessType; }
            set { cardsAccessType = value; }
        }

        /// <summary>
        /// Hidden with an empty display name. It still carries a Setting attribute, so
        /// SendAllSettings and SendChangedProps send it as the plain number.
        /// </summary>
        [Category(CategoryBasic), Setting(Setting.DefaultSession), Browsable(false), DisplayName(""), Description("")]
        public int DefaultSession
        {
            get { return defaultSession; }
            set { defaultSession = value; }
        }

        [DisplayName("Pýtať sa na smer"), Description("Ak je použitý snímač, ktorý nemá definovaný smer, zariadenie bude vyžadovať zadanie smeru."), XmlIgnore]
        [Category(CategoryBasic), OrderProperty(40), Browsable(false)]
        public bool AskAboutDirection
        {
            get { return askAboutDirection; }
            set { askAboutDirection = value; }
        }

        [OrderProperty(20), Browsable(false), Category(CategoryBasic), XmlIgnore]
        [DisplayName("Otváranie dverí"), Description("Otváranie dverí pomocou tlačidla 6.")]
        public bool CanOpenDoor
        {
            get { return canOpenDoor; }
            set { canOpenDoor = value; }
        }

        #endregion

        #region 3. Readers

        [Browsable(false)]
        [Editor(typeof(Tools.ComponentModel.Design.UICollectionEditor), typeof(UITypeEditor))]
        [OrderProperty(110)]
        [DisplayName("Tlačidlá"), Description("Nastavenie snímača(zobrazený text, smer pohybu)."), XmlIgnore]
        [Category(CategoryReader)]
        public object Readers
        {
            get { return this.readers; }
            set { this.readers = value; }
        }
        #endregion

        #region 2. Basic

        [DisplayName("Automatické prepínanie druhov stravy"), Browsable(true), Category(CategoryBasic), OrderProperty(120), Setting(Setting.AutoChangeFoodKind)]
        [Description("Ak má niektorý druh stravy nastavený čas zapínania, tak sa v tom čase tento druh stravy v termináli automaticky zapne.")]
        public bool AutoChangeFoodKind
        {
            get { return autoChangeFoodKind; }
            set { autoChangeFoodKind = value; }
        }

        [Description("Po každom identifikovaní stravníkom (pri výdaji stravy) sa vytvorí záznam o tejto identifikácii. Tieto záznamy je možné z terminálu vyčítať."), Browsable(true), Category(CategoryBasic), OrderProperty(130), Setting(Setting.SavePassedUsers)]
        [DisplayName("Ukladanie odsnímaných stravníkov")]
        public bool SavePassedUsers
        {
            get { return savePassedUsers; }
            set { savePassedUsers = value; }
        }
        /// <summary>
        /// Refresh uses this value to choose which rows are visible. Pass shows the meal-serving
        /// rows such as AutoChangeFoodKind and SavePassedUsers. Order shows the web synchronization
        /// rows. Call Refresh after changing it.
        /// </summary>
        [OrderProperty(115), Description("Definuje spôsob, akým sa bude terminál správať."), Setting(Setting.ApplicationType), Browsable(true), Category(CategoryBasic), DisplayName("Typ terminálu")]
        public ApplicationType ApplicationType
        {
            get { return applicationType; }
            set { applicationType = value; }
        }

        /// <summary>
        /// The grid works in whole seconds over a field of ten times that. Setting 4 stores 40, and
        /// a stored 35 reads back as 3, because integer division drops the rest.
        /// </summary>
        [Category(CategoryBasic), Description("Ako dlho budú na displeji zobrazované správy (stravník pri odsnímaní a pod.)"), Browsable(true), DisplayName("Čas zobrazenia sprav (s)"), OrderProperty(116), Setting(Setting.AutoretTimeDefualt)]
        public int AutoretTimeDefualt
        {
            // Integer division: a field of 35 gives 3. SendAutoretTimeDefualt multiplies this
            // result by ten again, so it would send 30, not 35.
            get { return autoretTimeDefault / 10; }
            set { autoretTimeDefault = value * 10; }
        }

        /// <summary>
        /// Same scaling as AutoretTimeDefualt: 10 in the grid is 100 in the field. Refresh shows
        /// this row only from protocol V1_6 with the Pass application type.
        /// </summary>
        [DisplayName("Čas snímania voľneho lístka (s)"), OrderProperty(118), Description("Čas zobrazovania počtu voľných jedál. Počas tohto času je nutné sa identifikovať ak chce stravník dané jedlo na voľno."), Browsable(true), Category(CategoryBasic), Setting(Setting.TimeforTakeFreeFood)]
        public int TimeforTakeFreeFood
        {
            get { return timeforTakeFreeFood / 10; }
            set { timeforTakeFreeFood = value * 10; }
        }

        /// <summary>
        /// Not scaled, so the grid number is sent as is. Refresh shows this row only from protocol
        /// V1_6 with the Pass application type.
        /// </summary>
        [OrderProperty(119), Category(CategoryBasic), DisplayName("Čas zadávania kódu objednávky (s)"), Browsable(true), Description("Čas (v sekundách), počas ktorého je možné zadávať token (kód vygenerovany a vytlačený z webovej jedalne, ak si stravník zabudol kartu). Po tomto čase sa pri nečinnosti na termináli automaticky terminál prepne do pôvodného stavu výdaja jedál."), Setting(Setting.TimeForEnterToken)]
        public int TimeForEnterToken
        {
            get { return timeForEnterToken; }
            set { timeForEnterToken = value; }
        }

        [Browsable(true), DisplayName("Zobrazovať mená stravníkov"), Category(CategoryBasic), Description("Na termináli sa budú pri snímaní zobrazovať mená stravníkov."), OrderProperty(116), Setting(Setting.ShowUserName)]
        public bool ShowUserName
        {
            get { return showUserName; }
            set { showUserName = value; }
        }
        #endregion

        #region 1. Connection

        [Category(CategoryConnection), Browsable(true), DisplayName("DNS server"), OrderProperty(70)]
        [Setting(Setting.TCPDNSServer), Description("IP adresa DNS servera. Vhodné zadať najmä pre webovú synchronizáciu v prípade objednávacieho terminálu.")]
        public string TCPDNSServer
        {
            get { return tCPDNSServer; }
            set { tCPDNSServer = value; }
        }
        #endregion

        #region 7. Extended

        /// <summary>
        /// Sent under its own code when it changes. SendMasterCard1 returns without writing
        /// anything when the value is null or empty, and the same holds for cards 2 and 3.
        /// </summary>
        [Category(CategoryExtended), Description("Kód prístupovej karty, s ktorou sa môžete prihlásiť do nastavovaní terminálu."), Browsable(true), Setting(Setting.MasterCard1), OrderProperty(510)]
        [DisplayName("Prístupová karta 1")]
        public string MasterCard1
        {
            get { return masterCard1; }
            set { masterCard1 = value; }
        }

        [Category(CategoryExtended), OrderProperty(520), Setting(Setting.MasterCard2), Description("Kód prístupovej karty, s ktorou sa môžete prihlásiť do nastavovaní terminálu."), Browsable(true)]
        [DisplayName("Prístupová karta 2")]
        public string MasterCard2
        {
            get { return masterCard2; }
            set { masterCard2 = value; }
        }

        [Category(CategoryExtended), OrderProperty(530), Setting(Setting.MasterCard3), Description("Kód prístupovej karty, s ktorou sa môžete prihlásiť do nastavovaní terminálu."), Browsable(true)]
        [DisplayName("Prístupová karta 3")]
        public string MasterCard3
        {
            get { return masterCard3; }
            set { masterCard3 = value; }
        }

        #endregion

        #region 5. Synchronization

        /// <summary>
        /// Refresh shows this switch only for the Order application type. The dependent server rows
        /// also need it switched on.
        /// </summary>
        [Setting(Setting.WebSynchronization), Browsable(true), Description("Zapne synchronizáciu nových objednávok s webovým serverom."), Category(CategorySynch), DisplayName("Webová synchronizácia"), OrderProperty(410)]
        public bool WebSynchronization
        {
            get { return webSynchronization; }
            set { webSynchronization = value; }
        }

        [Category(CategorySynch), DisplayName("DNS adresa servera"), Description("DNS adresa internetového servera, s ktorým sa budú synchronizovať dáta."), Browsable(true), OrderProperty(425)]
        [Setting(Setting.WebSynchronizationDnsHost)]
        public string WebSynchronizationDnsHost
        {
            get { return webSynchronizationDnsHost; }
            set { webSynchronizationDnsHost = value; }
        }

        [Category(CategorySynch), DisplayName("IP adresa servera"), Browsable(true), Description("IP adresa internetového servera, s ktorým sa budú synchronizovať dáta."), OrderProperty(430)]
        [Setting(Setting.WebSynchronizationDnsIp)]
        public string WebSynchronizationDnsIp
        {
            get { return webSynchronizationDnsIp; }
            set { webSynchronizationDnsIp = value; }
        }

        /// <summary>
        /// Chooses how the terminal finds the server. It is sent as the enum's integer value, and
        /// its rows are shown only when WebSynchronization is on and the type is Order.
        /// </summary>
        [Setting(Setting.WebSynchronizationDnsType), Browsable(true), Description("Definuje spôsob akým sa bude pripájať na webový server. Podľa zvoleného typu je potrebné nastaviť IP a DNS adresu servera."), Category(CategorySynch), DisplayName("Server hľadať cez"), OrderProperty(420)]
        public WebSynchronizationDnsType WebSynchronizationDnsType
        {
            get { return webSynchronizationDnsType; }
            set { webSynchronizationDnsType = value; }
        }

        [Category(CategorySynch), OrderProperty(440), DisplayName("Cesta k službe"), Setting(Setting.WebSynchronizationPath), Description("Cesta k skužbe, ktorá sa volá na strane servera. Napríklad: '/service/Belsavo'"), Browsable(true)]
        public string WebSynchronizationPath
        {
            get { return webSynchronizationPath; }
            set { webSynchronizationPath = value; }
        }

        [OrderProperty(450), Description("Číslo portu, ku ktorému sa pripája na strane servera."), DisplayName("Port"), Setting(Setting.WebSynchronizationPort), Browsable(true), Category(CategorySynch)]
        public int WebSynchronizationPort
        {
            get { return webSynchronizationPort; }
            set { webSynchronizationPort = value; }
        }

        /// <summary>
        /// The grid works in minutes over a field of 6000 times that. Setting 2 stores 12000, and
        /// the default 90000 reads back as 15.
        /// </summary>
        [Description("Interval synchronizuje definuje ako často sa bude synchronizácia vykonávať."), OrderProperty(460), Setting(Setting.WebSynchronizationPeriodTime), Category(CategorySynch), DisplayName("Interval synchronizácie (min)"), Browsable(true)]
        public int WebSynchronizationPeriodTime
        {
            // Integer division: 90000 / 6000 = 15. SendWebSynchronizationPeriodTime sends the raw
            // field rather than this result.
            get { return webSynchronizationPeriodTime / 6000; }
            set { webSynchronizationPeriodTime = value * 6000; }
        }

        /// <summary>
        /// The grid value is one hundredth of the field. The default 3000 reads as 30, and setting
        /// 5 stores 500.
        /// </summary>
        [Description("Definuje časový interval medzi dvomi za sebou posielanými packetmi."), DisplayName("Prestávka po poslaní (sek)"), Browsable(true), Setting(Setting.WebSynchronizationSpeedTime), Category(CategorySynch), OrderProperty(465)]
        public int WebSynchronizationSpeedTime
        {
            // Integer division, so a field of 3050 would read back as 30. The raw field is what
            // gets sent.
            get { return webSynchronizationSpeedTime / 100; }
            set { webSynchronizationSpeedTime = value * 100; }
        }

        /// <summary>
        /// This row has no Setting attribute, so SendChangedProps skips it even when it changes,
        /// and SendAllSettings does not send it. Refresh shows it only with web synchronization on
        /// and the Order type.
        /// </summary>
        [OrderProperty(470), Browsable(true), Description("Definuje počet chybných pokusov o webovú synchronizáciu, ktoré ešte nie sú prehlásené za chybu webovej synchronizácie."), Category(CategorySynch), DisplayName("Tolerancia chýb")]
        public int WebSynchronizationTolerance
        {
            get { return webSynchronizationTolerance; }
            set { webSynchronizationTolerance = value; }
        }
        #endregion

        /// <summary>
        /// XmlIgnore and hidden. SendChangedProps finds a change by comparing against the Clone
        /// stored as the default. SendFoodKinds then rewrites the terminal's whole list rather than
        /// single entries.
        /// </summary>
        [Browsable(false), Setting(Setting.FoodKinds), XmlIgnore]
        public FoodKindCollection FoodKinds
        {
            get { return foodKinds; }
            set { foodKinds = value; }
        }

        /// <summary>
        /// No Setting attribute, so SendChangedProps does not route it through its loop. It is sent
        /// only by the explicit SendFreeUserId calls at the end of SendChangedProps and in
        /// SendAllSettings.
        /// </summary>
        [Browsable(false)]
        public int? FreeUserId
        {
            get { return freeUserId; }
            set { freeUserId = value; }
        }

        /// <summary>
        /// Like FreeUserId, this is sent only by the explicit calls, as "1" or "0". A null value is
        /// skipped.
        /// </summary>
        [Browsable(false)]
        public bool? AllowEnterToken
        {
            get { return allowEnterToken; }
            set { allowEnterToken = value; }
        }

        #region 4. Relay

        /// <summary>
        /// Refresh shows the four AutomaticRelay bit rows only while this is true. The bits live in
        /// automaticRelayInt, whatever this flag is.
        /// </summary>
        [DisplayName("Prednastavené oprávnenia"), Description("Ak povolíte prednastavené oprávnenia, všetci zamestnanci budú mať rovnaké nastavenia na snímanie relé."), OrderProperty(310)]
        [Category(CategoryRelay), Browsable(false), XmlIgnore]
        public bool AutomaticRelay
        {
            get { return automaticRelay; }
            set { automaticRelay = value; }
        }

        [Category(CategoryRelay), DisplayName(""), Description(""), Browsable(false), XmlIgnore]
        public int AutomaticRelayInt
        {
            get { return automaticRelayInt; }
            set { automaticRelayInt = value; }
        }

        /// <summary>
        /// Each AutomaticRelayN maps to bit N-1 of automaticRelayInt. With automaticRelayInt = 5
        /// (binary 101), relays 1 and 3 read true and relays 2 and 4 read false.
        /// </summary>
        [DisplayName(" └Virtuálne relé 1"), Category(CategoryRelay), OrderProperty(320), XmlIgnore, Browsable(false), Description("Definuje, ci sa má automaticky otvárať virtuálne relé.")]
        public bool AutomaticRelay1
        {
            get { return GetBit(automaticRelayInt, 0); }
            // SetBit returns the new mask, which replaces the whole field. Setting relay 2 true on
            // 5 gives 7.
            set { automaticRelayInt = SetBit(automaticRelayInt, 0, value); }
        }
        [XmlIgnore, DisplayName(" └Virtuálne relé 2"), OrderProperty(330), Browsable(false), Category(CategoryRelay), Description("Definuje, ci sa má automaticky otvárať virtuálne relé.")]
        public bool AutomaticRelay2
        {
            get { return GetBit(automaticRelayInt, 1); }
            set { automaticRelayInt = SetBit(automaticRelayInt, 1, value); }
        }
        [XmlIgnore, Description("Definuje, ci sa má automaticky otvárať virtuálne relé."), Category(CategoryRelay), OrderProperty(340), Browsable(false), DisplayName(" └Virtuálne relé 3")]
        public bool AutomaticRelay3
        {
            get { return GetBit(automaticRelayInt, 2); }
            set { automaticRelayInt = SetBit(automaticRelayInt, 2, value); }
        }
        [OrderProperty(350), DisplayName(" └Virtuálne relé 4"), Browsable(false), Description("Definuje, ci sa má automaticky otvárať virtuálne relé."), Category(CategoryRelay), XmlIgnore]
        public bool AutomaticRelay4
        {
            get { return GetBit(automaticRelayInt, 3); }
            set { automaticRelayInt = SetBit(automaticRelayInt, 3, value); }
        }

        /// <summary>
        /// Raw access without the default filling, so a read here may return null. VirtualRelays is
        /// the path that guarantees four entries.
        /// </summary>
        [Browsable(false), IgnoreDefaultValue(true), XmlIgnore]
        public VirtualRelayCollection VirtualRelaysSerialized
        {
            get { return virtualRelays; }
            set { virtualRelays = value; }
        }

        /// <summary>
        /// The getter makes every read return a collection of at least four relays.
        /// SendVirtualRelays reads through this property and relies on that.
        /// </summary>
        [Category(CategoryRelay), IgnoreDefaultValue(true), Editor(typeof(Tools.ComponentModel.Design.UICollectionEditor), typeof(UITypeEditor))]
        [OrderProperty(210), Browsable(false), XmlIgnore]
        [DisplayName("Relé"), Description("Nastavenie spínania relé.")]
        public VirtualRelayCollection VirtualRelays
        {
            get
            {
                // Runs on every read. A null or short collection is replaced by four fresh
                // defaults before it is returned.
                InitializeVirtualRelay();
                return VirtualRelaysSerialized;
            }
            set
            {
                VirtualRelaysSerialized = value;
            }
        }

        #endregion

        #region 6. Extra

        /// <summary>
        /// Like the other function enums, this is sent as its integer value written as text by
        /// SendFunctionR1.
        /// </summary>
        [Category(CategoryExtra), Description("Funkcia interného snímača."), Browsable(true), DisplayName("Interný snímač"), OrderProperty(410)]
        [Setting(Setting.FunctionR1)]
        public FunctionInternalReader FunctionR1
        {
            get { return functionR1; }
            set { functionR1 = value; }
        }

        /// <summary>
        /// Refresh decides from this value which rows are visible. On shows FunctionR3Type, and the
        /// ExtDisplBixolon value shows the external display rows. Call Refresh after changing it.
        /// </summary>
        [OrderProperty(430), DisplayName("Sériový COM1"), Setting(Setting.FunctionR3), Browsable(true), Category(CategoryExtra), Description("Funkcia sériového komunikačného portu COM1.")]
        public FunctionReaderRS232 FunctionR3
        {
            get { return functionR3; }
            set { functionR3 = value; }
        }

        [Setting(Setting.FunctionR4), DisplayName("TCP/IP port"), OrderProperty(440), Browsable(true), Description("Funkcia TCP/IP komunikácie."), Category(CategoryExtra)]
        public FunctionReaderTcpIP FunctionR4
        {
            get { return functionR4; }
            set { functionR4 = value; }
        }

        /// <summary>
        /// Sent under Setting.SetExternalReader by SendReader3ReaderType as the enum's integer.
        /// Refresh shows it only while FunctionR3 is On.
        /// </summary>
        [Description("Aký typ snímača je pripojený na RS232 v termináli."), Category(CategoryExtra), OrderProperty(433), Setting(Setting.SetExternalReader), Browsable(true), DisplayName("  Typ snímača na COM1 (RS232)")]
        public ReaderType FunctionR3Type
        {
            get { return functionR3Type; }
            set { functionR3Type = value; }
        }

        /// <summary>
        /// Sent as the plain number under Setting.NonSensibilitytimeExternalReeader. Refresh shows
        /// it only while FunctionR3 is On and FunctionR3Type is the specific value tested in
        /// Refresh.
        /// </summary>
        [Description("Čas, pri ktorom, keď sa na externom snímači Netronix snímnú dve rovnaké karty, tak sa nepridá záznam."), Category(CategoryExtra), OrderProperty(434), Setting(Setting.NonSensibilitytimeExternalReeader), Browsable(true), DisplayName("   Čas necitlivosti")]
        public int FunctionR3NetronixNonsensibilityTime
        {
            get { return functionR3NetronixNonsensibilityTime; }
            set { functionR3NetronixNonsensibilityTime = value; }
        }

        /// <summary>
        /// Refresh shows this row only when FunctionR3 is ExtDisplBixolon. Its Extended value also
        /// reveals ExtBixolonEconomicalModeTime.
        /// </summary>
        [OrderProperty(435), DisplayName("   Typ zobrazovania"), Browsable(true), Category(CategoryExtra), Description("Typ zobrazenia sprav na externom displeji."), Setting(Setting.ExtBixolonShowingType)]
        public ExtDiplBixolonShowingType ExtBixolonShowingType
        {
            get { return extBixolonShowingType; }
            set { extBixolonShowingType = value; }
        }

        /// <summary>
        /// The setter normalizes the input to "HH:mm" or a placeholder.
        /// SendExtBixolonEconomicalModeTime later removes the colon.
        /// </summary>
        [Category(CategoryExtra), OrderProperty(436), Browsable(true), DisplayName("      Úsporný režim"), Description("Automatické zapnutie úsporného režimu externého displeja."), Setting(Setting.ExtBixolonEconomicalModeTime)]
        public string ExtBixolonEconomicalModeTime
        {
            get { return extBixolonEconomicalModeTime; }
            set 
            {
                // Only the time part of the parsed value matters. The value is glued onto a fixed
                // date prefix with ":00" seconds, and TryParse uses the current culture.
                DateTime datum = DateTime.Now;
                // test datumu
                if (DateTime.TryParse("16.05.2008 " + value + ":00", out datum))
                {
                    // A successful parse is reformatted with two-digit hours and minutes. For
                    // example, "7:5" becomes "…7:5:00" and is stored as "07:05".
                    extBixolonEconomicalModeTime = datum.ToString("HH:mm");
                }
                else
                {
                    // An input that does not parse is stored as four spaces rather than rejected.
                    // That text has no colon, so it is sent as is.
                    extBixolonEconomicalModeTime = "    ";
                }
            }       
        }

        /// <summary>
        /// Refresh hides this row, and FunctionR2Type, when a connected terminal reports a protocol
        /// below V1_5. Offline they stay visible.
        /// </summary>
        [Setting(Setting.FunctionR2), Category(CategoryExtra), DisplayName("Externý snímač"), Description("Funkcia externého snímača. Nastavenie sa aplikuje od verzie kom. protokolu firmware 1.5."), Browsable(true), OrderProperty(437)]
        public FunctionReaderExternReader FunctionR2
        {
            get { return functionR2; }
            set { functionR2 = value; }
        }

        [Description("Aký typ snímača je pripojený na externý snímač v termináli.  Nastavenie sa aplikuje od verzie kom. protokolu firmware 1.5."), Setting(Setting.SetExternalReader2), Browsable(true), OrderProperty(438), Category(CategoryExtra), DisplayName("  Typ externého snímača")]
        public ExternReaderType FunctionR2Type
        {
            get { return functionR2Type; }
            set { functionR2Type = value; }
        }

        /// <summary>
        /// -1 selects readerItems[0]. Any other value is used directly as an index, so 3 selects
        /// readerItems[3], whose Number is 3. The Item field always follows the number.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public int Reader3DefaultFunction
        {
            get { return reader3DefaultFunction; }
            set
            {
                reader3DefaultFunction = value;
                // Index 0 holds Number -1, so only -1 needs a special case. Every other valid
                // number is its own index.
                reader3DefaultFunctionItem = (Item)(value == -1 ? readerItems[0] : readerItems[value]);
            }
        }

        /// <summary>
        /// Setting the Item copies its Number back into reader3DefaultFunction, so the two fields
        /// stay in step from either side.
        /// </summary>
        [DisplayName(" └Funkcia símača"), OrderProperty(431), Description("Prednastavená funkcia, ktorá sa volí automaticky a ignoruje sa funkcia zvolená na terminály. Implementované od verzie komunikačného protokolu 1.2."), XmlIgnore, Browsable(false), Category(CategoryExtra)]
        public Item Reader3DefaultFunctionItem
        {
            get { return reader3DefaultFunctionItem; }
            set
            {
                reader3DefaultFunctionItem = value;
                // The Item's Number becomes the int field, so picking the first entry yields -1.
                reader3DefaultFunction = value.Number;
            }
        }

        [XmlIgnore, Browsable(false)]
        public int Reader1DefaultFunction
        {
            get { return reader1DefaultFunction; }
            set
            {
                reader1DefaultFunction = value;
                reader1DefaultFunctionItem = (Item)(value == -1 ? readerItems[0] : readerItems[value]);
            }
        }

        [Browsable(false), XmlIgnore, Description("Prednastavená funkcia, ktorá sa volí automaticky a ignoruje sa funkcia zvolená na terminály. Implementované od verzie komunikačného protokolu 1.2."), DisplayName(" └Funkcia símača"), OrderProperty(411), Category(CategoryExtra)]
        public Item Reader1DefaultFunctionItem
        {
            get { return reader1DefaultFunctionItem; }
            set
            {
                reader1DefaultFunctionItem = value;
                reader1DefaultFunction = value.Number;
            }
        }

        /// <summary>
        /// Items are looked up at value - 1, so 1 selects readerTypes[0] and 2 selects
        /// readerTypes[1].
        /// </summary>
        [Browsable(false), XmlIgnore]
        public int Reader3ReaderType
        {
            get { return reader3ReaderType; }
            set
            {
                reader3ReaderType = value;
                // The array is 0-based while the type numbers start at 1, which is why one is
                // subtracted.
                reader3ReaderTypeItem = (Item)readerTypes[value - 1];
            }
        }

        /// <summary>
        /// Setting the Item writes its Number back, so Reader3ReaderType and this Item always name
        /// the same type.
        /// </summary>
        [XmlIgnore, DisplayName(" └Typ snímača"), Description("Typ snímača, ktorý je pripojený k terminálu. Implementované od verzie komunikačného protokolu 1.2."), Category(CategoryExtra), OrderProperty(432), Browsable(false)]
        public Item Reader3ReaderTypeItem
        {
            get { return reader3ReaderTypeItem; }
            set
            {
                reader3ReaderTypeItem = value;
                reader3ReaderType = value.Number;
            }
        }

        /// <summary>
        /// Hidden and XmlIgnore. The terminal command for the non-sensitivity time is fed from
        /// FunctionR3NetronixNonsensibilityTime in SendReader3NetronixTime, not from this field.
        /// </summary>
        [XmlIgnore, Description("Čas, pri ktorom, keď sa na externom snímači Netronix snímnú dve rovnaké karty, tak sa nepridá záznam. Implementované od verzie komunikačného protokolu 1.2."), DisplayName("   └Čas necitlivosti"), Browsable(false), Category(CategoryExtra), OrderProperty(433)]
        public int Reader3NetronixTime
        {
            get { return reader3NetronixTime; }
            set { reader3NetronixTime = value; }
        }

        /// <summary>
        /// The lookup table behind Reader3ReaderType. A replacement array must keep type n at index
        /// n - 1.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public object[] ReaderTypes
        {
            get { return readerTypes; }
            set { readerTypes = value; }
        }

        /// <summary>
        /// The lookup table behind the default-function setters. A replacement must keep index 0
        /// for -1 and index i for number i.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public object[] ReaderItems
        {
            get { return readerItems; }
            set { readerItems = value; }
        }

        /// <summary>
        /// Accepts "HH:mm" text or an empty string to turn the check off. A rejected value shows a
        /// message box and leaves the previous time in place.
        /// </summary>
        [DisplayName(" └1. Kontrola (HH:mm)"), OrderProperty(442), Description("Čas, v ktorý terminál skontroluje aktivitu TCP/IP spojenia. Prázdny reťazec alebo \"00:00\" nastavenie vypínajú. Kontrolu je potrebné vykonať pre prípadnú stratu spojenia (kabeláž mohla byť napríklad vystavená elektromagnetickému žiareniu). Tento čas by sa nemal zhodovať s časov vyčítavania terminálu."), XmlIgnore, Browsable(false), Category(CategoryExtra)]
        public string TcpIpRestartTime1
        {
            get { return tcpIpRestartTime1; }
            set 
            {
                DateTime datum = DateTime.Now;
                // "00:00" is turned into "" before validation, so both spellings mean the check is
                // off and both are stored as "".
                if (value == "00:00")
                {
                    value = "";
                }
                // vypnutie
                if (value != "" && !DateTime.TryParse("12.12.1998 " + value + ":00", out datum)
                    || (value != "" && value.IndexOf(':') < 0))
                {
                    // Reached when a non-empty value fails to parse with a fixed date prefix, or
                    // has no colon. For example, "25:00" fails the parse, and "5" fails the colon
                    // test even though the parse alone might accept it. The return leaves the
                    // field unchanged.
                    MessageBox.Show("Nesprávny formát. Povolený tvar je: HH:mm, alebo prázdny reťazec, pre vypnutie.", "DataReader", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Stored as typed, not reformatted: "5:43" stays "5:43", unlike
                // ExtBixolonEconomicalModeTime, which pads to "05:43".
                tcpIpRestartTime1 = value;
            }
        }

        /// <summary>
        /// Same rules as TcpIpRestartTime1: "00:00" or "" turns the check off, and a value without
        /// a colon or that does not parse is refused with a message box.
        /// </summary>
        [Description("Čas, v ktorý terminál skontroluje aktivitu TCP/IP spojenia. Prázdny reťazec alebo \"00:00\" nastavenie vypínajú. Kontrolu je potrebné vykonať pre prípadnú stratu spojenia (kabeláž mohla byť napríklad vystavená elektromagnetickému žiareniu). Tento čas by sa nemal zhodovať s časov vyčítavania terminálu."), Browsable(false), OrderProperty(444), XmlIgnore, DisplayName(" └2. Kontrola (HH:mm)"), Category(CategoryExtra)]
        public string TcpIpRestartTime2
        {
            get { return tcpIpRestartTime2; }
            set
            {
                DateTime datum = DateTime.Now;
                if (value == "00:00")
                {
                    value = "";
                }
                // vypnutie
                if (value != "" && !DateTime.TryParse("12.12.1998 " + value + ":00", out datum)
                    || (value != "" && value.IndexOf(':') < 0))
                {
                    MessageBox.Show("Nesprávny formát. Povolený tvar je: HH:mm, alebo prázdny reťazec, pre vypnutie.", "DataReader", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                tcpIpRestartTime2 = value;
            }
        }

        /// <summary>
        /// Same rules as TcpIpRestartTime1. The default for this third time is "", so this check
        /// starts switched off.
        /// </summary>
        [XmlIgnore, DisplayName(" └3. Kontrola (HH:mm)"), OrderProperty(446), Category(CategoryExtra), Description("Čas, v ktorý terminál skontroluje aktivitu TCP/IP spojenia. Prázdny reťazec alebo \"00:00\" nastavenie vypínajú. Kontrolu je potrebné vykonať pre prípadnú stratu spojenia (kabeláž mohla byť napríklad vystavená elektromagnetickému žiareniu). Tento čas by sa nemal zhodovať s časov vyčítavania terminálu."), Browsable(false)]
        public string TcpIpRestartTime3
        {
            get { return tcpIpRestartTime3; }
            set
            {
                DateTime datum = DateTime.Now;
                if (value == "00:00")
                {
                    value = "";
                }
                // vypnutie
                if (value != "" && !DateTime.TryParse("12.12.1998 " + value + ":00", out datum)
                    || (value != "" && value.IndexOf(':') < 0))
                {
                    MessageBox.Show("Nesprávny formát. Povolený tvar je: HH:mm, alebo prázdny reťazec, pre vypnutie.", "DataReader", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                tcpIpRestartTime3 = value;
            }
        }

        /// <summary>
        /// The minute range is 0 to 30 inclusive, with 0 meaning the check is off. A value outside
        /// the range shows a message box and keeps the old value.
        /// </summary>
        [Browsable(false), OrderProperty(448), XmlIgnore, DisplayName(" └Kontrola po snímnutí (min)"), Category(CategoryExtra), Description("Intertav, za ktorý terminál skontroluje aktivitu TCP/IP spojenia od posledného snímania. Nastavte 0 pre vypnutie. Kontrolu je potrebné vykonať pre prípadnú stratu spojenia (kabeláž mohla byť napríklad vystavená elektromagnetickému žiareniu).")]
        public int RestartTimeSpan
        {
            get { return restartTimeSpan; }
            set
            {
                // Bounds checked on both sides: 31 and -1 are refused, while 0 and 30 are stored.
                if (value > 30 || value < 0)
                {
                    MessageBox.Show("Nepovolený interval - interval môže byť od 0 po 30 minút.", "DataReader", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                restartTimeSpan = value;
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Tests one bit by masking with 2^bit. For example, number 5 (binary 101) with bit 2 masks
        /// with 4 and gives true, and with bit 1 masks with 2 and gives false.
        /// </summary>
        internal bool GetBit(int number, int bit)
        {
            // Math.Pow returns a double, so the cast gives the int mask: 2^3 becomes 8.
            return (number & (int)Math.Pow(2, bit)) > 0;
        }

        /// <summary>
        /// Returns the changed mask rather than changing its argument. Setting is an OR with 2^bit,
        /// and clearing is an AND with the complement taken within 255.
        /// </summary>
        internal int SetBit(int number, int bit, bool val)
        {
            if (val)
            {
                number = number | (int)Math.Pow(2, bit);
            }
            else
            {
                // Clearing bit 2 of 5: 255 - 4 = 251, and 5 & 251 = 1, so only bit 0 remains.
                number = number & (255 - (int)Math.Pow(2, bit));
            }
            return number;
        }

        /// <summary>
        /// Any collection with fewer than four relays is thrown away whole, entries included, and
        /// rebuilt. A collection of four or more is left untouched.
        /// </summary>
        private void InitializeVirtualRelay()
        {
            // vytvorenie pola, ak je null.
            if (virtualRelays == null || virtualRelays.Count < 4)
            {
                // Each new virtual relay gets its own name and, by default, switches only the real
                // relay with the same number. The collection therefore starts as a one-to-one
                // mapping.
                virtualRelays = new VirtualRelayCollection();
                virtualRelays.Add(new VirtualRelay("Virtuálne relé 1"));
                virtualRelays.Add(new VirtualRelay("Virtuálne relé 2"));
                virtualRelays.Add(new VirtualRelay("Virtuálne relé 3"));
                virtualRelays.Add(new VirtualRelay("Virtuálne relé 4"));

                // As default value is first
                virtualRelays[0].RealRelay1 = true;
                // Relays 2 to 4 follow the same pattern. SendVirtualRelays encodes these defaults
                // as "1000010000100001".
                virtualRelays[1].RealRelay2 = true;
                virtualRelays[2].RealRelay3 = true;
                virtualRelays[3].RealRelay4 = true;
            }
        }

        /// <summary>
        /// Vráti krátky tvar príkazu určený v manuály EECPv-1.2 čast 3.1
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        private string GetShortText(Setting setting)
        {
            // Maps each Setting to the four-letter command code that EECP.AddConfig receives.
            // FucntionKeyXX yields only the "FK" prefix, to which SendButtonConfig appends a
            // two-digit function number.
            switch (setting)
            {
                case Setting.Password: return "PASS";
                case Setting.FunctionR1: return "FR01";
                case Setting.FunctionR2: return "FR02";
                case Setting.FunctionR3: return "FR03";
                case Setting.FunctionR4: return "FR04";
                case Setting.BaudRate: return "BRAT";
                case Setting.Parity: return "PARI";
                case Setting.DataBits: return "DABI";
                case Setting.Handshake: return "HDSH";
                case Setting.VirtualRelays: return "VIRE";
                case Setting.VR1Name: return "VRN1";
                case Setting.VR2Name: return "VRN2";
                case Setting.VR3Name: return "VRN3";
                case Setting.VR4Name: return "VRN4";
                case Setting.FucntionKeyXX: return "FK";
                case Setting.CardsAccessType: return "CATY";
                case Setting.DefaultSession: return "DESS";
                case Setting.AskAboutDirection: return "ADIR";
                case Setting.TCPLocalPort: return "TCPP";
                case Setting.TCPLocalAdress: return "TCPA";
                case Setting.TCPMask: return "TCPM";
                case Setting.TCPGate: return "TCPG";
                case Setting.RelayTimeOpened1: return "RTO1";
                case Setting.RelayTimeOpened2: return "RTO2";
                case Setting.RelayTimeOpened3: return "RTO3";
                case Setting.RelayTimeOpened4: return "RTO4";
                case Setting.CanOpenDoor: return "CODO";
                case Setting.SetExternalReader: return "SEER";
                case Setting.SetExternalReader2: return "SEF2";
                case Setting.NonSensibilitytimeExternalReeader: return "NSER";
                case Setting.FunctionFunctioreader01: return "FF01";
                case Setting.FunctionFunctioreader02: return "FF02";
                case Setting.FunctionFunctioreader03: return "FF03";
                case Setting.TCPRestartTime1: return "RET1";
                case Setting.TCPRestartTime2: return "RET2";
                case Setting.TCPRestartTime3: return "RET3";
                case Setting.RestartTimeSpan: return "RTSP";
                case Setting.AutoChangeFoodKind: return "ACFK";
                case Setting.SavePassedUsers: return "SAPU";
                case Setting.ApplicationType: return "APPT";
                    case Setting.MasterCard1: return "MAS1";
                case Setting.MasterCard2: return "MAS2";
                case Setting.MasterCard3: return "MAS3";
                case Setting.TCPDNSServer: return "TCPD";
                case Setting.WebSynchronization: return "WEBS";
                case Setting.WebSynchronizationDnsHost: return "WSDH";
                case Setting.WebSynchronizationDnsIp: return "WSDI";
                case Setting.WebSynchronizationDnsType: return "WSDT";
                case Setting.WebSynchronizationPath: return "WSPA";
                case Setting.WebSynchronizationPort: return "WSPO";
                case Setting.WebSynchronizationPeriodTime: return "WSPT";
                case Setting.WebSynchronizationSpeedTime: return "WSST";
                case Setting.ExtBixolonShowingType: return "EBST";
                case Setting.AutoretTimeDefualt: return "ARTD";
                case Setting.ExtBixolonEconomicalModeTime: return "EDET";
                case Setting.FreeUserId: return "FREU";
                case Setting.AllowEnterTocken: return "ALET";
                case Setting.ShowUserName: return "SHUN";
                case Setting.TimeforTakeFreeFood: return "TTFF";
                case Setting.TimeForEnterToken: return "TFET";

                // Settings without a case, such as FoodKinds, give null. FoodKinds is sent through
                // SendFoodKinds rather than through a code.
                default:
                    return null;
            }
        }
            
        public bool Connect(int port, int baudRate)
        {
            // Connect() builds its EECP from the link settings, so they take the given link.
            connectionType = CommunicationType.SerialPort;
            comPort = port;
            this.baudRate = baudRate;
            // This session may still be replaced inside Connect(), because InitializeEecp rebuilds
            // whenever eecp.Connected is false.
            eecp = new EECP(port, baudRate);
            return Connect();
        }

        public bool Connect(int tcpIpPort, string deviceIpAddress)
        {
            // Connect() builds its EECP from the link settings, so they take the given link.
            connectionType = CommunicationType.TcpIp;
            ipPort = tcpIpPort;
            ipAddress = deviceIpAddress;
            eecp = new EECP(tcpIpPort, deviceIpAddress);
            return Connect();
        }

        /// <summary>
        /// Returns IsLogged, not connected. A terminal that answers but rejects the password
        /// therefore gives false while connected stays true.
        /// </summary>
        public bool Connect()
        {
            // InitializeEecp may replace eecp and clear login before testing the link, so the
            // Login that follows works on the current session.
            connected = InitializeEecp();

            // Without a working link there is no session to be logged in to.
            IsLogged = connected && Login();

            // Refresh runs after the connection attempt so the rows that depend on protocol
            // version reflect the version of the connected terminal. The grid is redrawn only when
            // one is attached.
            Refresh();
            if (this.propertyGrid != null) this.propertyGrid.Refresh();
            return IsLogged;
        }


        /// <summary>
        /// Connect() calls this. It can also be called alone to get a working session without
        /// logging in.
        /// </summary>
        public bool InitializeEecp()
        {
            // A new EECP is built when there is none, when the chosen link type differs, or when
            // the link is down. If the link type is neither TCP/IP nor serial, an old EECP is
            // kept. A new EECP is a session that has not logged in yet.
            if (eecp == null
                || eecp.CommunicationType != connectionType
                || !eecp.Connected)
            {
                // Clearing login here forces the new session to send the password again on the
                // next Login.
                login = false;
                if (connectionType == CommunicationType.TcpIp) eecp = new EECP(ipPort, ipAddress);
                else if (connectionType == CommunicationType.SerialPort) eecp = new EECP(comPort, baudRate);
            }
            // Passes false to EECP.CommunicationTest, while CommunicationTest below passes true;
            // what the flag changes is decided inside EECP.
            return eecp.CommunicationTest(false);
        }


        /// <summary>
        /// Overí komunikáciu so zariadením. Metóda nevytvorí objekt EECP
        /// </summary>
        /// <returns></returns>
        public bool CommunicationTest()
        {
            // Builds a new EECP under the same three conditions as InitializeEecp, clearing login
            // when it does. The only difference is the true passed to EECP.CommunicationTest.
            if (eecp == null
                || eecp.CommunicationType != connectionType
                || !eecp.Connected)
            {
                login = false;
                if (connectionType == CommunicationType.TcpIp) eecp = new EECP(ipPort, ipAddress);
                else if (connectionType == CommunicationType.SerialPort) eecp = new EECP(comPort, baudRate);
            }
            // The result is the EECP test result. Unlike Connect, this does not set connected, so
            // Send still relies on eecp.Connected for a link.
            return eecp.CommunicationTest(true);
        }

        /// <summary>
        /// Does nothing while connected is false, and then returns the current login flag
        /// unchanged.
        /// </summary>
        public bool Disconect()
        {
            if (connected)
            {
                // Being connected with no session is treated as an error, and the exception is
                // thrown before any flag changes.
                if (eecp == null) throw new Exception("Spojenie nie je možné uzavrieť.");
                try
                {
                    // login is cleared before Logout, so even a Logout that throws leaves the
                    // session marked as not logged in.
                    login = false;
                    eecp.Logout();
                }
                finally
                {
                    // The finally block runs even if Logout throws, so the flag clears, the port
                    // closes and the grid redraws, while the exception still propagates.
                    connected = false;
                    eecp.PortDisconnect();
                    if (propertyGrid != null) this.propertyGrid.Refresh();
                }
            }

            // After the closing branch this is false, because login was cleared above.
            return IsLogged;
        }

        /// <summary>
        /// Requires a non-null eecp. After the call, every flag is cleared and Connect must run
        /// again before any send.
        /// </summary>
        public bool Restart()
        {
            // The restart command goes out while the port is still open. Only afterwards is the
            // port closed.
            bool res = eecp.Restart();

            // Clearing connected and login here means the next Send finds no link unless
            // eecp.Connected is still true.
            eecp.PortDisconnect();
            connected = false;
            login = false;
            // NeedRestart is cleared whether or not the restart succeeded. The result is only
            // returned.
            NeedRestart = false;

            return res;
        }

        /// <summary>
        /// Called by Connect, Send, SendButtonConfig and SendVirtualRelays. Each call after the
        /// first success is a flag check with no traffic.
        /// </summary>
        private bool Login()
        {
            // Once logged in, it never sends the password again until Disconect, Restart or a new
            // EECP clears the flag.
            if (login) return true;
            // The password goes out decrypted through PasswordValue.
            login = eecp.Login(this.PasswordValue, true);
            // A refused password shows a message box and returns false. Send, SendButtonConfig and
            // SendVirtualRelays then throw, while Connect just returns false.
            if (!login)
            {
                MessageBox.Show("Nesprávne heslo pre prihlásenie sa na zariadenie.");
            }
            return login;
        }

        #region Config

        /// <summary>
        /// Pošle všetky nastavenia aj keď neboli zmenené.
        /// </summary>
        /// <returns></returns>
        public bool SendAllSettings()
        {
            // Sends in this fixed order. Each Send silently does nothing without a link, but a
            // failed login throws and stops the remaining sends. VirtualRelays, the button texts,
            // PasswordValue and WebSynchronizationTolerance are not part of this list.
            SendDefaultSession(this, EventArgs.Empty);
            SendFunctionR1(this, EventArgs.Empty);
            SendFunctionR2(this, EventArgs.Empty);
            SendFunctionR3(this, EventArgs.Empty);
            SendFunctionR4(this, EventArgs.Empty);
            SendReader3ReaderType(this, EventArgs.Empty);
            SendReader2ReaderType(this, EventArgs.Empty);
            SendReader3NetronixTime(this, EventArgs.Empty);
            // This deletes the terminal's meal kinds and adds them again when the collection is
            // non-empty. A failed delete throws and skips every later setting.
            SendFoodKinds();
            SendFreeUserId(this, EventArgs.Empty);
            SendAllowEnterToken(this, EventArgs.Empty);
            SendAutoChangeFoodKind(this, EventArgs.Empty);
            SendSavePassedUsers(this, EventArgs.Empty);
            SendApplicationType(this, EventArgs.Empty);
            SendMasterCard1(this, EventArgs.Empty);
            SendMasterCard2(this, EventArgs.Empty);
            SendMasterCard3(this, EventArgs.Empty);
            SendTCPDNSServer(this, EventArgs.Empty);
            SendWebSynchronization(this, EventArgs.Empty);
            SendWebSynchronizationDnsHost(this, EventArgs.Empty);
            SendWebSynchronizationDnsIp(this, EventArgs.Empty);
            SendWebSynchronizationDnsType(this, EventArgs.Empty);
            SendWebSynchronizationPath(this, EventArgs.Empty);
            SendWebSynchronizationPort(this, EventArgs.Empty);
            SendWebSynchronizationPeriodTime(this, EventArgs.Empty);
            SendWebSynchronizationSpeedTime(this, EventArgs.Empty);
            SendAutoretTimeDefualt(this, EventArgs.Empty);
            SendExtBixolonShowingType(this, EventArgs.Empty);
            SendExtBixolonEconomicalModeTime(this, EventArgs.Empty);
            SendTimeforTakeFreeFood(this, EventArgs.Empty);
            SendTimeForEnterToken(this, EventArgs.Empty);
            SendShowUserName(this, EventArgs.Empty);
            // Asks the manager to record defaults for the whole object once the sends are done.
            // The method returns true whenever it gets this far.
            dynamicAttributeManager.SetDefaultValueAttribute(this, propertyGrid);
            return true;
        }
        
        /// <summary>
        /// Records the current values of the listed properties as their defaults, so the next
        /// SendChangedProps sends only edits made after this call.
        /// </summary>
        public void SetDefaultValues()
        {
            // Each call stores the property's current value as its DefaultValue attribute and
            // passes along the attached grid, which may be null.
            dynamicAttributeManager.SetDefaultValueAttribute("FunctionR1", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("FunctionR3", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("FunctionR4", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("FunctionR3Type", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("FunctionR3NetronixNonsensibilityTime", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("Password", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("DefaultSession", this, this.propertyGrid);
            // FoodKinds is stored as the object from Clone rather than the live collection, so
            // later edits to the collection can be compared against this snapshot by Equals.
            dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.DefaultValue, this, "FoodKinds", FoodKinds.Clone());
            dynamicAttributeManager.SetDefaultValueAttribute("TCPDNSServer", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("AutoChangeFoodKind", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("SavePassedUsers", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("MasterCard1", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("MasterCard2", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("MasterCard3", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("ApplicationType", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronization", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationDnsHost", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationDnsIp", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationDnsType", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationPath", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationPort", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationPeriodTime", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("WebSynchronizationSpeedTime", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("AutoretTimeDefualt", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("ExtBixolonShowingType", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("ExtBixolonEconomicalModeTime", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("TimeforTakeFreeFood", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("TimeForEnterToken", this, this.propertyGrid);
            dynamicAttributeManager.SetDefaultValueAttribute("ShowUserName", this, this.propertyGrid);
        }

        /// <summary>
        /// Called by SendAllSettings and by SendChangedProps when FoodKinds differs from its
        /// snapshot. The whole list is always rewritten.
        /// </summary>
        private void SendFoodKinds()
        {
            // An empty collection, or no link at all, leaves the terminal's meal kinds untouched.
            // A non-empty one first deletes them all, so after a failed delete nothing is added
            // and an exception is thrown. Once all are added they are stored as the default.
            if (this.FoodKinds.Count > 0 && (connected || (eecp != null && eecp.Connected)))
            {
                // Adding happens only after a successful delete, so a failed delete never leaves
                // old and new entries mixed.
                if (this.eecp.DeleteFoodKinds())
                {
                    bool res = true;
                    string text;
                    foreach (FoodKind foodKind in this.FoodKinds)
                    {
                        // Raised once per kind, before AddConfig runs, so it is set even if every
                        // add fails.
                        this.NeedRestart = true;
                        text = foodKind.ToString();
                        // A kind whose text is empty is skipped and does not affect res.
                        if (text != "")
                        {
                            // res only stays true if every add succeeds. One failure keeps the old
                            // snapshot, so the next SendChangedProps sends the list again.
                            res &= this.EECP.AddConfig(text);
                        }
                    }
                    if (res)
                    {
                        // Only a fully successful rewrite replaces the snapshot, again with a
                        // Clone.
                        dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.DefaultValue, this, "FoodKinds", FoodKinds.Clone());
                    }
                }
                else
                    throw new Exception("Nepodarilo sa vymazať druhy stravy v terminále.");
            }
        }

        private void SendPassword(object sender, EventArgs e)
        {
            Send(Setting.Password, this.PasswordValue, "Password");
        }

        /// <summary>
        /// The function Send methods follow one pattern: the enum is cast to int and written as
        /// decimal text, and the property name tells Send which default to refresh.
        /// </summary>
        private void SendFunctionR1(object sender, EventArgs e)
        {
            
            // For example, an enum value of 2 is sent as "2" under the code "FR01".
            Send(Setting.FunctionR1, ((int)functionR1).ToString(), "FunctionR1");
        }


        private void SendFunctionR3(object sender, EventArgs e)
        {
            Send(Setting.FunctionR3, ((int)functionR3).ToString(), "FunctionR3");
        }

        private void SendFunctionR2(object sender, EventArgs e)
        {
            Send(Setting.FunctionR2, ((int)functionR2).ToString(), "FunctionR2");
        }

        private void SendFunctionR4(object sender, EventArgs e)
        {
            Send(Setting.FunctionR4, ((int)functionR4).ToString(), "FunctionR4");
        }


        private void SendVirtualRelays(object sender, EventArgs e)
        {
        }


        private void SendCardsAccessType(object sender, EventArgs e)
        {
        }


        private void SendDefaultSession(object sender, EventArgs e)
        {
            Send(Setting.DefaultSession, this.DefaultSession.ToString(), "DefaultSession");
        }


        private void SendAskAboutDirection(object sender, EventArgs e)
        {
        }


        private void SendCanOpenDoor(object sender, EventArgs e)
        {
        }


        
        private void SendReaders(object sender, EventArgs e)
        {
            NeedRestart = true;
            if (send != null) send(this, EventArgs.Empty);
        }

        /// <summary>
        /// FunctionR3Type goes under Setting.SetExternalReader (code "SEER") as its integer, and
        /// its default is refreshed under the name "FunctionR3Type".
        /// </summary>
        private void SendReader3ReaderType(object sender, EventArgs e)
        {
            Send(Setting.SetExternalReader, ((int)functionR3Type).ToString(), "FunctionR3Type");
        }

        private void SendReader2ReaderType(object sender, EventArgs e)
        {
            // FunctionR2Type goes under Setting.SetExternalReader2 (code "SEF2").
            Send(Setting.SetExternalReader2, ((int)functionR2Type).ToString(), "FunctionR2Type");
        }

        /// <summary>
        /// Sends FunctionR3NetronixNonsensibilityTime as plain text under code "NSER", for example
        /// the default 2 as "2".
        /// </summary>
        private void SendReader3NetronixTime(object sender, EventArgs e)
        {
            Send(Setting.NonSensibilitytimeExternalReeader, functionR3NetronixNonsensibilityTime.ToString(), "FunctionR3NetronixNonsensibilityTime");
        }

        private void SendReader1DefaultFunction(object sender, EventArgs e)
        {
        }


        private void SendReader3DefaultFunction(object sender, EventArgs e)
        {
        }


        private void SendTcpIpRestartTime1(object sender, EventArgs e)
        {
        }

        private void SendTcpIpRestartTime2(object sender, EventArgs e)
        {
        }

        private void SendTcpIpRestartTime3(object sender, EventArgs e)
        {
        }

        private void SendRestartTimeSpan(object sender, EventArgs e)
        {
        }

        private void SendFreeUserId(object sender, EventArgs e)
        {
            // A null id means the setting is not set, and nothing is sent.
            if(!this.FreeUserId.HasValue)
                return;
            // An id below 1 is sent as an empty string. Any other id is padded on the right to
            // four characters, so 7 becomes "7   ".
            this.Send(Setting.FreeUserId, this.FreeUserId.Value < 1 && this.FreeUserId.HasValue ? "" : this.FreeUserId.ToString().PadRight(4, ' '), "FreeUserId");
        }

        private void SendAllowEnterToken(object sender, EventArgs e)
        {
            if (!this.AllowEnterToken.HasValue)
                return;
            // The nullable flag becomes "1" or "0" under code "ALET", and null returns earlier.
            this.Send(Setting.AllowEnterTocken, this.AllowEnterToken.Value ? "1" : "0", "AllowEnterToken");
        }

        private void SendAutoChangeFoodKind(object sender, EventArgs e)
        {
            // Boolean settings are sent as "1" for true and "0" for false, as here for
            // AutoChangeFoodKind under code "ACFK".
            this.Send(Setting.AutoChangeFoodKind, this.AutoChangeFoodKind ? "1" : "0", "AutoChangeFoodKind");
        }

        private void SendSavePassedUsers(object sender, EventArgs e)
        {
            this.Send(Setting.SavePassedUsers, this.SavePassedUsers ? "1" : "0", "SavePassedUsers");
        }

        private void SendApplicationType(object sender, EventArgs e)
        {
            this.Send(Setting.ApplicationType, ((int)this.ApplicationType).ToString(), "ApplicationType");
        }

        private void SendShowUserName(object sender, EventArgs e)
        {
            this.Send(Setting.ShowUserName, this.ShowUserName ? "1" : "0", "ShowUserName");
        }

        private void SendMasterCard1(object sender, EventArgs e)
        {
            // An empty or null card code returns here, so its default is not refreshed and it
            // keeps counting as changed.
            if(string.IsNullOrEmpty(this.MasterCard1))
                return;
            this.Send(Setting.MasterCard1, this.MasterCard1, "MasterCard1");
        }

        private void SendMasterCard2(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.MasterCard2))
                return;
            this.Send(Setting.MasterCard2, this.MasterCard2, "MasterCard2");
        }

        private void SendMasterCard3(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.MasterCard3))
                return;
            this.Send(Setting.MasterCard3, this.MasterCard3, "MasterCard3");
        }

        private void SendTCPDNSServer(object sender, EventArgs e)
        {
            this.Send(Setting.TCPDNSServer, this.TCPDNSServer, "TCPDNSServer");
        }

        private void SendWebSynchronization(object sender, EventArgs e)
        {
            this.Send(Setting.WebSynchronization, this.WebSynchronization ? "1" : "0", "WebSynchronization");
        }

        private void SendWebSynchronizationDnsHost(object sender, EventArgs e)
        {
            this.Send(Setting.WebSynchronizationDnsHost, this.WebSynchronizationDnsHost, "WebSynchronizationDnsHost");
        }

        private void SendWebSynchronizationDnsIp(object sender, EventArgs e)
        {
            this.Send(Setting.WebSynchronizationDnsIp, this.WebSynchronizationDnsIp, "WebSynchronizationDnsIp");
        }

        private void SendWebSynchronizationDnsType(object sender, EventArgs e)
        {
            // The enum is sent as its integer value. The DNS host and IP rows are written
            // separately, whatever type is chosen.
            this.Send(Setting.WebSynchronizationDnsType, ((int)this.WebSynchronizationDnsType).ToString(), "WebSynchronizationDnsType");
        }

        private void SendWebSynchronizationPath(object sender, EventArgs e)
        {
            this.Send(Setting.WebSynchronizationPath, this.WebSynchronizationPath, "WebSynchronizationPath");
        }

        private void SendWebSynchronizationPort(object sender, EventArgs e)
        {
            this.Send(Setting.WebSynchronizationPort, this.WebSynchronizationPort.ToString(), "WebSynchronizationPort");
        }

        private void SendWebSynchronizationPeriodTime(object sender, EventArgs e)
        {
            // Sends the raw field, not the property, so the default 15 minutes go out as "90000".
            this.Send(Setting.WebSynchronizationPeriodTime, this.webSynchronizationPeriodTime.ToString(), "WebSynchronizationPeriodTime");
        }

        private void SendWebSynchronizationSpeedTime(object sender, EventArgs e)
        {
            // Raw field as well: the grid's 30 goes out as "3000".
            this.Send(Setting.WebSynchronizationSpeedTime, this.webSynchronizationSpeedTime.ToString(), "WebSynchronizationSpeedTime");
        }

        private void SendExtBixolonShowingType(object sender, EventArgs e)
        {
            this.Send(Setting.ExtBixolonShowingType, ((int)this.ExtBixolonShowingType).ToString(), "ExtBixolonShowingType");
        }

        private void SendAutoretTimeDefualt(object sender, EventArgs e)
        {
            // The getter divides by ten and this multiplies back, so a field of 40 is sent as
            // "40", while a field of 35 would be sent as "30".
            this.Send(Setting.AutoretTimeDefualt, (this.AutoretTimeDefualt * 10).ToString(), "AutoretTimeDefualt");
        }

        private void SendTimeforTakeFreeFood(object sender, EventArgs e)
        {
            // Same round trip as AutoretTimeDefualt: the default field of 100 is sent as "100".
            this.Send(Setting.TimeforTakeFreeFood, (this.TimeforTakeFreeFood * 10).ToString(), "TimeforTakeFreeFood");
        }

        private void SendTimeForEnterToken(object sender, EventArgs e)
        {
            // Not scaled: the grid value, such as 7, is sent as "7".
            this.Send(Setting.TimeForEnterToken, this.TimeForEnterToken.ToString(), "TimeForEnterToken");
        }

        private void SendExtBixolonEconomicalModeTime(object sender, EventArgs e)
        {
            // The colon is removed before sending, so "07:05" goes out as "0705". The four-space
            // placeholder goes out unchanged.
            this.Send(Setting.ExtBixolonEconomicalModeTime, this.ExtBixolonEconomicalModeTime.Replace(":", ""), "ExtBixolonEconomicalModeTime");
        }

        #endregion Config

        #region ReadersService

        /// <summary>
        /// Backing delegate for SendReadersSettings. SendReaders raises it after setting
        /// NeedRestart.
        /// </summary>
        private EventHandler send;

        /// <summary>
        /// Explicit add and remove accessors forward subscriptions to the private send delegate.
        /// </summary>
        public event EventHandler SendReadersSettings
        {
            add { send += value; }
            remove { send -= value; }
        }

        /// <summary>
        /// Writes the text and direction of one function key. The text is converted with
        /// ConvertNationalToBasic before sending, and a successful write records the Readers
        /// default.
        /// </summary>
        public bool SendButtonConfig(int reader, int function, string text)
        {
            text = Tools.Text.Text.ConvertNationalToBasic(text);

            // Needs the connected flag itself. Unlike Send, it does not accept a live eecp alone,
            // and without the flag it returns false without throwing.
            if (!connected) return false;
            if (!Login())
            {
                throw new Exception("Na zariadení nie ste prihlásený.");
            }

            // The command is "FK" plus the function number padded to two digits. The value is the
            // reader number padded to two digits, a space, then the text. For example, function 3
            // on reader 1 with text "Odchod" sends "FK03" with "01 Odchod".
            bool res = eecp.AddConfig(GetShortText(Setting.FucntionKeyXX) + function.ToString().PadLeft(2, '0'),
                reader.ToString().PadLeft(2, '0') + " "+ text);
            if (res)
            {
                // Only a write the terminal accepts raises NeedRestart and stores the Readers
                // default.
                NeedRestart = true;
                // set default value
                dynamicAttributeManager.SetDefaultValueAttribute("Readers", this, propertyGrid);
            }
            return res;
        }

        /// <summary>
        /// Writes the names and switching times of all four virtual relays, then one mapping string
        /// from virtual relays to real relays. It returns true only if every write succeeded.
        /// </summary>
        public bool SendVirtualRelays()
        {
            if (!connected) return false;
            if (!Login())
            {
                throw new Exception("Na zariadení nie ste prihlásený.");
            }

            // Reading VirtualRelays first fills any short collection with defaults.
            if (VirtualRelays == null || VirtualRelays.Count < 4)
            {
                throw new ArgumentOutOfRangeException("VirtualRelays", null, "Nesprávna veľkosť poľa relé.");
            }

            string config = "";
            // skrátená inicializácia názvov
            int i = 0;

            // Each name and its time go out in pairs. i++ inside each time line moves to the next
            // relay only after that relay's time is read.
            bool res = eecp.AddConfig(GetShortText(Setting.VR1Name), Tools.Text.Text.ConvertNationalToBasic(VirtualRelays[i].Name));
            // Delay is whole seconds, so it is multiplied by ten back to the terminal's unit: the
            // default 3 is sent as "30".
            res &= eecp.AddConfig(GetShortText(Setting.RelayTimeOpened1), (VirtualRelays[i++].Delay * 10).ToString());
            res &= eecp.AddConfig(GetShortText(Setting.VR2Name), Tools.Text.Text.ConvertNationalToBasic(VirtualRelays[i].Name));
            res &= eecp.AddConfig(GetShortText(Setting.RelayTimeOpened2), (VirtualRelays[i++].Delay * 10).ToString());
            res &= eecp.AddConfig(GetShortText(Setting.VR3Name), Tools.Text.Text.ConvertNationalToBasic(VirtualRelays[i].Name));
            res &= eecp.AddConfig(GetShortText(Setting.RelayTimeOpened3), (VirtualRelays[i++].Delay * 10).ToString());
            res &= eecp.AddConfig(GetShortText(Setting.VR4Name), Tools.Text.Text.ConvertNationalToBasic(VirtualRelays[i].Name));
            res &= eecp.AddConfig(GetShortText(Setting.RelayTimeOpened4), (VirtualRelays[i++].Delay * 10).ToString());
                       
            // Builds a 16-character string of four blocks, one per virtual relay, each listing
            // real relays 1 to 4 as "1" or "0". The defaults give "1000010000100001".
            for (i = 0; i < 4; i++)
            {
                config += (VirtualRelays[i].RealRelay1 ? "1" : "0");
                config += (VirtualRelays[i].RealRelay2 ? "1" : "0");
                config += (VirtualRelays[i].RealRelay3 ? "1" : "0");
                config += (VirtualRelays[i].RealRelay4 ? "1" : "0");

                // Set on every pass of the loop, before any result is known, so NeedRestart ends
                // up true whatever the writes return.
                NeedRestart = true;
            }

            // The mapping string is sent last, under code "VIRE".
            res &= eecp.AddConfig(GetShortText(Setting.VirtualRelays), config);

            // The VirtualRelays default is recorded only if all nine writes succeeded.
            if (res)
            {
                // set default value
                dynamicAttributeManager.SetDefaultValueAttribute("VirtualRelays", this, propertyGrid);
            }
            return res;
        }

        #endregion


        /// <summary>
        /// Sends one setting under its short command code. It does nothing when there is no link at
        /// all and throws when login fails. The default is refreshed only when the terminal takes
        /// the value, so a refused value is still seen as changed.
        /// </summary>
        private void Send(Setting setting, string value, string propName)
        {
            // Either the flag from Connect or a session that still reports itself connected allows
            // the write. Otherwise the call is a no-op without an error.
            if (connected || (eecp != null && eecp.Connected))
            {
                if (Login())
                {
                    // GetShortText picks the command code, so a Setting without a case there
                    // passes a null code to AddConfig.
                    bool res = eecp.AddConfig(GetShortText(setting), value);
                    if (res)
                    {
                        NeedRestart = true;
                        // set default value
                        dynamicAttributeManager.SetDefaultValueAttribute(propName, this, propertyGrid);
                    }
                }
                else
                {
                    throw new Exception("Na zariadení nie ste prihlásený.");
                }
            }
        }

        /// <summary>
        /// Pošle všetky nastavenia, ktoré sa zmenili
        /// </summary>
        public void SendChangedProps()
        {
            // Walks every public property that has a stored default. A property is sent only when
            // its current value differs from that default. Each value the terminal takes is then
            // stored as the new default, so a second call sends nothing new.
            foreach (System.Reflection.PropertyInfo pinfo in GetType().GetProperties())
            {
                // Properties without a stored default are skipped entirely. Only what
                // SetDefaultValues, SendAllSettings or an earlier send recorded can be found as
                // changed.
                if (this.dynamicAttributeManager.IsAttribute(Tools.ComponentModel.Design.DynamicAttributeType.DefaultValue, pinfo))
                {
                    // The current value comes through the public getter, so scaled properties are
                    // compared in grid units, such as 15 minutes rather than 90000.
                    object newValue = pinfo.GetValue(this, null);
                    object oldValue = this.dynamicAttributeManager.GetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.DefaultValue, pinfo);

                    bool changed = false;

                    // Two nulls count as unchanged, and a null on only one side counts as changed.
                    if (newValue != null || oldValue != null)
                    {
                        if (newValue == null && oldValue != null)
                            changed = true;
                        else if (newValue != null && oldValue == null)
                            changed = true;
                        else
                        {
                            // The result of Equals is overwritten just below for values that carry
                            // their own attribute manager.
                            changed = !newValue.Equals(oldValue);
                            // For such values, what decides is whether all their own properties
                            // still equal their own defaults, not Equals against the snapshot.
                            if (newValue is Tools.ComponentModel.Design.IDynamicAttributeManager)
                                changed = !((newValue as Tools.ComponentModel.Design.IDynamicAttributeManager).DynamicAttributeManager.AreAllPropertyEqualDefaultValue(newValue));
                        }

                        if (changed)
                        {
                            // Only properties tagged with a Setting attribute can be sent. A changed
                            // property without the tag is skipped silently.
                            object[] attributes = pinfo.GetCustomAttributes(typeof (SettingAttribute), true);
                            if (attributes != null)
                            {
                                // GetCustomAttributes with a type returns an array of that type,
                                // so the cast holds, and only the first attribute is used.
                                SettingAttribute[] settingAttributes = (SettingAttribute[]) attributes;

                                if (settingAttributes.Length > 0 && settingAttributes[0]!=null)
                                {
                                    // FoodKinds needs the delete-and-add path, so it cannot go
                                    // through the generic Send.
                                    if (settingAttributes[0].Setting == Setting.FoodKinds)
                                    {
                                        SendFoodKinds();
                                    }
                                    else if (settingAttributes[0].Setting == Setting.SavePassedUsers)
                                    {
                                        SendSavePassedUsers(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.AutoChangeFoodKind)
                                    {
                                        SendAutoChangeFoodKind(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.FunctionR1)
                                    {
                                        SendFunctionR1(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.FunctionR3)
                                    {
                                        SendFunctionR3(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.FunctionR2)
                                    {
                                        SendFunctionR2(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.FunctionR4)
                                    {
                                        SendFunctionR4(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.SetExternalReader)
                                    {
                                        SendReader3ReaderType(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.SetExternalReader2)
                                    {
                                        SendReader2ReaderType(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.ApplicationType)
                                    {
                                        SendApplicationType(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.MasterCard1)
                                    {
                                        SendMasterCard1(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.MasterCard2)
                                    {
                                        SendMasterCard2(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.MasterCard3)
                                    {
                                        SendMasterCard3(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.TCPDNSServer)
                                    {
                                        SendTCPDNSServer(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronization)
                                    {
                                        SendWebSynchronization(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationDnsHost)
                                    {
                                        SendWebSynchronizationDnsHost(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationDnsIp)
                                    {
                                        SendWebSynchronizationDnsIp(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationDnsType)
                                    {
                                        SendWebSynchronizationDnsType(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationPath)
                                    {
                                        SendWebSynchronizationPath(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationPort)
                                    {
                                        SendWebSynchronizationPort(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationPeriodTime)
                                    {
                                        // The scaled settings go through their own Send methods,
                                        // which send the raw field or multiply back. Here 15
                                        // minutes is sent as 90000 rather than the getter's 15.
                                        SendWebSynchronizationPeriodTime(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.WebSynchronizationSpeedTime)
                                    {
                                        SendWebSynchronizationSpeedTime(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.ExtBixolonShowingType)
                                    {
                                        SendExtBixolonShowingType(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.AutoretTimeDefualt)
                                    {
                                        SendAutoretTimeDefualt(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.ExtBixolonEconomicalModeTime)
                                    {
                                        SendExtBixolonEconomicalModeTime(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.TimeforTakeFreeFood)
                                    {
                                        SendTimeforTakeFreeFood(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.TimeForEnterToken)
                                    {
                                        SendTimeForEnterToken(this, EventArgs.Empty);
                                    }
                                    else if (settingAttributes[0].Setting == Setting.ShowUserName)
                                    {
                                        SendShowUserName(this, EventArgs.Empty);
                                    }
                                    else
                                        Send(settingAttributes[0].Setting, newValue.ToString(), pinfo.Name);
                                }
                            }
                        }
                    }
                }
            }


            // These two are sent after the loop on every call, whether or not they changed,
            // because neither carries a Setting attribute and the loop never picks them up. Each
            // one skips itself while its value is null.
            SendFreeUserId(this, EventArgs.Empty);
            SendAllowEnterToken(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks the terminal to delete its configuration. It returns false when no session exists,
        /// and it does not check connected or log in first.
        /// </summary>
        public bool DeleteConfig()
        {
            if (eecp != null)
            {
                // NeedRestart is raised before the call, whether or not the deletion succeeds.
                needRestart = true;
                return eecp.DeleteConfig();
            }
            return false;
        }

        /// <summary>
        /// Names the terminal settings. SettingAttribute tags properties with them,
        /// SendChangedProps routes on them, and GetShortText turns them into command codes.
        /// </summary>
        public enum Setting
        {
            Password,
            FunctionR1,
            FunctionR2,
            FunctionR3,
            FunctionR4,
            BaudRate,
            Parity,
            DataBits,
            Handshake,
            VirtualRelays,
            VR1Name,
            VR2Name,
            VR3Name,
            VR4Name,
            FucntionKeyXX,
            CardsAccessType,
            DefaultSession,
            AskAboutDirection,
            TCPLocalPort,
            TCPLocalAdress,
            TCPMask,
            TCPGate,
            RelayTimeOpened1,
            RelayTimeOpened2,
            RelayTimeOpened3,
            RelayTimeOpened4,
            CanOpenDoor,
            SetExternalReader,
            SetExternalReader2,
            NonSensibilitytimeExternalReeader,
            FunctionFunctioreader01,
            FunctionFunctioreader02,
            FunctionFunctioreader03,
            TCPRestartTime1,
            TCPRestartTime2,
            TCPRestartTime3,
            RestartTimeSpan,
            FoodKinds,
            AutoChangeFoodKind,
            SavePassedUsers,
            ApplicationType,
            TCPDNSServer,
            MasterCard1,
            MasterCard2,
            MasterCard3,
            WebSynchronization,
            WebSynchronizationDnsHost,
            WebSynchronizationDnsIp,
            WebSynchronizationDnsType,
            WebSynchronizationPath,
            WebSynchronizationPort,
            WebSynchronizationPeriodTime,
            WebSynchronizationSpeedTime,
            ExtBixolonShowingType,
            AutoretTimeDefualt,
            ExtBixolonEconomicalModeTime,
            FreeUserId,
            AllowEnterTocken,
            ShowUserName,
            TimeforTakeFreeFood,
            TimeForEnterToken,
        }

        /// <summary>
        /// The relay list edited in the grid. It holds its own edits through Copy and
        /// ControlNewValue, and it refuses to add or remove relays, so the count set by
        /// InitializeVirtualRelay is kept.
        /// </summary>
        public class VirtualRelayCollection : List<VirtualRelay>, ICloneable, Tools.ComponentModel.Design.ICollectionPropertyEditor
        {
            /// <summary>
            /// Compares the items at each index of this list with the same index of obj, using
            /// VirtualRelay.Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) return base.Equals(obj);

                // obj is cast directly, so any non-null argument must be a VirtualRelayCollection.
                VirtualRelayCollection old = (VirtualRelayCollection)obj;
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i] != null || old != null)
                    {
                        if (this[i] != null && old[i] != null)
                        {
                            if (this[i].Equals(old[i]) == false)
                                return false;
                        }
                        else return false;
                    }
                }
                return true;
            }

            #region ICloneable Members


            /// <summary>
            /// Builds a new list of per-item clones, so the editor's copy does not share
            /// VirtualRelay objects with the live list.
            /// </summary>
            public object Clone()
            {
                VirtualRelayCollection clone = new VirtualRelayCollection();

                foreach (VirtualRelay relay in this)
                {
                    // VirtualRelay.Clone makes a member-wise copy, so each relay's four flags,
                    // name and delay are duplicated.
                    clone.Add(relay.Clone() as VirtualRelay);
                }
                return clone;
            }

            #endregion

            #region ICollectionPropertyEditor Members

            /// <summary>
            /// Title of the collection editor window.
            /// </summary>
            public string FormText
            {
                get { return "Nastavenie relé"; }
            }

            public System.Drawing.Icon FormIcon
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public bool IsFormIcon
            {
                get { return false; }
            }

            /// <summary>
            /// Skopíruje hodnotu do novej inštancie, alebo zmení indexy prvkov. 
            /// </summary>
            /// <remarks>Metóda vracia objekt pripravný na zapnutie do pôvodnej vlastnosti metódou ControlNewValue.</remarks>
            /// <returns></returns>
            public object Copy()
            {
                // The editor works on this clone, and ControlNewValue later puts the result back
                // into the original list.
                return this.Clone();
            }


            /// <summary>
            /// Commits an edited copy. The cast requires a VirtualRelayCollection.
            /// </summary>
            public bool ControlNewValue(object newValue)
            {
                // zmazať a pridať nové
                VirtualRelayCollection newVal = (VirtualRelayCollection)newValue;


                // Clears and refills this same list object instead of replacing it, so the
                // virtualRelays field, which holds this reference, sees the edit.
                this.Clear();
                this.AddRange(newVal);
                return true;
            }

            #endregion

            #region ICollectionEditor Members

            /// <summary>
            /// CanAddItem and CanRemoveItem both return false, and AddNewItem and DeleteItem throw,
            /// which keeps the relay count fixed.
            /// </summary>
            public bool CanAddItem
            {
                get { return false; }
            }

            public bool CanRemoveItem
            {
                get { return false; }
            }

            /// <summary>
            /// Throws instead of creating a relay, which matches CanAddItem returning false.
            /// </summary>
            public object AddNewItem()
            {
                throw new Exception("Pridávanie nového relé nie je povolené.");
            }

            public void DeleteItem(object item)
            {
                throw new Exception("Odstránenie relé nie je povolené.");
            }

            #endregion

            #region INameValuePropertyEditor Members

            public void PropertyValueChanged(object o, PropertyValueChangedEventArgs e)
            {
            }

            #endregion
        }

        /// <summary>
        /// One virtual relay: a name, a switching time and which of the four real relays it
        /// switches. Instances are grid-editable objects that can be cloned.
        /// </summary>
        public class VirtualRelay : Tools.ComponentModel.Design.ExpandableObject, ICloneable
        {
            /// <summary>
            /// Category names used only for this class's rows in the grid.
            /// </summary>
            private const string CategoryBasic = "1. Virtuálne relé";
            private const string CategoryReal = "3. Reálne relé";

            private bool realRelay1;
            private bool realRelay2;
            private bool realRelay3;
            private bool realRelay4;
            private string name = "Relé";
            private int delay = 30;

            /// <summary>
            /// Private, so outside code must supply a name through the public constructor.
            /// </summary>
            private VirtualRelay()
                : base()
            {
            }

            /// <summary>
            /// Every other field keeps its initializer: no real relay set, and a delay of 30 that
            /// reads as 3 seconds.
            /// </summary>
            public VirtualRelay(string name)
                : this()
            {
                this.name = name;
            }

            [Category(CategoryReal), Browsable(true), DisplayName("Relé 1"), OrderProperty(40), Description("Fyzické relé 1 bude spínané.")]
            public bool RealRelay1
            {
                get { return realRelay1; }
                set { realRelay1 = value; }
            }

            [Browsable(true), OrderProperty(50), Description("Fyzické relé 2 bude spínané."), Category(CategoryReal), DisplayName("Relé 2")]
            public bool RealRelay2
            {
                get { return realRelay2; }
                set { realRelay2 = value; }
            }

            [Browsable(true), Category(CategoryReal), OrderProperty(60), Description("Fyzické relé 3 bude spínané."), DisplayName("Relé 3")]
            public bool RealRelay3
            {
                get { return realRelay3; }
                set { realRelay3 = value; }
            }

            [Category(CategoryReal), Description("Fyzické relé 4 bude spínané."), Browsable(true), OrderProperty(70), DisplayName("Relé 4")]
            public bool RealRelay4
            {
                get { return realRelay4; }
                set { realRelay4 = value; }
            }


            [Category(CategoryBasic), OrderProperty(10), DisplayName("Názov relé"), Description("Názov relé."), Browsable(true)]
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            /// <summary>
            /// The grid works in whole seconds over a field of ten times that. Setting 2 stores 20,
            /// and SendVirtualRelays multiplies the getter back to "20".
            /// </summary>
            [DisplayName("Zopnutie (sek.)"), Browsable(true), Category(CategoryBasic), Description("Dĺžka zopnutia relé (v sekundách)."), OrderProperty(20)]
            public int Delay
            {
                // Integer division, so a stored 35 would read as 3.
                get { return delay / 10; }
                set { delay = value * 10; }
            }

            #region ICloneable Members

            /// <summary>
            /// Values are compared only against another VirtualRelay. For any other object it falls
            /// back to base.Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is VirtualRelay)
                {
                    VirtualRelay old = obj as VirtualRelay;

                    // Delay is compared through the getter, so it is compared in whole seconds:
                    // stored delays of 30 and 35 both read as 3.
                    if (old.Delay != this.Delay)
                        return false;
                    if (old.Name != this.Name)
                        return false;
                    if (old.realRelay1 != this.realRelay1)
                        return false;
                    if (old.realRelay2 != this.realRelay2)
                        return false;
                    if (old.realRelay3 != this.realRelay3)
                        return false;
                    if (old.realRelay4 != this.realRelay4)
                        return false;
                    return true;
                }
                return base.Equals(obj);
            }

            /// <summary>
            /// The grid and the collection editor show a relay by its name.
            /// </summary>
            public override string ToString()
            {
                return name;
            }

            public object Clone()
            {
                // A member-wise copy duplicates all six fields. The name string reference is
                // shared, which is harmless for an immutable string.
                return base.MemberwiseClone();
            }

            #endregion
        }

        /// <summary>
        /// A number-and-name pair used as a choice in the grid. ToString returns the name, so the
        /// name is what is shown.
        /// </summary>
        public class Item
        {
            int number;
            string name;

            public Item(int number, string name)
            {
                this.number = number;
                this.name = name;
            }

            public int Number
            {
                get { return number; }
                set { number = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }   

            /// <summary>
            /// The grid displays an Item by this name, while the code works with Number.
            /// </summary>
            public override string ToString()
            {
                return name;
            }
        }

        #region Categories

        /// <summary>
        /// The numeric prefixes make these categories sort in the intended order, since the names
        /// begin with their numbers.
        /// </summary>
        const string CategoryConnection = "1. Pripojenie";
        const string CategoryBasic = "2. Základné";
        const string CategoryReader = "3. Snímače";
        const string CategoryRelay = "4. Nastavenia relé";
        const string CategorySynch = "5. Synchronizácia";
        const string CategoryExtra = "6. Funkcie periférií (pre expertov)";
        const string CategoryExtended = "7. Rozšírené";

        #endregion

        #endregion

        #region IDynamicAttributeManager Members

        /// <summary>
        /// Replacing the manager also replaces the default snapshot that SendChangedProps compares
        /// with, and all Browsable settings.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public Tools.ComponentModel.Design.DynamicAttributeManager DynamicAttributeManager
        {
            get
            {
                return dynamicAttributeManager;
            }
            set
            {
                dynamicAttributeManager = value;
            }
        }

        /// <summary>
        /// May be null. Connect and Disconect check for null before redrawing, and other calls pass
        /// it on to the manager as is.
        /// </summary>
        private System.Windows.Forms.PropertyGrid propertyGrid;

        [XmlIgnore, Browsable(false)]
        public System.Windows.Forms.PropertyGrid PropertyGrid
        {
            get { return propertyGrid; }
            set { propertyGrid = value; }
        }

        /// <summary>
        /// Recomputes the Browsable attribute of every dependent row from the current field values.
        /// It must run after changing ConnectionType, AutomaticRelay, FunctionR3, FunctionR2,
        /// ApplicationType or WebSynchronization before the grid reflects the change.
        /// </summary>
        public void Refresh()
        {
            // The serial rows and the TCP/IP rows are mutually exclusive, chosen by
            // connectionType.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "ComPort", connectionType == CommunicationType.SerialPort);
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "BaudRate", connectionType == CommunicationType.SerialPort);

            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "IpAddress", (connectionType == CommunicationType.TcpIp));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "IpPort", (connectionType == CommunicationType.TcpIp));

            // The four bit rows follow the AutomaticRelay flag.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "AutomaticRelay1", (automaticRelay == true));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "AutomaticRelay2", (automaticRelay == true));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "AutomaticRelay3", (automaticRelay == true));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "AutomaticRelay4", (automaticRelay == true));

            // FunctionR3Type is shown only while FunctionR3 is On.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "FunctionR3Type", (functionR3 == FunctionReaderRS232.On));
            // The non-sensitivity time needs FunctionR3 On and one specific value of
            // functionR3Type.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "FunctionR3NetronixNonsensibilityTime", (functionR3 == FunctionReaderRS232.On && functionR3Type == ReaderType.Netronix));
            // The external display rows need FunctionR3 set to ExtDisplBixolon.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "ExtBixolonShowingType", (functionR3 == FunctionReaderRS232.ExtDisplBixolon));
            // The power-saving time additionally needs the Extended showing type.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "ExtBixolonEconomicalModeTime", (functionR3 == FunctionReaderRS232.ExtDisplBixolon && this.ExtBixolonShowingType == ExtDiplBixolonShowingType.Extended));

            // The check counts as passed when there is no session or no live link, so offline
            // every V1_5 row is visible. Only a connected terminal with an older version hides
            // them.
            bool fromV1_5 = (this.eecp == null || !this.eecp.Connected || this.eecp.Version >= EECPVersion.V1_5);
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "FunctionR2", (fromV1_5));
            // FunctionR2Type needs both the version check and FunctionR2 set to On.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "FunctionR2Type", (fromV1_5 && functionR2 == FunctionReaderExternReader.On));


            // Same offline rule as fromV1_5, with V1_6 as the threshold.
            bool fromV1_6 = (this.eecp == null || !this.eecp.Connected || this.eecp.Version >= EECPVersion.V1_6);
            // These V1_6 rows also need the Pass type. For example, a connected V1_5 terminal
            // hides TimeforTakeFreeFood even in Pass mode.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "TimeforTakeFreeFood", (fromV1_6 && this.ApplicationType == ApplicationType.Pass));

            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "ShowUserName", (fromV1_6 && this.ApplicationType == ApplicationType.Pass));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "TimeForEnterToken", (fromV1_6 && this.ApplicationType == ApplicationType.Pass));
            // Every server row for web synchronization needs both WebSynchronization on and the
            // Order type, so switching either one off hides them all.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationDnsHost", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationDnsIp", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationDnsType", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationPath", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationPort", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationPeriodTime", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationSpeedTime", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronizationTolerance", (this.WebSynchronization && this.ApplicationType == ApplicationType.Order));
            // The switch itself depends only on the Order type.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "WebSynchronization", (this.ApplicationType == ApplicationType.Order));

            // AutoChangeFoodKind and SavePassedUsers are shown only for the Pass type.
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "AutoChangeFoodKind", (this.ApplicationType == ApplicationType.Pass));
            this.dynamicAttributeManager.SetAttribute(Tools.ComponentModel.Design.DynamicAttributeType.Browsable, this, "SavePassedUsers", (this.ApplicationType == ApplicationType.Pass));
        }


        #endregion
    }

}
