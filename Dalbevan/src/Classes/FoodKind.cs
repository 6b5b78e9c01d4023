using System;
using Comm;
using System.Runtime.InteropServices;
using Tools.Text;

namespace Dalbevan.Classes
{
    /// <summary>
    /// Trieda jedla.
    /// </summary>
    [Guid("0ABF0A27-7C4C-3570-84AA-58AB1FBF9CC8"),
    ProgId("Kelp.Eat.Terminal.FoodKind"),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class FoodKind
    {
        /// <summary>
        /// Button 1 is the default, so a new kind already passes the button check in GetString.
        /// </summary>
        int buttonNo = 1;
        DateTime activatingTime = DateTime.MinValue;
        string text = "";
        /// <summary>
        /// Added to Id to turn the kind into one character, so Id 1 gives '1' and Id 17 gives 'A'.
        /// </summary>
        public const int KindIdOffSet = 48;

        public string GetString()
        {
            // Returns an empty string unless the button is 1-6, the Id is 1-99 and there is text.
            // A null Text throws here.
            if (ButtonNo >= 1 && ButtonNo <= 6 && Id >= 1 && Id <= 99 && Text.Length > 0)
            {
                // Without an activating time, four spaces take the place of HHmm. Either way the
                // text goes through ConvertNationalToBasic.
                if (activatingTime != DateTime.MinValue)
                    return "FKN" + ButtonNo.ToString() + "=" + (char)(Id + KindIdOffSet) + activatingTime.ToString("HHmm") + Text.ConvertNationalToBasic();
                else
                    return "FKN" + ButtonNo.ToString() + "=" + (char)(Id + KindIdOffSet) + "    " + Text.ConvertNationalToBasic();
            }
            else
                return "";
        }

        int id = 0;
        /// <summary>
        /// Unikátne ID triedy jedla.
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Číslo tlačidla, ktorým bude trieda jedla priradená.
        /// </summary>
        public int ButtonNo
        {
            get { return buttonNo; }
            set { buttonNo = value; }
        }

        /// <summary>
        /// Čas odomknutia jedla.
        /// </summary>
        public DateTime ActivatingTime
        {
            get { return activatingTime; }
            set { activatingTime = value; }
        }

        /// <summary>
        /// Zobrazovaný text.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
