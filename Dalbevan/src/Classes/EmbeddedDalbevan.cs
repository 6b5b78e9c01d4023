/*
 * Wraps a terminal connection (EECP) in a COM-visible class that loads an XML configuration,
 * connects to the terminal over serial or TCP/IP, and moves users, order records, menus, passed
 * records and booked records between local collections and the terminal. A caller fills the local
 * collections with the Add, Clear and Create methods and then calls a Send, Get, Fill or Delete
 * method. Alternatively, a Complete method runs the whole Initialize, Login, operation and Logout
 * sequence from a single XML string. The connection object is stored inside the configuration, so
 * replacing the configuration also replaces the connection. Long operations drive one static
 * progress window shared by all instances, and their closeProgress flag can leave that window open
 * so the next operation can continue in it. Failures in the wrapped operations get an
 * operation-specific message and go to ThrowEx, which records them in a static slot that the
 * DalbevanException property reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tools.Xml.Serialization;
using Comm;
using Tools;
using Microsoft.Win32;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Tools.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace Dalbevan.Classes
{
    [Guid("428422ED-FA95-3B79-937C-9C8907166384")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Kelp.Eat.Terminal.Embedded")]
    public partial class EmbeddedDalbevan
    {
		#region Constant
        /// <summary>
        /// Timestamp pattern with six fractional-second digits that ends in a colon and a space, so
        /// text can follow it directly.
        /// </summary>
        const string TimeStampFormat = "yyyy-MM-dd HH:mm:ss.ffffff: ";
        #endregion

		#region DllImports
		/// <summary>
		/// Win32 import that asks the system to bring the given window to the foreground; it
		/// returns false when the request is refused.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		internal static extern bool SetForegroundWindow(IntPtr hWnd); 
		#endregion

		#region Private variables
		/// <summary>
        /// Configuration property.
        /// </summary>
		private Config conf = new Config();

        /// <summary>
        /// Private member (records).
        /// </summary>
        private RecordCollection records = new RecordCollection();

        /// <summary>
        /// Private member (passed records).
        /// </summary>
        private PassedRecordCollection passedRecords = new PassedRecordCollection();

        /// <summary>
        /// Private member (booked records).
        /// </summary>
        private BookedRecordCollection bookedRecords = new BookedRecordCollection();

		/// <summary>
        /// Is there shown progress bar on all UI actions?
        /// </summary>
		private bool showProgressBar = true;

		/// <summary>
        /// Private member (users).
        /// </summary>
        private UserCollection users = new UserCollection();

		/// <summary>
		/// Menu items are held here until SendMenu sends each one to the terminal as an ADDMENU
		/// command; CountMenu and the AddMenu, ClearMenu and CreateMenu methods all work on this
		/// list.
		/// </summary>
		private MenuCollection menuCollection = new MenuCollection(); 

		#endregion

		#region Private static variables

		/// <summary>
        /// Progress bar - used in .NET version using UI notation (form).
        /// </summary>
		private static InnerProgress progress = new InnerProgress();

		/// <summary>
        /// Last exception.
        /// </summary>
        private static DalbevanException dalbevanException = new DalbevanException("Neznáma chyba.");

		/// <summary>
        /// Parent application handle.
        /// </summary>
        private static IntPtr parentApplicationHandle = IntPtr.Zero;

		#endregion

		#region Register & UnRegister
        /// <summary>
        /// COM registration calls this with the path of the class key. The HKEY_CLASSES_ROOT prefix
        /// is removed because Registry.ClassesRoot already opens that hive. An empty Control subkey
        /// is then added, and InprocServer32 gets a CodeBase value that holds the assembly location
        /// as a file URI. Any exception is swallowed, for example when InprocServer32 is missing
        /// and OpenSubKey returns null, so registration can complete without these entries.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            try
            {
                // Strip off HKCR from the registry key
                StringBuilder sb = new StringBuilder(key);
                sb.Replace(@"HKEY_CLASSES_ROOT\", "");

                // Open the key and add the Control entry
                RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
                // CreateSubKey opens the key when it already exists, so registering the class
                // twice does not fail at this step.
                RegistryKey ctrlKey = regKey.CreateSubKey("Control");
                ctrlKey.Close();

                // Open it again and add a Codebase key that points to the .dll
                RegistryKey inprocServerKey = regKey.OpenSubKey("InprocServer32", true);
                inprocServerKey.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
                inprocServerKey.Close();

                regKey.Close();
            }
            catch (Exception ){}
        }
        /// <summary>
        /// Reverses RegisterClass by removing the Control subkey and the CodeBase value. The false
        /// arguments keep both deletions quiet when the entry is already gone, so unregistering
        /// twice is harmless. Any other exception is swallowed.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            try
            {
                // Strip off HKCR from the registry key
                StringBuilder sb = new StringBuilder(key);
                sb.Replace(@"HKEY_CLASSES_ROOT\", "");

                // Open the key and remove the Control entry
                RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
                // The false argument means a missing Control subkey is not an error here.
                regKey.DeleteSubKey("Control", false);

                // Open the InProcServer32 sub key and remove the Codebase entry
                RegistryKey inprocServerKey = regKey.OpenSubKey("InprocServer32", true);
                inprocServerKey.DeleteValue("CodeBase", false);
                inprocServerKey.Close();

                regKey.Close();
            }
            catch (Exception ){ }
        }
		#endregion

		#region static

		#region public static properties

		#region private static properties
		/// <summary>
        /// Show Progress window for End-user.
        /// </summary>
        internal static InnerProgress ProgressBar
        {
            get
            {
                try
                {
                    return progress;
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
                    progress = value;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
            }
        }

		/// <summary>
		/// Shows the shared progress window; activateForm is passed straight to
		/// InnerProgress.StartProgress. Because the window is static, all instances and all
		/// operations share the same one.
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

		/// <summary>
		/// The closing caption is set before the window is stopped, so the last text the user sees
		/// is the ending message and not the caption of the last operation.
		/// </summary>
		internal static void ProgressStop()
        {
            try
            {
                InnerProgress.ProgressForm.ProgressText = "Ukončenie...";
                ProgressBar.StopProgress();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }
		#endregion

		#region private properties
		#region private

		/// <summary>
        /// EECP.
        /// </summary>
        internal EECP EECP
        {
            get
            {
                try
                {
                    // The connection is held by the configuration's settings and not by this
                    // instance. Assigning Conf, or calling Initialize or InitConfig, therefore
                    // swaps the connection together with the settings. A null EECPSettings throws
                    // here, and the exception is turned into a DalbevanException.
                    return conf.EECPSettings.EECP;
                }
                catch (Exception e)
                {
                    ThrowEx(e);
                    return null;
                }
            }
            set
            {
                try
                {
                    conf.EECPSettings.EECP = value;
                }
                catch (Exception e)
                {
                    ThrowEx(e);
                }
            }
        }
		#endregion
		#endregion

		#region public properties

		/// <summary>
        /// Configuration.
        /// </summary>
        public Config Conf
        {
            get
            {
                try
                {
                    return conf;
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
                    // Only the reference is replaced; no EECP is built here. The connection
                    // reachable through EECP becomes whatever the new configuration holds, and
                    // Initialize is the method that builds one from its settings.
                    conf = value;
                }
                catch (Exception e)
                {
                    ThrowEx(e);
                }
            }
        }

		/// <summary>
        /// DalbevanException.
        /// </summary>
        public DalbevanException DalbevanException
        {
            get
            {
                try
                {
                    // Reads the static slot shared by all instances. A null slot, possible after
                    // the setter receives null, yields a fresh empty exception, so COM callers
                    // still get an object back.
                    return dalbevanException != null ? dalbevanException : new DalbevanException();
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
                    // Writes the shared static slot, so the change is visible through every
                    // instance's DalbevanException property.
                    dalbevanException = value;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
            }
        }

		/// <summary>
        /// Parent application handle (IntPtr).
        /// </summary>
        public int ParentApplicationHandle
        {
            get
            {
                try
                {
                    // The handle is kept as a static IntPtr but exposed as an int for COM clients.
                    // In a 64-bit process, a handle value outside the Int32 range makes ToInt32
                    // throw, and ThrowEx turns that into a DalbevanException.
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
                    // Widens the int into the shared static handle, so setting it through one
                    // instance changes it for all of them.
                    parentApplicationHandle = new IntPtr(value);
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
            }
        }

		/// <summary>
        /// Progress windows X position.
        /// </summary>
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
                    // Only X changes; the current Y is read back and kept. Switching the start
                    // position to Manual lets the form use this location. However, the operations
                    // below set CenterScreen before they show the window, and that overrides a
                    // position set here.
                    InnerProgress.ProgressForm.LocationFomr = new Point(value, InnerProgress.ProgressForm.LocationFomr.Y);
                    InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.Manual;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
            }
        }

		public bool SyncMenu
        {
            get
            {
                try
                {
                    // A missing configuration or settings object counts as true. Otherwise only
                    // ApplicationType.Order gives true. IsOrderTerminal uses the same rule.
                    if (conf == null || conf.EECPSettings == null)
                        return true;
                    else
                        return conf.EECPSettings.ApplicationType == ApplicationType.Order;               
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// For an Order terminal this is always true. Otherwise the caller's flag is
        /// passed through.
        /// </summary>
        public bool MakeSyncMenu(bool existFreeMenu)
        {
            // Example: on a non-Order terminal, MakeSyncMenu(false) returns false and
            // MakeSyncMenu(true) returns true. With no settings loaded, SyncMenu is true, so both
            // calls return true.
            if (!this.SyncMenu)
                return existFreeMenu;
            else
                return true;
        }

        public bool IsOrderTerminal
        {
            get
            {
                try
                {
                    // Defaults to true when nothing is loaded, the same as SyncMenu. The gates in
                    // the Complete methods read conf.EECPSettings.ApplicationType directly and do
                    // not use this null default.
                    if (conf == null || conf.EECPSettings == null)
                        return true;
                    else
                        return conf.EECPSettings.ApplicationType == ApplicationType.Order;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
                return false;
            }
        }

		/// <summary>
        /// Progress windows Y position.
        /// </summary>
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
                    // Mirror of LocationX: only Y changes, the current X is kept, and the start
                    // position becomes Manual.
                    InnerProgress.ProgressForm.LocationFomr = new Point(InnerProgress.ProgressForm.LocationFomr.X, value);
                    InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.Manual;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                }
            }
        }

		/// <summary>
        /// Records.
        /// </summary>
        public RecordCollection Records
        {
            get
            {
                return records;
            }
            set
            {
                // Accepts null. CountRecords then reports 0, while AddRecord and ClearRecords fail
                // and reach the caller through ThrowEx.
                records = value;
        }
        }

		/// <summary>
        /// Passed records.
        /// </summary>
        public PassedRecordCollection PassedRecords
        {
            get
            {
                return passedRecords;
            }
            set
            {
                passedRecords = value;
        }
        }

		/// <summary>
        /// Booked records.
        /// </summary>
        public BookedRecordCollection BookedRecords
        {
            get
            {
                return bookedRecords;
            }
            set
            {
                bookedRecords = value;
        }
        }

		/// <summary>
        /// Is there shown progress bar on all UI actions?
        /// </summary>
		public bool ShowProgressBar
		{
			get
			{
				return showProgressBar;
			}
			set
			{
				showProgressBar = value;
        }
        }

		/// <summary>
        /// Count of records.
        /// </summary>
        public int CountRecords
        {
            get
            {
                try
                {
                    // A null collection reads as 0 instead of throwing. CountPassedRecords,
                    // CountBookedRecords, CountUsers and CountMenu follow the same rule.
                    if (Records == null) return 0;
                    return Records.Count;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                    return 0;
                }
            }
        }

		/// <summary>
        /// Count of passed records.
        /// </summary>
        public int CountPassedRecords
        {
            get
            {
                try
                {
                    if (PassedRecords == null) return 0;
                    return PassedRecords.Count;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                    return 0;
                }
            }
        }

		/// <summary>
        /// Count of booked records.
        /// </summary>
        public int CountBookedRecords
        {
            get
            {
                try
                {
                    if (BookedRecords == null) return 0;
                    return BookedRecords.Count;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                    return 0;
                }
            }
        }

		/// <summary>
        /// Count of users.
        /// </summary>
        public int CountUsers
        {
            get
            {
                try
                {
                    if (Users == null) return 0;
                    return Users.Count;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                    return 0;
                }
            }
        }

		/// <summary>
        /// Count of menu.
        /// </summary>
        public int CountMenu
        {
            get
            {
                try
                {
                    if (this.MenuCollection == null) return 0;
                    return this.MenuCollection.Count;
                }
                catch (Exception ex)
                {
                    ThrowEx(ex);
                    return 0;
                }
            }
        }

		/// <summary>
        /// Users.
        /// </summary>
        public UserCollection Users
        {
            get
            {
                return users;
            }
            set
            {
                users = value;
            }
        }

		public MenuCollection MenuCollection
        {
            get
            {
                return menuCollection ;
            }
            set
            {
                menuCollection = value;
            }
        }
		#endregion
		#endregion

		#region public methods

		/// <summary>
		/// Loads the XML and rebuilds the connection. Any failure, including one that
		/// ConvertXmlToConfig has already wrapped, is wrapped once more with a message asking the
		/// user to reconfigure the terminal settings, then passed to ThrowEx.
		/// </summary>
		public void Initialize(string xml)
        {
            try
            {
                InitializeP(xml);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri načítavaní nastaveni nastala chyba. Skúste prekonfigurovať nastavenia terminálu. " + ex.Message, ex);
                ThrowEx(newEx);
            }
        }

		#region prirodzene metody EmbeddedDalbevan

		private void InitializeP(string xml)
        {
            Trace.TraceInformation("Initialize EmbeddedDalbevan.");
            // conf is replaced before InitializeConfigP runs, so the new settings stay in place
            // even if building the connection fails. An empty xml string yields a default Config.
            conf = ConvertXmlToConfig(xml);
            InitializeConfigP(conf);
        }

        /// <summary>
        /// ConnectionType selects the transport: SerialPort uses the serial port and baud rate,
        /// and TcpIp uses the IP port and address. For any other type, the previous EECP is kept
        /// unchanged.
        /// </summary>
        private void InitializeConfigP(Config config)
        {
            if (config.EECPSettings.ConnectionType == CommunicationType.SerialPort)
            {
                EECP = new EECP(config.EECPSettings.ComPort, config.EECPSettings.BaudRate);
            }
            else if (conf.EECPSettings.ConnectionType == CommunicationType.TcpIp)
            {
                EECP = new EECP(config.EECPSettings.IpPort, config.EECPSettings.IpAddress);
            }
            // Runs after the EECP has been built, for every connection type, including a type for
            // which no EECP was built.
            config.EECPSettings.SetDefaultValues();
        }

		public void Login()
        {
            try
            {
                // Wraps LoginP so that a refused or failing login reaches the caller as a
                // DalbevanException whose message starts with the login-problem prefix.
                LoginP();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Problém s prihlásením: " + ex.Message, ex);
                ThrowEx(newEx);
            }
        }

        private void LoginP()
        {
            // Uses the password from the current settings; the true flag is passed to EECP.Login
            // unchanged. A false result becomes an exception, so callers only have to handle
            // throws.
            if (!EECP.Login(conf.EECPSettings.PasswordValue, true))
            {
                throw new Exception("Nepodarilo sa prihlásiť do terminálu.");
            }
        }

		public void Logout()
        {
            // The first failure is remembered so the disconnect in the finally block still runs. A
            // disconnect failure is kept only when the logout itself succeeded.
            Exception exception = null;
            try
            {
                LogoutP();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                try
                {
                    // The port is disconnected however the logout went, so it is released even
                    // after a failed logout.
                    EECP.PortDisconnect();
                }
                catch (Exception ex)
                {
                    if (exception == null)
                        exception = ex;
                }
                if (exception != null)
                {
                    Exception newEx = new Exception("Pri odhlasovaní z terminálu nastala chyba: " + exception.Message, exception);
                }
            }
        }

        private void LogoutP()
        {
            if (!EECP.Logout())
            {
                throw new Exception("Nepodarilo sa odhlásiť z terminálu.");
            }
        }

		public void Restart()
        {
            try
            {
                // The restart request goes through the settings object and not through EECP
                // directly; a false result becomes an exception before the reinitialization runs.
                if (!conf.EECPSettings.Restart())
                {
                    throw new Exception("Nepodarilo sa reštartovať terminál.");
                }
                // A reinitialize, cause PC restart occured
                InitializeConfigP(conf);
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }
		
		public void SetDateTime(DateTime dateTime)
        {
            try
            {
                SetDateTimeP(dateTime);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri nastavovaní času v terminálu nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
            }
        }

        private void SetDateTimeP(DateTime dateTime)
        {
            // A false reply from the terminal becomes an exception, which SetDateTime wraps with
            // the date-and-time message.
            if (!EECP.SetDateTime(dateTime))
                throw new Exception("Nepodarilo sa nastaviť dátum alebo čas.");
        }


		public string GetSerialNumber()
        {
            try
            {
                return EECP.GetSerialNumber(true);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Z terminálu sa nepodarilo vyčítať sériové číslo: " + ex.Message, ex);
                ThrowEx(newEx);
                return "";
            }
        }

		public SynchronisationState GetSynchronisationState()
        {
            try
            {
                // With web synchronization switched off, the terminal is not queried and a
                // default-constructed state is returned.
                if (!conf.EECPSettings.WebSynchronization)
                    return new SynchronisationState();

                string syncStateStr = EECP.GetSynchronisationState(true);

                // An empty reply gives null and not a state object, so callers must handle null.
                if (String.IsNullOrEmpty(syncStateStr))
                    return null;

                // The raw reply text is parsed together with the tolerance from the configuration.
                return SynchronisationState.GetSynchronisationState(syncStateStr, conf.EECPSettings.WebSynchronizationTolerance);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri zisťovaní stavu poslednej synchronizácie terminálu s webom nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
                return null;
            }
        }

		public void RestartWithWait(bool closeProgress)
        {
            // Login runs before the try block. A login failure therefore leaves through Login's
            // own ThrowEx, and this method's finally block never runs.
            Login();
            try
            {
                // The window is centered and activated for the whole restart. Restart then sends
                // the command and rebuilds the EECP from the configuration.
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);
                InnerProgress.ProgressForm.ProgressText = "Reštartovanie terminálu";
                InnerProgress.ProgressForm.ProgressAddLog("Reštartovanie terminálu");
                Restart();

                // The first waiting window is 10 seconds long. The progress range is set to the
                // same number, so ProgressValue can show elapsed seconds.
                int startSeconds = 10;
                InnerProgress.ProgressForm.ProgressText = "Čakám na zapnutie terminálu";
                InnerProgress.ProgressForm.ProgressSet(startSeconds, "Reštartovanie terminálu");

                DateTime deadline = DateTime.Now + TimeSpan.FromSeconds(startSeconds);
                int seconds = 0;
                int attempt = 1;
                bool success = false;
                while (!success)
                {
                    try
                    {
                        // seconds counts up from about 1: it is startSeconds + 1 minus the
                        // remaining time, rounded by Convert.ToInt32. Example with startSeconds
                        // 10: at the start 10 s remain, giving 11 - 10 = 1. With 1.4 s left, 11 -
                        // 1.4 = 9.6, which rounds to 10 and triggers the probe below.
                        seconds = Convert.ToInt32(startSeconds + 1 - (deadline - DateTime.Now).TotalSeconds);
                        InnerProgress.ProgressForm.ProgressValue = seconds;
                        // Lets the user cancel while the method waits. The loop polls without
                        // sleeping, so this check and the progress update run continuously until
                        // the probe.
                        InnerProgress.CheckReguestToCloseAndThrowException();
                        // Example: with startSeconds 10, the caption changes from waiting to
                        // testing once seconds reaches 9, one step before the probe.
                        if (seconds >= startSeconds - 1)
                            InnerProgress.ProgressForm.ProgressText = "Terminál bol reštartovaný.\nTestovanie terminálu (" + attempt + ". pokus)...";
                        else
                            InnerProgress.ProgressForm.ProgressText = "Terminál bol reštartovaný.\nČakanie na zapnutie terminálu (" + attempt + ". pokus)...";
                        // The probe is a real login followed by Logout, which also disconnects the
                        // port. A successful probe ends the loop, and the one-second pause keeps
                        // the final caption visible.
                        if (seconds >= startSeconds)
                        {
                            LoginP();
                            Logout();
                            success = true;
                            InnerProgress.ProgressForm.ProgressText = "Terminál zapnutý";
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                    catch (ProgressCloseException ex)
                    {
                        // A cancel from the user is passed straight out, so it is not counted as a
                        // failed probe; the outer catch still wraps it.
                        throw ex;
                    }
                    catch (Exception )
                    {
                        // Any other failure, such as a refused login, starts another wait. The
                        // second attempt gets a 20-second window and the third a 60-second window;
                        // a fourth failure ends with a terminal-not-responding error. Example:
                        // probes run at about 10 s, then 20 s and 60 s later, so there are at most
                        // three probes in roughly 90 seconds.
                        attempt++;
                        startSeconds = 20;
                        if (attempt == 2)
                            startSeconds = 20;
                        else if (attempt == 3)
                            startSeconds = 60;
                        else if (attempt == 4)
                        {
                            throw new Exception("Terminál neodpovedá.");
                        }
                        // The deadline and the progress range are reset together, so seconds again
                        // counts from about 1 up to the new window length.
                        deadline = DateTime.Now + TimeSpan.FromSeconds(startSeconds);
                        InnerProgress.ProgressForm.ProgressReset();
                        InnerProgress.ProgressForm.ProgressSet(startSeconds, "Reštartovanie terminálu");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Restart have already gone through ThrowEx, so their message ends
                // up with a second prefix wrapped around the first.
                Exception newEx = new Exception("Pri reštartovaní terminálu a čakaní na zapnutie nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
            }
            finally
            {
                // With closeProgress false, the window stays open for a caller that continues the
                // operation.
                if (closeProgress)
                    ProgressStop();
            }
        }

		public void SendAllSettings()
        {
            // Login happens outside the try block. A send failure is thrown by ThrowEx, so the
            // closing RestartWithWait runs only after a successful send. RestartWithWait logs in
            // again, and its successful probe logs out.
            Login();
            try
            {
                conf.EECPSettings.SendAllSettings();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri posielaní nastavení nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
            }
            // na konci restart
            RestartWithWait(true);
        }
		
		public void InitConfig(string xml)
        {
			try
			{
                // Starts from a fresh Config, so an empty xml string resets the configuration.
                // Unlike Initialize, no EECP is built here, so terminal operations need Initialize
                // first.
                conf = new Config();
                if (xml != "")
                {
                    conf = ConvertXmlToConfig(xml);
                }
			}
			catch (Exception ex)
			{
				ThrowEx(ex);
			}
		}
		
		public void AddConfig(string key, object value)
		{
			try
			{
                // Delegates to Config.AddConfig on the current configuration; all handling of the
                // key and value happens in Config.
                conf.AddConfig(key, value);
			}
			catch(Exception ex)
			{
				ThrowEx(ex);
			}
		}

        public string ShowConfig()
        {
            try
            {
                // The dialog receives the live configuration object. OK returns that object
                // serialized to XML, which Initialize or InitConfig can load again. Cancel returns
                // an empty string, which both of those methods treat as a default configuration.
                ConfigForm form = new ConfigForm(conf);
                if (form.ShowDialog() == DialogResult.OK)
                    return Serialization.SerializeToStr(conf, typeof(Config));
                else
                    return "";
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
                return "";
            }
        }

		public Config ConvertXmlToConfig(string xml)
		{
			// config starts as a default, so a non-empty result exists on every path that returns.
			Config config = new Config();
			try
			{
				if (xml != "")
				{
					// A document that deserializes to something other than a Config gives null
					// from the as-cast and is replaced by a default Config.
					config = Serialization.DeserializeFromString(xml, typeof(Config)) as Config;
					if (config == null) config = new Config();
				}
				return config;
			}
			catch(Exception ex)
			{
				Exception newEx = new Exception("Nepodarilo sa načítať nastavenia: " + ex.Message, ex);
				ThrowEx(newEx);
				return config;
			}
		}

		public void SendChangedSettings()
        {
            Login();
            try
            {
                // Only changed properties are sent; otherwise the flow matches SendAllSettings,
                // including the login before the try and the final restart.
                conf.EECPSettings.SendChangedProps();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri posielaní nastavení nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
            }
            // na konci restart
            RestartWithWait(true);
        }

		public void AddUser(User user)
        {
            try
            {
                // Only the local list changes; SendUsers later transfers it to the terminal.
                Users.Add(user);
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }

        public void ClearUsers()
        {
            try
            {
                Users.Clear();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }

		public void SendUsers(bool closeProgress, bool updateUser) 
        {
            try
            {
                // Send users
                try
                {
                    // The progress window opens before the empty check below. An empty or null
                    // Users list therefore still opens it, and the outer finally block closes it
                    // when closeProgress is true, even after the early return.
                    InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                    ProgressStart(true);

                    InnerProgress.ProgressForm.ProgressText = "Pripravovanie stravníkov";
                    InnerProgress.ProgressForm.ProgressAddLog("Pripravovanie stravníkov");

                    if (Users == null || Users.Count == 0) return;

                    List<Comm.User> userList = new List<Comm.User>();
                    foreach (User u in Users)
                    {
                        // Each local User is copied field by field into the Comm.User wire type.
                        // Status is converted by an enum cast, so the two enums must share numeric
                        // values.
                        userList.Add(new Comm.User(u.Code, u.UserId, u.Name, u.AgeGroup, u.Credit, u.GroupId, u.GroupName, u.IsCredit, u.MaxFoodCount, u.MinCredit, u.AllowNotMakeOrder, (Comm.Status)u.Status));
                    }

                    // The whole list is sent in one call; updateUser is passed to EECP.AddUsers
                    // unchanged.
                    EECP.AddUsers(userList, updateUser);
                }
                catch (Exception ex)
                {
                    Exception newEx = new Exception("Pri posielaní stravníkov nastala chyba: " + ex.Message, ex);
                    ThrowEx(newEx);
                }
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }

        public void DeleteAllUsers()
        {
            try
            {
                DeleteAllUsersP();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vymazávaní stravníkov nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
            }
        }

        private void DeleteAllUsersP()
        {
            // A false result from the terminal becomes an exception, which DeleteAllUsers wraps
            // with the user-deletion message.
            if (!EECP.DeleteAllUsers())
            {
                throw new Exception("Nepodarilo sa vymazať všetkých stravníkov v termináli.");
            }
        }

		public void AddRecord(Record record)
		{
			try
			{
				Records.Add(record);
			}
			catch (Exception ex)
			{
				ThrowEx(ex);
			}
		}

        public void ClearRecords()
        {
            try
            {
                Records.Clear();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }

        public Record CreateRecord()
        {
            try
            {
                // Returns a new, empty Record without adding it to Records; the caller fills it
                // and passes it to AddRecord.
                return new Record();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
                return null;
            }
        }

        internal string GetTablesContent(string file, bool append, bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Vyčítanie databáz";
                InnerProgress.ProgressForm.ProgressReset();
                // The progress range is fixed at 100 whatever the size of the content.
                // EECP.GetTablesContent receives the file name and the append flag, and the text
                // it returns is passed back.
                InnerProgress.ProgressForm.ProgressSet(100, "Vyčítanie databáz");
                InnerProgress.ProgressForm.ProgressAddLog("Vyčítanie databáz");

                return EECP.GetTablesContent(true, file, append);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vyčítaní databáz v terminále nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
                return "";
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }

        public bool Calculate(bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Prepočítavanie záznamov";
                InnerProgress.ProgressForm.ProgressReset();
                // The progress range is the terminal's record count read before calculating.
                InnerProgress.ProgressForm.ProgressSet(EECP.GetRecordsCount(), "Prepočítavanie záznamov");
                InnerProgress.ProgressForm.ProgressAddLog("Prepočítavanie záznamov");
                // Returns the terminal's own result. Unlike most operations here, a false result
                // is not turned into an exception.
                return EECP.Calculate();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri prepočítavaní záznamov v terminále nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
                return false;
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }

		public void SendRecords(bool closeProgress)
        {
            try
            {
                // Send eat records
                try
                {
                    InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                    ProgressStart(true);

                    InnerProgress.ProgressForm.ProgressText = "Pripravovanie záznamov";
                    InnerProgress.ProgressForm.ProgressAddLog("Pripravovanie záznamov");

                    // A null or empty Records list returns early. The progress window is already
                    // open at this point, and the outer finally block closes it if requested.
                    if (Records == null || Records.Count == 0) return;

                    // Each Record becomes one EatRecord keyed by UserId, with its Days copied one
                    // by one into a Comm.DayCollection.
                    List<EatRecord> eatRecordList = new List<EatRecord>();
                    foreach (Record record in Records)
                    {
                        Comm.DayCollection days = new Comm.DayCollection();
                        foreach (Day day in record.Days)
                        {
                            Comm.Day commDay = new Comm.Day();
                            commDay.Date = day.Date;
                            commDay.DinnerNo = day.DinnerNo;
                            commDay.Quantity = day.Quantity;
                            // KindID is sent to the terminal, and GetRecords copies it back.
                            commDay.KindId = day.KindID;
                            days.Add(commDay);
                        }
                        eatRecordList.Add(new EatRecord(record.UserId, days));
                    }

                    EECP.AddEatRecord(eatRecordList);
                }
                catch (Exception ex)
                {
                    Exception newEx = new Exception("Pri posielaní záznamov objednávok nastala chyba: " + ex.Message, ex);
                    ThrowEx(newEx);
                }
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }
		
		public void GetRecords(bool closeProgress) 
        {
            try
            {
                // Get eat records
                try
                {
                    InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                    ProgressStart(true);

                    InnerProgress.ProgressForm.ProgressText = "Vyčítavanie záznamov";

                    // The local list is cleared before reading, so a failure or a cancel partway
                    // through leaves only the records read so far.
                    records.Clear();
                    int count = EECP.GetRecordsCount();

                    InnerProgress.ProgressForm.ProgressSet(count, "Vyčítavanie záznamov");
                    InnerProgress.ProgressForm.ProgressAddLog("Vyčítavanie záznamov");

                    if (count > 0)
                    {
                        // Record numbers start at 1. Example: a count of 3 reads records 1, 2 and
                        // 3, and a count of 0 skips the loop.
                        for (int no = 1; no <= count; no++)
                        {
                            InnerProgress.ProgressForm.ProgressValue = no;
                            InnerProgress.CheckReguestToCloseAndThrowException();
                            EatRecord commRecord = EECP.GetEatRecord(no, false);

                            // Fields are copied back into a local Record, mirroring the mapping in
                            // SendRecords.
                            Record record = new Record();
                            record.UserId = commRecord.UserId;
                            foreach (Comm.Day commDay in commRecord.Days)
                            {
                                Day day = new Day();
                                day.Date = commDay.Date;
                                day.DinnerNo = commDay.DinnerNo;
                                day.Quantity = commDay.Quantity;
                                day.KindID = commDay.KindId;
                                record.Days.Add(day);
                            }
                            records.Add(record);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Exception newEx = new Exception("Pri vyčítavaní záznamov objednávok nastala chyba: " + ex.Message, ex);
                    ThrowEx(newEx);
                }
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }

		/// <summary>
        /// Delete all records.
        /// </summary>
        public void DeleteAllRecords()
        {
            try
            {
                DeleteAllRecordsP();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vymazávaní záznamov nastala chyba.: " + ex.Message, ex);
                ThrowEx(newEx);
            }
        }

        private void DeleteAllRecordsP()
        {
            if (!EECP.DeleteAllRecords())
            {
                throw new Exception("Nepodarilo sa vymazať záznamy v terminali.");
            }
        }

		/// <summary>
        /// Delete records.
        /// </summary>
        public void DeleteRecords(int count, bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Vymazávanie záznamov";
                InnerProgress.ProgressForm.ProgressSet(count, "Vymazávanie záznamov");
                InnerProgress.ProgressForm.ProgressAddLog("Vymazávanie záznamov");

                // Deletes count records on the terminal. On failure, the message includes the
                // terminal's current count, read by a second query; if that query throws, its
                // exception is the one that gets wrapped.
                if (!EECP.DeleteRecords(count))
                    throw new Exception("Nepodarilo sa vymazať daný počet (" + count + ") záznamov. Počet záznamov v termináli: " + EECP.GetRecordsCount());
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vymazávaní záznamov nastala chyba: " + ex.Message, ex);
                ThrowEx(newEx);
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }


        public void AddMenu(Menu menu)
        {
            try
            {
                MenuCollection.Add(menu);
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
                MenuCollection.Clear();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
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

        public void SendMenu(bool closeProgress)
        {
            try
            {
                // Send menu
                try
                {
                    InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                    ProgressStart(true);

                    // The progress range is the number of menu items. The counter below starts at
                    // 1, so the bar reaches the full range on the last item.
                    InnerProgress.ProgressForm.ProgressSet(MenuCollection.Count, "Posielanie stravníkov");

                    InnerProgress.ProgressForm.ProgressText = "Napĺňanie jedálneho lístka";
                    InnerProgress.ProgressForm.ProgressAddLog("Napĺňanie jedálneho lístka");

                    // This return is outside the inner try block, so PortClose does not run when
                    // the menu is empty.
                    if (MenuCollection == null || MenuCollection.Count == 0) return;

                    int count = 1;
                    try
                    {
                        foreach (Menu menu in MenuCollection)
                        {
                            InnerProgress.ProgressForm.ProgressValue = count++;
                            InnerProgress.CheckReguestToCloseAndThrowException();
                            // Each item is sent as ADDMENU followed by Menu.ToString, so the wire
                            // format is whatever Menu.ToString produces. A false reply stops the
                            // loop and is reported as a probably full terminal memory.
                            if (!EECP.SendString("ADDMENU " + menu.ToString(), false))
                            {
                                throw new Exception("Nepodarilo sa nalpniť položku jedálneho lístka. Terminál má pravdepodobne plnú pamäť.");
                            }
                        }
                    }
                    finally
                    {
                        // The port is closed after the loop, whether the loop finished, failed or
                        // was cancelled.
                        EECP.PortClose();
                    }
                }
                catch (Exception ex)
                {
                    Exception newEx = new Exception("Pri posielaní jedálneho lístka nastala chyba.", ex);
                    ThrowEx(newEx);
                }
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }

		/// <summary>
        /// Delete all menu.
        /// </summary>
        public void DeleteAllMenu()
        {
            try
            {
                DeleteAllMenuP();
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vymazávaní jedálneho lístka nastala chyba.", ex);
                ThrowEx(newEx);
            }
        }
		
		private void DeleteAllMenuP()
        {
            // A single DELETEALLMENU command clears the whole menu; the true flag is passed to
            // SendString unchanged.
            if (!EECP.SendString("DELETEALLMENU", true))
            {
                throw new Exception("Nepodarilo sa vymazať celý jedálny lístok v termináli.");
            }
        }


		public void ClearPassedRecords()
        {
            try
            {
                PassedRecords.Clear();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }
		
		public void FillPassedRecords(bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Vyčítavanie záznamov výdajov stravy";
                // Cleared before reading, so a partial read leaves a partial list. Records are
                // then read by number, from 1 to count, as in GetRecords.
                PassedRecords.Clear();
                int count = EECP.GetPassedRecordsCount();

                InnerProgress.ProgressForm.ProgressSet(count, "Vyčítavanie záznamov výdajov stravy");
                InnerProgress.ProgressForm.ProgressAddLog("Vyčítavanie záznamov výdajov stravy");

                if (count > 0)
                {
                    for (int no = 1; no <= count; no++)
                    {
                        InnerProgress.ProgressForm.ProgressValue = no;
                        InnerProgress.CheckReguestToCloseAndThrowException();
                        Comm.PassedRecord commRecord = EECP.GetPassedRecord(no, false);
                        // Six fields are copied from the wire record into the local PassedRecord.
                        PassedRecord pRecord = new PassedRecord();
                        pRecord.Code = commRecord.Code;
                        pRecord.Date = commRecord.Date;
                        pRecord.FoodCount = commRecord.FoodCount;
                        pRecord.FoodKind = commRecord.FoodKind;
                        pRecord.FoodNo = commRecord.FoodNo;
                        pRecord.RecType = commRecord.RecType;
                        PassedRecords.Add(pRecord);
                    }
                }
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vyčítavaní záznamov výdaja stravy z terminálu nastala chyba.", ex);
                ThrowEx(newEx);
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }
		
		public void DeletePassedRecords(int count, bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Vymazávanie záznamov výdaja stravy";
                InnerProgress.ProgressForm.ProgressSet(count, "Vymazávanie záznamov výdaja stravy");
                InnerProgress.ProgressForm.ProgressAddLog("Vymazávanie záznamov výdaja stravy");

                if (!EECP.DeletePassedRecords(count))
                    throw new Exception("Nepodarilo sa vymazať daný počet (" + count + ") záznamov výdaja stravy. Počet záznamov v termináli: " + EECP.GetPassedRecordsCount());
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vymazávaní záznamov výdaja stravy z terminálu nastala chyba.", ex);
                ThrowEx(newEx);
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }
		
		public void DeleteAllPassedRecords()
        {
            try
            {
                // Unlike the other delete methods, the exception is not wrapped with an operation
                // prefix; ThrowEx receives it directly.
                if (!EECP.DeleteAllPassedRecords())
                {
                    throw new Exception("Nepodarilo sa vymazať všetky záznamy odsnímaných stravníkov.");
                }
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }
		
		public void ClearBookedRecords()
        {
            try
            {
                BookedRecords.Clear();
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }
		
		public void FillBookedRecords(bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Vyčítavanie záznamov objednanej stravy";
                BookedRecords.Clear();
                int count = EECP.GetBookedRecordsCount();

                InnerProgress.ProgressForm.ProgressSet(count, "Vyčítavanie záznamov objednanej stravy");
                InnerProgress.ProgressForm.ProgressAddLog("Vyčítavanie záznamov objednanej stravy");

                // No count check is needed: with a count of 0 or less, the loop body never runs.
                for (int no = 1; no <= count; no++)
                {
                    InnerProgress.ProgressForm.ProgressValue = no;
                    InnerProgress.CheckReguestToCloseAndThrowException();
                    string record = EECP.GetBookedRecord(no, false);
                    // Each booked record arrives as raw text and is parsed by
                    // BookedRecord.GetBookedRecord.
                    BookedRecord bRecord = BookedRecord.GetBookedRecord(record);
                    BookedRecords.Add(bRecord);
                }
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vyčítavaní záznamov výdaja stravy z terminálu nastala chyba.", ex);
                ThrowEx(newEx);
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();

                // The port is closed on every exit from this method, after the progress window has
                // been handled.
                EECP.PortClose();
            }
        }

		public void DeleteBookedRecords(int count, bool closeProgress)
        {
            try
            {
                InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                ProgressStart(true);

                InnerProgress.ProgressForm.ProgressText = "Vymazávanie záznamov objednanej stravy";
                InnerProgress.ProgressForm.ProgressSet(count, "Vymazávanie záznamov objednanej stravy");
                InnerProgress.ProgressForm.ProgressAddLog("Vymazávanie záznamov objednanej stravy");

                if (!EECP.DeleteBookedRecords(count))
                    throw new Exception("Nepodarilo sa vymazať daný počet (" + count + ") záznamov objednanej stravy. Počet záznamov v termináli: " + EECP.GetBookedRecordsCount());
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri vymazávaní záznamov objednanej stravy z terminálu nastala chyba.", ex);
                ThrowEx(newEx);
            }
            finally
            {
                if (closeProgress)
                    ProgressStop();
            }
        }
		
		public void DeleteAllBookedRecords()
        {
            try
            {
                // Sent as a raw DELETEALLBOOKEDRECORDS command instead of through a dedicated EECP
                // method, as DeleteAllMenu does.
                if (!EECP.SendString("DELETEALLBOOKEDRECORDS", true))
                {
                    throw new Exception("Nepodarilo sa vymazať všetky záznamy objednanej stravy.");
                }
            }
            catch (Exception ex)
            {
                ThrowEx(ex);
            }
        }
		
		public void SetFoodKind(int id)
        {
            try
            {
                SetFoodKindP(id);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("Pri aktivovaní druhu stravy v termináli nastala chyba.", ex);
                ThrowEx(newEx);
            }
        }

        private void SetFoodKindP(int id)
        {
            // A false reply becomes an exception that includes the id that was requested.
            if (!EECP.SetFoodKind(id))
            {
                throw new Exception("Nepodarilo sa aktivovať daný druh stravy (id: " + id + ") v termináli.");
            }
        }

		
		#region CompleteOperations

		/// <summary>
		/// Initialize rebuilds the configuration and the connection from xml, then Login runs, and
		/// Logout sits in a finally block. Initialize and Login are called before the try, so if
		/// either fails no Logout is attempted. The other Complete methods below follow the same
		/// pattern.
		/// </summary>
		public void CompleteSendRecords(string xml)
        {
            Initialize(xml);
            Login();
            try
            {
                // The terminal clock is set first. SendRecords(false) leaves the progress window
                // open, so Calculate(true) continues in the same window and closes it.
                SetDateTime(DateTime.Now);
                SendRecords(false);
                Calculate(true);
            }
            finally
            {
                Logout();
            }
        }

        /// <summary>
        /// Public overload that initializes from xml and runs the internal GetTablesContent with
        /// closeProgress true. Logout runs even when reading fails.
        /// </summary>
        public string GetTablesContent(string xml, string file, bool append)
        {
            Initialize(xml);
            Login();
            string content;
            try
            {
                content = GetTablesContent(file, append, true);
            }
            finally
            {
                Logout();
            }
            return content;
        }

		/// <summary>
		/// DeleteAllRecords is followed by Calculate, in the same way that CompleteSendRecords
		/// sends and then calculates.
		/// </summary>
		public void CompleteDeleteRecords(string xml)
        {
            Initialize(xml);
            Login();
            try
            {
                DeleteAllRecords();
                Calculate(true);
            }
            finally
            {
                Logout();
            }
        }

		/// <summary>
		/// Passes freeMenuIsOn as false, so only Order terminals receive a menu through this
		/// method.
		/// </summary>
		public void CompleteSendMenu(string xml)
        {
            CompleteSendMenu2(xml, false);
        }

        /// <summary>
        /// A menu is sent only when the terminal type is Order or the caller passes
        /// freeMenuIsOn.
        /// </summary>
        public void CompleteSendMenu2(string xml, bool freeMenuIsOn)
        {
            Initialize(xml);

            if (conf.EECPSettings.ApplicationType != ApplicationType.Order && !freeMenuIsOn)
                return;

            Login();
            bool restarted = false;
            try
            {
                SetDateTime(DateTime.Now);
                SendMenu(true);

                // For an Order terminal the menu is followed by a restart. Its
                // successful probe already logs out, so the finally logs out only when no
                // restart has finished.
                if (conf.EECPSettings.ApplicationType == ApplicationType.Order)
                {
                    RestartWithWait(true);
                    restarted = true;
                }
            }
            finally
            {
                if (!restarted)
                    Logout();
            }
        }

		public void CompleteDeleteMenu(string xml)
        {
            CompleteDeleteMenu2(xml, false);
        }

        /// <summary>
        /// Uses the same gate as CompleteSendMenu2 but does not restart, so Logout runs in the
        /// finally block without any condition.
        /// </summary>
        public void CompleteDeleteMenu2(string xml, bool freeMenuIsOn)
        {
            Initialize(xml);

            if (conf.EECPSettings.ApplicationType != ApplicationType.Order && !freeMenuIsOn)
                return;

            Login();
            try
            {
                DeleteAllMenu();
            }
            finally
            {
                Logout();
            }
        }

		public void CompleteGetRecords(string xml)
        {
            Initialize(xml);
            Login();
            try
            {
                GetRecords(true);
            }
            finally
            {
                Logout();
            }
        }
		
		/// <summary>
		/// Passed records are read only from terminals that are not Order terminals. Booked
		/// records are read only from Order terminals.
		/// </summary>
		public void CompleteGetPassedRecords(string xml)
        {
            Initialize(xml);

            if (conf.EECPSettings.ApplicationType == ApplicationType.Order)
                return;

            Login();
            try
            {
                FillPassedRecords(true);
            }
            finally
            {
                Logout();
            }
        }
		
		/// <summary>
		/// Order terminals return here before any login, just as in CompleteGetPassedRecords.
		/// </summary>
		public void CompleteDeletePassedRecords(string xml, int count)
        {
            Initialize(xml);

            if (conf.EECPSettings.ApplicationType == ApplicationType.Order)
                return;

            Login();
            try
            {
                DeletePassedRecords(count, true);
            }
            finally
            {
                Logout();
            }
        }
		
        public void CompleteSetFoodKind(string xml, int id)
        {
            Initialize(xml);
            Login();
            try
            {
                SetFoodKind(id);
            }
            finally
            {
                Logout();
            }
        }

        /// <summary>
        /// Sends the PC's current local time to the terminal.
        /// </summary>
        public void CompleteSetDateTime(string xml)
        {
            Initialize(xml);
            Login();
            try
            {
                SetDateTime(DateTime.Now);
            }
            finally
            {
                Logout();
            }
        }
		
		/// <summary>
		/// updateUser passes through SendUsers to EECP.AddUsers.
		/// </summary>
		public void CompleteSendUsers(string xml, bool updateUser)
        {
            Initialize(xml);
            Login();
            try
            {
                SendUsers(true, updateUser);
            }
            finally
            {
                Logout();
            }
        }

		public void CompleteDeleteUsers(string xml)
        {
            Initialize(xml);
            Login();
            try
            {
                DeleteAllUsers();
            }
            finally
            {
                Logout();
            }
        }
		
		/// <summary>
		/// Non-Order terminals return before logging in, so nothing is read from them and
		/// BookedRecords keeps its previous content.
		/// </summary>
		public void CompleteGetBookedRecords(string xml)
        {
            Initialize(xml);

            if (conf.EECPSettings.ApplicationType != ApplicationType.Order)
                return;

            Login();
            try
            {
                FillBookedRecords(true);
            }
            finally
            {
                Logout();
            }
        }
		
		public void CompleteDeleteBookedRecords(string xml, int count)
        {
            Initialize(xml);

            if (conf.EECPSettings.ApplicationType != ApplicationType.Order)
                return;

            Login();
            try
            {
                DeleteBookedRecords(count, true);
            }
            finally
            {
                Logout();
            }
        }

		/// <summary>
        /// Complete Get Serial no. operation.
        /// </summary>
        /// <param name="xml">Configuration file.</param>
        /// <returns></returns>
        public string CompleteGetSerialNo(string xml)
        {
            Initialize(xml);
            Login();
            // sn starts empty. GetSerialNumber throws on failure, so the caller receives the
            // exception and not this default.
            string sn = "";
            try
            {
                sn = GetSerialNumber();
            }
            finally
            {
                Logout();
            }
            return sn;
        }

		public SynchronisationState CompleteGetSynchronisationState(string xml)
        {
            SynchronisationState state = null;
            Initialize(xml);

            // When the terminal is not an Order terminal or web synchronization is off, a
            // synthetic state is returned without contacting the terminal: count 0, status code
            // "1" and the current time.
            if (conf.EECPSettings.ApplicationType != ApplicationType.Order || !conf.EECPSettings.WebSynchronization)
            {
                state = new SynchronisationState(0);
                state.Count = 0;
                state.StatusCode = "1";
                state.Date = DateTime.Now;
                return state;
            }

            Login();
            try
            {
                // Can still return null when the terminal sends an empty reply.
                state = GetSynchronisationState();
            }
            finally
            {
                Logout();
            }

            return state;
        }

		#endregion


		#endregion

		#endregion

		#endregion

		#region private static methods
		/// <summary>
		/// Every wrapped failure ends here: the error is logged, the progress window is closed, the
		/// static last-exception slot is replaced, and a DalbevanException is always thrown. Callers
		/// can therefore never see the fallback return values in their catch blocks; those returns
		/// only satisfy the compiler.
		/// </summary>
		internal static void ThrowEx(Exception ex)
        {
            try
            {
                // A failure in WriteEx is swallowed, so logging cannot prevent the exception from
                // being thrown.
                WriteEx(ex);
            }
            catch (Exception){}
            // The progress window is closed before rethrowing so that a failure never leaves a
            // modal-looking window open. It is closed directly, not through ProgressStop, which
            // calls ThrowEx on failure; a failing close is ignored here.
            try
            {
                ProgressBar.StopProgress();
            }
            catch (Exception){}
            // The static slot is shared by every instance in the process. After a failure, the
            // DalbevanException property of every instance reports the latest error, not just the
            // one that failed.
            dalbevanException = new DalbevanException(ex);
            throw dalbevanException;
        }
		#endregion
    }
}
