namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/History")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class History {
        
        private int historyTypeIField;
        
        private StatusCode4 statusField;
        
        private int menuNoField;
        
        private int extUserIdField;
        
        private int extMenuIdField;
        
        private int extViewerIdField;
        
        private int extKindIdField;
        
        private int quantityField;
        
        private System.DateTime dayField;
        
        private System.DateTime orderTimeField;
        
        public int HistoryTypeI {
            get {
                return this.historyTypeIField;
            }
            set {
                this.historyTypeIField = value;
            }
        }
        
        public StatusCode4 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        public int ExtUserId {
            get {
                return this.extUserIdField;
            }
            set {
                this.extUserIdField = value;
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
        
        public int ExtViewerId {
            get {
                return this.extViewerIdField;
            }
            set {
                this.extViewerIdField = value;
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
        
        public int Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public System.DateTime Day {
            get {
                return this.dayField;
            }
            set {
                this.dayField = value;
            }
        }
        
        public System.DateTime OrderTime {
            get {
                return this.orderTimeField;
            }
            set {
                this.orderTimeField = value;
            }
        }
    }
}
