/*
 * Exposes a COM-visible object that holds working collections of users, orders, menus and other
 * records, exchanges them with a web service proxy, and saves or loads the whole set as signed
 * XML. A client first calls Initialize, directly or through LoadFromXml, which builds the Ident
 * and the static proxy. Each Get* or Set* method then runs ControlInitialize, converts the Ident
 * to the service type, and either replaces a local collection with server data or uploads it. The
 * proxy, progress window, last exception and parent window handle are static, so every instance in
 * the process shares them. Every failure is routed through ThrowEx, which logs it, stops progress
 * and rethrows it as BelsavoException.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Tools;
using Tools.Windows.Forms;
using Tools.Xml.Serialization;
using Tools.Security.Cryptography;

using Evlarix.Business.Services;

using Belsavo.Classes;
using Menu = Belsavo.Classes.Menu;

namespace Belsavo
{
  /// <summary>
  /// AutoDual gives the class a dual interface that contains its public members, so every public
  /// property and method below is callable from COM clients. Registered clients look the class up
  /// by the fixed Guid and ProgId, so changing either breaks existing registrations.
  /// </summary>
  [ProgId("Kelp.Eat.Belsavo.Embedded")]
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [Guid("6EB505D7-007E-3D93-B2F4-E951956705E3")]
  public class Embedded
  {

    /// <summary>
    /// Per-instance reminder. StartReminder replaces it with one bound to this instance, and the
    /// Reminder property can swap it for any other.
    /// </summary>
    Belsavo.Classes.Reminder reminder = new Belsavo.Classes.Reminder();

    /// <summary>
    /// Marks the part of a server message meant for the user. TestAccount and ThrowEx keep only the
    /// text between the first and second occurrence of this five-character tag.
    /// </summary>
    public const string MesssageTag = "|**| ";


    private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.ffffff: ";

    /// <summary>
    /// Key used by SaveToXml to sign exported XML. VerifiFile checks signatures against
    /// XmlPublicKey instead, so the two must be halves of one RSA key pair for a signed file to
    /// verify.
    /// </summary>
    private const string XmlPrivateKey = "YOUR_RSA_PRIVATE_KEY_XML";


    /// <summary>
    /// Public half of the signing key in RSAKeyValue XML form; only VerifiFile reads it.
    /// </summary>
    private const string XmlPublicKey = "<RSAKeyValue>"
      + "<Modulus>rFJMUnlVwTdo67OFBFQpIGfirZGVn/uNNQC+KFslHkw8M0/M81LUdYkiWyUuGQLX"
      +"X8Yxq8E29LNe+m3zjvqiSCetfZ2kzlme4CMjSpffqw4A6VklnbLgcGZtIdleZQ5I2KQAf6M6"
      +"AUNZo2JW/dUNY0b2arZzYkoN30kjRVVPzeM=</Modulus>"
      +"<Exponent>AQAB</Exponent>"
      +"</RSAKeyValue>";

    [DllImport("user32.dll")]
    internal static extern bool SetForegroundWindow(IntPtr hWnd);

    #region private members

    /// <summary>
    /// Static, so all Embedded instances in the process share one progress object; ProgressBar
    /// creates it on first read.
    /// </summary>
    private static InnerProgress progress;

    /// <summary>
    /// Login data sent with every credentialed service call. Initialize, LoadFromXml and
    /// FreeRegistration replace it wholesale.
    /// </summary>
    private Ident ident;

    /// <summary>
    /// Static proxy shared by all instances. Initialize builds a new one each time, so the last
    /// Initialize call on any instance decides the URL that every instance uses.
    /// </summary>
    private static BelsavoService.BelsavoService service;

    /// <summary>
    /// Last error raised through ThrowEx, static and shared by all instances. ControlInitialize
    /// resets it to a generic message before each service call, so a read after a successful call
    /// no longer shows an earlier failure.
    /// </summary>
    private static BelsavoException belsavoException = new BelsavoException(
      "Neznáma chyba."
      );

    private bool showProgressBar = true;

    /// <summary>
    /// Host application's window handle. It is kept as IntPtr but exchanged as int through
    /// ParentApplicationHandle, and it is static, so all instances share it.
    /// </summary>
    private static IntPtr parentApplicationHandle = new IntPtr(0);

    /// <summary>
    /// Working collections. Get* methods replace them with server data, Add* and Clear* edit them
    /// in place, Set* methods upload them, and SaveToXml and LoadFromXml persist them. Each starts
    /// empty, so every Count property reads 0 before the first load.
    /// </summary>
    private UserCollection users = new UserCollection();
    private KindCollection kinds = new KindCollection();
    private OrderCollection orders = new OrderCollection(0);
    private MenuCollection menu = new MenuCollection();
    private Company company = new Company();
    private GroupCollection groups = new GroupCollection();
    private PaperCollection papers = new PaperCollection(0);
    private NormCollection norms = new NormCollection(0);
    private ViewerCollection viewers = new ViewerCollection();
    private SpecialDayCollection specialDays = new SpecialDayCollection();
    private HistoryCollection history = new HistoryCollection();
    private TerminalCollection terminals = new TerminalCollection();
    private OrderLimitCollection orderLimits = new OrderLimitCollection();

    private ResultCollection results = new ResultCollection();

    /// <summary>
    /// Holds change information from the server; only its first element is exposed, through
    /// DataChanges.
    /// </summary>
    private DataChangesCollection dataChanges = new DataChangesCollection();

    /// <summary>
    /// Replaced by GetSettings and LoadFromXml. The Settings getter substitutes a new object when
    /// this is null.
    /// </summary>
    private Settings settings = new Settings();
    #endregion

    /// <summary>
    /// XmlSerializer also calls this constructor for the temporary instance that LoadFromXml
    /// deserializes, so each load leaves one extra trace entry.
    /// </summary>
    public Embedded()
    {
      Trace.TraceInformation("Constructor");
    }

    /// <summary>
    /// Called during COM registration, for example by regasm, with the class key path. It opens
    /// that key under ClassesRoot, adds an empty Control subkey, and records the assembly's
    /// CodeBase under InprocServer32 so the runtime can locate the DLL from its file path.
    /// </summary>
    [ComRegisterFunction]
    public static void RegisterClass(string key)
    {
      try
      {
        StringBuilder sb = new StringBuilder(key);
        // The key arrives as a full path, but ClassesRoot.OpenSubKey needs a relative one, so
        // HKEY_CLASSES_ROOT\CLSID\{guid} becomes CLSID\{guid}.
        sb.Replace(@"HKEY_CLASSES_ROOT\", "");
        Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
        Microsoft.Win32.RegistryKey ctrl = k.CreateSubKey("Control");
        ctrl.Close();
        Microsoft.Win32.RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);
        inprocServer32.SetValue("CodeBase", System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        inprocServer32.Close();
        k.Close();
      }
      catch (Exception)
      {
        // Rethrows unchanged, so the registering tool reports the failure.
        throw;
      }
    }
    /// <summary>
    /// Reverses RegisterClass. The false arguments make a missing Control key or CodeBase value a
    /// no-op, and the empty catch lets unregistration finish even when a registry step fails.
    /// </summary>
    [ComUnregisterFunction]

    public static void UnregisterClass(string key)
    {
      try
      {
        StringBuilder sb = new StringBuilder(key);
        sb.Replace(@"HKEY_CLASSES_ROOT\", "");
        Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
        k.DeleteSubKey("Control", false);
        Microsoft.Win32.RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);
        inprocServer32.DeleteValue("CodeBase", false);
        inprocServer32.Close();
        k.Close();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Library version supplied by GlobalClass. It is separate from the assembly version that
    /// Initialize writes into Ident.BelsavoVersion.
    /// </summary>
    [ComVisible(true)]
    public string Version
    {
      get
      {
        try
        {
          return GlobalClass.BelsavoVersion;
        }
        catch (Exception ex)
        {
          // Every catch in this class passes the exception to ThrowEx, which always throws. The
          // return values after such calls therefore never reach a caller; they exist only because
          // C# requires a return on every path.
          ThrowEx(ex);
          return null;
        }
      }
    }

    /// <summary>
    /// Creates the shared InnerProgress on first read, so callers never receive a null progress
    /// object from the getter.
    /// </summary>
    [XmlIgnore()]
    internal static InnerProgress ProgressBar
    {
      get
      {
        try
        {
          if (progress == null) progress = new InnerProgress();
          return Embedded.progress;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
          return null;
        }
      }
      set
      {
        try
        {
          if (progress == null) progress = new InnerProgress();
          Embedded.progress = value;
        }
        catch (Exception ex)
        {
          Embedded.ThrowEx(ex);
        }
      }
    }

    /// <summary>
    /// Starts the shared progress display; activateForm is forwarded unchanged to
    /// InnerProgress.StartProgress.
    /// </summary>
    internal static void ProgressStart(bool activateForm)
    {
      try
      {
        ProgressBar.StartProgress(activateForm);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    internal static void ProgressStop()
    {
      try
      {
        // Sets the closing text before stopping. ThrowEx calls this method, so every error path
        // also ends the progress display.
        InnerProgress.ProgressForm.ProgressText = "Ukončenie...";
        ProgressBar.StopProgress();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Internal access to the shared proxy for other classes in the library. It is hidden from COM
    /// and from XML serialization.
    /// </summary>
    [XmlIgnore(), ComVisible(false)]
    internal static BelsavoService.BelsavoService Service
    {
      get
      {
        try
        {
          return service;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
          return null;
        }
      }
      set
      {
        try
        {
          service = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    [XmlIgnore()]
    public BelsavoException BelsavoException
    {
      get
      {
        try
        {
          // Falls back to a fresh exception object when the static field was set to null, so COM
          // callers always get an object to inspect.
          return (belsavoException != null) ? belsavoException : new BelsavoException();
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          // Writes the static field, so every instance sees the new value.
          Embedded.belsavoException = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    [XmlIgnore()]
    public int ParentApplicationHandle
    {
      get
      {
        try
        {
          // The handle is converted back to int for COM clients; the setter builds a new IntPtr
          // from the int they pass.
          return parentApplicationHandle.ToInt32();
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
      set
      {
        try
        {
          parentApplicationHandle = new System.IntPtr(value);
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int LocationX
    {
      get
      {
        try
        {
          return InnerProgress.ProgressForm.LocationFomr.X;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
      set
      {
        try
        {
          // Replaces only X and keeps the current Y. Setting StartPositionForm to Manual makes the
          // form use this location instead of the default WinForms placement.
          InnerProgress.ProgressForm.LocationFomr = new System.Drawing.Point(
            value,
            InnerProgress.ProgressForm.LocationFomr.Y
            );
          InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.Manual;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int LocationY
    {
      get
      {
        try
        {
          return InnerProgress.ProgressForm.LocationFomr.Y;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
      set
      {
        try
        {
          // Mirror of LocationX: keeps X, replaces Y, and also switches the form to manual
          // placement.
          InnerProgress.ProgressForm.LocationFomr = new System.Drawing.Point(
            InnerProgress.ProgressForm.LocationFomr.X,
            value
            );
          InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.Manual;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    [XmlIgnore()]
    public Reminder Reminder
    {
      get
      {
        try
        {
          return reminder;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          reminder = value;
        }
        catch (Exception ex)
        {
          Embedded.ThrowEx(ex);
        }
      }
    }

    public bool ShowProgressBar
    {
      get
      {
        try
        {
          return showProgressBar;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return false;
      }
      set
      {
        try
        {
          showProgressBar = value;
        }
        catch (Exception ex)
        {
          Embedded.ThrowEx(ex);
        }
      }
    }

    /// <summary>
    /// Collection properties hand out the live field, not a copy, so a caller's edits affect the
    /// next Set* call and SaveToXml. The setters accept null, which the Count properties then
    /// report as 0.
    /// </summary>
    public UserCollection Users
    {
      get
      {
        try
        {
          return users;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          users = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    /// <summary>
    /// Count helpers for COM clients. A null collection counts as 0 instead of failing.
    /// </summary>
    public int CountUses
    {
      get
      {
        try
        {
          return users == null ? 0 : users.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public KindCollection Kinds
    {
      get
      {
        try
        {
          return kinds;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          kinds = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountKinds
    {
      get
      {
        try
        {
          return kinds == null ? 0 : kinds.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public OrderCollection Orders
    {
      get
      {
        try
        {
          return orders;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          orders = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountOrders
    {
      get
      {
        try
        {
          return orders == null ? 0 : orders.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public MenuCollection MenuCollection
    {
      get
      {
        try
        {
          return menu;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          menu = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountMenu
    {
      get
      {
        try
        {
          return menu == null ? 0 : menu.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public Company Company
    {
      get
      {
        try
        {
          return company;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          company = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    /// <summary>
    /// Replacing the Ident does not rebuild the proxy. The next service call sends whatever login
    /// and password fields this object holds.
    /// </summary>
    public Ident Ident
    {
      get
      {
        try
        {
          return ident;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          ident = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public GroupCollection Groups
    {
      get
      {
        try
        {
          return groups;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          groups = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountGroups
    {
      get
      {
        try
        {
          return groups == null ? 0 : groups.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public PaperCollection Papers
    {
      get
      {
        try
        {
          return papers;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          papers = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountPapers
    {
      get
      {
        try
        {
          return papers == null ? 0 : papers.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public NormCollection Norms
    {
      get
      {
        try
        {
          return norms;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          norms = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountNorms
    {
      get
      {
        try
        {
          return norms == null ? 0 : norms.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public ViewerCollection Viewers
    {
      get
      {
        try
        {
          return viewers;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          viewers = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountViewers
    {
      get
      {
        try
        {
          return viewers == null ? 0 : viewers.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public SpecialDayCollection SpecialDays
    {
      get
      {
        try
        {
          return specialDays;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          specialDays = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountSpecialDays
    {
      get
      {
        try
        {
          return specialDays == null ? 0 : specialDays.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public HistoryCollection History
    {
      get
      {
        try
        {
          return history;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          history = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountHistory
    {
      get
      {
        try
        {
          return history == null ? 0 : history.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public TerminalCollection Terminals
    {
      get
      {
        try
        {
          return terminals;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          terminals = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountTerminals
    {
      get
      {
        try
        {
          return terminals == null ? 0 : terminals.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public OrderLimitCollection OrderLimits
    {
      get
      {
        try
        {
          return orderLimits;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          orderLimits = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountOrderLimits
    {
      get
      {
        try
        {
          return orderLimits == null ? 0 : orderLimits.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }

    public ResultCollection Results
    {
      get
      {
        try
        {
          return results;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
      set
      {
        try
        {
          results = value;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
      }
    }

    public int CountResults
    {
      get
      {
        try
        {
          return results == null ? 0 : results.Count;
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return 0;
      }
    }


    /// <summary>
    /// Returns the first loaded change record when one exists. Otherwise it returns a new empty
    /// DataChanges, so COM callers get an object even before GetDataChanges1 has run.
    /// </summary>
    public DataChanges DataChanges
    {
      get
      {
        try
        {
          return (dataChanges != null
            && dataChanges.Count > 0
            && dataChanges[0] != null)
            ? dataChanges[0]
            : new DataChanges();
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
    }

    /// <summary>
    /// Returns a new Settings object when the field is null, so callers get an object even before
    /// GetSettings has run.
    /// </summary>
    public Settings Settings
    {
      get
      {
        try
        {
          return (settings != null) ?
            settings
            : new Settings();
        }
        catch (Exception ex)
        {
          ThrowEx(ex);
        }
        return null;
      }
    }

    /// <summary>
    /// Replaces any existing reminder with one bound to this instance, sets its interval and runs
    /// it once immediately. This method has no try block, so its exceptions reach the caller
    /// without passing through ThrowEx.
    /// </summary>
    public void StartReminder(int interval)
    {
      reminder = new Reminder(this);
      reminder.InitializeReminder(interval);
      reminder.RunNow();
    }

    public void StopReminder()
    {
      try
      {
        // With no reminder there is nothing to stop, so the method returns quietly.
        if (reminder == null) return;
        reminder.StopReminder();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Reinitializes with the login data already held, or with a new Ident's defaults when none is
    /// set. Only the service URL comes from the argument.
    /// </summary>
    public void Initialize_(string webUrl)
    {
      if (ident == null) ident = new Ident();
      Initialize(ident.Login, ident.PasswordBase, ident.EatVersion, webUrl);
    }

    /// <summary>
    /// Must run before any credentialed call. It builds the Ident that ControlInitialize checks and
    /// the proxy that every Get* and Set* method uses.
    /// </summary>
    public void Initialize(string login, string passwordBase, string version, string webUrl)
    {
      try
      {
        // ServicePointManager is process-wide, so this callback governs every HTTPS connection in
        // the host process, not only this proxy.
        ServicePointManager.ServerCertificateValidationCallback =
        new RemoteCertificateValidationCallback(ValidateServerCertificate);

        Trace.TraceInformation("Initialize.");
        // A new Ident replaces the old one, so any fields beyond version, login and password base
        // are dropped.
        ident = new Ident();
        ident.EatVersion = version;
        ident.Login = login;
        ident.PasswordBase = passwordBase;
        // Records the executing assembly's four-part version in the Ident sent to the server.
        ident.BelsavoVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

        if (company == null) company = new Company();
        // Copies EatVersion into the company so that SetCompany and FreeRegistration send it.
        company.EatVersion = ident.EatVersion;

        service = new BelsavoService.BelsavoService();
        // Lets the proxy accept compressed responses.
        service.EnableDecompression = true;
        // A null or empty URL keeps the proxy's built-in address. LoadFromXmlDialog passes an
        // empty string when no proxy exists yet.
        if (!string.IsNullOrEmpty(webUrl))
          service.Url = webUrl;
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void Config()
    {
    }

    /// <summary>
    /// Calls the proxy without ControlInitialize, so it checks connectivity without needing
    /// credentials. Initialize must already have created the proxy.
    /// </summary>
    public string HelloWorld()
    {
      try
      {
        return service.HelloWorld();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return "";
      }
    }

    /// <summary>
    /// Get* methods share one shape. ControlInitialize checks the credentials, the Ident is
    /// converted to the service type, the server result is converted back, and the field is
    /// replaced wholesale, which drops any unsent local edits.
    /// </summary>
    public void GetUsers1()
    {
      try
      {
        ControlInitialize();
        users = UserCollection.ConvertFromServiceObject(service.GetUsers1(Ident.ConvertToServiceObject(ident)));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// extUserId is sent to the server unchanged as a filter argument.
    /// </summary>
    public void GetUsers2(int extUserId)
    {
      try
      {
        ControlInitialize();
        users = UserCollection.ConvertFromServiceObject(service.GetUsers2(Ident.ConvertToServiceObject(ident), extUserId));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Sends both the id and the changed flag to GetUsers3.
    /// </summary>
    public void GetUsers3(int extUserId, bool changed)
    {
      try
      {
        ControlInitialize();
        users = UserCollection.ConvertFromServiceObject(service.GetUsers3(Ident.ConvertToServiceObject(ident), extUserId, changed));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Sends only the changed flag, with no id filter.
    /// </summary>
    public void GetUsers4(bool changed)
    {
      try
      {
        ControlInitialize();
        users = UserCollection.ConvertFromServiceObject(service.GetUsers4(Ident.ConvertToServiceObject(ident), changed));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Viewer variants follow the same numbering as the user ones: no filter, an id, an id with the
    /// changed flag, or the changed flag alone.
    /// </summary>
    public void GetViewers1()
    {
      try
      {
        ControlInitialize();
        viewers = ViewerCollection.ConvertFromServiceObject(service.GetViewers1(Ident.ConvertToServiceObject(ident)));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void GetViewers2(int extViewerId)
    {
      try
      {
        ControlInitialize();
        viewers = ViewerCollection.ConvertFromServiceObject(service.GetViewers2(Ident.ConvertToServiceObject(ident), extViewerId));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void GetViewers3(int extViewerId, bool changed)
    {
      try
      {
        ControlInitialize();
        viewers = ViewerCollection.ConvertFromServiceObject(service.GetViewers3(Ident.ConvertToServiceObject(ident), extViewerId, changed));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void GetViewers4(bool changed)
    {
      try
      {
        ControlInitialize();
        viewers = ViewerCollection.ConvertFromServiceObject(service.GetViewers4(Ident.ConvertToServiceObject(ident), changed));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Replaces the local history with the server's unfiltered list.
    /// </summary>
    public void GetHistory1()
    {
      try
      {
        ControlInitialize();

        history = HistoryCollection.ConvertFromServiceObject(
             service.GetHistory1(
                 Ident.ConvertToServiceObject(ident)
             ));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void GetHistory2(DateTime dateFrom, DateTime dateTo)
    {
      // GlobalClass.RoundDateTimeMiliseconds normalises both dates before the call. This happens
      // outside the try block, so its exceptions reach the caller without ThrowEx.
      dateFrom = GlobalClass.RoundDateTimeMiliseconds(dateFrom);
      dateTo = GlobalClass.RoundDateTimeMiliseconds(dateTo);

      try
      {
        ControlInitialize();

        history = HistoryCollection.ConvertFromServiceObject(
             service.GetHistory2(
                 Ident.ConvertToServiceObject(ident),
                 dateFrom,
                 dateTo
              ));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Stores the full converted collection, although the DataChanges property exposes only its
    /// first item.
    /// </summary>
    public void GetDataChanges1()
    {
      try
      {
        ControlInitialize();

        dataChanges = DataChangesCollection.ConvertFromServiceObject(
             service.GetDataChanges1(
                 Ident.ConvertToServiceObject(ident)
             ));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Create* methods give COM clients an empty item to fill in and pass to the matching Add*
    /// method.
    /// </summary>
    public User CreateUser()
    {
      try
      {
        return new User();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Kind CreateKind()
    {
      try
      {
        return new Kind();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Menu CreateMenu()
    {
      try
      {
        return new Menu();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Order CreateOrder()
    {
      try
      {
        return new Order();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Paper CreatePaper()
    {
      try
      {
        return new Paper();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Norm CreateNorm()
    {
      try
      {
        return new Norm();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Group CreateGroup()
    {
      try
      {
        return new Group();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Viewer CreateViewer()
    {
      try
      {
        return new Viewer();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public SpecialDay CreateSpecialDay()
    {
      try
      {
        return new SpecialDay();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public History CreateHistory()
    {
      try
      {
        return new History();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Terminal CreateTerminal()
    {
      try
      {
        return new Terminal();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public OrderLimit CreateOrderLimit()
    {
      try
      {
        return new OrderLimit();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    public Result CreateResult()
    {
      try
      {
        return new Result();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return null;
      }
    }

    /// <summary>
    /// Add* methods recreate a collection that a caller set to null, then append the item as given.
    /// Nothing here checks for duplicates or null items.
    /// </summary>
    public void AddUser(User item)
    {
      try
      {
        if (users == null) users = new UserCollection();
        users.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddKind(Kind item)
    {
      try
      {
        if (kinds == null) kinds = new KindCollection();
        kinds.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddMenu(Menu item)
    {
      try
      {
        if (menu == null) menu = new MenuCollection();
        menu.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddOrder(Order item)
    {
      try
      {
        if (orders == null) orders = new OrderCollection();
        orders.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddPaper(Paper item)
    {
      try
      {
        if (papers == null) papers = new PaperCollection();
        papers.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddNorm(Norm item)
    {
      try
      {
        if (norms == null) norms = new NormCollection();
        norms.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddGroup(Group item)
    {
      try
      {
        if (groups == null) groups = new GroupCollection();
        groups.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddViewer(Viewer item)
    {
      try
      {
        if (viewers == null) viewers = new ViewerCollection();
        viewers.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddSpecialDay(SpecialDay item)
    {
      try
      {
        if (specialDays == null) specialDays = new SpecialDayCollection();
        specialDays.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddHistory(History item)
    {
      try
      {
        if (history == null) history = new HistoryCollection();
        history.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddTerminal(Terminal item)
    {
      try
      {
        if (terminals == null) terminals = new TerminalCollection();
        terminals.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddOrderLimit(OrderLimit item)
    {
      try
      {
        if (orderLimits == null) orderLimits = new OrderLimitCollection();
        orderLimits.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void AddResult(Result item)
    {
      try
      {
        if (results == null) results = new ResultCollection();
        results.Add(item);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Clear* methods empty the collection in place and do nothing when it is null. They do not
    /// contact the server.
    /// </summary>
    public void ClearUsers()
    {
      try
      {
        if (users != null) users.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearKinds()
    {
      try
      {
        if (kinds != null) kinds.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearMenu()
    {
      try
      {
        if (menu != null) menu.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearOrders()
    {
      try
      {
        if (orders != null) orders.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearPapers()
    {
      try
      {
        if (papers != null) papers.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearNorms()
    {
      try
      {
        if (norms != null) norms.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearGroups()
    {
      try
      {
        if (groups != null) groups.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearViewers()
    {
      try
      {
        if (viewers != null) viewers.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearSpecialDays()
    {
      try
      {
        if (specialDays != null) specialDays.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearHistory()
    {
      try
      {
        if (history != null) history.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearTerminals()
    {
      try
      {
        if (terminals != null) terminals.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearOrderLimits()
    {
      try
      {
        if (orderLimits != null) orderLimits.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void ClearResults()
    {
      try
      {
        if (results != null) results.Clear();
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Order queries pass filters straight to the numbered service method: user id, date range,
    /// changed flag, or combinations of these. Each converts the reply with the same second
    /// argument, 0.
    /// </summary>
    public void GetOrders1(int extUserId)
    {
      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders1(
             Ident.ConvertToServiceObject(ident),
             extUserId
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Both dates are normalised before the try block, as in GetHistory2, and then sent with the
    /// user id.
    /// </summary>
    public void GetOrders2(
      int extUserId,
      DateTime dateFrom,
      DateTime dateTo)
    {
      dateFrom = GlobalClass.RoundDateTimeMiliseconds(dateFrom);
      dateTo = GlobalClass.RoundDateTimeMiliseconds(dateTo);

      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders2(
             Ident.ConvertToServiceObject(ident),
             extUserId,
             dateFrom,
             dateTo
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void GetOrders3(
      int extUserId,
      bool changed)
    {
      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders3(
             Ident.ConvertToServiceObject(ident),
             extUserId,
             changed
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Combines all three filters: user id, changed flag and the normalised date range.
    /// </summary>
    public void GetOrders4(
      int extUserId, bool changed,
      DateTime dateFrom,
      DateTime dateTo)
    {
      dateFrom = GlobalClass.RoundDateTimeMiliseconds(dateFrom);
      dateTo = GlobalClass.RoundDateTimeMiliseconds(dateTo);

      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders4(
             Ident.ConvertToServiceObject(ident),
             extUserId,
             changed,
             dateFrom,
             dateTo
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Date range only, across all users.
    /// </summary>
    public void GetOrders5(
      DateTime dateFrom,
      DateTime dateTo)
    {
      dateFrom = GlobalClass.RoundDateTimeMiliseconds(dateFrom);
      dateTo = GlobalClass.RoundDateTimeMiliseconds(dateTo);

      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders5(
             Ident.ConvertToServiceObject(ident),
             dateFrom,
             dateTo
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Changed flag together with the normalised date range.
    /// </summary>
    public void GetOrders6(
      bool changed,
      DateTime dateFrom,
      DateTime dateTo)
    {
      dateFrom = GlobalClass.RoundDateTimeMiliseconds(dateFrom);
      dateTo = GlobalClass.RoundDateTimeMiliseconds(dateTo);

      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders6(
             Ident.ConvertToServiceObject(ident),
             changed,
             dateFrom,
             dateTo
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Changed flag only.
    /// </summary>
    public void GetOrders7(
      bool changed)
    {
      try
      {
        ControlInitialize();
        orders = OrderCollection.ConvertFromServiceObject(
          service.GetOrders7(
             Ident.ConvertToServiceObject(ident),
             changed
          ), 0);
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// The service returns a single Settings object. Wrapping it in a one-element array reuses the
    /// collection converter, and the field is replaced only when conversion yields an item, so
    /// otherwise the previous settings stay.
    /// </summary>
    public void GetSettings()
    {
      try
      {
        ControlInitialize();
        SettingsCollection sc =
            SettingsCollection.ConvertFromServiceObject(
               new BelsavoService.Settings[] { 
              service.GetSettings(Ident.ConvertToServiceObject(ident)) } 
              );
        if (sc != null && sc.Count > 0) settings = sc[0];
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }


    /// <summary>
    /// Set* methods upload the whole collection after ControlInitialize. An empty collection
    /// returns early without a service call.
    /// </summary>
    public void SetUsers()
    {
      try
      {
        ControlInitialize();
        if (users.Count == 0) return;
        service.SetUsers(Ident.ConvertToServiceObject(ident), UserCollection.ConvertToServiceObject(users));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void SetOrders()
    {
      try
      {
        ControlInitialize();
        if (orders.Count == 0) return;
        service.SetOrders(Ident.ConvertToServiceObject(ident), OrderCollection.ConvertToServiceObject(orders));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Unlike the other Set* methods, this one always sends, wrapping the single company in a
    /// one-item collection for SetCompanies.
    /// </summary>
    public void SetCompany()
    {
      try
      {
        ControlInitialize();
        CompanyCollection cc = new CompanyCollection();
        cc.Add(company);
        service.SetCompanies(Ident.ConvertToServiceObject(ident), CompanyCollection.ConvertToServiceObject(cc));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    public void SetMenu()
    {
      try
      {
        ControlInitialize();
        if (menu.Count == 0) return;
        service.SetMenu(Ident.ConvertToServiceObject(ident), MenuCollection.ConvertToServiceObject(menu));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    public void SetKinds()
    {
      try
      {
        ControlInitialize();
        if (kinds.Count == 0) return;
        service.SetKinds(Ident.ConvertToServiceObject(ident), KindCollection.ConvertToServiceObject(kinds));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    public void SetPapers()
    {
      try
      {
        ControlInitialize();
        if (papers.Count == 0) return;
        service.SetPapers(Ident.ConvertToServiceObject(ident), PaperCollection.ConvertToServiceObject(papers));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void SetGroups()
    {
      try
      {
        ControlInitialize();
        if (groups.Count == 0) return;
        service.SetGroups(Ident.ConvertToServiceObject(ident), GroupCollection.ConvertToServiceObject(groups));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    /// <summary>
    /// Full viewer upload: passes onlyStatus as false.
    /// </summary>
    public void SetViewers()
    {
      SetViewersInternal(false);
    }

    /// <summary>
    /// Same upload with onlyStatus set to true.
    /// </summary>
    public void SetViewersStatuses()
    {
      SetViewersInternal(true);
    }

    /// <summary>
    /// Shared body of SetViewers and SetViewersStatuses. onlyStatus goes to the service unchanged,
    /// and an empty viewer collection sends nothing.
    /// </summary>
    private void SetViewersInternal(bool onlyStatus)
    {
      try
      {
        ControlInitialize();
        if (viewers.Count == 0) return;
        service.SetViewers(
          Ident.ConvertToServiceObject(ident),
           ViewerCollection.ConvertToServiceObject(viewers),
           onlyStatus
          );
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    public void SetNorms()
    {
      try
      {
        ControlInitialize();
        if (norms.Count == 0) return;
        service.SetNorms(Ident.ConvertToServiceObject(ident), NormCollection.ConvertToServiceObject(norms));
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    public void SetSpecialDays()
    {
      try
      {
        ControlInitialize();
        if (specialDays.Count == 0) return;
        service.SetSpecialDays(Ident.ConvertToServiceObject(ident), SpecialDayCollection.ConvertToServiceObject(specialDays));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    /// <summary>
    /// Marks every loaded history entry with StatusCode.Delete and uploads them through SetHistory.
    /// The entries stay in the local collection afterwards. With no entries the method returns
    /// before contacting the server.
    /// </summary>
    public void DeleteHistory()
    {
      try
      {
        if (history == null || history.Count == 0) return;
        foreach (History hi in history) hi.Status = StatusCode.Delete;
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
      // Runs after the marking step. A failure while marking has already thrown through ThrowEx,
      // so nothing is uploaded in that case.
      SetHistory();
    }

    public void SetHistory()
    {
      try
      {
        ControlInitialize();
        if (history.Count == 0) return;
        service.SetHistory(Ident.ConvertToServiceObject(ident), HistoryCollection.ConvertToServiceObject(history));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }

    }

    public void SetTerminals()
    {
      try
      {
        ControlInitialize();
        if (terminals.Count == 0) return;
        service.SetTerminals(Ident.ConvertToServiceObject(ident), TerminalCollection.ConvertToServiceObject(terminals));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    public void SetOrderLimits()
    {
      try
      {
        ControlInitialize();
        if (orderLimits.Count == 0) return;
        service.SetOrderLimits(Ident.ConvertToServiceObject(ident), OrderLimitCollection.ConvertToServiceObject(orderLimits));
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }

    /// <summary>
    /// Asks the server to check the current credentials and returns its reply. A reply without the
    /// tag, including null, is returned unchanged.
    /// </summary>
    public string TestAccount()
    {
      try
      {
        ControlInitialize();
        string result = service.TestAccount(Ident.ConvertToServiceObject(ident));
        // Extracts the text between the first two tags. For the reply "x|**| OK|**| y", the first
        // tag is at index 1, so the text starts at 1+5=6; the second tag is at 8, so the length is
        // 8-1-5=2, giving "OK".
        if (result != null && result.IndexOf(MesssageTag) >= 0)
          return result.Substring(
             result.IndexOf(MesssageTag) + MesssageTag.Length,
             result.IndexOf(MesssageTag, result.IndexOf(MesssageTag) + MesssageTag.Length)
             - result.IndexOf(MesssageTag) - MesssageTag.Length
              );
        else
          return result;
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return ex.Message;
      }
    }


    /// <summary>
    /// Builder for COM clients that sets limit, type and status in one call. The int status is cast
    /// to StatusCode without a range check, so any int value is accepted.
    /// </summary>
    public void AddOrderLimit2(Int32 limit, OrderLimitType orderLimitType, Int32 status)
    {
      try
      {
        OrderLimit ol = new OrderLimit();
        ol.Limit = limit;
        ol.OrderLimitType = orderLimitType;
        ol.Status = (StatusCode)status;
        AddOrderLimit(ol);
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
      }
    }


    /// <summary>
    /// Serializes and signs before showing the dialog, so a serialization error surfaces before any
    /// window opens. Returns true after writing the file and false when the user cancels.
    /// </summary>
    public bool SaveToXmlDialog(string fileName, string title)
    {
      try
      {
        string sXml = SaveToXml(true);
        SaveFileDialog save = new SaveFileDialog();
        save.Title = title;
        save.DefaultExt = "Xml dokument (*.xml)|*.xml";
        if (string.IsNullOrEmpty(fileName))
          save.FileName = "listok" + DateTime.Now.ToString("yyMMddHHmm") + ".xml";
        else
          save.FileName = fileName;
        save.DefaultExt = "Xml dokument (*.xml)|*.xml";
        save.AddExtension = true;
        save.Filter = "Xml dokument (*.xml)|*.xml";
        save.RestoreDirectory = true;
        if (save.ShowDialog() == DialogResult.OK)
        {
          string name = save.FileName;
          // UTF8Encoding(false) writes no byte-order mark, and append set to false overwrites an
          // existing file.
          StreamWriter writer = new StreamWriter(
             name, false, new System.Text.UTF8Encoding(false));
          writer.Write(sXml);
          writer.Close();
          return true;
        }
        else
          return false;
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
        return false;
      }
    }

    /// <summary>
    /// Lets the user pick one existing file, reads it as UTF-8 and loads it into this instance.
    /// Returns false when the dialog is cancelled.
    /// </summary>
    public bool LoadFromXmlDialog(string title)
    {
      try
      {
        OpenFileDialog open = new OpenFileDialog();
        open.Title = title;
        open.DefaultExt = "Xml dokument (*.xml)|*.xml|Všetky dokumenty (*.*)|*.*";
        open.Multiselect = false;
        open.CheckFileExists = true;
        open.CheckPathExists = true;
        if (open.ShowDialog() == DialogResult.OK)
        {
          string name = open.FileName;
          StreamReader sr = new StreamReader(
                 name, new System.Text.UTF8Encoding(false));
          string sXml = sr.ReadToEnd();
          sr.Close();
          // Without an Ident, the login data come from the file. Otherwise the current login and
          // password base replace whatever the file holds. The current proxy URL is kept, and an
          // empty one makes Initialize use the proxy's built-in address.
          if (ident == null)
            LoadFromXml(sXml, (service != null) ? service.Url : "");
          else
            LoadFromXml(sXml, ident.Login, ident.PasswordBase, (service != null) ? service.Url : "");
          return true;
        }
        else
          return false;
      }
      catch (Exception ex)
      {
        Embedded.ThrowEx(ex);
        return false;
      }
    }


    #region XmlCompatible

    /// <summary>
    /// Loads menu data from xml with the given credentials and URL, then uploads kinds, groups,
    /// menu, special days and company in that order. Each Set* step throws through ThrowEx on
    /// failure, so one failure stops the uploads that follow it.
    /// </summary>
    [ComVisible(false)]
    public void EatMenuSaveToDB(string xml, string belsavoUrl, string login, string passwordBase)
    {
      LoadFromXml(xml, login, passwordBase, belsavoUrl);
      SetKinds();
      SetGroups();
      SetMenu();
      SetSpecialDays();
      SetCompany();
    }

    /// <summary>
    /// Serializes this whole object, meaning the public read-write properties not marked XmlIgnore,
    /// and optionally signs the result.
    /// </summary>
    public string SaveToXml(bool signFile)
    {
      try
      {
        // Binds each short prefix to its namespace URI so the serializer writes these prefixes
        // instead of generated ones.
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        ns.Add("oMenu", "http://wellarex.com/schemas/Belsavo/1.0/Menu");
        ns.Add("oKind", "http://wellarex.com/schemas/Belsavo/1.0/Kind");
        ns.Add("oSpecialDay", "http://wellarex.com/schemas/Belsavo/1.0/SpecialDay");
        ns.Add("oOrder", "http://wellarex.com/schemas/Belsavo/1.0/Order");
        ns.Add("oGroup", "http://wellarex.com/schemas/Belsavo/1.0/Group");
        ns.Add("oHistory", "http://wellarex.com/schemas/Belsavo/1.0/History");
        ns.Add("oNorm", "http://wellarex.com/schemas/Belsavo/1.0/Norm");
        ns.Add("oPaper", "http://wellarex.com/schemas/Belsavo/1.0/Paper");
        ns.Add("oTerminal", "http://wellarex.com/schemas/Belsavo/1.0/Terminal");
        ns.Add("oUser", "http://wellarex.com/schemas/Belsavo/1.0/User");
        ns.Add("oViewer", "http://wellarex.com/schemas/Belsavo/1.0/Viewer");
        ns.Add("oOrderLimit", "http://wellarex.com/schemas/Belsavo/1.0/OrderLimit");
        ns.Add("oUserGroup", "http://wellarex.com/schemas/Belsavo/1.0/UserGroup");
        ns.Add("oMenuGroup", "http://wellarex.com/schemas/Belsavo/1.0/MenuGroup");
        ns.Add("oViewerUser", "http://wellarex.com/schemas/Belsavo/1.0/ViewerUser");
        ns.Add("oCompany", "http://wellarex.com/schemas/Belsavo/1.0/Company");
        ns.Add("oIdent", "http://wellarex.com/schemas/Belsavo/1.0/Ident");
        ns.Add("oSettings", "http://wellarex.com/schemas/Belsavo/1.0/Settings");

        // Uses the shared Serialization helper that ChangeTypeObject and LoadFromXml also rely on.
        string xml = Serialization.SerializeToStr(this, typeof(Embedded), ns);

        //vytvori ditigalny podpis
        if (signFile)
        {
          XmlDocument xmlDoc = new XmlDocument();
          // Signing works on a DOM, so the string is parsed, XmlCryptography signs the document in
          // place with the private key, and InnerXml turns it back into text.
          xmlDoc.InnerXml = xml;
          XmlCryptography.SignXml(xmlDoc, XmlPrivateKey);
          xml = xmlDoc.InnerXml;
        }

        return xml;
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
        return "";
      }
    }

    /// <summary>
    /// Parses the text with XmlResolver set to null, so no external resources such as DTDs are
    /// fetched, then checks the signature against XmlPublicKey. With throwEx true, parse and
    /// verification errors are rethrown wrapped with the same message; with false they become a
    /// false result.
    /// </summary>
    public bool VerifiFile(string xml, bool throwEx)
    {
      try
      {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.InnerXml = xml;

        return XmlCryptography.VerifyXml(xmlDoc, XmlPublicKey, throwEx);
      }
      catch (Exception ex)
      {
        if (throwEx)
          throw new Exception(ex.Message, ex);
        else
          return false;
      }
    }


    /// <summary>
    /// Loads the file, then replaces its credentials with the arguments. The inner LoadFromXml has
    /// already run Initialize, which always sets ident, so Ident is not null here. Initialize then
    /// runs a second time with the supplied login.
    /// </summary>
    public void LoadFromXml(string xml, string login, string passwordBase, string belsavoUrl)
    {
      LoadFromXml(xml, belsavoUrl);
      Ident.Login = login;
      Ident.PasswordBase = passwordBase;
      Initialize(ident.Login, ident.PasswordBase, ident.EatVersion, belsavoUrl);
    }

    /// <summary>
    /// Deserializes a separate Embedded and copies its data onto this instance. The reminder and
    /// ShowProgressBar are not copied, and dataChanges and settings are assigned directly to the
    /// fields rather than through setters. Exceptions in this method are not routed through
    /// ThrowEx.
    /// </summary>
    public void LoadFromXml(string xml, string belsavoUrl)
    {
      Embedded e = Serialization.DeserializeFromString(xml, typeof(Embedded)) as Embedded;
      this.Kinds = e.Kinds;
      this.MenuCollection = e.MenuCollection;
      this.SpecialDays = e.SpecialDays;
      this.Ident = e.Ident;
      this.Orders = e.Orders;
      this.Company = e.Company;
      this.Groups = e.Groups;
      this.History = e.History;
      this.Norms = e.Norms;
      this.Papers = e.Papers;
      this.Terminals = e.Terminals;
      this.Users = e.Users;
      this.Viewers = e.Viewers;
      this.dataChanges = e.dataChanges;
      this.OrderLimits = e.OrderLimits;
      this.settings = e.Settings;

      // A file that contains an Ident initializes with its login data. Otherwise Initialize_
      // starts from a new Ident.
      if (this.Ident != null)
        Initialize(ident.Login, ident.PasswordBase, ident.EatVersion, belsavoUrl);
      else
        Initialize_(belsavoUrl);
    }

    #endregion

    /// <summary>
    /// Guard run by every credentialed call. It resets the shared exception, then throws a plain
    /// Exception when no Ident is set or when its Password or Login is empty. Callers catch that
    /// exception and pass it to ThrowEx, so COM clients receive it as a BelsavoException.
    /// </summary>
    [ComVisible(false)]
    public void ControlInitialize()
    {
      BelsavoException = new BelsavoException("Neznáma chyba.");
      if (ident == null) throw
          new Exception(
          "Komponent pre synchronizáciu dát so serverom jedálne nie je inicializovaný."
          );

      if (String.IsNullOrEmpty(ident.Password) || String.IsNullOrEmpty(ident.Login))
        throw new Exception(
          "Prihlasovacie údaje pre synchronizáciu so serverom jedálne nie sú správne nastavené."
          );
    }

    public void Test()
    {
      try
      {
        ServicePointManager.ServerCertificateValidationCallback =
          new RemoteCertificateValidationCallback(ValidateServerCertificate);

        BelsavoService.BelsavoService service = new BelsavoService.BelsavoService();
        service.Url = "http://localhost:50033/BelsavoService.asmx";

        UserCollection uc = new UserCollection();
        uc.Add(new User());
        UserCollection users = new UserCollection();
        CompanyCollection cc = new CompanyCollection();
        KindCollection kc = new KindCollection();
        MenuCollection mc = new MenuCollection();

        cc = CompanyCollection.GetCompanyCollection("select * from companies");
        users = UserCollection.GetUserCollection(cc[0].Id);
        OrderCollection.GetOrderCollection(1, users[0].Id);

        BelsavoService.User[] usersMS = (BelsavoService.User[])
     ChangeTypeObject(typeof(User[]), typeof(BelsavoService.User[]), uc.GetArray());

        Belsavo.BelsavoService.User[] receivedUsersMS = null;

        Belsavo.Classes.User[] receivedUsers =
  (Belsavo.Classes.User[])ChangeTypeObject(
                  typeof(BelsavoService.User[]), typeof(User[]), receivedUsersMS);


        uc = new Belsavo.Classes.UserCollection(receivedUsers);


        Evlarix.Business.Services.DatabaseService.LoadCollection(
          "select * from users",
          users
          );
      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// The callback that Initialize installs process-wide. It accepts a server certificate only
    /// when the platform reports SslPolicyErrors.None.
    /// </summary>
    private bool ValidateServerCertificate
    (
object sender,
X509Certificate certificate,
X509Chain chain,
SslPolicyErrors sslPolicyErrors)
    {
      return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Overload that calls the four-argument version with no namespace map.
    /// </summary>
    internal static object ChangeTypeObject(Type from, Type to, object o)
    {
      return ChangeTypeObject(from, to, o, null);
    }

    /// <summary>
    /// Converts between two types that share an XML shape by serializing o as from and
    /// deserializing the text as to. Elements the target type does not declare are ignored by
    /// XmlSerializer, so their data is dropped.
    /// </summary>
    internal static object ChangeTypeObject(Type from, Type to, object o, XmlSerializerNamespaces ns)
    {
      string xml = Serialization.SerializeToStr(o, from, ns);
      return Serialization.DeserializeFromString(xml, to);
    }

    /// <summary>
    /// Fills an empty Login or Password so ControlInitialize lets the call through, then sends the
    /// current company as a one-item collection. The first Ident the server returns becomes the new
    /// Ident; an empty reply leaves the current one in place.
    /// </summary>
    public void FreeRegistration()
    {
      try
      {
        if (String.IsNullOrEmpty(ident.Password)) ident.Password = "1234";
        if (String.IsNullOrEmpty(ident.Login)) ident.Login = "1234";
        ControlInitialize();
        IdentCollection ic = IdentCollection.ConvertFromServiceObject(
            service.FreeRegistration(
                 CompanyCollection.ConvertToServiceObject(new CompanyCollection(new Company[] { this.Company } ))
            ));
        if (ic != null && ic.Count > 0) this.Ident = ic[0];


      }
      catch (Exception ex)
      {
        ThrowEx(ex);
      }
    }

    /// <summary>
    /// Central error exit. It unwraps a tagged message, logs, stops progress, stores the result as
    /// the shared BelsavoException and throws it, so it never returns normally. For example, the
    /// message "Server: |**| Bad login|**| detail" becomes a new Exception with message "Bad login"
    /// that wraps the original.
    /// </summary>
    internal static void ThrowEx(Exception ex)
    {
      if (ex != null
     && ex.Message.IndexOf(MesssageTag) >= 0)
        ex = new Exception(
ex.Message.Substring(
ex.Message.IndexOf(MesssageTag) + MesssageTag.Length,
ex.Message.IndexOf(MesssageTag, ex.Message.IndexOf(MesssageTag) + MesssageTag.Length)
- ex.Message.IndexOf(MesssageTag) - MesssageTag.Length
), ex);

      // Logging failures are swallowed so they cannot replace the exception being reported.
      try
      {
        WriteEx(ex);
      }
      catch (Exception) { }
      // Stopping progress before throwing keeps the progress window from staying open after a
      // failure.
      Embedded.ProgressStop();
      Embedded.belsavoException = new BelsavoException(ex);
      throw Embedded.belsavoException;
    }

    /// <summary>
    /// Logs each exception twice: as trace data through Tools.TraceS, and as a System.Diagnostics
    /// error line. The newline sits inside the date format string, which ToString copies literally,
    /// so the second entry reads timestamp, newline, assembly version, newline, exception text.
    /// </summary>
    private static void WriteEx(Exception ex)
    {

      Tools.TraceS.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);

      Trace.TraceError(
        DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.ffffff" + "\n")
      + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
      + "\n{0}",
      ex
      );
    }
  }


}
