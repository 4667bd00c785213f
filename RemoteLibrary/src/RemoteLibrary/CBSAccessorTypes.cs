namespace RemoteLibrary {
    // Data types and completion callbacks of BasicHttpBinding_ICBSAccessor, as wsdl.exe gives them; members in
    // the order of the service's data contracts.

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class UploaderSettings {
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class MatchInfo {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class ContentPoolUploadInfo {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class CollectionInfo {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class PoolCollectionUploadInfo {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace="http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class KeywordTemplatesUploaderInfo {
    }

    public delegate void DeleteMatchCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void AssignMatchToCollectionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void SetZipFileDownloadURLCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetUploadParamsCompletedEventHandler(object sender, GetUploadParamsCompletedEventArgs e);

    public class GetUploadParamsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetUploadParamsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UploadParams Result { get { RaiseExceptionIfNecessary(); return (UploadParams)results[0]; } }
    }

    public delegate void GetKeywordTemplateForPoolCompletedEventHandler(object sender, GetKeywordTemplateForPoolCompletedEventArgs e);

    public class GetKeywordTemplateForPoolCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetKeywordTemplateForPoolCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public KeywordTemplatesUploaderInfo Result { get { RaiseExceptionIfNecessary(); return (KeywordTemplatesUploaderInfo)results[0]; } }
    }

    public delegate void GetKeywordTemplateForCollectionCompletedEventHandler(object sender, GetKeywordTemplateForCollectionCompletedEventArgs e);

    public class GetKeywordTemplateForCollectionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetKeywordTemplateForCollectionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public KeywordTemplatesUploaderInfo Result { get { RaiseExceptionIfNecessary(); return (KeywordTemplatesUploaderInfo)results[0]; } }
    }

    public delegate void CreateDCPRedirectLinkCompletedEventHandler(object sender, CreateDCPRedirectLinkCompletedEventArgs e);

    public class CreateDCPRedirectLinkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal CreateDCPRedirectLinkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { RaiseExceptionIfNecessary(); return (string)results[0]; } }
    }

    public delegate void IsTokenStillValidCompletedEventHandler(object sender, IsTokenStillValidCompletedEventArgs e);

    public class IsTokenStillValidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal IsTokenStillValidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
        public bool ResultSpecified { get { RaiseExceptionIfNecessary(); return (bool)results[1]; } }
    }

    public delegate void GetUploaderSettingsCompletedEventHandler(object sender, GetUploaderSettingsCompletedEventArgs e);

    public class GetUploaderSettingsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetUploaderSettingsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UploaderSettings Result { get { RaiseExceptionIfNecessary(); return (UploaderSettings)results[0]; } }
    }

    public delegate void GetMatchesInfoCompletedEventHandler(object sender, GetMatchesInfoCompletedEventArgs e);

    public class GetMatchesInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetMatchesInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public MatchInfo[] Result { get { RaiseExceptionIfNecessary(); return (MatchInfo[])results[0]; } }
    }

    public delegate void GetAnyMatchesInfoCompletedEventHandler(object sender, GetAnyMatchesInfoCompletedEventArgs e);

    public class GetAnyMatchesInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetAnyMatchesInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public MatchInfo[] Result { get { RaiseExceptionIfNecessary(); return (MatchInfo[])results[0]; } }
    }

    public delegate void IsMediaSizeQuotaExceededCompletedEventHandler(object sender, IsMediaSizeQuotaExceededCompletedEventArgs e);

    public class IsMediaSizeQuotaExceededCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal IsMediaSizeQuotaExceededCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { RaiseExceptionIfNecessary(); return (bool)results[0]; } }
        public bool ResultSpecified { get { RaiseExceptionIfNecessary(); return (bool)results[1]; } }
    }

    public delegate void CountUploadableContentPoolInfoCompletedEventHandler(object sender, CountUploadableContentPoolInfoCompletedEventArgs e);

    public class CountUploadableContentPoolInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal CountUploadableContentPoolInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public int Result { get { RaiseExceptionIfNecessary(); return (int)results[0]; } }
        public bool ResultSpecified { get { RaiseExceptionIfNecessary(); return (bool)results[1]; } }
    }

    public delegate void GetUploadableContentPoolListCompletedEventHandler(object sender, GetUploadableContentPoolListCompletedEventArgs e);

    public class GetUploadableContentPoolListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetUploadableContentPoolListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public ContentPoolUploadInfo[] Result { get { RaiseExceptionIfNecessary(); return (ContentPoolUploadInfo[])results[0]; } }
    }

    public delegate void GetCollectionInfoFromIdCompletedEventHandler(object sender, GetCollectionInfoFromIdCompletedEventArgs e);

    public class GetCollectionInfoFromIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetCollectionInfoFromIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public CollectionInfo Result { get { RaiseExceptionIfNecessary(); return (CollectionInfo)results[0]; } }
    }

    public delegate void CountPoolCollectionUploadInfoCompletedEventHandler(object sender, CountPoolCollectionUploadInfoCompletedEventArgs e);

    public class CountPoolCollectionUploadInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal CountPoolCollectionUploadInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public int Result { get { RaiseExceptionIfNecessary(); return (int)results[0]; } }
        public bool ResultSpecified { get { RaiseExceptionIfNecessary(); return (bool)results[1]; } }
    }

    public delegate void GetPoolCollectionUploadInfoCompletedEventHandler(object sender, GetPoolCollectionUploadInfoCompletedEventArgs e);

    public class GetPoolCollectionUploadInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        internal GetPoolCollectionUploadInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public PoolCollectionUploadInfo[] Result { get { RaiseExceptionIfNecessary(); return (PoolCollectionUploadInfo[])results[0]; } }
    }
}
