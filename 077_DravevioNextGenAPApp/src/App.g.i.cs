namespace Dravevio.NextGenAP.App {
    
    
    public class DriveSettings {
        
        public readonly string DriveId;

        public readonly string ApBlockFileId;

        public readonly string ApFileId;

        private bool private_IsConnected;

        private bool private_BlocksLoaded;

        private string private_DriveName;

        private int private_Channel;

        private int private_DriveNode;

        private bool private_IsDemoMode;

        private uint private_ApEngineVersion;

        private uint private_BlockLibVersion;
        
        public bool IsConnected {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_IsConnected;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_IsConnected = value;
            }
        }
        
        public bool BlocksLoaded {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_BlocksLoaded;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_BlocksLoaded = value;
            }
        }
        
        public string DriveName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_DriveName;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_DriveName = value;
            }
        }
        
        public int Channel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_Channel;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_Channel = value;
            }
        }
        
        public int DriveNode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_DriveNode;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_DriveNode = value;
            }
        }
        
        public bool IsDemoMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_IsDemoMode;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_IsDemoMode = value;
            }
        }
        
        public uint ApEngineVersion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_ApEngineVersion;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_ApEngineVersion = value;
            }
        }
        
        public uint BlockLibVersion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_BlockLibVersion;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_BlockLibVersion = value;
            }
        }
    }
}
namespace Dravevio.NextGenAP.App.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                if ((global::Dravevio.NextGenAP.App.Properties.Resources.resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dravevio.NextGenAP.App.Properties.Resources", global::System.Type.GetTypeFromHandle(typeof(Resources).TypeHandle).Assembly);
                    global::Dravevio.NextGenAP.App.Properties.Resources.resourceMan = temp;
                }
                return global::Dravevio.NextGenAP.App.Properties.Resources.resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::Dravevio.NextGenAP.App.Properties.Resources.resourceCulture;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                global::Dravevio.NextGenAP.App.Properties.Resources.resourceCulture = value;
            }
        }
    }
}
namespace Dravevio.NextGenAP.App.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0." +
        "0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance;
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Settings() {
        }
        
        public static Settings Default {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::Dravevio.NextGenAP.App.Properties.Settings.defaultInstance;
            }
        }
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Settings() {
            global::Dravevio.NextGenAP.App.Properties.Settings.defaultInstance = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));
        }
    }
}

namespace Dravevio.NextGenAP.App.Models {
    
    
    /// <summary>
    /// BlockFileImportResult
    /// </summary>
    public class BlockFileImportResult {
        
        private global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.BlockElements.BlockElement> private_Blocks;

        private global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.Abstract.BaseBlockIoElement> private_SystemInputs;

        private global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.Abstract.BaseDiagramOutputElement> private_SystemOutputs;

        private global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.SequenceElements.SequenceStateElement> private_States;

        private global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.Abstract.BaseDiagramOutputElement> private_StateTransitionOutputs;

        private bool private_SequenceProgrammingSupported;
        
        public global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.BlockElements.BlockElement> Blocks {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_Blocks;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_Blocks = value;
            }
        }
        
        public global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.Abstract.BaseBlockIoElement> SystemInputs {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_SystemInputs;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_SystemInputs = value;
            }
        }
        
        public global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.Abstract.BaseDiagramOutputElement> SystemOutputs {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_SystemOutputs;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_SystemOutputs = value;
            }
        }
        
        public global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.SequenceElements.SequenceStateElement> States {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_States;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_States = value;
            }
        }
        
        public global::System.Collections.Generic.IEnumerable<global::Dravevio.NextGenAP.Controls.Abstract.BaseDiagramOutputElement> StateTransitionOutputs {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_StateTransitionOutputs;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_StateTransitionOutputs = value;
            }
        }
        
        public bool SequenceProgrammingSupported {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.private_SequenceProgrammingSupported;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.private_SequenceProgrammingSupported = value;
            }
        }
    }
}
