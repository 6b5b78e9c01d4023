namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Company")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Company {
        
        private string nameField;
        
        private string internalNameField;
        
        private string streetField;
        
        private string pSCField;
        
        private string cityField;
        
        private string icoField;
        
        private string icDphField;
        
        private string dicField;
        
        private string contactField;
        
        private string bankNameField;
        
        private string bankAccountField;
        
        private string phoneField;
        
        private string faxField;
        
        private string emailField;
        
        private string wWWField;
        
        private string htmlField;
        
        private string loginField;
        
        private CompanyType companyTypeField;
        
        private bool printTokenField;
        
        private string passwordBaseField;
        
        private string identField;
        
        private string logicIdentField;
        
        private string eatVersionField;
        
        private string privateIdentKeyField;
        
        private bool checkInEmptyMenuField;
        
        private bool checkOutEmptyMenuField;
        
        private int orderedDaysField;
        
        private StatusCode6 statusField;
        
        private int idField;
        
        private int areaIdField;
        
        private bool activeField;
        
        private System.DateTime updateDateField;
        
        private bool showPayedPapersPriceField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string InternalName {
            get {
                return this.internalNameField;
            }
            set {
                this.internalNameField = value;
            }
        }
        
        public string Street {
            get {
                return this.streetField;
            }
            set {
                this.streetField = value;
            }
        }
        
        public string PSC {
            get {
                return this.pSCField;
            }
            set {
                this.pSCField = value;
            }
        }
        
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public string Ico {
            get {
                return this.icoField;
            }
            set {
                this.icoField = value;
            }
        }
        
        public string IcDph {
            get {
                return this.icDphField;
            }
            set {
                this.icDphField = value;
            }
        }
        
        public string Dic {
            get {
                return this.dicField;
            }
            set {
                this.dicField = value;
            }
        }
        
        public string Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
            }
        }
        
        public string BankName {
            get {
                return this.bankNameField;
            }
            set {
                this.bankNameField = value;
            }
        }
        
        public string BankAccount {
            get {
                return this.bankAccountField;
            }
            set {
                this.bankAccountField = value;
            }
        }
        
        public string Phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }
        
        public string Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string WWW {
            get {
                return this.wWWField;
            }
            set {
                this.wWWField = value;
            }
        }
        
        public string Html {
            get {
                return this.htmlField;
            }
            set {
                this.htmlField = value;
            }
        }
        
        public string Login {
            get {
                return this.loginField;
            }
            set {
                this.loginField = value;
            }
        }
        
        public CompanyType CompanyType {
            get {
                return this.companyTypeField;
            }
            set {
                this.companyTypeField = value;
            }
        }
        
        public bool PrintToken {
            get {
                return this.printTokenField;
            }
            set {
                this.printTokenField = value;
            }
        }
        
        public string PasswordBase {
            get {
                return this.passwordBaseField;
            }
            set {
                this.passwordBaseField = value;
            }
        }
        
        public string Ident {
            get {
                return this.identField;
            }
            set {
                this.identField = value;
            }
        }
        
        public string LogicIdent {
            get {
                return this.logicIdentField;
            }
            set {
                this.logicIdentField = value;
            }
        }
        
        public string EatVersion {
            get {
                return this.eatVersionField;
            }
            set {
                this.eatVersionField = value;
            }
        }
        
        public string PrivateIdentKey {
            get {
                return this.privateIdentKeyField;
            }
            set {
                this.privateIdentKeyField = value;
            }
        }
        
        public bool CheckInEmptyMenu {
            get {
                return this.checkInEmptyMenuField;
            }
            set {
                this.checkInEmptyMenuField = value;
            }
        }
        
        public bool CheckOutEmptyMenu {
            get {
                return this.checkOutEmptyMenuField;
            }
            set {
                this.checkOutEmptyMenuField = value;
            }
        }
        
        public int OrderedDays {
            get {
                return this.orderedDaysField;
            }
            set {
                this.orderedDaysField = value;
            }
        }
        
        public StatusCode6 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public int AreaId {
            get {
                return this.areaIdField;
            }
            set {
                this.areaIdField = value;
            }
        }
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public System.DateTime UpdateDate {
            get {
                return this.updateDateField;
            }
            set {
                this.updateDateField = value;
            }
        }
        
        public bool ShowPayedPapersPrice {
            get {
                return this.showPayedPapersPriceField;
            }
            set {
                this.showPayedPapersPriceField = value;
            }
        }
    }
}
