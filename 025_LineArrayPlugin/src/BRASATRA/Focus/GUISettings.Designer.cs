namespace BRASATRA.Focus {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "1" +
        "5.5.0.0")]
    internal sealed class GuiSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static GuiSettings defaultInstance = ((GuiSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new GuiSettings())));
        
        public static GuiSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DockingLayoutExt {
            get {
                return ((string)(this["DockingLayoutExt"]));
            }
            set {
                this["DockingLayoutExt"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ResetRequested {
            get {
                return ((bool)(this["ResetRequested"]));
            }
            set {
                this["ResetRequested"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PersistentFormStates {
            get {
                return ((string)(this["PersistentFormStates"]));
            }
            set {
                this["PersistentFormStates"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TopviewColorLegendOpen {
            get {
                return ((bool)(this["TopviewColorLegendOpen"]));
            }
            set {
                this["TopviewColorLegendOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TopviewOverviewOpen {
            get {
                return ((bool)(this["TopviewOverviewOpen"]));
            }
            set {
                this["TopviewOverviewOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SideviewColorLegendOpen {
            get {
                return ((bool)(this["SideviewColorLegendOpen"]));
            }
            set {
                this["SideviewColorLegendOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RiggingEnabled {
            get {
                return ((bool)(this["RiggingEnabled"]));
            }
            set {
                this["RiggingEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SecondaryPropertiesEnabled {
            get {
                return ((bool)(this["SecondaryPropertiesEnabled"]));
            }
            set {
                this["SecondaryPropertiesEnabled"] = value;
            }
        }
    }
}
