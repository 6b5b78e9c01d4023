/*
 * Defines an exception class that COM clients can create and read. It exposes the message, stack
 * trace and source of the inner exception when there is one, and otherwise its own. Each property
 * returns fixed placeholder text instead of null.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalbevan.Classes
{
    /// <summary>
    /// The fixed GUID and ProgId give COM clients a stable identity, and AutoDual exposes the
    /// members for both early and late binding.
    /// </summary>
    [Guid("F47291C3-142D-3825-940B-38A50A8D1F1D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Kelp.Eat.Terminal.Exception")]
    public class DalbevanException : Exception
    {
        internal DalbevanException(string message)
            :
            base(message)
        {
        }

        /// <summary>
        /// innerException must not be null. Its message is copied, but the inner exception recorded
        /// is innerException's own inner exception, one level down.
        /// </summary>
        internal DalbevanException(Exception innerException)
            :
            base(innerException.Message, innerException.InnerException)
        {
        }

        /// <summary>
        /// As above, the recorded inner exception is innerException.InnerException, not
        /// innerException itself.
        /// </summary>
        internal DalbevanException(string message, Exception innerException)
            :
            base(message, innerException.InnerException)
        {
        }

        /// <summary>
        /// COM needs a public parameterless constructor to create instances.
        /// </summary>
        public DalbevanException()
        {
        }

        public string InnerMessage
        {
            // For example, if the constructor above wraps an exception that has no inner
            // exception, InnerException is null, so this returns the copied message.
            get
            {
                if(InnerException != null)
                {
                    if (InnerException.Message != null)
                        return InnerException.Message;
                    else
                        return "InnerMessage null";
                }
                else
                {
                    if (Message != null)
                        return Message;
                    else
                        return "Message null";
                }

            }
        }

        public string InnerStackTrace
        {
            get
            {
                // This uses the same fallback order as InnerMessage.
                if (InnerException != null)
                {
                    if (InnerException.StackTrace != null)
                        return InnerException.StackTrace;
                    else
                        return "InnerStackTrace null";
                }
                else
                {
                    if (StackTrace != null)
                        return StackTrace;
                    else
                        return "StackTrace null";
                }

            }
        }

        public string InnerSource
        {
            get
            {
                if (InnerException != null)
                {
                    if (InnerException.Source != null)
                        return InnerException.Source;
                    else
                        return "InnerSource null";
                }
                else
                {
                    if (Source != null)
                        return Source;
                    else
                        return "Source null";
                }

            }
        }
    }
}
