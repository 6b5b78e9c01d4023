using System;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    /// <summary>
    /// One diner's meal records. Its Days list is never null at start, but a caller can set it to
    /// null.
    /// </summary>
    [Guid("5774CAD9-FA29-3AFF-A134-C2F188DDFD77"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.Record")]
    public class Record
    {
        public Record() { }
        int userId;
        /// <summary>
        /// ID strávníka.
        /// </summary>
        public int UserId
        { 
            get { return userId; }
            set { userId = value; }
        }

        DayCollection days = new DayCollection();
        /// <summary>
        /// Záznamy odberov jedál strávníka.
        /// </summary>
        public DayCollection Days
        {
            get { return days; }
            set { days = value; }
        }

        /// <summary>
        /// Počet záznamov zúčtovaných odberov jedál strávníka.
        /// </summary>
        public int CountDays
        {
            // Gives 0 when Days is null, so COM callers need not check for null first.
            get
            {
                try
                {
                    if (Days == null)
                        return 0;

                    return Days.Count;
                }
                catch (Exception ex) { EmbeddedDalbevan.ThrowEx(ex); return 0; }
            }
        }

        /// <summary>
        /// Pridá nový záznam zúčtovaného odberu jedla.
        /// </summary>
        /// <param name="day">Zúčtovaný odber jedla.</param>
        public void AddDay(Day day)
        {
            // This writes to the field, while ClearDays goes through the Days property. Both point
            // at the same list unless Days has been replaced.
            try { days.Add(day); }
            catch (Exception ex) { EmbeddedDalbevan.ThrowEx(ex); }
        }

        /// <summary>
        /// Vytvorí nový prázdny zúčtovaný odber jedla.
        /// </summary>
        /// <returns>Zúčtovaný odber jedla.</returns>
        public Day CreateDays()
        {
            // Only creates the Day; it is not added. The caller has to pass it to AddDay.
            try { return new Day(); }
            catch (Exception ex) { EmbeddedDalbevan.ThrowEx(ex); return new Day(); }
        }

        /// <summary>
        /// Vymaže záznamy zúčtovaných odberov jedál.
        /// </summary>
        public void ClearDays()
        {
            try { Days.Clear(); }
            catch (Exception ex) { EmbeddedDalbevan.ThrowEx(ex); }
        }
    }
}
