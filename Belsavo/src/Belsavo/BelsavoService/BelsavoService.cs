namespace Belsavo.BelsavoService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/User")]
    public class User
    {
        
        private string nameField;
        
        private string surnameField;
        
        private string emailField;
        
        private string identsField;
        
        private string passwordBaseField;
        
        private bool activeField;
        
        private bool allowNotOrderingField;
        
        private int companyIdField;
        
        private string userNoField;
        
        private int extIdField;
        
        private StatusCode statusField;
        
        private int defOrderQuantityField;
        
        private int maxOrderQuantityField;
        
        private int defaultMenuNoField;
        
        private int userTypeIField;
        
        private int orderedDaysField;
        
        private decimal kreditField;
        
        private decimal minKreditField;
        
        private decimal dispKreditField;
        
        private decimal noAccountField;
        
        private System.DateTime startDateField;
        
        private System.DateTime endDateField;
        
        private bool denyPrintOrdersField;
        
        private UserGroup[] userGroupsField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Surname {
            get {
                return this.surnameField;
            }
            set {
                this.surnameField = value;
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
        
        public string Idents {
            get {
                return this.identsField;
            }
            set {
                this.identsField = value;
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
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public bool AllowNotOrdering {
            get {
                return this.allowNotOrderingField;
            }
            set {
                this.allowNotOrderingField = value;
            }
        }
        
        public int CompanyId {
            get {
                return this.companyIdField;
            }
            set {
                this.companyIdField = value;
            }
        }
        
        public string UserNo {
            get {
                return this.userNoField;
            }
            set {
                this.userNoField = value;
            }
        }
        
        public int ExtId {
            get {
                return this.extIdField;
            }
            set {
                this.extIdField = value;
            }
        }
        
        public StatusCode Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public int DefOrderQuantity {
            get {
                return this.defOrderQuantityField;
            }
            set {
                this.defOrderQuantityField = value;
            }
        }
        
        public int MaxOrderQuantity {
            get {
                return this.maxOrderQuantityField;
            }
            set {
                this.maxOrderQuantityField = value;
            }
        }
        
        public int DefaultMenuNo {
            get {
                return this.defaultMenuNoField;
            }
            set {
                this.defaultMenuNoField = value;
            }
        }
        
        public int UserTypeI {
            get {
                return this.userTypeIField;
            }
            set {
                this.userTypeIField = value;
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
        
        public decimal Kredit {
            get {
                return this.kreditField;
            }
            set {
                this.kreditField = value;
            }
        }
        
        public decimal MinKredit {
            get {
                return this.minKreditField;
            }
            set {
                this.minKreditField = value;
            }
        }
        
        public decimal DispKredit {
            get {
                return this.dispKreditField;
            }
            set {
                this.dispKreditField = value;
            }
        }
        
        public decimal NoAccount {
            get {
                return this.noAccountField;
            }
            set {
                this.noAccountField = value;
            }
        }
        
        public System.DateTime StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        public System.DateTime EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        public bool DenyPrintOrders {
            get {
                return this.denyPrintOrdersField;
            }
            set {
                this.denyPrintOrdersField = value;
            }
        }
        
        public UserGroup[] UserGroups {
            get {
                return this.userGroupsField;
            }
            set {
                this.userGroupsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Settings")]
    public class Settings
    {
        
        private string identField;
        
        private string logicIdentField;
        
        private bool activeField;
        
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
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Ident")]
    public class Ident
    {
        
        private string eatVersionField;
        
        private string belsavoVersionField;
        
        private string loginField;
        
        private string passwordBaseField;
        
        public string EatVersion {
            get {
                return this.eatVersionField;
            }
            set {
                this.eatVersionField = value;
            }
        }
        
        public string BelsavoVersion {
            get {
                return this.belsavoVersionField;
            }
            set {
                this.belsavoVersionField = value;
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
        
        public string PasswordBase {
            get {
                return this.passwordBaseField;
            }
            set {
                this.passwordBaseField = value;
            }
        }
    }
}
