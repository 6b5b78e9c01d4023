using System;
using System.Collections.Generic;

namespace Comm
{
    /// <summary>
    /// Zaznam objednavky stravy stravnika do terminalu.
    /// </summary>
    public class EatRecord
    {
        private int userId = 0;
        private DayCollection days = new DayCollection();
        /// <summary>
        /// Numeric values travel as characters offset from ASCII '0' (48): value 5 is sent as '5',
        /// 12 as '&lt;'.
        /// </summary>
        public const int BinaryDataOffSet = 48;

        #region "Property"
        /// <summary>
        /// Identifikacne cislo stravnika (tzn. case cislo monokarty).
        /// </summary>
        public int UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        /// <summary>
        /// Kolekcia s mesacnou objednavkou.
        /// </summary>
        public DayCollection Days
        {
            get
            {
                return days;
            }
            set
            {
                days = value;
            }
        }
        #endregion

        #region "Kostruktury"

        /// <summary>
        /// Vytvori novu instanciu triedy EatRecord.
        /// </summary>
        /// <param name="userId">Identifikacne cislo stravnika (tzn. case cislo monokarty).</param>
        /// <param name="days">Kolekcia s mesacnou objednavkou stravnika.</param>
        public EatRecord(int userId, DayCollection days)
        {
            UserId = userId;
            Days = days;
        }
        #endregion

        #region "Metody, ktore spravuju vytvorenie objektu a konvertuju z objektu"

        /// <summary>
        /// Metoda na konvertovanie zaznamu so stringu na objekt typu EatRecord.
        /// </summary>
        /// <param name="eatRecord">Zaznam objednavky stravy prevzaty z terminalu ako string.</param>
        /// <returns>Objekt typu EatRecord s prevedenymi informaciami o objednavke.</returns>
        internal static EatRecord ConvertStringToEatRecord(string eatRecord)
        {
            try
            {
                // A record is one kind char, four id chars, four date chars, two sequence chars
                // and 62 day chars, 73 in all; a shorter one is refused before Substring(11, 62)
                // could throw.
                if (eatRecord.Length < 73)
                {
                    throw new ArgumentException("Vyčítaný parameter (záznam objednávky stravy z terminálu) je krátky (" + eatRecord.Length + " znakov): " + eatRecord, "eatRecord");
                }

                int kindId = 0;
                // One character holds the meal kind, e.g. '3' gives 3.
                kindId = eatRecord.Substring(0, 1)[0] - BinaryDataOffSet; //Konvertuje sa ascii znak 0 na hodnotu 48, aby bolo mozne vypocitat z ascii znaku hodnotu.
                int userId = 0;
                if (int.TryParse(eatRecord.Substring(1, 4), out userId) == false)
                {
                    throw new Exception("Prijaté štyri znaky identifikačného čísla stravníka nemá správny formát (prijaté znak: " + eatRecord.Substring(1, 4) + ").");
                }
                // These four characters are "yyMM", later parsed with a fixed day 01.
                string yearMonth = eatRecord.Substring(5, 4);
                string days = eatRecord.Substring(11, 62);

                DayCollection dayCollect = new DayCollection();

                // Each of the 31 days takes two characters: dinner digit then quantity char. Day i
                // starts at index 2*i-2, so day 1 is at 0 and day 31 at 60.
                for (int i = 1; i <= 31; i++)
                {
                    // Two spaces mean no order for that day, and no Day is created.
                    if (days.Substring(2 * i - 2, 2) != "  ")
                    {
                        Day day = new Day();
                        day.KindId = kindId;
                        DateTime date = DateTime.Now;
                        if (DateTime.TryParseExact(yearMonth.Substring(0, 4) + "01", "yyMM01", null, System.Globalization.DateTimeStyles.None, out date) == false)
                        {
                            throw new Exception("Nesprávny formát dátumu (rok a mesiac) v prijatých dátach:" + yearMonth);
                        }
                        // Day i is dated by its slot: the first of the month plus i - 1 days.
                        day.Date = date.AddDays(i - 1);
                        // The dinner number must be a digit, otherwise int.Parse throws and the
                        // outer catch wraps it.
                        day.DinnerNo = int.Parse(days.Substring(2 * i - 2, 1));

                        int quantity = 0;
                        quantity = days.Substring(2 * i - 1, 1)[0];
                        // The terminal sends a space for quantity zero, so it is mapped to '0'
                        // before subtracting.
                        if (quantity == ' ') //Ak je na indexe 32 => space => nahradim offSetom.
                        {
                            quantity = BinaryDataOffSet;
                        }
                        day.Quantity = quantity - BinaryDataOffSet; //Offset som pouzil len na prikrytie toho, ze terminal odosiela ascii namiesto hodnot. Odpocitanim sa vlastne vypocita hodnota.

                        dayCollect.Add(day);
                    }
                }
                return new EatRecord(userId, dayCollect);
            }
            catch (Exception ex)
            {
                // Every failure, including the short-record check, is rethrown wrapped in one
                // generic message with the cause as InnerException.
                throw new Exception("Pri konverzii z objednavky stravníka nastala chyba.", ex);
            }
        }

