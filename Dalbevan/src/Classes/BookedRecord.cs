/*
 * Turns one fixed-width terminal record for a booked or cancelled meal into a BookedRecord, and
 * declares the record and a list of them as COM-visible types with fixed GUIDs, ProgIds and
 * AutoDual class interfaces. GetBookedRecord cuts the 37-character record at fixed offsets: code
 * 0–11, user id 12–15, date 16–21, kind 22, food number 23, quantity 24 and timestamp 25–36. It
 * shares the kind offset with FoodKind and the timestamp parser with SynchronisationState, so a
 * change to either alters how these records are read.
 */
using System;
using System.Collections.Generic;
using Tools.Text;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    [Guid("A08C2ADD-B215-37F2-A7F9-59A242677A41"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.BookedRecordCollection")]
    public class BookedRecordCollection : List<BookedRecord>
    {
        public BookedRecordCollection() : base() { }
        public BookedRecordCollection(BookedRecord[] array) : base(array) { }
    }

    [Guid("818053D0-31E3-3CC6-A8A0-20A7177413C0"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.BookedRecord")]
    public class BookedRecord
    {
        /// <summary>
        /// GetBookedRecord fills these fields directly, because out arguments must be fields and
        /// cannot be properties.
        /// </summary>
        string code; int userId; int kindId; int foodNo; int quantity; DateTime dateSignOff; DateTime date;
        public BookedRecord() { }
        /// <summary>
        /// Unikátny kod objednaného/odhláseného jedla.
        /// </summary>
        public string Code { get { return code; } set { code = value; } }

        /// <summary>
        /// Id stravníka.
        /// </summary>
        public int UserId { get { return userId; } set { userId = value; } }

        /// <summary>
        /// Id druhu jedla.
        /// </summary>
        public int KindId { get { return kindId; } set { kindId = value; } }

        /// <summary>
        /// Číslo jedla.
        /// </summary>
        public int FoodNo { get { return foodNo; } set { foodNo = value; } }

        /// <summary>
        /// Množstvo jedla.
        /// </summary>
        public int Quantity { get { return quantity; } set { quantity = value; } }

        /// <summary>
        /// Dátum a čas objednania.
        /// </summary>
        public DateTime DateSignOff { get { return dateSignOff; } set{ dateSignOff = value; } }

        /// <summary>
        /// Dátum na ktorý je objednané/odhlásené jedlo.
        /// </summary>
        public DateTime Date { get { return date; } set{ date = value; } }
        /// <summary>
        /// Metóda vyhľadávajúca a naplňajúca informácie o objednaných/odhlásených jedlách na základe vstupného reťazca.
        /// </summary>
        /// <param name="record"></param>
        static internal BookedRecord GetBookedRecord(string record)
        {
            // Each failed field check throws an ArgumentException that names the field and quotes
            // the record, and it passes to the caller as is. Any other exception is wrapped in a
            // general Exception that keeps the original inside.
            try
            {
                BookedRecord book = new BookedRecord();
                // A 38-character record loses its last character, whatever that character is.
                // After that only exactly 37 characters are accepted, and null or empty input also
                // fails.
                if (record != null && record.Length == 38) record = record.Substring(0, 37);
                if (string.IsNullOrEmpty(record) || record.Length != 37) 
                    throw new ArgumentException("Z terminálu prišiel nesprávny formát objednaného/odhláseného jedla. Dĺžka záznamu nesúhlasí. Záznam: '" + record + "'.");

                // The 12-character code is trimmed, so padding spaces on either side are dropped.
                book.code = record.Substring(0, 12).Trim();
                if (!int.TryParse(record.Substring(12, 4), out book.userId))
                    throw new ArgumentException("Konverzia záznamu nového objednaného/odhláseného jedla sa nepodarila (nesprávny parameter: Id stravníka. Záznam: '" + record + "').");

                if (!DateTime.TryParseExact(record.Substring(16, 6), "yyMMdd", null, System.Globalization.DateTimeStyles.None, out book.date))
                    throw new ArgumentException("Konverzia záznamu nového objednaného/odhláseného jedla sa nepodarila (nesprávny parameter: Dátum. Záznam: '" + record + "').");

                // The kind is the character code minus 48, so '1' gives 1 and 'A' gives 17. Any
                // character is taken here without a range check.
                book.kindId = record.Substring(22, 1)[0] - FoodKind.KindIdOffSet;

                if (!int.TryParse(record.Substring(23, 1), out book.foodNo))
                    throw new ArgumentException("Konverzia záznamu nového objednaného/odhláseného jedla sa nepodarila (nesprávny parameter: Číslo jedla. Záznam: '" + record + "').");

                if (!int.TryParse(record.Substring(24, 1), out book.quantity)) 
                    throw new ArgumentException("Konverzia záznamu nového objednaného/odhláseného jedla sa nepodarila (nesprávny parameter: Množstvo jedla. Záznam: '" + record + "').");

                // The shared converter falls back to minute precision when the seconds do not
                // parse, and it reads "60" as 59 seconds.
                book.dateSignOff = SynchronisationState.ConvertToDateTime(record.Substring(25, 12), "yyMMddHHmmss", "Konverzia záznamu nového objednaného/odhláseného jedla sa nepodarila (nesprávny parameter: Časová značka. Záznam: '" + record + "').");

                return book;
            }
            catch (ArgumentException ex) { throw ex; }
            catch (Exception ex) { throw new Exception("Konverzia záznamu nového objednaného/odhláseného jedla sa nepodarila.", ex); }
        }
    }
}
