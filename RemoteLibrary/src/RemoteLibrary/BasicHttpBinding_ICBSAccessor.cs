namespace RemoteLibrary {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Threading;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.312")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_ICBSAccessor", Namespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices")]
    public class BasicHttpBinding_ICBSAccessor : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback AddMatchToCollectionOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteMatchOperationCompleted;
        
        private System.Threading.SendOrPostCallback AssignMatchToCollectionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUploadParamsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetZipFileDownloadURLOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetKeywordTemplateForPoolOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetKeywordTemplateForCollectionOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateDCPRedirectLinkOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsTokenStillValidOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUploaderSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMatchesInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAnyMatchesInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback IsMediaSizeQuotaExceededOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountUploadableContentPoolInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUploadableContentPoolListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCollectionInfoFromIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback CountPoolCollectionUploadInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPoolCollectionUploadInfoOperationCompleted;
        
        public event DeleteMatchCompletedEventHandler DeleteMatchCompleted;
        
        public event AssignMatchToCollectionCompletedEventHandler AssignMatchToCollectionCompleted;
        
        public event GetUploadParamsCompletedEventHandler GetUploadParamsCompleted;
        
        public event SetZipFileDownloadURLCompletedEventHandler SetZipFileDownloadURLCompleted;
        
        public event GetKeywordTemplateForPoolCompletedEventHandler GetKeywordTemplateForPoolCompleted;
        
        public event GetKeywordTemplateForCollectionCompletedEventHandler GetKeywordTemplateForCollectionCompleted;
        
        public event CreateDCPRedirectLinkCompletedEventHandler CreateDCPRedirectLinkCompleted;
        
        public event IsTokenStillValidCompletedEventHandler IsTokenStillValidCompleted;
        
        public event GetUploaderSettingsCompletedEventHandler GetUploaderSettingsCompleted;
        
        public event GetMatchesInfoCompletedEventHandler GetMatchesInfoCompleted;
        
        public event GetAnyMatchesInfoCompletedEventHandler GetAnyMatchesInfoCompleted;
        
        public event IsMediaSizeQuotaExceededCompletedEventHandler IsMediaSizeQuotaExceededCompleted;
        
        public event CountUploadableContentPoolInfoCompletedEventHandler CountUploadableContentPoolInfoCompleted;
        
        public event GetUploadableContentPoolListCompletedEventHandler GetUploadableContentPoolListCompleted;
        
        public event GetCollectionInfoFromIdCompletedEventHandler GetCollectionInfoFromIdCompleted;
        
        public event CountPoolCollectionUploadInfoCompletedEventHandler CountPoolCollectionUploadInfoCompleted;
        
        public event GetPoolCollectionUploadInfoCompletedEventHandler GetPoolCollectionUploadInfoCompleted;
        
        public BasicHttpBinding_ICBSAccessor() {
            bool urlAssigned = false;
            try {
                this.Url = "http://203.0.113.10/LibraryService/Accessor";
                urlAssigned = true;
            }
            finally {
                if ((urlAssigned == false)) {
                    base.Dispose(true);
                }
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/DeleteMatch", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteMatch(long matchId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool matchIdSpecified, SessionSecurityToken token) {
            this.Invoke("DeleteMatch", new object[] {
                        matchId,
                        matchIdSpecified,
                        token});
        }
        
        public System.IAsyncResult BeginDeleteMatch(long matchId, bool matchIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteMatch", new object[] {
                        matchId,
                        matchIdSpecified,
                        token}, callback, asyncState);
        }
        
        public void EndDeleteMatch(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void DeleteMatchAsync(long matchId, bool matchIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.DeleteMatchOperationCompleted == null)) {
                this.DeleteMatchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteMatchOperationCompleted);
            }
            this.InvokeAsync("DeleteMatch", new object[] {
                        matchId,
                        matchIdSpecified,
                        token}, this.DeleteMatchOperationCompleted, userState);
        }
        
        public void DeleteMatchAsync(long matchId, bool matchIdSpecified, SessionSecurityToken token) {
            this.DeleteMatchAsync(matchId, matchIdSpecified, token, null);
        }
        
        private void OnDeleteMatchOperationCompleted(object arg) {
            if ((this.DeleteMatchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteMatchCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/AssignMatchToCo" +
            "llection", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AssignMatchToCollection(long collectionId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool collectionIdSpecified, long matchId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool matchIdSpecified, SessionSecurityToken token) {
            this.Invoke("AssignMatchToCollection", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        matchId,
                        matchIdSpecified,
                        token});
        }
        
        public System.IAsyncResult BeginAssignMatchToCollection(long collectionId, bool collectionIdSpecified, long matchId, bool matchIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AssignMatchToCollection", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        matchId,
                        matchIdSpecified,
                        token}, callback, asyncState);
        }
        
        public void EndAssignMatchToCollection(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void AssignMatchToCollectionAsync(long collectionId, bool collectionIdSpecified, long matchId, bool matchIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.AssignMatchToCollectionOperationCompleted == null)) {
                this.AssignMatchToCollectionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAssignMatchToCollectionOperationCompleted);
            }
            this.InvokeAsync("AssignMatchToCollection", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        matchId,
                        matchIdSpecified,
                        token}, this.AssignMatchToCollectionOperationCompleted, userState);
        }
        
        public void AssignMatchToCollectionAsync(long collectionId, bool collectionIdSpecified, long matchId, bool matchIdSpecified, SessionSecurityToken token) {
            this.AssignMatchToCollectionAsync(collectionId, collectionIdSpecified, matchId, matchIdSpecified, token, null);
        }
        
        private void OnAssignMatchToCollectionOperationCompleted(object arg) {
            if ((this.AssignMatchToCollectionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AssignMatchToCollectionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetUploadParams" +
            "", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UploadParams GetUploadParams(long poolId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool poolIdSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("GetUploadParams", new object[] {
                        poolId,
                        poolIdSpecified,
                        token});
            return ((UploadParams)(results[0]));
        }
        
        public System.IAsyncResult BeginGetUploadParams(long poolId, bool poolIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUploadParams", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, callback, asyncState);
        }
        
        public UploadParams EndGetUploadParams(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UploadParams)(results[0]));
        }
        
        public void GetUploadParamsAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.GetUploadParamsOperationCompleted == null)) {
                this.GetUploadParamsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUploadParamsOperationCompleted);
            }
            this.InvokeAsync("GetUploadParams", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, this.GetUploadParamsOperationCompleted, userState);
        }
        
        public void GetUploadParamsAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token) {
            this.GetUploadParamsAsync(poolId, poolIdSpecified, token, null);
        }
        
        private void OnGetUploadParamsOperationCompleted(object arg) {
            if ((this.GetUploadParamsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUploadParamsCompleted(this, new GetUploadParamsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/SetZipFileDownl" +
            "oadURL", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetZipFileDownloadURL(long matchId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool matchIdSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string zipFileURL, SessionSecurityToken token) {
            this.Invoke("SetZipFileDownloadURL", new object[] {
                        matchId,
                        matchIdSpecified,
                        zipFileURL,
                        token});
        }
        
        public System.IAsyncResult BeginSetZipFileDownloadURL(long matchId, bool matchIdSpecified, string zipFileURL, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetZipFileDownloadURL", new object[] {
                        matchId,
                        matchIdSpecified,
                        zipFileURL,
                        token}, callback, asyncState);
        }
        
        public void EndSetZipFileDownloadURL(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void SetZipFileDownloadURLAsync(long matchId, bool matchIdSpecified, string zipFileURL, SessionSecurityToken token, object userState) {
            if ((this.SetZipFileDownloadURLOperationCompleted == null)) {
                this.SetZipFileDownloadURLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetZipFileDownloadURLOperationCompleted);
            }
            this.InvokeAsync("SetZipFileDownloadURL", new object[] {
                        matchId,
                        matchIdSpecified,
                        zipFileURL,
                        token}, this.SetZipFileDownloadURLOperationCompleted, userState);
        }
        
        public void SetZipFileDownloadURLAsync(long matchId, bool matchIdSpecified, string zipFileURL, SessionSecurityToken token) {
            this.SetZipFileDownloadURLAsync(matchId, matchIdSpecified, zipFileURL, token, null);
        }
        
        private void OnSetZipFileDownloadURLOperationCompleted(object arg) {
            if ((this.SetZipFileDownloadURLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetZipFileDownloadURLCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetKeywordTempla" +
            "teForPool", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public KeywordTemplatesUploaderInfo GetKeywordTemplateForPool(long poolId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool poolIdSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("GetKeywordTemplateForPool", new object[] {
                        poolId,
                        poolIdSpecified,
                        token});
            return ((KeywordTemplatesUploaderInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginGetKeywordTemplateForPool(long poolId, bool poolIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetKeywordTemplateForPool", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, callback, asyncState);
        }
        
        public KeywordTemplatesUploaderInfo EndGetKeywordTemplateForPool(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((KeywordTemplatesUploaderInfo)(results[0]));
        }
        
        public void GetKeywordTemplateForPoolAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.GetKeywordTemplateForPoolOperationCompleted == null)) {
                this.GetKeywordTemplateForPoolOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetKeywordTemplateForPoolOperationCompleted);
            }
            this.InvokeAsync("GetKeywordTemplateForPool", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, this.GetKeywordTemplateForPoolOperationCompleted, userState);
        }
        
        public void GetKeywordTemplateForPoolAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token) {
            this.GetKeywordTemplateForPoolAsync(poolId, poolIdSpecified, token, null);
        }
        
        private void OnGetKeywordTemplateForPoolOperationCompleted(object arg) {
            if ((this.GetKeywordTemplateForPoolCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetKeywordTemplateForPoolCompleted(this, new GetKeywordTemplateForPoolCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetKeywordTempla" +
            "teForCollection", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public KeywordTemplatesUploaderInfo GetKeywordTemplateForCollection(long collectionId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool collectionIdSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("GetKeywordTemplateForCollection", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        token});
            return ((KeywordTemplatesUploaderInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginGetKeywordTemplateForCollection(long collectionId, bool collectionIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetKeywordTemplateForCollection", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        token}, callback, asyncState);
        }
        
        public KeywordTemplatesUploaderInfo EndGetKeywordTemplateForCollection(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((KeywordTemplatesUploaderInfo)(results[0]));
        }
        
        public void GetKeywordTemplateForCollectionAsync(long collectionId, bool collectionIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.GetKeywordTemplateForCollectionOperationCompleted == null)) {
                this.GetKeywordTemplateForCollectionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetKeywordTemplateForCollectionOperationCompleted);
            }
            this.InvokeAsync("GetKeywordTemplateForCollection", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        token}, this.GetKeywordTemplateForCollectionOperationCompleted, userState);
        }
        
        public void GetKeywordTemplateForCollectionAsync(long collectionId, bool collectionIdSpecified, SessionSecurityToken token) {
            this.GetKeywordTemplateForCollectionAsync(collectionId, collectionIdSpecified, token, null);
        }
        
        private void OnGetKeywordTemplateForCollectionOperationCompleted(object arg) {
            if ((this.GetKeywordTemplateForCollectionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetKeywordTemplateForCollectionCompleted(this, new GetKeywordTemplateForCollectionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/CreateDCPRedirec" +
            "tLink", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CreateDCPRedirectLink(long collectionId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool collectionIdSpecified, long matchId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool matchIdSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("CreateDCPRedirectLink", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        matchId,
                        matchIdSpecified,
                        token});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginCreateDCPRedirectLink(long collectionId, bool collectionIdSpecified, long matchId, bool matchIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateDCPRedirectLink", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        matchId,
                        matchIdSpecified,
                        token}, callback, asyncState);
        }
        
        public string EndCreateDCPRedirectLink(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void CreateDCPRedirectLinkAsync(long collectionId, bool collectionIdSpecified, long matchId, bool matchIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.CreateDCPRedirectLinkOperationCompleted == null)) {
                this.CreateDCPRedirectLinkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateDCPRedirectLinkOperationCompleted);
            }
            this.InvokeAsync("CreateDCPRedirectLink", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        matchId,
                        matchIdSpecified,
                        token}, this.CreateDCPRedirectLinkOperationCompleted, userState);
        }
        
        public void CreateDCPRedirectLinkAsync(long collectionId, bool collectionIdSpecified, long matchId, bool matchIdSpecified, SessionSecurityToken token) {
            this.CreateDCPRedirectLinkAsync(collectionId, collectionIdSpecified, matchId, matchIdSpecified, token, null);
        }
        
        private void OnCreateDCPRedirectLinkOperationCompleted(object arg) {
            if ((this.CreateDCPRedirectLinkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateDCPRedirectLinkCompleted(this, new CreateDCPRedirectLinkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/IsTokenStillValid", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void IsTokenStillValid(SessionSecurityToken token, out bool IsTokenStillValidResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool IsTokenStillValidResultSpecified) {
            object[] results = this.Invoke("IsTokenStillValid", new object[] {
                        token});
            IsTokenStillValidResult = ((bool)(results[0]));
            IsTokenStillValidResultSpecified = ((bool)(results[1]));
        }
        
        public System.IAsyncResult BeginIsTokenStillValid(SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsTokenStillValid", new object[] {
                        token}, callback, asyncState);
        }
        
        public void EndIsTokenStillValid(System.IAsyncResult asyncResult, out bool IsTokenStillValidResult, out bool IsTokenStillValidResultSpecified) {
            object[] results = this.EndInvoke(asyncResult);
            IsTokenStillValidResult = ((bool)(results[0]));
            IsTokenStillValidResultSpecified = ((bool)(results[1]));
        }
        
        public void IsTokenStillValidAsync(SessionSecurityToken token, object userState) {
            if ((this.IsTokenStillValidOperationCompleted == null)) {
                this.IsTokenStillValidOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsTokenStillValidOperationCompleted);
            }
            this.InvokeAsync("IsTokenStillValid", new object[] {
                        token}, this.IsTokenStillValidOperationCompleted, userState);
        }
        
        public void IsTokenStillValidAsync(SessionSecurityToken token) {
            this.IsTokenStillValidAsync(token, null);
        }
        
        private void OnIsTokenStillValidOperationCompleted(object arg) {
            if ((this.IsTokenStillValidCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsTokenStillValidCompleted(this, new IsTokenStillValidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetUploaderSetti" +
            "ngs", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UploaderSettings GetUploaderSettings(long poolId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool poolIdSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("GetUploaderSettings", new object[] {
                        poolId,
                        poolIdSpecified,
                        token});
            return ((UploaderSettings)(results[0]));
        }
        
        public System.IAsyncResult BeginGetUploaderSettings(long poolId, bool poolIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUploaderSettings", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, callback, asyncState);
        }
        
        public UploaderSettings EndGetUploaderSettings(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UploaderSettings)(results[0]));
        }
        
        public void GetUploaderSettingsAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.GetUploaderSettingsOperationCompleted == null)) {
                this.GetUploaderSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUploaderSettingsOperationCompleted);
            }
            this.InvokeAsync("GetUploaderSettings", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, this.GetUploaderSettingsOperationCompleted, userState);
        }
        
        public void GetUploaderSettingsAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token) {
            this.GetUploaderSettingsAsync(poolId, poolIdSpecified, token, null);
        }
        
        private void OnGetUploaderSettingsOperationCompleted(object arg) {
            if ((this.GetUploaderSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUploaderSettingsCompleted(this, new GetUploaderSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetMatchesInfo" +
            "", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
        public MatchInfo[] GetMatchesInfo([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string contentPoolName, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string inCollection, SessionSecurityToken token) {
            object[] results = this.Invoke("GetMatchesInfo", new object[] {
                        contentPoolName,
                        inCollection,
                        token});
            return ((MatchInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetMatchesInfo(string contentPoolName, string inCollection, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMatchesInfo", new object[] {
                        contentPoolName,
                        inCollection,
                        token}, callback, asyncState);
        }
        
        public MatchInfo[] EndGetMatchesInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MatchInfo[])(results[0]));
        }
        
        public void GetMatchesInfoAsync(string contentPoolName, string inCollection, SessionSecurityToken token, object userState) {
            if ((this.GetMatchesInfoOperationCompleted == null)) {
                this.GetMatchesInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMatchesInfoOperationCompleted);
            }
            this.InvokeAsync("GetMatchesInfo", new object[] {
                        contentPoolName,
                        inCollection,
                        token}, this.GetMatchesInfoOperationCompleted, userState);
        }
        
        public void GetMatchesInfoAsync(string contentPoolName, string inCollection, SessionSecurityToken token) {
            this.GetMatchesInfoAsync(contentPoolName, inCollection, token, null);
        }
        
        private void OnGetMatchesInfoOperationCompleted(object arg) {
            if ((this.GetMatchesInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMatchesInfoCompleted(this, new GetMatchesInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetAnyMatchesInfo" +
            "", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
        public MatchInfo[] GetAnyMatchesInfo([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string contentPoolName, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string optionalFilter, SessionSecurityToken token) {
            object[] results = this.Invoke("GetAnyMatchesInfo", new object[] {
                        contentPoolName,
                        optionalFilter,
                        token});
            return ((MatchInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetAnyMatchesInfo(string contentPoolName, string optionalFilter, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAnyMatchesInfo", new object[] {
                        contentPoolName,
                        optionalFilter,
                        token}, callback, asyncState);
        }
        
        public MatchInfo[] EndGetAnyMatchesInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MatchInfo[])(results[0]));
        }
        
        public void GetAnyMatchesInfoAsync(string contentPoolName, string optionalFilter, SessionSecurityToken token, object userState) {
            if ((this.GetAnyMatchesInfoOperationCompleted == null)) {
                this.GetAnyMatchesInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAnyMatchesInfoOperationCompleted);
            }
            this.InvokeAsync("GetAnyMatchesInfo", new object[] {
                        contentPoolName,
                        optionalFilter,
                        token}, this.GetAnyMatchesInfoOperationCompleted, userState);
        }
        
        public void GetAnyMatchesInfoAsync(string contentPoolName, string optionalFilter, SessionSecurityToken token) {
            this.GetAnyMatchesInfoAsync(contentPoolName, optionalFilter, token, null);
        }
        
        private void OnGetAnyMatchesInfoOperationCompleted(object arg) {
            if ((this.GetAnyMatchesInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAnyMatchesInfoCompleted(this, new GetAnyMatchesInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/IsMediaSizeQuotaExceeded", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void IsMediaSizeQuotaExceeded(long poolId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool poolIdSpecified, SessionSecurityToken token, out bool IsMediaSizeQuotaExceededResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool IsMediaSizeQuotaExceededResultSpecified) {
            object[] results = this.Invoke("IsMediaSizeQuotaExceeded", new object[] {
                        poolId,
                        poolIdSpecified,
                        token});
            IsMediaSizeQuotaExceededResult = ((bool)(results[0]));
            IsMediaSizeQuotaExceededResultSpecified = ((bool)(results[1]));
        }
        
        public System.IAsyncResult BeginIsMediaSizeQuotaExceeded(long poolId, bool poolIdSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsMediaSizeQuotaExceeded", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, callback, asyncState);
        }
        
        public void EndIsMediaSizeQuotaExceeded(System.IAsyncResult asyncResult, out bool IsMediaSizeQuotaExceededResult, out bool IsMediaSizeQuotaExceededResultSpecified) {
            object[] results = this.EndInvoke(asyncResult);
            IsMediaSizeQuotaExceededResult = ((bool)(results[0]));
            IsMediaSizeQuotaExceededResultSpecified = ((bool)(results[1]));
        }
        
        public void IsMediaSizeQuotaExceededAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token, object userState) {
            if ((this.IsMediaSizeQuotaExceededOperationCompleted == null)) {
                this.IsMediaSizeQuotaExceededOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsMediaSizeQuotaExceededOperationCompleted);
            }
            this.InvokeAsync("IsMediaSizeQuotaExceeded", new object[] {
                        poolId,
                        poolIdSpecified,
                        token}, this.IsMediaSizeQuotaExceededOperationCompleted, userState);
        }
        
        public void IsMediaSizeQuotaExceededAsync(long poolId, bool poolIdSpecified, SessionSecurityToken token) {
            this.IsMediaSizeQuotaExceededAsync(poolId, poolIdSpecified, token, null);
        }
        
        private void OnIsMediaSizeQuotaExceededOperationCompleted(object arg) {
            if ((this.IsMediaSizeQuotaExceededCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsMediaSizeQuotaExceededCompleted(this, new IsMediaSizeQuotaExceededCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/CountUploadableContentPoolInfo", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CountUploadableContentPoolInfo(SessionSecurityToken token, out int CountUploadableContentPoolInfoResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool CountUploadableContentPoolInfoResultSpecified) {
            object[] results = this.Invoke("CountUploadableContentPoolInfo", new object[] {
                        token});
            CountUploadableContentPoolInfoResult = ((int)(results[0]));
            CountUploadableContentPoolInfoResultSpecified = ((bool)(results[1]));
        }
        
        public System.IAsyncResult BeginCountUploadableContentPoolInfo(SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CountUploadableContentPoolInfo", new object[] {
                        token}, callback, asyncState);
        }
        
        public void EndCountUploadableContentPoolInfo(System.IAsyncResult asyncResult, out int CountUploadableContentPoolInfoResult, out bool CountUploadableContentPoolInfoResultSpecified) {
            object[] results = this.EndInvoke(asyncResult);
            CountUploadableContentPoolInfoResult = ((int)(results[0]));
            CountUploadableContentPoolInfoResultSpecified = ((bool)(results[1]));
        }
        
        public void CountUploadableContentPoolInfoAsync(SessionSecurityToken token, object userState) {
            if ((this.CountUploadableContentPoolInfoOperationCompleted == null)) {
                this.CountUploadableContentPoolInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCountUploadableContentPoolInfoOperationCompleted);
            }
            this.InvokeAsync("CountUploadableContentPoolInfo", new object[] {
                        token}, this.CountUploadableContentPoolInfoOperationCompleted, userState);
        }
        
        public void CountUploadableContentPoolInfoAsync(SessionSecurityToken token) {
            this.CountUploadableContentPoolInfoAsync(token, null);
        }
        
        private void OnCountUploadableContentPoolInfoOperationCompleted(object arg) {
            if ((this.CountUploadableContentPoolInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CountUploadableContentPoolInfoCompleted(this, new CountUploadableContentPoolInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetUploadableCont" +
            "entPoolList", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
        public ContentPoolUploadInfo[] GetUploadableContentPoolList(int startIndex, [System.Xml.Serialization.XmlIgnoreAttribute()] bool startIndexSpecified, int endIndex, [System.Xml.Serialization.XmlIgnoreAttribute()] bool endIndexSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("GetUploadableContentPoolList", new object[] {
                        startIndex,
                        startIndexSpecified,
                        endIndex,
                        endIndexSpecified,
                        token});
            return ((ContentPoolUploadInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetUploadableContentPoolList(int startIndex, bool startIndexSpecified, int endIndex, bool endIndexSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUploadableContentPoolList", new object[] {
                        startIndex,
                        startIndexSpecified,
                        endIndex,
                        endIndexSpecified,
                        token}, callback, asyncState);
        }
        
        public ContentPoolUploadInfo[] EndGetUploadableContentPoolList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ContentPoolUploadInfo[])(results[0]));
        }
        
        public void GetUploadableContentPoolListAsync(int startIndex, bool startIndexSpecified, int endIndex, bool endIndexSpecified, SessionSecurityToken token, object userState) {
            if ((this.GetUploadableContentPoolListOperationCompleted == null)) {
                this.GetUploadableContentPoolListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUploadableContentPoolListOperationCompleted);
            }
            this.InvokeAsync("GetUploadableContentPoolList", new object[] {
                        startIndex,
                        startIndexSpecified,
                        endIndex,
                        endIndexSpecified,
                        token}, this.GetUploadableContentPoolListOperationCompleted, userState);
        }
        
        public void GetUploadableContentPoolListAsync(int startIndex, bool startIndexSpecified, int endIndex, bool endIndexSpecified, SessionSecurityToken token) {
            this.GetUploadableContentPoolListAsync(startIndex, startIndexSpecified, endIndex, endIndexSpecified, token, null);
        }
        
        private void OnGetUploadableContentPoolListOperationCompleted(object arg) {
            if ((this.GetUploadableContentPoolListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUploadableContentPoolListCompleted(this, new GetUploadableContentPoolListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetCollectionIn" +
            "foFromId", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CollectionInfo GetCollectionInfoFromId(long collectionId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool collectionIdSpecified, SessionSecurityToken securityToken) {
            object[] results = this.Invoke("GetCollectionInfoFromId", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        securityToken});
            return ((CollectionInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginGetCollectionInfoFromId(long collectionId, bool collectionIdSpecified, SessionSecurityToken securityToken, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCollectionInfoFromId", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        securityToken}, callback, asyncState);
        }
        
        public CollectionInfo EndGetCollectionInfoFromId(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CollectionInfo)(results[0]));
        }
        
        public void GetCollectionInfoFromIdAsync(long collectionId, bool collectionIdSpecified, SessionSecurityToken securityToken, object userState) {
            if ((this.GetCollectionInfoFromIdOperationCompleted == null)) {
                this.GetCollectionInfoFromIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCollectionInfoFromIdOperationCompleted);
            }
            this.InvokeAsync("GetCollectionInfoFromId", new object[] {
                        collectionId,
                        collectionIdSpecified,
                        securityToken}, this.GetCollectionInfoFromIdOperationCompleted, userState);
        }
        
        public void GetCollectionInfoFromIdAsync(long collectionId, bool collectionIdSpecified, SessionSecurityToken securityToken) {
            this.GetCollectionInfoFromIdAsync(collectionId, collectionIdSpecified, securityToken, null);
        }
        
        private void OnGetCollectionInfoFromIdOperationCompleted(object arg) {
            if ((this.GetCollectionInfoFromIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCollectionInfoFromIdCompleted(this, new GetCollectionInfoFromIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/CountPoolCollectionUploadInfo", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CountPoolCollectionUploadInfo([System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)] [System.Xml.Serialization.XmlArrayItemAttribute("long", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays", IsNullable=false)] long[] poolIdList, SessionSecurityToken token, out int CountPoolCollectionUploadInfoResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool CountPoolCollectionUploadInfoResultSpecified) {
            object[] results = this.Invoke("CountPoolCollectionUploadInfo", new object[] {
                        poolIdList,
                        token});
            CountPoolCollectionUploadInfoResult = ((int)(results[0]));
            CountPoolCollectionUploadInfoResultSpecified = ((bool)(results[1]));
        }
        
        public System.IAsyncResult BeginCountPoolCollectionUploadInfo(long[] poolIdList, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CountPoolCollectionUploadInfo", new object[] {
                        poolIdList,
                        token}, callback, asyncState);
        }
        
        public void EndCountPoolCollectionUploadInfo(System.IAsyncResult asyncResult, out int CountPoolCollectionUploadInfoResult, out bool CountPoolCollectionUploadInfoResultSpecified) {
            object[] results = this.EndInvoke(asyncResult);
            CountPoolCollectionUploadInfoResult = ((int)(results[0]));
            CountPoolCollectionUploadInfoResultSpecified = ((bool)(results[1]));
        }
        
        public void CountPoolCollectionUploadInfoAsync(long[] poolIdList, SessionSecurityToken token, object userState) {
            if ((this.CountPoolCollectionUploadInfoOperationCompleted == null)) {
                this.CountPoolCollectionUploadInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCountPoolCollectionUploadInfoOperationCompleted);
            }
            this.InvokeAsync("CountPoolCollectionUploadInfo", new object[] {
                        poolIdList,
                        token}, this.CountPoolCollectionUploadInfoOperationCompleted, userState);
        }
        
        public void CountPoolCollectionUploadInfoAsync(long[] poolIdList, SessionSecurityToken token) {
            this.CountPoolCollectionUploadInfoAsync(poolIdList, token, null);
        }
        
        private void OnCountPoolCollectionUploadInfoOperationCompleted(object arg) {
            if ((this.CountPoolCollectionUploadInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CountPoolCollectionUploadInfoCompleted(this, new CountPoolCollectionUploadInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.renmevik.com/2007/12/LibrayCoreWebServices/ICBSAccessor/GetPoolCollec" +
            "tionUploadInfo", RequestNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", ResponseNamespace="http://www.renmevik.com/2007/12/LibrayCoreWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
        public PoolCollectionUploadInfo[] GetPoolCollectionUploadInfo([System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)] [System.Xml.Serialization.XmlArrayItemAttribute("long", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays", IsNullable=false)] long[] poolIdList, int startIndex, [System.Xml.Serialization.XmlIgnoreAttribute()] bool startIndexSpecified, int endIndex, [System.Xml.Serialization.XmlIgnoreAttribute()] bool endIndexSpecified, SessionSecurityToken token) {
            object[] results = this.Invoke("GetPoolCollectionUploadInfo", new object[] {
                        poolIdList,
                        startIndex,
                        startIndexSpecified,
                        endIndex,
                        endIndexSpecified,
                        token});
            return ((PoolCollectionUploadInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetPoolCollectionUploadInfo(long[] poolIdList, int startIndex, bool startIndexSpecified, int endIndex, bool endIndexSpecified, SessionSecurityToken token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPoolCollectionUploadInfo", new object[] {
                        poolIdList,
                        startIndex,
                        startIndexSpecified,
                        endIndex,
                        endIndexSpecified,
                        token}, callback, asyncState);
        }
        
        public PoolCollectionUploadInfo[] EndGetPoolCollectionUploadInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PoolCollectionUploadInfo[])(results[0]));
        }
        
        public void GetPoolCollectionUploadInfoAsync(long[] poolIdList, int startIndex, bool startIndexSpecified, int endIndex, bool endIndexSpecified, SessionSecurityToken token, object userState) {
            if ((this.GetPoolCollectionUploadInfoOperationCompleted == null)) {
                this.GetPoolCollectionUploadInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPoolCollectionUploadInfoOperationCompleted);
            }
            this.InvokeAsync("GetPoolCollectionUploadInfo", new object[] {
                        poolIdList,
                        startIndex,
                        startIndexSpecified,
                        endIndex,
                        endIndexSpecified,
                        token}, this.GetPoolCollectionUploadInfoOperationCompleted, userState);
        }
        
        public void GetPoolCollectionUploadInfoAsync(long[] poolIdList, int startIndex, bool startIndexSpecified, int endIndex, bool endIndexSpecified, SessionSecurityToken token) {
            this.GetPoolCollectionUploadInfoAsync(poolIdList, startIndex, startIndexSpecified, endIndex, endIndexSpecified, token, null);
        }
        
        private void OnGetPoolCollectionUploadInfoOperationCompleted(object arg) {
            if ((this.GetPoolCollectionUploadInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPoolCollectionUploadInfoCompleted(this, new GetPoolCollectionUploadInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
