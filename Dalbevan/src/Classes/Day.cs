using System;
using System.Runtime.InteropServices;
using Comm;

namespace Dalbevan.Classes
{
    /// <summary>
    /// One issued-meal entry: date, serving point, quantity and kind.
    /// </summary>
    [Guid("7C2BF327-98A1-3689-843E-7B102BF00893"),
    ProgId("Kelp.Eat.Terminal.Day"),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class Day
    {
        /// <summary>
        /// A new Day takes the time it was created until Date is set.
        /// </summary>
        DateTime date = DateTime.Now;

        /// <summary>
        /// Dátum odberu jedla.
        /// </summary>
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Číslo výdajne jedál.
        /// </summary>
        public int DinnerNo { get; set; }

        /// <summary>
        /// Počet odobratých jedál.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Id druhu jedla.
        /// </summary>
        public int KindID { get; set; }
    }
}
