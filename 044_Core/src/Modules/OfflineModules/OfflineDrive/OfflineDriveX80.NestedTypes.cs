using Core.Lib.Interface;
using System;
using System.ComponentModel.Composition;
using cfg = Core.Properties.Settings;
using System.Runtime.ExceptionServices;
using Core.Lib.BaseClass;
using System.Windows;
using Core.Lib;
using Ionic.Zip;
using DRAVEVIO.Drives.DriveBase;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using ActiproSoftware.Windows.Controls.Wizard;
using System.Timers;
using System.Collections.Generic;
using Core.Lib.Events;
using Core.Modules.OfflineModules.OfflineDriveContainer;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IRadiusAuthenticatedDrive
    {
        /// <summary>
        /// Pairs a parameter group with an index. As a struct it is copied by value, and default
        /// equality compares both fields, so two instances with the same group and index count as
        /// equal.
        /// </summary>
        internal struct GrpIndex { public int Group; public int Index; }

        /// <summary>
        /// Like GrpIndex, but BlockGroup marks whether the group is written as a block rather than
        /// entry by entry.
        /// </summary>
        internal struct BlockGrpIndex { public int Group; public bool BlockGroup; public int Index; }

        // Backing delegates of the drive's events.
        private EventHandler<ConnectionChangedEventArgs> connectionChangedHandlers;
        private EventHandler<DriveNotificationEventArgs> notificationHandlers;
        private EventHandler<UserAuthenticationStateChangedEventArgs> userAuthenticationStateChangedHandlers;
        private EventHandler<DriveItemChangedEventArgs> driveItemChangedHandlers;

        /// <summary>
        /// Kind of a source parameter, from the type attribute of the dynamic parameter
        /// description (the five kinds in their order there). Fourth is the option module
        /// (fieldbus) source, whose parameter sets are keyed by the module's value.
        /// </summary>
        internal enum SourceParameterKind { Unknown = 0, First = 1, Second = 2, Third = 3, Fourth = 4, Fifth = 5 }

        /// <summary>
        /// Kind of a pre or post dependency of a source parameter; First is a dependency on another
        /// parameter, given as "group.index".
        /// </summary>
        internal enum DependencyKind { Unknown = 0, First = 1, Second = 2 }

        /// <summary>
        /// Kind of the handling data of a source parameter: First a function, Second a script line,
        /// Third a property line ("description:group.index;...").
        /// </summary>
        internal enum HandlingKind { Unknown = 0, First = 1, Second = 2, Third = 3 }

        /// <summary>
        /// Link type of a language file entry of the table of contents.
        /// </summary>
        internal enum LanguageFileLinkType { Unknown = 0, First = 1, Second = 2 }

        /// <summary>
        /// Pre or post dependency of a source parameter: its kind and its text.
        /// </summary>
        internal struct SourceParameterDependency { public DependencyKind Type; public string Text; }

        /// <summary>
        /// Handling data of a source parameter: its kind and its line.
        /// </summary>
        internal struct SourceParameterHandling { public HandlingKind Type; public string Line; }

        /// <summary>
        /// A source parameter of the dynamic parameter description: a change of its value changes
        /// the drive (parameter sets, language texts, scripts).
        /// </summary>
        internal class DynamicSourceParameter
        {
            public GrpIndex Address;
            public SourceParameterKind Type;
            public SourceParameterDependency PreDependency;
            public SourceParameterDependency PostDependency;
            public SourceParameterHandling Handling;
        }

        /// <summary>
        /// A language file entry of the table of contents: the file (link and the hexadecimal
        /// language id in its name), its category, and the module and variant parameters with the
        /// values it applies to.
        /// </summary>
        internal struct LanguageFileEntry
        {
            public int LinkAddress;
            public string Link;
            public LanguageFileLinkType LinkType;
            public GrpIndex ModuleParameter;
            public GrpIndex VariantParameter;
            public string Category;
            public string VariantRange;
            public string ModuleValue;
        }

        /// <summary>
        /// Reference of a parameter set to the parameter that selects it: its index and the range
        /// of values ("min-max") that select the set.
        /// </summary>
        internal class BlockGroupRef { public int Index; public string Store; }

        /// <summary>
        /// A set of parameters of one group that the drive shows for one value of its source
        /// parameter (the unique instance), or for a value range of another parameter.
        /// </summary>
        public class OfflineDriveParameterGroupViewModelX80
        {
            public int Group;
            public double? UniqueInstance;
            public string ParameterName;
            internal BlockGroupRef ScriptIdentifier;
            public List<OfflineDriveParameterViewModelX80> DynamicParameters = new List<OfflineDriveParameterViewModelX80>();
        }

        /// <summary>
        /// State of a system change read by wIW93jRMDb: the macro (null for the drive itself), the
        /// source parameter's group and index and the parameter found there, the option module's
        /// preferred parameter, and the group's new parameter list; with the lookups that use it.
        /// </summary>
        private sealed class hg
        {
            public IUserParameterSet macro;
            public int g;
            public int i;
            public ParameterViewModel par;
            public GrpIndex optModPrePar;
            public System.Collections.ObjectModel.ObservableCollection<ParameterViewModel> updateGrp;

            public bool ama(IDriveParameterGroup group) => group.Index == g;
            public bool amb(ParameterViewModel parameter) => parameter.Index == i;
            public bool amc(ParameterViewModel parameter) => parameter.Parameter.Index == i;
            public bool alx(IDriveParameterGroup group) => group.Index == g;
            public bool aly(ParameterViewModel parameter) => parameter.Index == i;
            public bool alz(ParameterViewModel parameter) => parameter.Parameter.Index == i;
            public bool amd(ParameterViewModel parameter) => parameter.Index == optModPrePar.Index;
        }

        /// <summary>
        /// The macro's group of a system change read by wIW93jRMDb; amf takes a parameter out of it.
        /// </summary>
        private sealed class hh
        {
            public hg ame;
            public IDriveParameterGroup macrogroup;

            public void amf(int index) => ame.macro.RemoveParameter(macrogroup.Index, index);
        }

        /// <summary>
        /// Restore type of a parameter of the parameter table; text that is not a number gives -1,
        /// as a missing restore type does.
        /// </summary>
        private static int ParseRestoreType(string restoreType) => int.TryParse(restoreType, out int value) ? value : -1;

        // The protector's call proxies.
        private static string VZPKsGUxclMfyfM7N4AY(int id) => btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        private static IDriveParameter ParameterOf(ParameterViewModel p) => p.Parameter;
        private static int IndexOfParameter(IDriveParameter p) => p.Index;
        private static int GroupOfParameter(IDriveParameter p) => p.Group;
        private static object ValueOfViewModel(ParameterViewModel p) => p.ValueAsObject;
        private static double ConvertToDouble(object value) => Convert.ToDouble(value);
        private static bool MoveNextOf(System.Collections.IEnumerator e) => e.MoveNext();
        private static void DisposeOf(IDisposable d) => d.Dispose();
        private static bool IsNullOrEmptyText(string s) => string.IsNullOrEmpty(s);
        private static IDriveParameterGroup GroupOfSet(IUserParameterSet set, int group) => set.GetGroup(group);
        private static int GroupOfViewModel(ParameterViewModel p) => p.Group;
        private static ParameterList ParameterListOf(IDriveParameter p) => p.ParameterList;
        private static void SetParameterListOf(DriveParameter p, ParameterList list) => p.ParameterList = list;
        private static ValueListItem[] ToValueListArray(List<ValueListItem> values) => values.ToArray();
        private static void SetParentParameterSourceOf(ParameterViewModel p, IDriveParameterSource source) => p.ParentParameterSource = source;
        private static object DefaultValueOf(IDriveParameter p) => p.DefaultValue;
        private static object CopyOfValue(object value) => Core.Lib.Utils.Helpers.GetCopy(value);
        private static void SetParameterValueOf(IDriveParameter p, object value) => p.Value = value;
        private static bool AddParameterToSet(IUserParameterSet set, int group, ParameterViewModel p) => set.AddParamter(group, p);
        private static void SetIsDummyOf(ParameterViewModel p, bool isDummy) => p.IsDummy = isDummy;
        private static void ClearViewModelList(ICollection<ParameterViewModel> list) => list.Clear();
        private static void ClearGroupParameterList(IDriveParameterGroup group) => group.ParameterList.Clear();
        private static double PowerOf(double x, double y) => Math.Pow(x, y);
        private static double RoundOf(double x) => Math.Round(x);
        private static IUserParameterSet ParameterSetOfSource(OfflineDriveParameterSourceX80 source, int index) => source.GetParameterSet(index);
        private static int ParameterSetIndexOf(IDriveParameter p) => p.ParameterSetIndex;
        private static string RuleOfDependency(SourceDependency d) => d.rule;
        private static string DataOfDependency(SourceDependency d) => d.data;
        private static string TypeOfHandling(HandlingDataElement h) => h.type;
        private static string DataOfHandling(HandlingDataElement h) => h.data;
    }
}
