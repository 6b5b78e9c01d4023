/*
 * Declares a menu kind enum and a status enum whose members carry Slovak display text in
 * Description attributes.
 */
using System.ComponentModel;

namespace Dalbevan.Classes {
    public enum MenuType
    {
        Menu = 1,
        Norm = 2,
    }

    /// <summary>
    /// Members get implicit values 0 to 4 in order, so reordering them changes their numbers.
    /// </summary>
    public enum Status
    {
        [Description("Nový")]New,
        [Description("Nezmenený")]NoChange,
        [Description("Zmenený")]Changed,
        [Description("Vymazaný")]Deleted,
        [Description("Ignorovaný")]Ignored
    }
}
