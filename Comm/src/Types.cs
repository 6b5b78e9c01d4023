using System;
using System.ComponentModel;

namespace Comm
{
    /// <summary>
    /// Состояние объекта.
    /// </summary>
    public enum Status
    {
        /// <summary>Новый.</summary>
        [Description("Nový")]
        New = 0,
        /// <summary>Не меняется.</summary>
        [Description("Nezmenený")]
        NoChange = 1,
        /// <summary>Изменено.</summary>
        [Description("Zmenený")]
        Changed = 2,
        /// <summary>Удален.</summary>
        [Description("Vymazaný")]
        Deleted = 3,
        /// <summary>Игнорируется.</summary>
        [Description("Ignorovaný")]
        Ignored = 4
    }

    /// <summary>
    /// Reader function TCP/IP.
    /// </summary>
    public enum FunctionReaderTcpIP
    {
        /// <summary>Отключено.</summary>
        [Description("Vypnuté")]
        Off = 0,
        /// <summary>Коммуникация с ПК.</summary>
        [Description("Komunikácia s PC")]
        DalbevanCP = 5
    }

    /// <summary>
    /// Reader function RS232.
    /// </summary>
    public enum FunctionReaderRS232
    {
        /// <summary>RFID reader.</summary>
        [Description("RFID snímač")]
        On = 1,
        /// <summary>Отключено.</summary>
        [Description("Vypnuté")]
        Off = 0,
        /// <summary>Коммуникация с ПК.</summary>
        [Description("Komunikácia s PC")]
        DalbevanCP = 5,
        /// <summary>Внешнее дисплей BIXOLON BCD 1000.</summary>
        [Description("Ext. diplej BIXOLON BCD 1000")]
        ExtDisplBixolon = 6
    }

    /// <summary>
    /// Communication type
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>Using serial port</summary>
        [Description("RS232")]
        SerialPort = 0,
        /// <summary>Using Eth lines (TCP/IP)</summary>
        [Description("TCP/IP")]
        TcpIp = 1,
    }

    /// <summary>
    /// Application types
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>Pass application</summary>
        [Description("Výdajový terminál")]
        Pass = 1,
        /// <summary>Order application</summary>
        [Description("Objednávací terminál")]
        Order = 2
    }
    
    /// <summary>
    /// External readers types.
    /// </summary>
    public enum ExternReaderType
    {
        /// <summary>
        /// Elatec.
        /// </summary>
        [Description("Elatec")]
        Elatec = 1,
    }

    /// <summary>
    /// Reader function external.
    /// </summary>
    public enum FunctionReaderExternReader
    {
        /// <summary>
        /// RFID reader.
        /// </summary>
        [Description("RFID snímač")]
        On = 1,

        /// <summary>
        /// Off.
        /// </summary>
        [Description("Vypnuté")]
        Off = 0,

        /// <summary>
        /// Communication with PC.
        /// </summary>
        [Description("Komunikácia s PC")]
        DalbevanCP = 5,
    }

    /// <summary>
    /// Reader function internal.
    /// </summary>
    public enum FunctionInternalReader
    {
        /// <summary>
        /// RFID reader.
        /// </summary>
        [Description("RFID snímač")]
        On = 1,

        /// <summary>
        /// Off.
        /// </summary>
        [Description("Vypnuté")]
        Off = 0,
    }

    /// <summary>
    /// Showing type of the external BIXOLON display.
    /// </summary>
    public enum ExtDiplBixolonShowingType
    {
        /// <summary>
        /// Базовое (1 имя + время)
        /// </summary>
        [Description("Základné (1 meno + čas)")]
        Basic = 1,

        /// <summary>
        /// 2 имени
        /// </summary>
        [Description("Rozšírené (2 mená)")]
        Extended = 2,
    }

    /// <summary>
    /// Versions of EECP protocols.
    /// </summary>
    public enum EECPVersion
    {
        /// <summary>Version NONE.</summary>
        [Description("nevyčítaná")]
        none = 1,
        
        /// <summary>Version 0.</summary>
        [Description("0")]
        V0 = 0,
        
        /// <summary>
        /// The values grow with version, so the parser compares versions with &lt;= and &gt;=.
        /// </summary>
        [Description("1.1")]
        V1_1 = 1001,
        [Description("1.2")]
        V1_2 = 1002,
        [Description("1.3")]
        V1_3 = 1003,
        [Description("1.4")]
        V1_4 = 1004,
        [Description("1.5")]
        V1_5 = 1005,
        [Description("1.6")]
        V1_6 = 1006
    }

    /// <summary>
    /// Card reader models offered as a setting; each value's Description is its display text.
    /// </summary>
    public enum ReaderType
    {
        /// <summary>
        /// Elatec.
        /// </summary>
        [Description("Elatec")]
        Elatec = 1,

        /// <summary>
        /// Netronix.
        /// </summary>
        [Description("Netronix")]
        Netronix = 2,

        /// <summary>
        /// Mifare SB 22X0.
        /// </summary>
        [Description("Mifare SB 22X0")]
        MifareSB22X0 = 3
    }

    /// <summary>
    /// Web synchronization dns type
    /// </summary>
    public enum WebSynchronizationDnsType
    {
        /// <summary>
        /// Using DNS address
        /// </summary>
        [Description("Dns adresa")]
        Dns = 1,

        /// <summary>
        /// Using IP address
        /// </summary>
        [Description("Ip adresa")]
        Ip = 2
    }
}
