/*
 * Holds PassedRecord entries as a plain List exposed to COM under a fixed GUID and ProgId. The
 * array constructor copies the given items in order.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    [Guid("1275ED86-3A7C-3F9F-8437-834EC2636C93"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.PassedRecords")]
    public class PassedRecordCollection : List<PassedRecord>
    {
        public PassedRecordCollection() : base() { }
        public PassedRecordCollection(PassedRecord[] array) : base(array) { }
    }
}
