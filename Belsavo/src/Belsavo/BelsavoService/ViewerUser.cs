namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/ViewerUser")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ViewerUser {
        
        private int extViewerIdField;
        
        private int extUserIdField;
        
        private StatusCode3 statusField;
        
        public int ExtViewerId {
            get {
                return this.extViewerIdField;
            }
            set {
                this.extViewerIdField = value;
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
        
        public StatusCode3 Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
