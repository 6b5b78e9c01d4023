using System;

namespace Comm
{
    /// <summary>
    /// Trieda SettingAa rozsiruje o atribut nastavenia.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingAa : Attribute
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
        public SettingAa(EECPSettings.Setting sett)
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
