namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Kind")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Kind {
        
        private int idField;
        
        private string nameField;
        
        private int kindTypeIField;
        
        private int companyIdField;
        
        private int extIdField;
        
        private int orderField;
        
        private int countMenuField;
        
        private bool activeField;
        
        private StatusCode9 statusField;
        
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public int KindTypeI {
            get {
                return this.kindTypeIField;
            }
            set {
                this.kindTypeIField = value;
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
        
        public int ExtId {
            get {
                return this.extIdField;
            }
            set {
                this.extIdField = value;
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
        
        public int CountMenu {
            get {
                return this.countMenuField;
            }
            set {
                this.countMenuField = value;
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
        
        public StatusCode9 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
