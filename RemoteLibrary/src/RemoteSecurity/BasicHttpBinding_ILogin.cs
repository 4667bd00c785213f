namespace RemoteSecurity {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_ILogin", Namespace="http://www.renmevik.com/2008/04/SecurityWebServices")]
    public class BasicHttpBinding_ILogin : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetCBSAccessInfoOperationCompleted;
        
        /// <remarks/>
        public event GetCBSAccessInfoCompletedEventHandler GetCBSAccessInfoCompleted;
        
        /// <remarks/>
        public BasicHttpBinding_ILogin() {
            this.Url = "http://203.0.113.10/Renmevik/SecurityServices/Login";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2008/04/SecurityWebServices/ILogin/GetCBSAccessInfo", RequestNamespace="http://www.renmevik.com/2008/04/SecurityWebServices", ResponseNamespace="http://www.renmevik.com/2008/04/SecurityWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CBSAccessInfo GetCBSAccessInfo([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string userName, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string password) {
            object[] results = this.Invoke("GetCBSAccessInfo", new object[] {
                        userName,
                        password});
            return ((CBSAccessInfo)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetCBSAccessInfo(string userName, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCBSAccessInfo", new object[] {
                        userName,
                        password}, callback, asyncState);
        }
        
        /// <remarks/>
        public CBSAccessInfo EndGetCBSAccessInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CBSAccessInfo)(results[0]));
        }
        
        /// <remarks/>
        public void GetCBSAccessInfoAsync(string userName, string password, object userState) {
            if ((this.GetCBSAccessInfoOperationCompleted == null)) {
                this.GetCBSAccessInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCBSAccessInfoOperationCompleted);
            }
            this.InvokeAsync("GetCBSAccessInfo", new object[] {
                        userName,
                        password}, this.GetCBSAccessInfoOperationCompleted, userState);
        }
        
        /// <remarks/>
        public void GetCBSAccessInfoAsync(string userName, string password) {
            this.GetCBSAccessInfoAsync(userName, password, null);
        }
        
        private void OnGetCBSAccessInfoOperationCompleted(object arg) {
            if ((this.GetCBSAccessInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCBSAccessInfoCompleted(this, new GetCBSAccessInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
