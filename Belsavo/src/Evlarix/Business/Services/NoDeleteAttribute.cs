/*
 * Attribute holding one boolean, Delete, which is false when the parameterless constructor is used
 * and is otherwise set by the constructor argument or setter.
 */
using System;

namespace Evlarix.Business.Services
{
    public class NoDeleteAttribute : Attribute
    {
        private bool delete = false;

        /// <summary>
        /// The argument sets Delete.
        /// </summary>
        public NoDeleteAttribute(bool delete)
        { 
            this.delete = delete;
        }

        public NoDeleteAttribute()
        { 
        }

        public bool Delete
        {
            get { return delete; }
            set { delete = value; }
        }
    }
}
