namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/UserGroup")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UserGroup {
        
        private int extGroupIdField;
        
        private int extUserIdField;
        
        private StatusCode1 statusField;
        
        private System.DateTime dateFromField;
        
        private System.DateTime dateToField;
        
        public int ExtGroupId {
            get {
                return this.extGroupIdField;
            }
            set {
                this.extGroupIdField = value;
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
        
        public StatusCode1 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
    }
}
