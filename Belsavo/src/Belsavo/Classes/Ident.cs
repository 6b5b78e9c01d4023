/*
 * Holds login credentials and two version strings for COM and XML callers, and maps them to the
 * web-service Ident type and back. The password is kept as plain text in memory. Only its Base64
 * form, PasswordBase, is serialized, because Password is XmlIgnore.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.InteropServices;


namespace Belsavo.Classes
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B74570B4-4377-3296-A929-03E55B07CA1F")]
    [ProgId("Kelp.Eat.Belsavo.Ident")]
    [XmlRoot(Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Ident", IsNullable = false)]
    public class Ident
    {
        private string eatVersion = "";
        private string belsavoVersion = "";
        private string login = "";
        private string password = "";
        private Company company;

        public Ident()
        {

        }

        public string EatVersion
        {
            get { return eatVersion; }
            set { eatVersion = value; }
        }

        public string BelsavoVersion
        {
            get { return belsavoVersion; }
            set { belsavoVersion = value; }
        }

        public string Login
        {
            get { return login; }
            // Trim is called on the value, so null must not be assigned; leading and trailing
            // spaces are dropped.
            set { login = value.Trim(); }
        }

        [XmlIgnore()]
        public string Password
        {
            get { return password; }
            set { password = value.Trim(); }
        }

        [ComVisible(true)]
        public string PasswordBase
        {
            get 
            {
                // The PasswordBase setter stores text without trimming, so the password can be
                // only whitespace; such a password yields an empty string here rather than its
                // encoding.
                if (!String.IsNullOrEmpty(password) && !String.IsNullOrEmpty(password.Trim()))
                {
                    // The bytes come from Encoding.Default, so decoding must use the same encoding
                    // to get the text back.
                    return System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(password));
                }
                return "";
                
            }
            set 
            {
                try
                {
                    // Input that is not valid Base64 is swallowed, which leaves the previous
                    // password in place.
                    password = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(value));
                }
                catch (Exception) { /*ignored*/ }
            }
        }

        [XmlIgnore()]
        [ComVisible(false)]
        public Company Company
        {
            get { return company; }
            set { company = value; }
        }

        [ComVisible(false)]
        internal static Belsavo.BelsavoService.Ident ConvertToServiceObject(Ident obj)
        {
            BelsavoService.Ident wsObj = new BelsavoService.Ident();

            // Company is not carried over; only the login, the encoded password and both versions
            // reach the service object.
            wsObj.Login = obj.Login;
            wsObj.PasswordBase = obj.PasswordBase;
            wsObj.EatVersion = obj.EatVersion;
            wsObj.BelsavoVersion = obj.BelsavoVersion;

            return wsObj;
        }

        [ComVisible(false)]
        internal static Ident ConvertFromServiceObject(Belsavo.BelsavoService.Ident obj)
        {
            XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
            // The empty prefix maps to the same namespace as this class's XmlRoot.
            nameSpace.Add("", "http://wellarex.com/schemas/Belsavo/1.0/Ident");

            return (Ident)Embedded.ChangeTypeObject(obj.GetType(), typeof(Ident), obj, nameSpace);
        }
    }
}
