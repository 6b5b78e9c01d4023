using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Dalbevan.Classes
{
    [Guid("25599B60-C103-3AAF-A28A-E3EB78D8061D"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("Kelp.Eat.Terminal.Users")]
    public class UserCollection : List<User>
    {
        /// <summary>
        /// A list of User objects for COM.
        /// </summary>
        public UserCollection() : base() { }
        public UserCollection(User[] array) : base(array) { }
    }
}
