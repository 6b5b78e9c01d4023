using System;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    /// <summary>
    /// One meal issued at the terminal. No field is checked when it is set.
    /// </summary>
    [Guid("147C2574-1981-33B5-AEEC-34B03C015C36"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.PassedRecord")]
    public class PassedRecord
    {
        string code; int foodKind; int foodNo; int foodCount; DateTime dateTime; int recType;
        /// <summary>
        /// Unikátny kód výdaja jedla.
        /// </summary>
        public string Code { get { return code; } set { code = value; } }

        /// <summary>
        /// Id druhu vydaného jedla.
        /// </summary>
        public int FoodKind { get { return foodKind; } set { foodKind = value; } }

        /// <summary>
        /// Číslo výdaného jedla.
        /// </summary>
        public int FoodNo { get { return foodNo; } set { foodNo = value; } }

        /// <summary>
        /// Počet výdaných jedál.
        /// </summary>
        public int FoodCount { get { return foodCount; } set { foodCount = value; } }

        /// <summary>
        /// Dátum a čas výdaja.
        /// </summary>
        public DateTime Date { get { return dateTime; } set { dateTime = value; } }

        /// <summary>
        /// Hodnota rozlišujúca o aký typ výdaja sa jedná.
        /// </summary>
        public int RecType { get { return recType; } set { recType = value; } }
    }
}
