namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Order")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Order {
        
        private System.DateTime dayField;
        
        private StatusCode5 statusField;
        
        private int extUserIdField;
        
        private int extKindIdField;
        
        private int extMenuIdField;
        
        private int extIdField;
        
        private int extPaperIdField;
        
        private int quantityField;
        
        private int quantityOutField;
        
        private System.DateTime updateDateField;
        
        private int menuNoField;
        
        private int terminalIdField;
        
        public System.DateTime Day {
            get {
                return this.dayField;
            }
            set {
                this.dayField = value;
            }
        }
        
        public StatusCode5 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        public int ExtKindId {
            get {
                return this.extKindIdField;
            }
            set {
                this.extKindIdField = value;
            }
        }
        
        public int ExtMenuId {
            get {
                return this.extMenuIdField;
            }
            set {
                this.extMenuIdField = value;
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
        
        public int ExtPaperId {
            get {
                return this.extPaperIdField;
            }
            set {
                this.extPaperIdField = value;
            }
        }
        
        public int Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public int QuantityOut {
            get {
                return this.quantityOutField;
            }
            set {
                this.quantityOutField = value;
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
        
        public int MenuNo {
            get {
                return this.menuNoField;
            }
            set {
                this.menuNoField = value;
            }
        }
        
        public int TerminalId {
            get {
                return this.terminalIdField;
            }
            set {
                this.terminalIdField = value;
            }
        }
    }
}
