namespace RemoteSecurity {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_IUploadNotifier", Namespace="http://www.renmevik.com/2008/04/SecurityWebServices")]
    public class BasicHttpBinding_IUploadNotifier : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback NotifyOperationCompleted;
        
        /// <remarks/>
        public event NotifyCompletedEventHandler NotifyCompleted;
        
        /// <remarks/>
        public BasicHttpBinding_IUploadNotifier() {
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2008/04/SecurityWebServices/IUploadNotifier/Notify", RequestNamespace="http://www.renmevik.com/2008/04/SecurityWebServices", ResponseNamespace="http://www.renmevik.com/2008/04/SecurityWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Notify([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string userName, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string password, long contentPoolId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool contentPoolIdSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string gameName, UploadStatus status, [System.Xml.Serialization.XmlIgnoreAttribute()] bool statusSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] UploadNotificationContent content) {
            this.Invoke("Notify", new object[] {
                        userName,
                        password,
                        contentPoolId,
                        contentPoolIdSpecified,
                        gameName,
                        status,
                        statusSpecified,
                        content});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginNotify(string userName, string password, long contentPoolId, bool contentPoolIdSpecified, string gameName, UploadStatus status, bool statusSpecified, UploadNotificationContent content, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Notify", new object[] {
                        userName,
                        password,
                        contentPoolId,
                        contentPoolIdSpecified,
                        gameName,
                        status,
                        statusSpecified,
                        content}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndNotify(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void NotifyAsync(string userName, string password, long contentPoolId, bool contentPoolIdSpecified, string gameName, UploadStatus status, bool statusSpecified, UploadNotificationContent content, object userState) {
            if ((this.NotifyOperationCompleted == null)) {
                this.NotifyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotifyOperationCompleted);
            }
            this.InvokeAsync("Notify", new object[] {
                        userName,
                        password,
                        contentPoolId,
                        contentPoolIdSpecified,
                        gameName,
                        status,
                        statusSpecified,
                        content}, this.NotifyOperationCompleted, userState);
        }
        
        /// <remarks/>
        public void NotifyAsync(string userName, string password, long contentPoolId, bool contentPoolIdSpecified, string gameName, UploadStatus status, bool statusSpecified, UploadNotificationContent content) {
            this.NotifyAsync(userName, password, contentPoolId, contentPoolIdSpecified, gameName, status, statusSpecified, content, null);
        }
        
        private void OnNotifyOperationCompleted(object arg) {
            if ((this.NotifyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotifyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
