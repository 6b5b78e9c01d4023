using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tools.ComponentModel.Design;
using Tools.Security.Cryptography;

namespace Comm
{
    /// <summary>
    /// The EECPProtocol requires the following framing:
    ///     STX   Block of Text   ETR   BCC
    ///     01h      nnnb           CR   nn
    /// </summary>
    public class EECP
    {
        /// <summary>
        /// Vzdialený port na termináli pre komunikáciu TCP/IP
        /// </summary>
        public const int TpcIpPort = 21209;

        /// <summary>
        /// Zakončovací znak
        /// </summary>
        private const char Delimiter = '\r';

        /// <summary>
        /// Used only when communicationType is SerialPort. It stays null for the TCP constructor,
        /// so serial-only calls must not run on a TCP instance.
        /// </summary>
        private SerialPort port = null;

        /// <summary>
        /// Used only when communicationType is TcpIp. The socket is created once in the constructor
        /// and reused for every command.
        /// </summary>
        private Socket socClient = null;

        private CommunicationType communicationType;

        private IPEndPoint remoteEndPoint = null;

        /// <summary>
        /// Metóda  prijemu záznamov z terminálu
        /// </summary>
        /// <param name="rec">Prijatý záznam</param>
        /// <param name="time">Dátum a čas terminálu</param>
        /// <returns>Ak je prijatie záznamu úspešné, vráti true</returns>
        public delegate bool ReceiveRecordFromDevice(string rec, DateTime time);

        /// <summary>
        /// Nothing in this class raises the event. Subscribers get called only if other code raises
        /// it.
        /// </summary>
        public event ReceiveRecordFromDevice ReceiveRecord;

        public EECP(int portNo, int baudRate)
        {
            communicationType = CommunicationType.SerialPort;
            // The port name is built as "COM" plus the number, so portNo 3 opens COM3. The line
            // format is fixed at 8 data bits, no parity and one stop bit.
            port = new SerialPort(
                "COM" + portNo,
                baudRate,
                Parity.None,
                8,
                StopBits.One);

            // readTimeout is a field initialised to 5000 ms. Field initialisers run before the
            // constructor body, so the value is already set at this point.
            port.ReadTimeout = readTimeout;
            // With NewLine set to CR, ReadLine returns the text before the terminal's CR, without
            // the CR.
            port.NewLine = Delimiter.ToString();

        }

        public EECP(int tpcIpPort, string deviceIpAddress)
        {
            communicationType = CommunicationType.TcpIp;
            // The endpoint must be set before any Connect call. An address that is not a valid IP
            // makes IPAddress.Parse throw here, so the constructor fails.
            this.SetTcpIpSettings(tpcIpPort, deviceIpAddress);
            socClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // This receive timeout is 3000 ms, which differs from the 5000 ms used for the serial
            // port. A blocked Receive throws a SocketException once the time runs out.
            socClient.ReceiveTimeout = 3000;
        }

        #region Properties
        private int readTimeout = 5000;

        /// <summary>
        /// This stays none until Login reads and accepts the protocol version. GetPassedRecord
        /// passes it on to the record parser.
        /// </summary>
        private EECPVersion version = EECPVersion.none;
        public bool Connected
        {
            get
            {
                if (communicationType == CommunicationType.SerialPort)
                {
                    if (port == null)
                    {
                        return false;
                    }
                    return port.IsOpen;
                }
                else if (communicationType == CommunicationType.TcpIp)
                {
                    if (socClient == null)
                    {
                        return false;
                    }
                    return socClient.Connected;
                }
                else
                {
                    return false;
                }
            }
        }

        public EECPVersion Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// This is the highest protocol version Login accepts. The lowest accepted version is V1_1.
        /// </summary>
        public EECPVersion VersionRequired
        {
            get
            {
                return EECPVersion.V1_6;
            }
        }

        public CommunicationType CommunicationType
        {
            get { return communicationType; }
            // Changing this after construction does not create the other transport. Switching to a
            // transport whose port or socket was never built leaves that field null.
            set { communicationType = value; }
        }

        /// <summary>
        /// Login stores the password that worked here. AddEatRecord(List) uses it to log in again
        /// before it sends data.
        /// </summary>
        private string password = "";

