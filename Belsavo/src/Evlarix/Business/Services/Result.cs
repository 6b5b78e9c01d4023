/*
 * Describes the outcome of one operation on a data item. It records a severity taken from
 * TraceEventType, an optional user message, exception and tag, and the item itself. The item and
 * exception are excluded from XML and COM, so their setters copy their text forms into plain
 * string fields that are serialized instead. Message picks one text by priority and appends the
 * item text, and the Is* properties classify the severity. Every constructor with arguments
 * funnels into the five-argument one, which assigns through the properties so these copies happen.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Evlarix.Business.Services
{
    [Guid("A8127381-F3A4-326B-B295-356A2E07F251")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("Evlarix.Business.Services.Result")]
    [Serializable]
    [XmlRoot("Result", Namespace = "http://wellarex.com/schemas/Evlarix/1.0/Result", IsNullable = false)]
    public class Result
    {
        private IDataItem item = null;
        /// <summary>
        /// Returned by ItemText only when Item is null, as after XML deserialization, where Item is
        /// ignored and only this text is restored.
        /// </summary>
        private string itemText = null;
        private Exception ex = null;
        private string throwedExceptionMessage = null;
        private string throwedExceptionText = null;
        private object tag;
        private TraceEventType resultType;
        private string userMessage;

        public Result()
        { 
        }

        public Result(IDataItem item)
            : this(item, TraceEventType.Verbose, "", null, null)
        { 
        }

        public Result(string userMessage)
            : this(null, TraceEventType.Information, userMessage, null, null)
        {
        }

        public Result(Exception ex)
            : this(null, TraceEventType.Error, "", ex, null)
        { 
        }

        public Result(TraceEventType resultType, string userMessage)
            : this(null, resultType, userMessage, null, null)
        { 
        }

        public Result(IDataItem item, string userMessage)
            : this(item, TraceEventType.Information, userMessage, null, null)
        { 
        }

        public Result(IDataItem item, TraceEventType resultType)
            : this(item, resultType, "", null, null)
        { 
        }

        public Result(IDataItem item, Exception ex)
            : this(item, TraceEventType.Error, "", ex, null)
        { 
        }

        public Result(IDataItem item, TraceEventType resultType, string userMessage)
            : this(item, resultType, userMessage, null, null)
        {
        }

        public Result(IDataItem item, TraceEventType resultType, string userMessage, object tag)
            : this(item, resultType, userMessage, null, tag)
        {
        }

        public Result(IDataItem item, TraceEventType resultType, Exception ex)
            : this(item, resultType, "", ex, null)
        { 
        }

        public Result(IDataItem item, TraceEventType resultType, Exception ex, Object tag)
            : this(item, resultType, "", ex, tag)
        {
        }

        /// <summary>
        /// Assigning through the properties rather than the fields matters, because the Item and
        /// ThrowedException setters snapshot their text forms at this point.
        /// </summary>
        public Result(IDataItem item, TraceEventType resultType, string userMessage, Exception ex, Object tag)
        {
            this.Item = item;
            this.ResultType = resultType;
            this.UserMessage = userMessage;
            this.ThrowedException = ex;
            this.Tag = tag;
        }

        [XmlIgnore]
        [ComVisible(false)]
        public IDataItem Item
        {
            get { return item; }
            set 
            {
                item = value;

                // Reads the getter and writes the value back. With a non-null item this stores
                // item.ToString() in itemText. With a null item it rewrites the old stored text,
                // so clearing Item keeps the last snapshot.
                ItemText = this.ItemText;
            }
        }

        public string ItemText
        {
            get 
            {
                // A live item always wins over the stored text, so setting ItemText while Item is
                // non-null has no visible effect until Item is cleared.
                if (Item == null) 
                    return itemText; 
                return Item.ToString(); 
            }
            set { itemText = value; }
        }


        [XmlIgnore]
        [ComVisible(false)]
        public Exception ThrowedException
        {
            get { return ex; }
            set 
            {
                ex = value;
                // Uses the same snapshot pattern as Item, so both exception strings are stored now
                // and survive serialization, where the Exception itself is ignored.
                this.ThrowedExceptionMessage = ThrowedExceptionMessage;
                this.ThrowedExceptionText = ThrowedExceptionText;
            }
        }

        public string ThrowedExceptionMessage
        {
            get 
            {
                if (ThrowedException == null)
                    return throwedExceptionMessage;

                string text = ThrowedException.Message;

                // Walks the whole InnerException chain. For example, an outer exception "A"
                // wrapping "B" gives "A ---> B".
                for (Exception inException = ThrowedException.InnerException; inException != null; inException = inException.InnerException)
                    text += " ---> " + inException.Message;

                return text;
            }
            set { throwedExceptionMessage = value; }
        }

        public string ThrowedExceptionText
        {
            get 
            {
                if (ThrowedException == null)
                    return throwedExceptionText;

                // Works like ThrowedExceptionMessage, but each level also adds " at " and its
                // stack trace. That trace is null for an exception that was never thrown, which
                // leaves just " at ".
                string text = ThrowedException.Message + " at " + ThrowedException.StackTrace;

                for (Exception inException = ThrowedException.InnerException; inException != null; inException = inException.InnerException)
                    text += " ---> " + inException.Message + " at " + inException.StackTrace;


                return text;
            }
            set { throwedExceptionText = value; }
        }

        public Object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public TraceEventType ResultType
        {
            get { return resultType; }
            set { resultType = value; }
        }

        public string UserMessage
        {
            get { return userMessage; }
            set { userMessage = value; }
        }

        public string Message
        {
            get 
            {
                // This fallback text is replaced by whichever source below applies first. It
                // survives only if an exception is raised before an assignment.
                string mesage = "Neznámy výsledok operácia s položkou. ";
                string itemText = "";
                try
                {
                    try
                    {
                        // ItemText calls the item's ToString, which may throw. That failure is
                        // swallowed, so the message is still built, just without item text.
                        itemText = ItemText;
                    }
                    catch (Exception)
                    { 
                    }

                    // The priority is the user message, then the exception chain message, then the
                    // tag text, then a fixed text per ResultType. Most constructors pass "" as
                    // userMessage, so those results fall through to a later source.
                    if (!String.IsNullOrEmpty(userMessage))
                        mesage = userMessage;
                    else if (!String.IsNullOrEmpty(ThrowedExceptionMessage))
                        mesage = ThrowedExceptionMessage;
                    else if (tag != null)
                        mesage = tag.ToString();
                    else
                    {
                        // Verbose and Information map to the same success text. Values not listed
                        // take the default branch.
                        switch (ResultType)
                        {
                            case TraceEventType.Critical:
                                mesage = "Operácia skončila kritickou chybou.";
                                break;
                            case TraceEventType.Error:
                                mesage = "Operácia skončila chybou.";
                                break;
                            case TraceEventType.Information:
                                mesage = "Operácia skončila úspešne.";
                                break;
                            case TraceEventType.Resume:
                                mesage = "Operácia skončila reštartovaním.";
                                break;
                            case TraceEventType.Start:
                                mesage = "Operácia skončila naštartovaním.";
                                break;
                            case TraceEventType.Stop:
                                mesage = "Operácia skončila stopnutím.";
                                break;
                            case TraceEventType.Suspend:
                                mesage = "Operácia skončila prerušením.";
                                break;
                            case TraceEventType.Transfer:
                                mesage = "Operácia skončila presunutím.";
                                break;
                            case TraceEventType.Verbose:
                                mesage = "Operácia skončila úspešne.";
                                break;
                            case TraceEventType.Warning:
                                mesage = "Operácia skončila warovaním.";
                                break;
                            default:
                                mesage = "Operácia skončila s neznámim stavom.";
                                break;
                        }
                    }
                }
                catch (Exception)
                { 
                }

                // The item text is appended directly, with no separator added here.
                return mesage + itemText;
            }
        }

        public bool IsError
        {
            // Critical counts as an error too, so ResultCollection.ExistError reports either
            // severity.
            get { return ResultType == TraceEventType.Critical || ResultType == TraceEventType.Error; }
        }

        public bool IsWarning
        {
            get { return ResultType == TraceEventType.Warning; }
        }

        public bool IsInformation
        {
            get { return ResultType == TraceEventType.Information; }
        }

        public bool IsVerbose
        {
            get { return ResultType == TraceEventType.Verbose; }
        }

        public override string ToString()
        {
            return this.Message;
        }

        /// <summary>
        /// Builds a Verbose result with an empty user message. Its Message is therefore the Verbose
        /// success text plus the item text, unless a tag or exception is set later.
        /// </summary>
        public static Result CreateSuccessResult(IDataItem item)
        {
            return new Result(item);
        }
    }
}
