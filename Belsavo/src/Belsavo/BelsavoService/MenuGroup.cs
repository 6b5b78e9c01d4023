namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/MenuGroup")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MenuGroup {
        
        private int extGroupIdField;
        
        private int extMenuIdField;
        
        private StatusCode8 statusField;
        
        public int ExtGroupId {
            get {
                return this.extGroupIdField;
            }
            set {
                this.extGroupIdField = value;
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
        
        public StatusCode8 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
