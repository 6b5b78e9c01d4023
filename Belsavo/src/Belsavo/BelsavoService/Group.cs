namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Group")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Group {
        
        private string nameField;
        
        private int groupTypeIField;
        
        private int extIdField;
        
        private int extParentIdField;
        
        private int groupSystemTypeIField;
        
        private bool activeField;
        
        private StatusCode11 statusField;
        
        private int orderField;
        
        private string codeField;
        
        private int colourField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public int GroupTypeI {
            get {
                return this.groupTypeIField;
            }
            set {
                this.groupTypeIField = value;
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
        
        public int ExtParentId {
            get {
                return this.extParentIdField;
            }
            set {
                this.extParentIdField = value;
            }
        }
        
        public int GroupSystemTypeI {
            get {
                return this.groupSystemTypeIField;
            }
            set {
                this.groupSystemTypeIField = value;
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
        
        public StatusCode11 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public int Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
        
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        public int Colour {
            get {
                return this.colourField;
            }
            set {
                this.colourField = value;
            }
        }
    }
}
