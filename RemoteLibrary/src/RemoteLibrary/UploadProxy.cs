namespace RemoteLibrary {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.312")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UploadParams {
        
        private string mediaBaseUploadUriField;
        
        private string thumbnailBaseUploadUriField;
        
        private string uploadAccountField;
        
        private string uploadPasswordField;
        
        private string zipWebServiceUriField;
        
        private string zipWebServiceAccountField;
        
        private string zipWebServicePasswordField;
        
        private string bitsManagementServiceURLField;
        
        private string bitsManagementServiceAccountField;
        
        private string bitsManagementServicePasswordField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)]
        public string MediaBaseUploadUri {
            get {
                return this.mediaBaseUploadUriField;
            }
            set {
                this.mediaBaseUploadUriField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)]
        public string ThumbnailBaseUploadUri {
            get {
                return this.thumbnailBaseUploadUriField;
            }
            set {
                this.thumbnailBaseUploadUriField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string UploadAccount {
            get {
                return this.uploadAccountField;
            }
            set {
                this.uploadAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string UploadPassword {
            get {
                return this.uploadPasswordField;
            }
            set {
                this.uploadPasswordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)]
        public string ZipWebServiceUri {
            get {
                return this.zipWebServiceUriField;
            }
            set {
                this.zipWebServiceUriField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ZipWebServiceAccount {
            get {
                return this.zipWebServiceAccountField;
            }
            set {
                this.zipWebServiceAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ZipWebServicePassword {
            get {
                return this.zipWebServicePasswordField;
            }
            set {
                this.zipWebServicePasswordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BitsManagementServiceURL {
            get {
                return this.bitsManagementServiceURLField;
            }
            set {
                this.bitsManagementServiceURLField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BitsManagementServiceAccount {
            get {
                return this.bitsManagementServiceAccountField;
            }
            set {
                this.bitsManagementServiceAccountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BitsManagementServicePassword {
            get {
                return this.bitsManagementServicePasswordField;
            }
            set {
                this.bitsManagementServicePasswordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.312")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class SessionSecurityToken {
        
        private string idField;
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
}
