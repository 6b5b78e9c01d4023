using System;
using Comm;
using System.Runtime.InteropServices;
using Tools.Text;

namespace Dalbevan.Classes
{
    /// <summary>
    /// One terminal record. Depending on MenuType it is either a menu entry or a price norm for a
    /// group.
    /// </summary>
    [Guid("6F168CF3-933F-3F91-AF53-1E658535BB51"),
    ProgId("Kelp.Eat.Terminal.Menu"),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class Menu
    {
        DateTime date;
        int kindId;
        int foodNo;
        DateTime bookingTime;
        string text;
        int groupId;
        decimal price;
        MenuType menuType = MenuType.Menu;

        /// <summary>
        /// Dátum platnosti zmeny.
        /// </summary>
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// ID druhu jedla.
        /// </summary>
        public int KindId
        {
            get { return kindId; }
            // Accepts 0 to 99. ToString turns the kind into one character at 48 + KindId.
            set
            {
                if (value < 0 || value > 99)
                    throw new Exception("ID druhu jedla: " + value.ToString() + " mimo rozsah. ID musí byť z rozsahu <0;9>.");
                kindId = value;
            }
        }

        public int FoodNo
        {
            get { return foodNo; }
            set
            {
                // The food number has to be one digit, because ToString writes a single character
                // for it.
                if (value < 0 || value > 9)
                    throw new Exception("Číslo jedla: " + value.ToString() + " mimo rozsah. Číslo jedla musí byť z rozsahu <0;9>.");
                foodNo = value;
            }
        }

        public DateTime BookingTime
        {
            get { return bookingTime; }
            set { bookingTime = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// ID skupiny strávníka pre ktorú je posielaná norma v rozsahu <0;999>.
        /// </summary>
        public int GroupId
        {
            get { return groupId; }
            set
            {
                if (value < 0 || value > 999)
                    throw new Exception("ID skupiny: " + value.ToString() + " mimo rozsah. ID skupiny musí byť z rozsahu <0;999>.");
                groupId = value;
            }
        }

        /// <summary>
        /// Normovaná cena jedla.
        /// </summary>
        public decimal Price
        {
            get { return price; }
            set { price = value; }
        }
        /// <summary>
        /// Typ záznamu, ktorý reprezentuje táto trieda.
        /// </summary>
        public MenuType MenuType
        {
            get { return menuType; }
            set { menuType = value; }
        }

        /// <summary>
        /// Nastaví parametre zmeny menu.
        /// </summary>
        /// <param name="date">Dátum platnosti menu.</param>
        /// <param name="kindId">ID druhu jedla.</param>
        /// <param name="foodNo">Číslo jedla.</param>
        /// <param name="bookingTime">Čas objednania.</param>
        /// <param name="text">Text jedla.</param>
        public void SetMenu(DateTime date, int kindId, int foodNo, DateTime bookingTime, string text)
        {
            // Properties are set one after another. An invalid kindId throws only after the other
            // fields have changed.
            FoodNo = foodNo;
            BookingTime = bookingTime;
            Text = text;
            Date = date;
            KindId = kindId;
            MenuType = MenuType.Menu;
        }

        /// <summary>
        /// Nastaví parametre situácie kedy pri menu je poslaná norma pre konkrétnu skupinu stravníkov.
        /// </summary>
        /// <param name="date">Dátum platnosti normy.</param>
        /// <param name="kindId">ID druhu jedla.</param>
        /// <param name="groupId">ID skupiny strávníka pre ktorú je posielaná norma.</param>
        /// <param name="price">Normovaná cena jedla.</param>
        public void SetNorm(DateTime date, int kindId, int groupId, decimal price)
        {
            // Price has no range check. GroupId and KindId can throw after Date and Price are
            // already set.
            Date = date;
            Price = price;
            GroupId = groupId;
            KindId = kindId;
            MenuType = MenuType.Norm;
        }

        public override string ToString()
        {
            // The week day comes first, Monday 1 to Sunday 7; DayOfWeek gives Sunday as 0, which
            // is turned into 7. Then come yyMMdd, the kind character and the type number.
            string message = (date.DayOfWeek != DayOfWeek.Sunday ? ((int)date.DayOfWeek).ToString() : "7") + date.ToString("yyMMdd") + (char)(KindId + FoodKind.KindIdOffSet) + ((int)MenuType).ToString();
            // A menu record adds the food digit, the booking time as yyMMddHHmm, and the text
            // padded or cut to exactly 80 characters.
            if (MenuType == MenuType.Menu)
                message += foodNo.ToString() + bookingTime.ToString("yyMMddHHmm") + Comm.EECP.RemoveSpecialChars(text).PadRight(80).Substring(0, 80).ConvertNationalToBasic();
            else
            {
                // A norm record adds the group right-aligned in 3 characters, so 5 gives "  5".
                // Then comes the price in whole cents in 6 characters, or 6 spaces when the price is
                // zero.
                if (price == 0)
                    message += groupId.ToString().PadLeft(3).Substring(0, 3) + "".PadRight(6);
                else
                    message += groupId.ToString().PadLeft(3).Substring(0, 3) + ((int)Math.Round(price * 100)).ToString().PadLeft(6);
            }
            return message;
        }
    }
}
