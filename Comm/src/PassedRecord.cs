/*
 * Parses the fixed-width string a terminal sends for a scanned card into a PassedRecord, or holds
 * the same values when they are passed to the constructor. The parser reads by position: a
 * 12-character card code, a food-kind character, a food-number digit, a count character, a yyMMdd
 * date and an HHmm time. The last part depends on the protocol version. For V1_5 and below,
 * including none and V0, two seconds digits follow; later versions send one character that encodes
 * the seconds, and V1_6 and up add a record-type digit.
 */
using System;

namespace Comm
{
    /// <summary>
    /// Zaznam identifikacie stravnika z terminalu.
    /// </summary>
    public class PassedRecord
    {
        string code;
        int foodKind;
        int foodNo;
        int foodCount;
        DateTime dateTime;
        /// <summary>
        /// Set only through RecType or by the parser; the constructor with parameters leaves it at
        /// 0.
        /// </summary>
        int recType;

        /// <summary>
        /// Vytvori novu instanciu triedy PassedRecord s parametrami.
        /// </summary>
        /// <param name="code">Kod karty na snimaci.</param>
        /// <param name="foodKind">Id tyou obedu (0 - 9).</param>
        /// <param name="foodNo">Aktualna stravovacia jednotka.</param>
        /// <param name="foodCount">Zvysok v danej stravovacej jednotke.</param>
        /// <param name="date">Datum a Cas</param>
        public PassedRecord(string code, int foodKind, int foodNo, int foodCount, DateTime date)
        {
            Code = code;
            FoodKind = foodKind;
            FoodNo = foodNo;
            FoodCount = foodCount;
            Date = date;
        }

        /// <summary>
        /// Vytvori novu instanciu.
        /// </summary>
        public PassedRecord()
        {
        }

        /// <summary>
        /// Kod karty na snimaci.
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }

        /// <summary>
        /// Id tyou obedu (0 - 9).
        /// </summary>
        public int FoodKind
        {
            get
            {
                return foodKind;
            }
            set
            {
                foodKind = value;
            }
        }

        /// <summary>
        /// Aktualna stravovacia jednotka.
        /// </summary>
        public int FoodNo
        {
            get
            {
                return foodNo;
            }
            set
            {
                foodNo = value;
            }
        }

        /// <summary>
        /// Zvysok v danej stravovacej jednotke.
        /// </summary>
        public int FoodCount
        {
            get
            {
                return foodCount;
            }
            set
            {
                foodCount = value;
            }
        }

        /// <summary>
        /// Datum a cas odsnimania karty
        /// </summary>
        public DateTime Date
        {
            get
            {
                return dateTime;
            }
            set
            {
                dateTime = value;
            }
        }

        /// <summary>
        /// Typ odsnimania karty.
        /// </summary>
        public int RecType
        {
            get
            {
                return recType;
            }
            set
            {
                recType = value;
            }
        }


        /// <summary>
        /// Metoda spravi konverziu stringu prijateho z terminalu na objekt typu PassedRecord.
        /// </summary>
        /// <param name="passedRecord">Prijaty string z terminalu</param>
        /// <returns>Objekt typu PassedRecord</returns>
        internal static PassedRecord ConvertStringToPassedRecord(string passedRecord, EECPVersion version)
        {
            try
            {
                // Position 26 is the last one any version reads, so 27 characters are enough for
                // every version.
                if (passedRecord.Length < 27)
                {
                    throw new ArgumentException("Vyčítaný prarameter (záznam identifikácie z terminálu) je krátky (" + passedRecord.Length + " znakov): " + passedRecord, "passedRecord");
                }

                string code = passedRecord.Substring(0, 12);

                int foodKind = 0;
                // The character's code minus the code of '0', so '3' gives 3 and characters above
                // '9' give values above 9; no range check is made here.
                foodKind = passedRecord.Substring(12, 1)[0] - '0';

                int foodNo = 0;
                if (int.TryParse(passedRecord.Substring(13, 1), out foodNo) == false)
                {
                    throw new Exception("Prijatý znak čísla stravy nemal správny formát (prijatý znak: " + passedRecord.Substring(13, 1) + ").");
                }

                // As with the kind, the count is the character's code minus '0' and is not
                // range-checked, so a character below '0' gives a negative count.
                int foodCount = passedRecord.Substring(14, 1)[0];
                foodCount -= '0';

                int recType = 0;

                string date = passedRecord.Substring(15, 6);
                string time = passedRecord.Substring(21, 4);
                // EECPVersion is compared by numeric value, so none (1) and V0 (0) fall into this
                // branch alongside V1_1 to V1_5.
                if (version <= EECPVersion.V1_5)
                {
                    time = passedRecord.Substring(21, 6);
                }
                else
                {
                    time = passedRecord.Substring(21, 4);
                    // Unlike the older format, the seconds come as one character offset from '0'.
                    // For example, a character with code 110 gives 62, then 62 % 60 = 2, which is
                    // padded to "02", so "1230" becomes "123002".
                    int secForLastFood = passedRecord.Substring(25, 1)[0];
                    secForLastFood -= '0';
                    if (secForLastFood < 0)
                    {
                        throw new Exception("Prijatý znak početu obedov, ktoré má daný stravník ešte nevyzdvihnutých, nesmie byť menší ako ascii 48 (prijatý znak: " + passedRecord.Substring(25, 1) + ").");
                    }
                    secForLastFood %= 60;
                    time += secForLastFood.ToString().PadLeft(2, '0');
                }
                // Below V1_6 there is no type digit, so recType stays 0.
                if (version >= EECPVersion.V1_6)
                {
                    if (int.TryParse(passedRecord.Substring(26, 1), out recType) == false)
                    {
                        throw new Exception("Prijatý znak typu vydaja, nemal správny formát (prijatý znak: " + passedRecord.Substring(26, 1) + ").");
                    }
                }

                PassedRecord pr = new PassedRecord();
                pr.Code = code;
                pr.FoodKind = foodKind;
                pr.FoodNo = foodNo;
                pr.FoodCount = foodCount;
                pr.RecType = recType;

                // The two-digit year is read as 20yy. Invalid month, day, hour, minute or second
                // values make the DateTime constructor throw, and int.Parse throws on non-digits.
                pr.Date = new DateTime(int.Parse("20" + date.Substring(0, 2)), int.Parse(date.Substring(2, 2)), int.Parse(date.Substring(4, 2)), int.Parse(time.Substring(0, 2)), int.Parse(time.Substring(2, 2)), int.Parse(time.Substring(4, 2)));

                return pr;
            }
            catch (Exception ex)
            {
                // Every failure, including the length check above, is rethrown with this message
                // and the original exception kept as the inner exception.
                throw new Exception("Pri konverzii záznamu odsnímaného stravníka nastala chyba.", ex);
            }
        }
    }
}
