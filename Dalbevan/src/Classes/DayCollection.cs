/*
 * A COM-visible list of Day entries. Add and Clear hide the List methods but only forward to them,
 * and Create returns a new Day that is not added to the list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    [Guid("C335AD4A-BA5D-32C5-B9F4-0012D6B0BEB0"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.Days")]
    public class DayCollection : List<Day>
    {
        public DayCollection() : base() { }
        public DayCollection(Day[] array) : base(array) { }
        public new void Add(Day day) { base.Add(day); }
        public new void Clear() { base.Clear(); }
        public Day Create() { return new Day(); }
    }
}
