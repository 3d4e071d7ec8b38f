namespace PersonalDocumentManage.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int languageIndex {
            get {
                return ((int)(this["languageIndex"]));
            }
            set {
                this["languageIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int sortColumn {
            get {
                return ((int)(this["sortColumn"]));
            }
            set {
                this["sortColumn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool sortReverse {
            get {
                return ((bool)(this["sortReverse"]));
            }
            set {
                this["sortReverse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string defaultDBPath {
            get {
                return ((string)(this["defaultDBPath"]));
            }
            set {
                this["defaultDBPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool unFoldLabels {
            get {
                return ((bool)(this["unFoldLabels"]));
            }
            set {
                this["unFoldLabels"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int recentLibraryNum {
            get {
                return ((int)(this["recentLibraryNum"]));
            }
            set {
                this["recentLibraryNum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int maxOpenFile {
            get {
                return ((int)(this["maxOpenFile"]));
            }
            set {
                this["maxOpenFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool showRecentLabel {
            get {
                return ((bool)(this["showRecentLabel"]));
            }
            set {
                this["showRecentLabel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string userMailbox {
            get {
                return ((string)(this["userMailbox"]));
            }
            set {
                this["userMailbox"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int registrationCode {
            get {
                return ((int)(this["registrationCode"]));
            }
            set {
                this["registrationCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string verificationCode {
            get {
                return ((string)(this["verificationCode"]));
            }
            set {
                this["verificationCode"] = value;
            }
        }
    }
}
