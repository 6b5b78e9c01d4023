using System.Collections.Generic;

namespace Comm
{
    /// <summary>
    /// Коллекция объектов типа User, которая содержит данные пользователя терминала.
    /// </summary>
    public class UserCollection : List<User>
    {
    }
}
