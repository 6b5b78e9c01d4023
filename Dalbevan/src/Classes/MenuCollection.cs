/*
 * A list of Menu entries exposed to COM with a fixed GUID, a ProgId and an AutoDual class
 * interface. It adds no behaviour.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    [Guid("E4B1F8BE-72EE-388A-AABC-22A074FD6172"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.MenuCollection")]
    public class MenuCollection : List<Menu>
    {
        public MenuCollection() : base() { }
        public MenuCollection(Menu[] array) : base(array) { }
    }
}
