namespace Belsavo.BelsavoService {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://wellarex.com/schemas/Belsavo/1.0/DataChanges")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataChanges {
        
        private int changedOrdersCountField;
        
        private int companyIdField;
        
        public int ChangedOrdersCount {
            get {
                return this.changedOrdersCountField;
            }
            set {
                this.changedOrdersCountField = value;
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
    }
}
