namespace DRAVEVIO.DriveStartup.Implementation.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>DRAVEVIO.WizardEngine.dll</string>
  <string>DRAVEVIO.WizardEngine.Api.dll</string>
  <string>DRAVEVIO.DriveStartup.Utils.dll</string>
  <string>DRAVEVIO.DS.DriveStartup.Core.Api.dll</string>
  <string>DRAVEVIO.DriveStartup.DriveConnectivity.Api.dll</string>
  <string>DRAVEVIO.DriveStartup.DriveConnectivity.dll</string>
  <string>Microsoft.Practices.Prism.PubSubEvents.dll</string>
  <string>Microsoft.Practices.Prism.Composition.dll</string>
  <string>Microsoft.Practices.Prism.SharedInterfaces.dll</string>
  <string>Microsoft.Practices.Prism.Mvvm.dll</string>
  <string>DRAVEVIO.DriveStartup.Commands.dll</string>
  <string>DRAVEVIO.DriveStartup.WpfControls.dll</string>
  <string>DRAVEVIO.DriveStartup.Services.dll</string>
  <string>DRAVEVIO.DriveStartup.Services.Api.dll</string>
  <string>DRAVEVIO.DriveStartup.Components.dll</string>
  <string>DRAVEVIO.DriveStartup.Utils.dll</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection References {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["References"]));
            }
        }
    }
}
