using System;

namespace Evlarix.Business.Services
{
    public class NoDeleteAttribute : Attribute
    {
        private bool delete = false;

        /// <summary>
        /// The argument is ignored, so Delete keeps its default of false unless it is set as a
        /// named property.
        /// </summary>
        public NoDeleteAttribute(bool delete)
        { 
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
