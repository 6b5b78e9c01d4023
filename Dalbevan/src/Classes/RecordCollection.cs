/*
 * A plain list of Record entries exposed to COM with a fixed GUID, a ProgId and an AutoDual class
 * interface.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    [Guid("743948F4-5AD3-3307-977D-1EF8BFF93157"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.Records")]
    public class RecordCollection : List<Record>
    {
        public RecordCollection() : base() { }
        public RecordCollection(Record[] array) : base(array) { }
    }
}
