namespace StationMaster.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IC-7300")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string rig_name {
            get {
                return ((string)(this["rig_name"]));
            }
            set {
                this["rig_name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COM3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string rig_port {
            get {
                return ((string)(this["rig_port"]));
            }
            set {
                this["rig_port"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9600")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int rig_baudrate {
            get {
                return ((int)(this["rig_baudrate"]));
            }
            set {
                this["rig_baudrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int rig_databits {
            get {
                return ((int)(this["rig_databits"]));
            }
            set {
                this["rig_databits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int rig_stopbits {
            get {
                return ((int)(this["rig_stopbits"]));
            }
            set {
                this["rig_stopbits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string user_callsign {
            get {
                return ((string)(this["user_callsign"]));
            }
            set {
                this["user_callsign"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string user_name {
            get {
                return ((string)(this["user_name"]));
            }
            set {
                this["user_name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string user_country {
            get {
                return ((string)(this["user_country"]));
            }
            set {
                this["user_country"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime first_load {
            get {
                return ((global::System.DateTime)(this["first_load"]));
            }
            set {
                this["first_load"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://websdr-host.example:8901/original-index.html")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string sdr_url {
            get {
                return ((string)(this["sdr_url"]));
            }
            set {
                this["sdr_url"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool sdr_auto_change_freq {
            get {
                return ((bool)(this["sdr_auto_change_freq"]));
            }
            set {
                this["sdr_auto_change_freq"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool sdr_auto_start {
            get {
                return ((bool)(this["sdr_auto_start"]));
            }
            set {
                this["sdr_auto_start"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool rig_control_enabled {
            get {
                return ((bool)(this["rig_control_enabled"]));
            }
            set {
                this["rig_control_enabled"] = value;
            }
        }
    }
}