        /// <summary>
        /// Metoda vytvori z objektu korektny string vo formate pre odoslanie do terminalu.
        /// </summary>
        /// <returns></returns>
        public List<string> GetString()
        {
            try
            {
                // An empty order cannot be sent because the header is taken from the first day.
                if (Days.Count == 0)
                {
                    throw new Exception("Karta " + UserId + " nemá pridelený žiadny stravovací deň.");
                }

                // The kind, month and year for the whole record come from the first day only; the
                // kind must be 1 to 98.
                if ((Days[0].KindId <= 0) || (Days[0].KindId >= 99))
                {
                    throw new Exception("Nepodarilo sa skonvertovať záznam (karta: " + UserId + "). Identifikačné číslo typu stravy je mimo rozsahu 0 až 9.");
                }

                // Header: kind char, user id padded or cut to four chars, then "yyMM" of the first
                // day.
                string header = ((Char)(Days[0].KindId + BinaryDataOffSet)).ToString() + UserId.ToString().PadRight(4, ' ').Substring(0, 4) + Days[0].Date.ToString("yyMM");

                DateTime date = Days[0].Date;

                List<string> lines = new List<string>();

                // Each 62-char line holds one slot per day of the month; more lines are added when
                // a day already has a slot filled.
                lines.Add("".PadRight(62, ' '));

                List<Day> newDays = new List<Day>();
                foreach (Day d in Days)
                {
                    if (d != null)
                    {
                        // One slot carries at most 200 units. For 450, two extra Day items of 200
                        // are split off and the original keeps 50.
                        if (d.Quantity > 200)
                        {
                            while (d.Quantity > 200)
                            {
                                Day newD = new Day();
                                newD.Date = d.Date;
                                newD.DinnerNo = d.DinnerNo;
                                newD.KindId = d.KindId;
                                newD.Quantity = 200;
                                d.Quantity -= newD.Quantity;
                                newDays.Add(newD);
                            }
                        }
                    }
                }

                // Extra items are added after the loop because adding to Days while enumerating it
                // would throw. This also changes the caller's Days.
                foreach (Day d in newDays)
                {
                    Days.Add(d);
                }

                foreach (Day d in Days)
                {
                    // All days, including the split-off ones, must be in the first day's month.
                    if (date.Year != d.Date.Year || date.Month != d.Date.Month)
                    {
                        throw new Exception("Nepodarilo sa skonvertovať záznam (karta: " + UserId + "). Záznam obsahuje viacej mesiacov.");
                    }

                    if (d.DinnerNo < 0 || d.DinnerNo > 9)
                    {
                        throw new Exception("Záznam (karta: " + UserId + ") na deň " + d.Date.ToString("dd.MM.yyyy") + " má nepovolené číslo obeda " + d.DinnerNo.ToString() + ".");
                    }

                    int index = 0;
                    int startIndex = 0;
                    while (true)
                    {
                        // Day of month n uses characters 2n-2 and 2n-1 of the line.
                        startIndex = ((d.Date.Day) * 2) - 2;
                        // A free slot takes the day; a filled slot moves on to the next line,
                        // creating it when this was the last.
                        if (lines[index].Substring(startIndex, 2) == "  ")
                        {
                            lines[index] = lines[index].Remove(startIndex, 2).Insert(startIndex, d.DinnerNo.ToString() + (Char)(d.Quantity + BinaryDataOffSet));
                            break;
                        }
                        else
                        {
                            if (index + 1 == lines.Count)
                            {
                                lines.Add("".PadRight(62, ' '));
                            }
                        }
                        index++;
                    }
                }

                for (int i = 0; i < lines.Count; i++)
                {
                    // Each line is prefixed with the header, a sequence number from 1 and a flag:
                    // "1" on the last line, "2" when more follow. With more than nine lines the
                    // number grows past one char.
                    lines[i] = header + (i + 1).ToString() + ((i + 1 == lines.Count) ? "1" : "2") + lines[i];
                }

                return lines;
            }
            catch (Exception ex)
            {
                throw new Exception("Pri konverzii z objednavky stravníka nastala chyba.", ex);
            }
        }
        #endregion
    }
}
