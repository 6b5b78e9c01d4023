namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Norm")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Norm {
        
        private decimal priceField;
        
        private int extIdField;
        
        private int extKindIdField;
        
        private int extGroupIdField;
        
        private System.DateTime dateFromField;
        
        private System.DateTime dateToField;
        
        private bool activeField;
        
        private StatusCode12 statusField;
        
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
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
        
        public int ExtKindId {
            get {
                return this.extKindIdField;
            }
            set {
                this.extKindIdField = value;
            }
        }
        
        public int ExtGroupId {
            get {
                return this.extGroupIdField;
            }
            set {
                this.extGroupIdField = value;
            }
        }
        
        public System.DateTime DateFrom {
            get {
                return this.dateFromField;
            }
            set {
                this.dateFromField = value;
            }
        }
        
        public System.DateTime DateTo {
            get {
                return this.dateToField;
            }
            set {
                this.dateToField = value;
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
        
        public StatusCode12 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
