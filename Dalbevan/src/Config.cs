/*
 * Applies one configuration key and value to the EECPSettings it holds. A key such as
 * "FoodKinds[3].Text" sets that property by reflection on entry 3 of the food kinds, while
 * FreeUserId and AllowEnterToken set settings directly by cast. Any exception is written to the
 * trace log with a timestamp and the assembly version and is not rethrown.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Comm;
using Dalbevan.Classes;

namespace Dalbevan
{
    public class Config
    {
        public EECPSettings EECPSettings
        {
            get { return eecpSettings; }
            set { eecpSettings = value; }
        }

        EECPSettings eecpSettings = new EECPSettings();

        internal void AddConfig(string key, object value)
        {
            try
            {
                if (key != null)
                {
                    if (key.Length > 9 && key.Substring(0, 9) == "FoodKinds")
                    {
                        // The index is the number between '[' and ']', so "FoodKinds[12]" gives 12.
                        int index = int.Parse(key.Substring(10, key.IndexOf(']') - 10));
                        // Indexes outside 1 to 99, and keys without a '.', are ignored without any
                        // message.
                        if (index >= 1 && index <= 99)
                        {
                            int i = key.IndexOf('.');
                            if (i == -1)
                                return;
                            string property = key.Substring(i + 1, key.Length - i - 1);
                            // The property name is looked up on Comm.FoodKind, not on the FoodKind
                            // class in Dalbevan.Classes.
                            PropertyInfo pi = typeof(Comm.FoodKind).GetProperty(property);
                            pi.SetValue(eecpSettings.FoodKinds.GetFoodKind(index, true), value, null);
                        }
                    }

                    if (key == "FreeUserId")
                        eecpSettings.FreeUserId = (int)value;
                    if (key == "AllowEnterToken")
                        eecpSettings.AllowEnterToken = (bool)value;
                }
            }
            catch (Exception ex)
            { Trace.TraceError(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.ffffff\n") + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\n{0}", ex); }
        }
    }
}
