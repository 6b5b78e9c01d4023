/*
 * Holds the terminal's report of its last synchronisation: when it happened, a status code, and
 * how many times in a row that result came. From these it decides whether to flag an error and
 * which message to show. GetSynchronisationState builds an instance from a 21-character record,
 * using a tolerance the caller supplies, and IsError and StatusText read the fields it filled.
 * BookedRecord also uses ConvertToDateTime to read its timestamps.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Dalbevan.Classes
{
    [Guid("9582FD70-882F-3231-B814-EDED562B9CD9"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.SynchronisationState")]
    public class SynchronisationState
    {
        public SynchronisationState() { }

        public SynchronisationState(int tolerance)
        {
            Tolerance = tolerance;
        }

        /// <summary>
        /// IsError compares this with Count. With a value of zero or less, any nonzero count
        /// reaches it.
        /// </summary>
        int tolerance;
        /// <summary>
        /// Tolerancia – počet rovnakých po sebe idúcich neúspešných pokusov o synchronizáciu.
        /// </summary>
        public int Tolerance { get { return tolerance; } set { tolerance = value; } }

        /// <summary>
        /// The code is kept as text and is parsed as a number only when IsError or StatusText reads
        /// it.
        /// </summary>
        string statusCode;
        /// <summary>
        /// Chybový kód poslednej synchronizačnej úlohy.
        /// </summary>
        public string StatusCode { get { return statusCode; } set { statusCode = value; } }

        int count;
        /// <summary>
        /// Počet rovnakých po sebe idúcich výsledkov synchronizácie.
        /// </summary>
        public int Count { get { return count; } set { count = value; } }

        DateTime date;
        /// <summary>
        /// Čas platnosti stavu synchronizačnej úlohy.
        /// </summary>
        public DateTime Date { get { return date; } set { date = value; } }

        /// <summary>
        /// Indikácia o tom či posledná synchronizačná úloha dopadla neúspešne.
        /// </summary>
        public bool IsError
        {
            // An error is reported only after the same result has come at least Tolerance times
            // and the code is not 1. With a tolerance of 3, a count of 2 gives false, a count of 3
            // with code 98 gives true, and a count of 3 with code 1 gives false. A code that is
            // not a number also gives true.
            get 
            {
                if (count == 0) return false;
                if (count < tolerance) return false;
                int code = 0;
                if (int.TryParse(statusCode, out code) && code == 1) return false;
                return true; 
            }
        }

        /// <summary>
        /// Textová reprezentácia udalosti o poslednej synchronizácii.
        /// </summary>
        public string StatusText
        {
            get
            {
                if (count == 0) return "Synchronizácia ešte nebola vykonaná.";

                string message = "";

                int code = 0;
                if (int.TryParse(statusCode, out code))
                {
                    // Codes from 100 to 799 are reported as the HTTP status of the response
                    // instead of as a terminal code.
                    if (code >= 100 && code < 800) message = "HTTP status odpovede: " + code.ToString() + ".";
                    else
                        switch (code)
                        {
                            case 0:  message = "Synchronizácia ešte nebola vykonaná."; break;
                            case 1:  message = "Posledná synchronizácia prebehla v poriadku."; break;
                            case 2: message = "Neidentifikovaná chyba."; break;
                            case 3: message = "Sériové číslo terminálu nie je zaregistrované vo webovej jedálni."; break;
                            case 4: message = "Nesprávny formát čísla príkazu."; break;
                            case 6: message = "Neznámy príkaz."; break;
                            case 7: message = "Nesprávna dĺžka dát."; break;
                            case 8: message = "Terminál, ktorý sa dožadoval komunikácie s webovou jedálňou, nie je vo webovej jedálni aktívny."; break;
                            case 11: message = "Nesprávny formát dát v parametri 1."; break;
                            case 12: message = "Nesprávny formát dát v parametri 2."; break;
                            case 13: message = "Nesprávny formát dát v parametri 3."; break;
                            case 14: message = "Nesprávny formát dát v parametri 4."; break;
                            case 15: message = "Nesprávny formát dát v parametri 5."; break;
                            case 16: message = "Nesprávny formát dát v parametri 6."; break;
                            case 97: message = "Server prijal dáta, ale následne zrušil spojenie. Nesprávne odoslané dáta."; break;
                            case 98: message = "Nepodarilo sa pripojiť na server."; break;
                            case 99: message = "Prišiel HTTP kód 200 a za ním prišlo viac ako 1000B dát bez identifikátora odpovede z webovej jedálne."; break;
                            default: message = "Nezmámy chybový kód synchronizačnej úlohy."; break;
                        }
                }
                else message = "Nezmámy chybový kód synchronizačnej úlohy.";

                // Every message that gets past the first check ends with the raw code, the count
                // and the time of the last occurrence.
                return message + "\nKód odpovede: " + StatusCode + "\nPočet výskytov: " + Count + "\nČas posledného výskytu: " + Date.ToString();
            }
        }

        /// <summary>
        /// Vráti inštanciu s naplnenými informáciami o stave poslednej syncovacej úlohy.
        /// </summary>
        /// <param name="record">Záznam odpovede z terminálu o stave poslednej synchronizácie.</param>
        /// <returns>Naplnená inštancia s informáciami o stave synchronizácie.</returns>
        static internal SynchronisationState GetSynchronisationState(string record, int tolerance)
        {
            try
            {
                SynchronisationState synchronisationState = new SynchronisationState(tolerance);
                // The record must be exactly 21 characters long: timestamp 0–11, status code 12–17
                // and count 18–20.
                if (string.IsNullOrEmpty(record) || record.Length != 21)
                    throw new ArgumentException("Z terminálu prišiel nesprávny formát stavu poslednej synchronizácie.\nDĺžka záznamu nesúhlasí (" + (record == null ? 0 : record.Length) + "). Záznam: '" + record + "'.");

                synchronisationState.date = ConvertToDateTime(record.Substring(0, 12), "yyMMddHHmmss", "Konverzia záznamu stavu poslednej synchronizácie sa nepodarila (nesprávny parameter: Čas poslednej synchronizácie. Záznam: '" + record + "').");

                // The code is trimmed, so a right-aligned "     1" becomes "1", and IsError then
                // treats it as success.
                synchronisationState.StatusCode = record.Substring(12, 6).Trim();

                // A count that is not numeric throws. int.TryParse allows spaces around the
                // digits, so "  5" gives 5.
                if (!int.TryParse(record.Substring(18, 3), out synchronisationState.count))
                    throw new ArgumentException("Konverzia záznamu stavu poslednej synchronizácie sa nepodarila (nesprávny parameter: Počet rovnakých po sebe idúcich výsledokov synchronizácie. Záznam: '" + record + "').");

                return synchronisationState;
            }
            catch (ArgumentException ex) { throw ex; }
            catch (Exception ex) { throw new Exception("Konverzia záznamu stavu poslednej synchronizácie sa nepodarila.", ex); }
        }

        /// <summary>
        /// Parses data exactly in the given format using the current culture. It throws an
        /// ArgumentException with the caller's message when nothing fits.
        /// </summary>
        public static DateTime ConvertToDateTime(string data, string format, string throwExMessage)
        {
            DateTime result = DateTime.MinValue;
            if (!DateTime.TryParseExact(data, format, null, System.Globalization.DateTimeStyles.None, out result))
            {
                // This fallback applies only to the 12-character seconds format. When the whole
                // string fails, the last two characters are dropped and the rest is read to the
                // minute, so unreadable seconds become zero.
                if (format == "yyMMddHHmmss" && data.Length > 5
                    && DateTime.TryParseExact(data.Substring(0, data.Length - 2), "yyMMddHHmm", null, System.Globalization.DateTimeStyles.None, out result))
                {
                    // Seconds written as "60" become 59 seconds into that minute, so a time ending
                    // in 123060 yields 12:30:59. Other unreadable seconds stay at zero.
                    if (data.Length == format.Length && data.Substring(10, 2) == "60") result = result.AddSeconds(59);
                    return result;
                }
                else throw new ArgumentException(throwExMessage);
            }
            return result;
        }
    }
}