        private string Password
        {
            get { return password; }
            set { password = value; }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Zápis dát do terminálu
        /// </summary>
        /// <param name="data"></param>
        private void WriteData(string data)
        {
            try
            {
                // The serial port is opened lazily here because most commands close it again in
                // their finally block.
                if (this.communicationType == CommunicationType.SerialPort)
                {
                    if (!this.port.IsOpen)
                    {
                        this.port.Open();
                    }
                    this.port.Write(data);
                    this.port.Write(Delimiter.ToString());
                }
                else if (this.communicationType == CommunicationType.TcpIp)
                {

                    // Connect is called only when the socket is not yet connected. A socket that
                    // has been shut down or closed cannot be connected again, so Connect throws at
                    // that point.
                    if (!this.socClient.Connected)
                    {
                        this.socClient.Connect(this.remoteEndPoint);
                    }
                    List<byte> writeBytes = new List<byte>();
                    // Each char is cast straight to a byte, which keeps only the low 8 bits.
                    // Characters above U+00FF are therefore not sent as written. The serial branch
                    // instead uses the SerialPort encoding.
                    foreach (char ch in data)
                    {
                        writeBytes.Add((byte)ch);
                    }
                    writeBytes.Add((byte)Delimiter);
                    socClient.Send(writeBytes.ToArray());
                }
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                // remoteEndPoint is null on a serial instance. This message is only reached from
                // the TCP path, because serial code does not throw SocketException.
                throw new Exception("Nepodarilo sa pripojiť na zariadenie (zariadenie: " + this.remoteEndPoint.Address.ToString() +
                    ", port: " +
                    this.remoteEndPoint.Port.ToString() + ").", ex);
            }
        }

        /// <summary>
        /// Prijatie boolean odpovede z terminálu
        /// </summary>
        /// <returns></returns>
        private bool ReadBoolAnswer()
        {
            // A true result needs an answer line that is exactly "1". Any other text, including
            // "0", gives false.
            if (this.communicationType == CommunicationType.SerialPort)
            {
                string data = this.port.ReadLine();
                if (data == '1'.ToString())
                {
                    return true;
                }
                return false;
            }
            else if (this.communicationType == CommunicationType.TcpIp)
            {
                // The TCP answer is read as exactly two bytes: the digit and CR. A Receive call may
                // return fewer bytes than asked for, so it is repeated until both have come or the
                // connection is closed. Longer answers are not drained, which leaves bytes in the
                // stream that the next read will pick up.
                byte[] data = new byte[2];
                for (int read = 0, received = 1; read < data.Length && received > 0; read += received)
                {
                    received = this.socClient.Receive(data, read, data.Length - read, SocketFlags.None);
                }
                // This check applies only to TCP. On serial, ReadLine already strips the CR, so a
                // wrong delimiter shows up as a timeout rather than this exception.
                if (data[1] != Delimiter)
                {
                    throw new Exception(
                        "Zariadenie neodpovedalo správne.",
                        new Exception("Nebol prijatý správny delimiter. Prijaté dva bajty:" + data[0] + " a " + data[1] + "."));
                }
               
                    if (data[0] == '1')
                    {

                        return true;
                    }
                    return false;
                
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This reads progress lines until a final answer arrives. A line like "1 57" (longer than
        /// 2 chars and starting with "1") sets the progress bar to 57 and keeps reading. A plain
        /// "1" ends with true, and anything else ends with false.
        /// </summary>
        private bool ReadBoolAnswerAndProgres()
        {
            bool reading = true;
            bool answer = false;
            while (reading)
            {
                string data = ReadLineAnswer();
                // The first test is already covered by the second, so only length > 2 matters. A
                // two-char line such as "1x" falls through to the else branch and gives false.
                if (data.Length > 1 && data.Length > 2)
                {
                    if (data.Substring(0, 1) == "1")
                    {
                        int value = 0;
                        // The number starts at index 2, after the leading "1" and one separator
                        // character. For example, "1 57" gives 57.
                        if (!int.TryParse(data.Substring(2, data.Length - 2), out value))
                        {
                            throw new Exception("Zariadenie neodpovedalo spravne.", new Exception("Neboli prijaté správne dáta. Prijaté dáta: " + data.Substring(2, data.Length - 2) + "."));
                        }

                        Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressValue = value;
                        // This lets the user cancel a long delete or calculate. The exception
                        // leaves the terminal mid-command, and the caller's finally block still
                        // closes the port.
                        Tools.Windows.Forms.InnerProgress.CheckReguestToCloseAndThrowException();
                    }
                    else
                    {
                        answer = false;
                        reading = false;
                    }
                }
                else if (data == '1'.ToString())
                {
                    answer = true;
                    reading = false;
                }
                else
                {
                    answer = false;
                    reading = false;
                }
            }
            return answer;
        }

        /// <summary>
        /// Prijatie odpovede z terminálu (nespracováva odpoveď, len vráti prijatý string)
        /// </summary>
        /// <returns>Prijatý string</returns>
        private string ReadLineAnswer()
        {
            // On serial this blocks until a CR arrives or readTimeout runs out. The TCP branch has
            // no length limit, so it keeps reading until the terminal sends CR, the receive times
            // out or the terminal closes the connection.
            if (this.communicationType == CommunicationType.SerialPort)
            {
                return this.port.ReadLine();
            }
            else if (this.communicationType == CommunicationType.TcpIp)
            {
                string data = "";
                while (true)
                {
                    // Bytes are read one at a time so that nothing past the CR is consumed. The
                    // next answer stays intact in the socket buffer.
                    byte[] buffer = new byte[1];
                    // A Receive that returns 0 bytes means the terminal closed the connection, so
                    // no CR will ever come.
                    if (this.socClient.Receive(buffer) == 0)
                    {
                        throw new Exception("Zariadenie neodpovedalo správne.", new Exception("Zariadenie ukončilo spojenie. Prijaté dáta: " + data + "."));
                    }
                    if (buffer[0] == Delimiter)
                    {
                        return data;
                    }
                    // Each byte maps straight to a char (Latin-1 style).
                    data += Convert.ToString((char)buffer[0]);
                }
            }
            // This is reached only when communicationType is neither SerialPort nor TcpIp.
            return null;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Otvorenie spojenia
        /// </summary>
        public void PortOpen()
        {
            try
            {
                // Calling Open on a serial port that is already open throws
                // InvalidOperationException. The same goes for Connect on a socket that is already
                // connected.
                if (this.communicationType == CommunicationType.SerialPort)
                {
                    this.port.Open();
                }
                else if (this.communicationType == CommunicationType.TcpIp)
                {
                    this.socClient.Connect(this.remoteEndPoint);
                }
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw new Exception("Nepodarilo sa pripojiť na zariadenie (zariadenie: " + this.remoteEndPoint.Address.ToString() +
                    ", port: " +
                    this.remoteEndPoint.Port.ToString() + ").", ex);
            }
        }

        /// <summary>
        /// Zatvorenie spojenia
        /// </summary>
        public void PortClose()
        {
            // This only affects serial. A TCP connection stays open across commands until
            // PortDisconnect or Close is called.
            if (this.communicationType == CommunicationType.SerialPort)
            {
                this.port.Close();
            }
        }

        /// <summary>
        /// Ukončí spojenie (TCP/IP je nutné spojenie ukončiť pred jeho novým nadviazaním)
        /// </summary>
        public void PortDisconnect()
        {
            if (this.communicationType == CommunicationType.TcpIp)
            {
                // After Shutdown, this Socket object can no longer be reconnected. A later
                // WriteData on the same instance then fails in Connect.
                socClient.Shutdown(SocketShutdown.Both);
            }
        }

        public void SetTcpIpSettings(int tpcIpPort, string deviceIpAddress)
        {
            // The value goes through UInt16, the range of TCP ports, so a port outside 0 to 65535
            // throws OverflowException.
            int port = Convert.ToUInt16(tpcIpPort.ToString(), 10);
            IPAddress ipAddress = IPAddress.Parse(deviceIpAddress);
            this.remoteEndPoint = new IPEndPoint(ipAddress, port);
        }

        /// <summary>
        /// Sends a raw command line and expects a "1"/other answer. The serial port is closed only
        /// when closePort is true.
        /// </summary>
        public bool SendString(string cmd, bool closePort)
        {
            try
            {
                this.WriteData(cmd);
                return this.ReadBoolAnswer();
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Nastavenie dátumu a času v terminále naraz
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public bool SetDateTime(DateTime dateTime)
        {
            try
            {
                // The date is set before the time. The time command is sent only if the terminal
                // accepted the date. For example, 2024-03-05 14:07:09 becomes "SetDate 20240305"
                // followed by "SetTime 140709".
                WriteData("SetDate " + dateTime.ToString("yyyyMMdd"));
                bool answer = ReadBoolAnswer();
                if (answer)
                {
                    WriteData("SetTime " + dateTime.ToString("HHmmss"));
                    return ReadBoolAnswer();
                }
                else
                {
                    throw new Exception("Na termináli Cipherlab 5100 sa nepodarilo nastaviť dátum.");
                }
            }
            finally
            {
                PortClose();
            }
        }

        public bool Restart()
        {
            try
            {
                WriteData("Restart");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Synchronizuje aktuálny dátum a čas z PC (dátum a čas z PC je v prednastavenom pätnástmiminútovom intervale,
        /// pričom čas z PC pešiel aj do terminálu)
        /// </summary>
        /// <returns></returns>
        public bool Synchronize()
        {
            try
            {
                WriteData("Synchronize");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Logs in, then checks the protocol version in the same session. Returns false if the
        /// terminal rejects the password, and throws if the version is not in the range
        /// V1_1..VersionRequired.
        /// </summary>
        public bool Login(string password, bool closePortIfNotLogin)
        {
            // This stays true on every path except a fully successful login, so the finally block
            // can tear down the TCP session after a failure.
            bool finally_PortDisconnect = true;
            try
            {
                WriteData("Login " + password);
                bool answ = ReadBoolAnswer();
                if (answ)
                {
                    // The password is saved as soon as the terminal accepts it, even if the
                    // version check below fails afterwards.
                    Password = password;

                    // false keeps the serial port open, so the version query shares the login
                    // session.
                    string ver = GetVersionProtokol(false);
                    int versionNumber = 0;
                    if (!int.TryParse(ver, out versionNumber))
                    {
                        throw new Exception("Nesprávna verzia komunikačného protokolu '" + ver + "'. Požadovaná verzia komunikačného protokolu: '" + VersionRequired + "'.");
                    }
                    // The terminal's integer is cast directly to the enum. A number with no
                    // matching member still passes the cast and is then caught by the range check
                    // below.
                    version = (EECPVersion)versionNumber;

                    if (version == EECPVersion.none)
                    {
                        // Logout is sent before throwing so the terminal is not left in a
                        // logged-in session with an incompatible client.
                        Logout();
                        throw new Exception("Zariadenie nepodporuje komunikačný protokol v1.1, so zariadením nie je možné komunikovať.");
                    }
                    if (version < EECPVersion.V1_1 || version > VersionRequired)
                    {
                        Logout();
                        throw new Exception("Nesprávna verzia komunikačného protokolu '" + (int)version + "'. Podporované verzie komunikačného protokolu: od '" + EnumTypeConverter.GetDescription(EECPVersion.V1_1) + "' do '" + EnumTypeConverter.GetDescription(VersionRequired) + "'.");
                    }
                    finally_PortDisconnect = false;
                    return true;
                }
                return false;
            }
            finally
            {
                // The serial port is always closed after login. The next command reopens it
                // through WriteData.
                PortClose();
                if (finally_PortDisconnect)
                {
                    if (closePortIfNotLogin)
                    {
                        // The TCP session is shut down only when login failed and the caller asked
                        // for it. After that shutdown, this instance cannot reconnect.
                        PortDisconnect();
                    }
                }
            }
        }

        public bool Logout()
        {
            try
            {
                WriteData("Logout");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        public bool CommunicationTest(bool closePort)
        {
           // The Login result is ignored, so a rejected password still returns true. Only
           // exceptions signal a failed test.
           Login("Test", closePort);
           if (closePort)
           {
               if (this.communicationType == CommunicationType.TcpIp)
               {
                   // Close disposes the socket, so this instance cannot be used over TCP after a
                   // test with closePort set.
                   this.socClient.Close();
               }
               else
               {
                   PortClose();
               }
           }

            return true;
        }

        /// <summary>
        /// Pricita aktuálny počet záznamov z DB
        /// </summary>
        /// <returns>Počet záznamov</returns>
        public int GetRecordsCount()
        {
            try
            {
                WriteData("GetRecordsCount");
                // int.Parse throws if the terminal sends anything other than a number. The
                // Get*Count methods below return 0 in that case instead.
                return int.Parse(this.ReadLineAnswer());
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vráti verziu protokola EECP
        /// </summary>
        /// <returns>Verzia programu</returns>
        public string GetVersionProtokol(bool close)
        {
            try
            {
                // Argument 2 selects the protocol version. Argument 1, used in GetVersionFirmware,
                // selects the firmware version.
                WriteData("GetVersion 2");
                return ReadLineAnswer();
            }
            finally
            {
                if (close)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Vráti verziu firmweru terminálu
        /// </summary>
        /// <returns>Verzia programu</returns>
        public string GetVersionFirmware(bool close)
        {
            try
            {
                WriteData("GetVersion 1");
                return ReadLineAnswer();
            }
            finally
            {
                if (close)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Vráti výrobné číslo terminálu
        /// </summary>
        /// <returns></returns>
        public string GetSerialNumber(bool close)
        {
            try
            {
                WriteData("GETSN");
                return ReadLineAnswer();
            }
            finally
            {
                if (close)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Vráti stav synchronizácie. Ak je čas z PC väčší alebo rovny, ako 15-násobok intervalu synchronizácie
        /// zmení stav na 2. Ak je času rozdiel menší ako 15-násobok intervalu synchronizácie, zmení stav na 1.
        /// Pri výmene baterky v terminále stav na 0.
        /// Metóda ReadyToScan, alebo Synchronize upraví stav na 1.
        /// </summary>
        /// <returns></returns>
        public string GetSynchronisationState(bool close)
        {
            try
            {
                WriteData("GETSSTT");
                return ReadLineAnswer();
            }
            finally
            {
                if (close)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Vráti jeden záznam o zapísanom strávníkovi
        /// </summary>
        /// <param name="index">Index v databáze terminálu</param>
        /// <param name="closePort">Ak je true, po skončení metódy uzatvorí port</param>
        /// <returns>Odpoveď od terminálu</returns>
        public EatRecord GetEatRecord(int index,  bool closePort)
        {
            try
            {
                WriteData("GetRecord " + index);
                string data = ReadLineAnswer();
                return EatRecord.ConvertStringToEatRecord(data);
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
        }

        public PassedRecord GetPassedRecord(int index, bool closePort)
        {
            try
            {
                WriteData("GetPassedUser " + index);
                string data = ReadLineAnswer();
                // The parse depends on the protocol version read at Login. Calling this before
                // Login passes EECPVersion.none.
                return PassedRecord.ConvertStringToPassedRecord(data, this.Version);
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Prečíta z terminálu počet iniciálizovaných záznamov.
        /// Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <returns>Platný záznam, alebo 0, ak sa neprečitalo nič</returns>
        public int GetPassedRecordsCount()
        {
            try
            {
                WriteData("GetPassedUsersCount");
                int answer = 0;
                // A non-numeric or empty answer is treated as 0 records, so a communication
                // problem looks the same as an empty table.
                if (!Int32.TryParse(ReadLineAnswer(), out answer))
                {
                    answer = 0;
                }
                return answer;
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Zmaže počet záznamov z databázey terminálu počínajúc vrchom tabuľky.
        /// Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <param name="count">Počet na vymazanie</param>
        /// <returns>Vráti odpoveď od termináfu</returns>
        public bool DeletePassedRecords(int count)
        {
            try
            {
                WriteData("DeletePassedUsers " + count);
                // The terminal streams progress lines while it deletes, so the answer is read with
                // the progress variant.
                return ReadBoolAnswerAndProgres();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Zmaže všetky záznamy z databázey terminálu.
        /// Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllPassedRecords()
        {
            try
            {
                WriteData("DeleteAllPassedUsers");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vráti jeden záznam o rezervácii strávníka s daným indexom
        /// </summary>
        /// <param name="index">Index v databáze terminálu</param>
        /// <param name="closePort">Ak je true, po skončení metódy uzatvorí port</param>
        /// <returns>Odpoveď od terminálu</returns>
        public string GetBookedRecord(int index, bool closePort)
        {
            try
            {
                WriteData("GETBOOKEDRECORD " + index);
                return ReadLineAnswer();
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Prečíta z terminálu počet iniciálizovaných záznamov.
        /// Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <returns>Platný záznam, alebo 0, ak sa neprečitalo nič</returns>
        public int GetBookedRecordsCount()
        {
            try
            {
                WriteData("GETBOOKEDRECORDSCOUNT");
                int answer = 0;
                if (!Int32.TryParse(this.ReadLineAnswer(), out answer))
                {
                    answer = 0;
                }
                return answer;
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Zmaže počet záznamov bookovania z databázey terminálu počínajúc vrchom tabuľky.
        /// Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <param name="count">Počet na vymazanie</param>
        /// <returns>Vráti odpoveď od termináfu</returns>
        public bool DeleteBookedRecords(int count)
        {
            try
            {
                WriteData("DELETEBOOKEDRECORDS " + count);
                return ReadBoolAnswerAndProgres();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vymaže všetky záznamy o všetkých strávnikoch. Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <returns>Od komunikačného spojenia s termináloem vráti true v prípade, že nenastala chyba</returns>
        public bool DeleteAllUsers()
        {
            try
            {
                this.WriteData("DeleteAllUsers");
                return this.ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Pridá zoznam stravníkov do databázu terminálu. Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <param name="users">Zoznam stravníkov na prídanie</param>
        /// <param name="updateUser">Ak je true, existujúci strávnik sa prepíše v terminále na strávníka z PC</param>
        /// <returns>Od komunikačného spojenia s termináloem vráti true v prípade, že nenastala chyba</returns>
        public bool AddUsers(List<User> users, bool updateUser)
        {
            try
            {
                int i = 1;
                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressSet(users.Count, "Posielanie stravníkov");
                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressAddLog("Posielanie stravníkov");

                // Each user is sent in the same open session. Closing is deferred to the outer
                // finally.
                foreach (User user in users)
                {
                    // The value counts from 1, so the last user sets the bar to users.Count, its
                    // maximum.
                    Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressValue = i++;
                    Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressText = "Posielajú sa stravníci";
                    Tools.Windows.Forms.InnerProgress.CheckReguestToCloseAndThrowException();

                    // The first user the terminal refuses stops the whole upload with an
                    // exception. Users already sent stay in the terminal.
                    if (!AddUser(user, false, updateUser))
                    {
                        throw new Exception("Nepodarilo sa pridať stravníka. Terminál pravdepodobne nemá voľnú pamäť.");
                    }
                }
                return true;
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Pridá stravníka do terminálu. Nekontroluje terminál, či strávník nie je už v databáze prítomný
        /// </summary>
        /// <param name="user">Strávník</param>
        /// <param name="closePort">Ak je true, po skončení metódy uzatvorí port</param>
        /// <param name="updateUser">Ak je true, existujúci strávnik sa prepíše v terminále na strávníka z PC</param>
        /// <returns>Od komunikačného spojenia s termináloem vráti true v prípade, že nenastala chyba</returns>
        public bool AddUser(User user, bool closePort, bool updateUser)
        {
            try
            {
                WriteData((updateUser ? "UpdateUser" : "AddUser") + " " + user.GetString());
                return ReadBoolAnswer();
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Sets next displayed dish
        /// </summary>
        /// <param name="id">Id category of the dish</param>
        /// <returns>Od komunikačného spojenia s termináloem vráti true v prípade, že nenastala chyba</returns>
        public bool SetFoodKind(int id)
        {
            try
            {
                WriteData("SetFoodKind " + id.ToString());
                return this.ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Deletes categories from device
        /// </summary>
        /// <returns></returns>
        public bool DeleteFoodKinds()
        {
            try
            {
                this.WriteData("DeleteFoodKinds");
                return this.ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Zmaže počet zaznamov z databázey terminálu
        /// </summary>
        /// <param name="count">Počet na vymazanie</param>
        /// <returns>Od komunikačného spojenia s termináloem vráti true v prípade, že nenastala chyba</returns>
        public bool DeleteRecords(int count)
        {
            try
            {
                this.WriteData("DeleteRecords " + count);
                return ReadBoolAnswerAndProgres();
            }
            finally
            {
                this.PortClose();
            }
        }

        /// <summary>
        /// Zapíše do terminálu záznam o spotrebe jedla
        /// </summary>
        /// <param name="eatRecord"></param>
        /// <param name="closePort">Ak je true, po skončení metódy uzatvorí port</param>
        public bool AddEatRecord(EatRecord eatRecord, bool closePort)
        {
            try
            {
                // One record can expand into several command lines. The first line the terminal
                // refuses returns false, and the lines already sent stay stored.
                List<string> recStrings = eatRecord.GetString();

                foreach (string recStr in recStrings)
                {
                    this.WriteData("AddRecord " + recStr);
                    if (!this.ReadBoolAnswer())
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
        }

        /// <summary>
        /// Zmaže všetky záznamy z databázey terminálu.
        /// Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllRecords()
        {
            try
            {
                WriteData("DeleteAllRecords");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Zapíše do terminálu záznamy o spotrebe jedla
        /// </summary>
        /// <param name="eatRecords"></param>
        public bool AddEatRecord(List<EatRecord> eatRecords)
        {
            try
            {
                //scitanie vstupnych dat za stravnikov
                List<EatRecord> basicRecords = new List<EatRecord>();
                // First pass: merges input records that share a UserId into the first record for
                // that user. The Days are appended to that existing object, so the caller's
                // EatRecord instances are changed.
                foreach(EatRecord rec in eatRecords)
                {
                    bool isNew = true;
                    foreach(EatRecord basicRec in basicRecords)
                    {
                        if(basicRec.UserId == rec.UserId)
                        {
                            foreach(Day day in rec.Days)
                            {
                                basicRec.Days.Add(day);
                            }
                            isNew = false;
                            break;
                        }
                    }
                    if(isNew)
                    {
                        basicRecords.Add(rec);
                    }
                }

                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressSet(basicRecords.Count, "Pripravovanie záznamov");
                //vytvaranie rec do terminalu
                List<EatRecord> outEatRecords = new List<EatRecord>();
                int i = 1;
                foreach (EatRecord rec in basicRecords)
                {
                    Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressValue = i++;
                    Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressText = "Pripravujú sa záznamy";
                    Tools.Windows.Forms.InnerProgress.CheckReguestToCloseAndThrowException();

                    
                    // Second pass: splits each user's days into output records. Each output record
                    // holds days of one year-month and one KindId, and days that match are
                    // appended to the first such record. For example, the days 3 Mar kind 1, 9 Mar
                    // kind 1 and 4 Apr kind 1 become two records.
                    foreach (Day day in rec.Days)
                    {
                        bool isNew = true;
                        foreach (EatRecord outRec in outEatRecords)
                        {
                            if (outRec.UserId == rec.UserId)
                            {
                                // Reset to true for each candidate record of the same user.
                                isNew = true;
                                foreach (Day outDay in outRec.Days)
                                {
                                    if (day.Date.Year == outDay.Date.Year &&
                                        day.Date.Month == outDay.Date.Month &&
                                        day.KindId == outDay.KindId)
                                    {
                                        outRec.Days.Add(day);
                                        isNew = false;
                                        break;
                                    }
                                }
                                if (!isNew)
                                {
                                    break;
                                }
                            }
                        }
                        if (isNew)
                        {
                            DayCollection dayCol = new DayCollection();
                            dayCol.Add(day);
                            EatRecord newOutRec = new EatRecord(rec.UserId, dayCol);
                            outEatRecords.Add(newOutRec);
                        }
                    }
                }
                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressReset();
                Tools.Windows.Forms.InnerProgress.ProgressForm.StartPositionForm = FormStartPosition.CenterScreen;
                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressSet(outEatRecords.Count, "Posielanie záznamov");
                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressAddLog("Posielanie záznamov");

                //Open again connection
                int j = 1;
                // Login again before sending. The preparation can take long on large inputs, and a
                // prior Login closes the serial port. Passing true tears down TCP if this login
                // fails.
                if (Login(Password, true))
                {
                    
                    foreach (EatRecord rec in outEatRecords)
                    {
                        Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressValue = j++;
                        Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressText = "Posielajú sa záznamy";
                        Tools.Windows.Forms.InnerProgress.CheckReguestToCloseAndThrowException();

                        // false keeps the port open between records. The outer finally closes it
                        // once.
                        if (!AddEatRecord(rec, false))
                        {
                            throw new Exception("Nepodarilo sa pridať záznam. Terminál pravdepodobne nemá voľnú pamäť.");
                        }
                    }
                }
                else
                {
                    throw new Exception("Po príprave záznamov sa nepodarilo opätovne prihlásiť do terminálu.");
                }
                return true;
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vráti databázu: users.dbf , foodrecords.dbf, processed.dbf, bookedrecords.dbf, outside.dbf
        /// </summary>
        /// <param name="file">Súbor s dátami</param>
        /// <param name="closePort">Ak je true, po skončení metódy uzatvorí port</param>
        /// <param name="append">Ak je true append s daným názvom, inak je pripojený append názov súboru serial number</param>
        /// <returns>cestu k súboru</returns>
        public string GetTablesContent(bool closePort, string file, bool append)
        {
            try
            {
                // When no file is given, the user picks one, and append is forced off so the
                // chosen file is overwritten. If the dialog is cancelled the method returns "" and
                // nothing is sent to the terminal.
                if (string.IsNullOrEmpty(file))
                {
                    append = false;
                    SaveFileDialog saveDialog = new SaveFileDialog();
                    saveDialog.Title = "Uložiť dáta do";
                    saveDialog.ShowDialog();
                    if (string.IsNullOrEmpty(saveDialog.FileName))
                    {
                        return "";
                    }
                    file = saveDialog.FileName;
                }

                Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressSet(100, "Vyčítanie databáz");

                // The output is written in Windows-1250, so the file is decoded with that code
                // page. Any text the connection delivers in other bytes is re-encoded as those
                // chars.
                StreamWriter sw = new StreamWriter(file, append, Encoding.GetEncoding(1250));

                try
                {
                    //Pre zistenie zjavnej chyby pickovania dát v arduine treba poslat na socket 'SERVIS'
                    WriteData("SERVIS");
                    int i = 1;
                    int progressCount = 0;
                    while (true)
                    {
                        string data = ReadLineAnswer();
                        sw.WriteLine(data);
                        // The end marker line is written to the file before the loop stops. If the
                        // marker never arrives, the read eventually times out and throws. The file
                        // is still closed by the inner finally.
                        if (data == "</END>" + '\x03')
                        {
                            break;
                        }
                        // The bar fills by 4 per line and wraps after 25 lines, to 1 on the 26th
                        // line. The log counter goes up by 100 per wrap, so it counts wraps times
                        // 100, not lines.
                        progressCount = progressCount + 4;
                        if (progressCount > 100)
                        {
                            progressCount = 1;
                            Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressAddLog("Vyčítaných záznamov: " + (i * 100));
                            Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressText = "Vyčítaných záznamov: " + (i * 100);
                            i++;
                        }
                        Tools.Windows.Forms.InnerProgress.ProgressForm.ProgressValue = progressCount;
                    }
                }
                finally
                {
                    // The writer is closed here even on exceptions, so the partial file stays on
                    // disk.
                    sw.Close();
                }
            }
            finally
            {
                if (closePort)
                {
                    PortClose();
                }
            }
            return file;
        }

        /// <summary>
        /// Vypočíta cenu na základe upraveného csv súboru (požite ako vstup. súbor metódu SerializationDataSet.XmlToCsvFile
        /// s parametrami; usersHCP.xml, userHCP;cost12). Po skončení programu metódou PortClose() uzatvorí port
        /// </summary>
        /// <returns></returns>
        public bool Calculate()
        {
            try
            {
                this.WriteData("Calculate");
                return ReadBoolAnswerAndProgres();
            }
            finally
            {
                this.PortClose();
            }
        }

        public bool AddConfig(string key, string value)
        {
            try
            {
                WriteData("AddConfig " + key + "=" + value);
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        public bool AddConfig(string text)
        {
            try
            {
                WriteData("AddConfig " + text);
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        public bool DeleteConfig()
        {
            try
            {
                WriteData("DeleteConfig");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Flattens text so it fits a single protocol line. LF becomes a space, CR is removed, and
        /// every other control char from 1 to 31 becomes '?'. This stops embedded CRs from ending a
        /// command early. NUL (0) is left in place. A null input returns "".
        /// </summary>
        public static string RemoveSpecialChars(string text)
        {
            if (text == null)
            {
                return "";
            }

            text = text.Replace('\n', ' ');
            // CR is removed before the loop. Otherwise the loop would turn it into '?'.
            text = text.Replace("\r", "");

            for (int i = 1; i < 32; i++)
            {
                text = text.Replace((char)i, '?');
            }
            return text;
        }

        public bool OpenVirtualRelay(int automaticRelayInt)
        {
            bool answer;
            try
            {
                // Only the char at index 1 of the hex string is sent, one character from whatever
                // ConvertToHexString returns.
                WriteData("SetRelay " + CheckPointSecurity.ConvertToHexString(automaticRelayInt)[1]);
                answer = ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
            // answer is returned only after the finally block runs. If ReadBoolAnswer throws, the
            // exception propagates and nothing is returned.
            return answer;
        }
    }
}
