namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Paper")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Paper {
        
        private int idField;
        
        private string textField;
        
        private int paperTypeIField;
        
        private int extIdField;
        
        private string paperNoField;
        
        private StatusCode10 statusField;
        
        private decimal priceField;
        
        private decimal pricePlanField;
        
        private decimal priceTransField;
        
        private decimal priceFeeField;
        
        private decimal priceFeeLWField;
        
        private decimal pricePayedField;
        
        private decimal priceEmpField;
        
        private System.Nullable<decimal> pricePlanNullableField;
        
        private System.Nullable<decimal> priceTransNullableField;
        
        private System.Nullable<decimal> priceFeeNullableField;
        
        private System.Nullable<decimal> priceFeeLWNullableField;
        
        private System.Nullable<decimal> pricePayedNullableField;
        
        private System.Nullable<decimal> priceEmpNullableField;
        
        private System.DateTime dateField;
        
        private int userIdField;
        
        private int extUserIdField;
        
        private bool saveWithExternIdField;
        
        private int companyIdField;
        
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public int PaperTypeI {
            get {
                return this.paperTypeIField;
            }
            set {
                this.paperTypeIField = value;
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
        
        public string PaperNo {
            get {
                return this.paperNoField;
            }
            set {
                this.paperNoField = value;
            }
        }
        
        public StatusCode10 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        public decimal PricePlan {
            get {
                return this.pricePlanField;
            }
            set {
                this.pricePlanField = value;
            }
        }
        
        public decimal PriceTrans {
            get {
                return this.priceTransField;
            }
            set {
                this.priceTransField = value;
            }
        }
        
        public decimal PriceFee {
            get {
                return this.priceFeeField;
            }
            set {
                this.priceFeeField = value;
            }
        }
        
        public decimal PriceFeeLW {
            get {
                return this.priceFeeLWField;
            }
            set {
                this.priceFeeLWField = value;
            }
        }
        
        public decimal PricePayed {
            get {
                return this.pricePayedField;
            }
            set {
                this.pricePayedField = value;
            }
        }
        
        public decimal PriceEmp {
            get {
                return this.priceEmpField;
            }
            set {
                this.priceEmpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PricePlanNullable {
            get {
                return this.pricePlanNullableField;
            }
            set {
                this.pricePlanNullableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PriceTransNullable {
            get {
                return this.priceTransNullableField;
            }
            set {
                this.priceTransNullableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PriceFeeNullable {
            get {
                return this.priceFeeNullableField;
            }
            set {
                this.priceFeeNullableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PriceFeeLWNullable {
            get {
                return this.priceFeeLWNullableField;
            }
            set {
                this.priceFeeLWNullableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PricePayedNullable {
            get {
                return this.pricePayedNullableField;
            }
            set {
                this.pricePayedNullableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PriceEmpNullable {
            get {
                return this.priceEmpNullableField;
            }
            set {
                this.priceEmpNullableField = value;
            }
        }
        
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public int UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public int ExtUserId {
            get {
                return this.extUserIdField;
            }
            set {
                this.extUserIdField = value;
            }
        }
        
        public bool SaveWithExternId {
            get {
                return this.saveWithExternIdField;
            }
            set {
                this.saveWithExternIdField = value;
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
    }
}
