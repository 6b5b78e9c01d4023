// The SOAP client proxy of BelsavoService.asmx and the enums of its types, in the form wsdl.exe gives them
// (document/literal, wrapped). Each enum carries the XML namespace of the type that uses it.
namespace Belsavo.BelsavoService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name="BelsavoServiceSoap", Namespace="http://wellarex.com/schemas/Belsavo/1.0/BelsavoService")]
    public class BelsavoService : SoapHttpClientProtocol {
        
        private const string Ns = "http://wellarex.com/schemas/Belsavo/1.0/BelsavoService";

        [SoapDocumentMethod(Ns + "/HelloWorld", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string HelloWorld() {
            return (string)Invoke("HelloWorld", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "/GetUsers1", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public User[] GetUsers1(Ident ident) {
            return (User[])Invoke("GetUsers1", new object[] {ident})[0];
        }

        [SoapDocumentMethod(Ns + "/GetUsers2", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public User[] GetUsers2(Ident ident, int extUserId) {
            return (User[])Invoke("GetUsers2", new object[] {ident, extUserId})[0];
        }

        [SoapDocumentMethod(Ns + "/GetUsers3", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public User[] GetUsers3(Ident ident, int extUserId, bool changed) {
            return (User[])Invoke("GetUsers3", new object[] {ident, extUserId, changed})[0];
        }

        [SoapDocumentMethod(Ns + "/GetUsers4", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public User[] GetUsers4(Ident ident, bool changed) {
            return (User[])Invoke("GetUsers4", new object[] {ident, changed})[0];
        }

        [SoapDocumentMethod(Ns + "/GetViewers1", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Viewer[] GetViewers1(Ident ident) {
            return (Viewer[])Invoke("GetViewers1", new object[] {ident})[0];
        }

        [SoapDocumentMethod(Ns + "/GetViewers2", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Viewer[] GetViewers2(Ident ident, int extViewerId) {
            return (Viewer[])Invoke("GetViewers2", new object[] {ident, extViewerId})[0];
        }

        [SoapDocumentMethod(Ns + "/GetViewers3", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Viewer[] GetViewers3(Ident ident, int extViewerId, bool changed) {
            return (Viewer[])Invoke("GetViewers3", new object[] {ident, extViewerId, changed})[0];
        }

        [SoapDocumentMethod(Ns + "/GetViewers4", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Viewer[] GetViewers4(Ident ident, bool changed) {
            return (Viewer[])Invoke("GetViewers4", new object[] {ident, changed})[0];
        }

        [SoapDocumentMethod(Ns + "/GetHistory1", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public History[] GetHistory1(Ident ident) {
            return (History[])Invoke("GetHistory1", new object[] {ident})[0];
        }

        [SoapDocumentMethod(Ns + "/GetHistory2", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public History[] GetHistory2(Ident ident, DateTime dateFrom, DateTime dateTo) {
            return (History[])Invoke("GetHistory2", new object[] {ident, dateFrom, dateTo})[0];
        }

        [SoapDocumentMethod(Ns + "/GetDataChanges1", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public DataChanges[] GetDataChanges1(Ident ident) {
            return (DataChanges[])Invoke("GetDataChanges1", new object[] {ident})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders1", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders1(Ident ident, int extUserId) {
            return (Order[])Invoke("GetOrders1", new object[] {ident, extUserId})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders2", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders2(Ident ident, int extUserId, DateTime dateFrom, DateTime dateTo) {
            return (Order[])Invoke("GetOrders2", new object[] {ident, extUserId, dateFrom, dateTo})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders3", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders3(Ident ident, int extUserId, bool changed) {
            return (Order[])Invoke("GetOrders3", new object[] {ident, extUserId, changed})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders4", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders4(Ident ident, int extUserId, bool changed, DateTime dateFrom, DateTime dateTo) {
            return (Order[])Invoke("GetOrders4", new object[] {ident, extUserId, changed, dateFrom, dateTo})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders5", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders5(Ident ident, DateTime dateFrom, DateTime dateTo) {
            return (Order[])Invoke("GetOrders5", new object[] {ident, dateFrom, dateTo})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders6", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders6(Ident ident, bool changed, DateTime dateFrom, DateTime dateTo) {
            return (Order[])Invoke("GetOrders6", new object[] {ident, changed, dateFrom, dateTo})[0];
        }

        [SoapDocumentMethod(Ns + "/GetOrders7", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Order[] GetOrders7(Ident ident, bool changed) {
            return (Order[])Invoke("GetOrders7", new object[] {ident, changed})[0];
        }

        [SoapDocumentMethod(Ns + "/GetSettings", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Settings GetSettings(Ident ident) {
            return (Settings)Invoke("GetSettings", new object[] {ident})[0];
        }

        [SoapDocumentMethod(Ns + "/SetUsers", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetUsers(Ident ident, User[] users) {
            Invoke("SetUsers", new object[] {ident, users});
        }

        [SoapDocumentMethod(Ns + "/SetOrders", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetOrders(Ident ident, Order[] orders) {
            Invoke("SetOrders", new object[] {ident, orders});
        }

        [SoapDocumentMethod(Ns + "/SetCompanies", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetCompanies(Ident ident, Company[] companies) {
            Invoke("SetCompanies", new object[] {ident, companies});
        }

        [SoapDocumentMethod(Ns + "/SetMenu", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetMenu(Ident ident, Menu[] menu) {
            Invoke("SetMenu", new object[] {ident, menu});
        }

        [SoapDocumentMethod(Ns + "/SetKinds", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetKinds(Ident ident, Kind[] kinds) {
            Invoke("SetKinds", new object[] {ident, kinds});
        }

        [SoapDocumentMethod(Ns + "/SetPapers", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetPapers(Ident ident, Paper[] papers) {
            Invoke("SetPapers", new object[] {ident, papers});
        }

        [SoapDocumentMethod(Ns + "/SetGroups", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetGroups(Ident ident, Group[] groups) {
            Invoke("SetGroups", new object[] {ident, groups});
        }

        [SoapDocumentMethod(Ns + "/SetViewers", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetViewers(Ident ident, Viewer[] viewers, bool onlyStatus) {
            Invoke("SetViewers", new object[] {ident, viewers, onlyStatus});
        }

        [SoapDocumentMethod(Ns + "/SetNorms", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetNorms(Ident ident, Norm[] norms) {
            Invoke("SetNorms", new object[] {ident, norms});
        }

        [SoapDocumentMethod(Ns + "/SetSpecialDays", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetSpecialDays(Ident ident, SpecialDay[] specialDays) {
            Invoke("SetSpecialDays", new object[] {ident, specialDays});
        }

        [SoapDocumentMethod(Ns + "/SetHistory", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetHistory(Ident ident, History[] history) {
            Invoke("SetHistory", new object[] {ident, history});
        }

        [SoapDocumentMethod(Ns + "/SetTerminals", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetTerminals(Ident ident, Terminal[] terminals) {
            Invoke("SetTerminals", new object[] {ident, terminals});
        }

        [SoapDocumentMethod(Ns + "/SetOrderLimits", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void SetOrderLimits(Ident ident, OrderLimit[] orderLimits) {
            Invoke("SetOrderLimits", new object[] {ident, orderLimits});
        }

        [SoapDocumentMethod(Ns + "/TestAccount", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string TestAccount(Ident ident) {
            return (string)Invoke("TestAccount", new object[] {ident})[0];
        }

        [SoapDocumentMethod(Ns + "/FreeRegistration", RequestNamespace=Ns, ResponseNamespace=Ns, Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Ident[] FreeRegistration(Company[] companies) {
            return (Ident[])Invoke("FreeRegistration", new object[] {companies})[0];
        }
    }

    [XmlType(Namespace="http://wellarex.com/schemas/Belsavo/1.0/User")]
    public enum StatusCode { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/UserGroup")]
    public enum StatusCode1 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Viewer")]
    public enum StatusCode2 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/ViewerUser")]
    public enum StatusCode3 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/History")]
    public enum StatusCode4 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Order")]
    public enum StatusCode5 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Company")]
    public enum StatusCode6 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Menu")]
    public enum StatusCode7 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/MenuGroup")]
    public enum StatusCode8 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Kind")]
    public enum StatusCode9 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Paper")]
    public enum StatusCode10 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Group")]
    public enum StatusCode11 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Norm")]
    public enum StatusCode12 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/SpecialDay")]
    public enum StatusCode13 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/Terminal")]
    public enum StatusCode14 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(TypeName="StatusCode", Namespace="http://wellarex.com/schemas/Belsavo/1.0/OrderLimit")]
    public enum StatusCode15 { New, Loaded, Changed, Delete, Ignore, Add }

    [XmlType(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Company")]
    public enum CompanyType { WebRefectory }

    [XmlType(Namespace="http://wellarex.com/schemas/Belsavo/1.0/OrderLimit")]
    public enum OrderLimitType { Day, Week, Month }

    [XmlType(Namespace="http://wellarex.com/schemas/Belsavo/1.0/Viewer")]
    public enum ViewerSaveBehavior { All, OnlyStatus }
}
