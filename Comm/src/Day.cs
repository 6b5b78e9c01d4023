using System;

namespace Comm
{
    /// <summary>
    /// Zaznam o strave stravnika v jednom objednavacom dni
    /// </summary>
    public class Day
    {
        /// <summary>
        /// Defaults to the current time, so a new Day without a set date falls in the current
        /// month.
        /// </summary>
        DateTime date = DateTime.Now;
        int dinnerNo = 0;
        int quantity = 0;
        int kindId = 0;

        #region "Property"
        /// <summary>
        /// Objednavaci den stravy.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        /// <summary>
        /// Cislo obeda v objednanom dni (0 - 9).
        /// </summary>
        public int DinnerNo
        {
            get
            {
                return dinnerNo;
            }
            set
            {
                dinnerNo = value;
            }
        }

        /// <summary>
        /// Pocet stravovacich jednotiek v objednanom dni (0 - 200).
        /// </summary>
        public int Quantity
        {
            get
            {
                return quantity;
            }
            // The setter does not enforce 0 to 200; EatRecord.GetString splits larger values into
            // extra Day items.
            set
            {
                quantity = value;
            }
        }

        /// <summary>
        /// Cislo typu tyou obedu (0 - 9).
        /// </summary>
        public int KindId
        {
            get
            {
                return kindId;
            }
            set
            {
                kindId = value;
            }
        }
        #endregion
    }
}
