/*
 * Settings holds a company's Ident, LogicIdent and Active flag, and is exposed to COM and to XML
 * serialization. LoadSettings looks up companies by the given login and password base and copies
 * the fields of the single match. The two converters map Settings to and from the service-side
 * Settings type. One copies properties by hand. The other goes through Embedded.ChangeTypeObject
 * with this class's XML namespace.
 */
namespace Belsavo.Classes
{
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using Evlarix.Business.Services;

    /// <summary>
    /// Settings.
    /// </summary>
    [Guid("7E746FE0-70AE-30DC-B3E3-EF6B55CB8087")]
    [ProgId("Kelp.Eat.Belsavo.Settings")]
    [XmlRoot(ElementName = "Settings", Namespace = "http://wellarex.com/schemas/Belsavo/1.0/Settings", IsNullable = false)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
    public class Settings
    {
        #region variables

        private string ident;
        
        private string logicIdent;
        
        private bool active;

        #endregion
        #region properties
        
        public string Ident
        {
            get { return this.ident; }
            set {this.ident=value;} 
        }
        
        public string LogicIdent
        {
            get { return this.logicIdent; }
            set {this.logicIdent=value;} 
        }
        
        public bool Active
        {
            get { return this.active; }
            set {this.active=value;} 
        }
        #endregion properties
        
        #region Loaders

        /// <summary>
        /// Loads Setting from DB.
        /// </summary>
        public static Settings LoadSettings(Ident ident)
        {
            CompanyCollection companies = CompanyCollection.GetCompanyCollection(ident.Login, ident.PasswordBase);
            // A null result is returned unless exactly one non-null company matches. For example,
            // two matching companies also give null rather than the first one.
            if (companies == null || companies.Count != 1 || companies[0]==null)
            {
                return null;
            }

            // Only these three fields are taken from the company record.
            Settings item = new Settings();
            item.Active = companies[0].Active;
            item.Ident = companies[0].Ident;
            item.LogicIdent = companies[0].LogicIdent;
            return item;
        }
        #endregion Loaders


        #region Objects Administration

        /// <summary>
        /// Converts Settings from business object to service object.
        /// </summary>
        [ComVisible(false)]
        internal static Belsavo.BelsavoService.Settings ConvertToServiceObject(Settings obj)
        {
            // Properties are copied one by one, so any property added to either type has to be
            // added here as well.
            Belsavo.BelsavoService.Settings item = new Belsavo.BelsavoService.Settings();
            item.Active = obj.Active;
            item.Ident = obj.Ident;
            item.LogicIdent = obj.LogicIdent;
            return item;
        }

        /// <summary>
        /// Converts Settings from service object to business object
        /// </summary>
        [ComVisible(false)]
        internal static Settings ConvertFromServiceObject(Belsavo.BelsavoService.Settings obj)
        {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // The namespace is the same one declared in the class's XmlRoot attribute, and it
                // is bound to the empty prefix for the conversion.
                ns.Add("", "http://wellarex.com/schemas/Belsavo/1.0/Settings");
                return (Settings)Embedded.ChangeTypeObject(obj.GetType(), typeof(Settings), obj, ns);
        }

        #endregion Objects Administration
    }
}
