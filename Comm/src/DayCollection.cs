using System;
using System.Collections.Generic;

namespace Comm
{
    /// <summary>
    /// Kolekcia objektov typu Day, kazdy objekt zodpoveda jednemu dnu vjednavacieho stravovacieho obdobia.
    /// </summary>
    public class DayCollection : List<Day>
    {
        internal void Sort()
        {
            // Orders days by full date and time, earliest first.
            this.Sort(Compare);
        }

        /// <summary>
        /// Porovnava dva dni, ktore su sucastou calendarneho mesaca. Vysledok porovnania sluzi na utriedenie daneho dna.
        /// </summary>
        /// <param name="day1">Prvy den.</param>
        /// <param name="day2">Druhy den.</param>
        /// <returns>1 ak prvy den je vacsi ako druhy den. 0 ak prvy den je rovny druhemu dnu. -1 ak prvy den je mensi ako druhy den.</returns>
        int Compare(Day day1, Day day2)
        {
            // Equal dates return 0, so List.Sort keeps no defined order among them.
            if (day1.Date > day2.Date)
            {
                return 1;
            }

            if (day1.Date == day2.Date)
            {
                return 0;
            }

            return -1;
        }
    }
}
