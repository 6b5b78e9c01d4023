namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Menu")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Menu {
        
        private System.DateTime dayField;
        
        private string textField;
        
        private int menuNoField;
        
        private int extIdField;
        
        private string nameField;
        
        private int extKindIdField;
        
        private StatusCode7 statusField;
        
        private MenuGroup[] menuGroupsField;
        
        public System.DateTime Day {
            get {
                return this.dayField;
            }
            set {
                this.dayField = value;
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
        
        public int MenuNo {
            get {
                return this.menuNoField;
            }
            set {
                this.menuNoField = value;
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
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public StatusCode7 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public MenuGroup[] MenuGroups {
            get {
                return this.menuGroupsField;
            }
            set {
                this.menuGroupsField = value;
            }
        }
    }
}
