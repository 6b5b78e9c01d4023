using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Belsavo
{
	/// <summary>
	/// Reprezentuje výnimku v objekte Belsavo
	/// </summary>
	[Guid("2D3A5935-8306-3B03-AC83-6A39349E12DC")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ProgId("Kelp.Eat.Belsavo.Exception")]
	public class BelsavoException : Exception
	{
		/// <summary>
		/// Konštruktor
		/// </summary>
		public BelsavoException() : base()
		{
		}
		/// <summary>
		/// Used inside this assembly only; COM clients can create the exception only through the
		/// parameterless constructor.
		/// </summary>
		internal BelsavoException( string message ) : base( message )
		{
		}
		/// <summary>
		/// Takes the message of the wrapped exception but keeps that exception's own inner
		/// exception as InnerException, so the wrapped exception itself is dropped from the chain.
		/// </summary>
		internal BelsavoException( Exception innerException ) : base( innerException.Message, innerException.InnerException )
		{
		}
		/// <summary>
		/// As above, InnerException becomes innerException.InnerException, not innerException; a
		/// wrapped exception with no inner one leaves InnerException null.
		/// </summary>
		internal BelsavoException( string message, Exception innerException ) : base( message, innerException.InnerException )
		{
		}

		/// <summary>
		/// Vráti správu vnútornej výnimky ak je naplnená "InnerException" (vráti aj) vráti "Message"
		/// ak je naplnená aj "Message" inak vráti text "InnerMessage|Message null"
		/// </summary>
		public string InnerMessage
		{
			get
			{
				// When an inner exception exists its message wins; the own Message is then never
				// returned.
				if( InnerException != null )
				{
					if( InnerException.Message != null )
					{
						return InnerException.Message;
					}
					return "InnerMessage null";
				}
				else
				{
					if( Message != null )
					{
						return Message;
					}
				}
				return "Message null";
			}
		}

		/// <summary>
		/// Vráti stackTrace vnútornej výnimky ak je naplnená "InnerException" (vráti aj) vráti "StackTrace"
		/// ak je naplnená aj "StackTrace" inak vráti text "InnerStackTrace|StackTrace null"
		/// </summary>
		public string InnerStackTrace
		{
			get
			{
				// Same precedence as InnerMessage: the inner stack trace wins, and a
				// thrown-but-not-caught exception has a null StackTrace.
				if( InnerException != null )
				{
					if( InnerException.StackTrace != null )
					{
						return InnerException.StackTrace;
					}
					return "InnerStackTrace null";
				}
				else
				{
					if( StackTrace != null )
					{
						return StackTrace;
					}
				}
				return "StackTrace null";
			}
		}

		/// <summary>
		/// Vráti zdroj vnútornej výnimky ak je naplnená "InnerException" (vráti aj) vráti "Source"
		/// ak je naplnená aj "Source" inak vráti text "InnerSource|Source null"
		/// </summary>
		public string InnerSource
		{
			get
			{
				// Same precedence: inner Source first, own Source only when there is no inner
				// exception.
				if( InnerException != null )
				{
					if( InnerException.Source != null )
					{
						return InnerException.Source;
					}
					return "InnerSource null";
				}
				else
				{
					if( Source != null )
					{
						return Source;
					}
				}
				return "Source null";
			}
		}
	}
}
