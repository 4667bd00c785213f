namespace RemoteSecurity {
    // Data types and completion callbacks of BasicHttpBinding_ILogin and BasicHttpBinding_IUploadNotifier, as wsdl.exe
    // gives them.

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://www.renmevik.com/2008/04/SecurityWebServices")]
    public class CBSAccessInfo {
        public string SecurityToken { get; set; }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://www.renmevik.com/2008/04/SecurityWebServices")]
    public class UploadNotificationContent {
        public string Message { get; set; }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://www.renmevik.com/2008/04/SecurityWebServices")]
    public enum UploadStatus { Started, Completed, Failed }

    public delegate void GetCBSAccessInfoCompletedEventHandler(object sender, GetCBSAccessInfoCompletedEventArgs e);

    public class GetCBSAccessInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCBSAccessInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public CBSAccessInfo Result { get { RaiseExceptionIfNecessary(); return (CBSAccessInfo)results[0]; } }
    }

    public delegate void NotifyCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
