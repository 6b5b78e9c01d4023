namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Viewer")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Viewer {
        
        private string nameField;
        
        private string emailField;
        
        private string identField;
        
        private string passwordBaseField;
        
        private int viewerTypeIField;
        
        private bool activeField;
        
        private int extIdField;
        
        private StatusCode2 statusField;
        
        private ViewerUser[] viewerUsersField;
        
        private ViewerSaveBehavior saveBehaviorField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public string Ident {
            get {
                return this.identField;
            }
            set {
                this.identField = value;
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
        
        public int ViewerTypeI {
            get {
                return this.viewerTypeIField;
            }
            set {
                this.viewerTypeIField = value;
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
        
        public int ExtId {
            get {
                return this.extIdField;
            }
            set {
                this.extIdField = value;
            }
        }
        
        public StatusCode2 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public ViewerUser[] ViewerUsers {
            get {
                return this.viewerUsersField;
            }
            set {
                this.viewerUsersField = value;
            }
        }
        
        public ViewerSaveBehavior SaveBehavior {
            get {
                return this.saveBehaviorField;
            }
            set {
                this.saveBehaviorField = value;
            }
        }
    }
}
