using System;

namespace Comm
{
    /// <summary>
    /// Trieda SettingAttribute rozsiruje o atribut nastavenia.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingAttribute : Attribute
    {
        /// <summary>
        /// Ties a property to an EECPSettings.Setting value; the getter is internal, so only this
        /// assembly reads it.
        /// </summary>
        EECPSettings.Setting setting;

        /// <summary>
        /// Vytvori novu instanciu atributu.
        /// </summary>
        /// <param name="sett"></param>
        public SettingAttribute(EECPSettings.Setting sett)
        {
            // Stored through the property; there is no other way to set it from outside the
            // assembly.
            Setting = sett;
        }

        internal EECPSettings.Setting Setting
        {
            get
            {
                return setting;
            }
            set
            {
                setting = value;
            }
        }
    }
}
