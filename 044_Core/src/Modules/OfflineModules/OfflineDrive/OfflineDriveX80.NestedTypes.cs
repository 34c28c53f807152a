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
        private EventHandler<ConnectionChangedEventArgs> GmwAqsrWr7;
        private EventHandler<DriveNotificationEventArgs> zjRAVh8ats;
        private EventHandler<UserAuthenticationStateChangedEventArgs> p7CAoYdvhU;
        private EventHandler<DriveItemChangedEventArgs> cIMAbJjcbC;

        /// <summary>
        /// Kind of a source parameter, from the type attribute of the dynamic parameter
        /// description (the five kinds in their order there). Fourth is the option module
        /// (fieldbus) source, whose parameter sets are keyed by the module's value.
        /// </summary>
        internal enum M2EFn4mY3Qt6JcPBlW { Unknown = 0, First = 1, Second = 2, Third = 3, Fourth = 4, Fifth = 5 }

        /// <summary>
        /// Kind of a pre or post dependency of a source parameter; First is a dependency on another
        /// parameter, given as "group.index".
        /// </summary>
        internal enum rDG1gQSugWVhdkWaoW { Unknown = 0, First = 1, Second = 2 }

        /// <summary>
        /// Kind of the handling data of a source parameter: First a function, Second a script line,
        /// Third a property line ("description:group.index;...").
        /// </summary>
        internal enum beWUv0hrKWHUwZ2YbM { Unknown = 0, First = 1, Second = 2, Third = 3 }

        /// <summary>
        /// Link type of a language file entry of the table of contents.
        /// </summary>
        internal enum BSwsTsJ2CUUOTvfXsL { Unknown = 0, First = 1, Second = 2 }

        /// <summary>
        /// Pre or post dependency of a source parameter: its kind and its text.
        /// </summary>
        internal struct qZj3P1iD8XNEqsrAFZ { public rDG1gQSugWVhdkWaoW Type; public string MbR4yUZ2EDO; }

        /// <summary>
        /// Handling data of a source parameter: its kind and its line.
        /// </summary>
        internal struct iT2qpAc9V9AaN107kt { public beWUv0hrKWHUwZ2YbM Type; public string te24yzgMVEi; }

        /// <summary>
        /// A source parameter of the dynamic parameter description: a change of its value changes
        /// the drive (parameter sets, language texts, scripts).
        /// </summary>
        internal class sDaubQs6N1ZOnCwStM
        {
            public GrpIndex BtQ4aWRtIkF;
            public M2EFn4mY3Qt6JcPBlW Type;
            public qZj3P1iD8XNEqsrAFZ FgW4a4pknM2;
            public qZj3P1iD8XNEqsrAFZ eQW4aKoi9OW;
            public iT2qpAc9V9AaN107kt xCx4aeDqEbl;
        }

        /// <summary>
        /// A language file entry of the table of contents: the file (link and the hexadecimal
        /// language id in its name), its category, and the module and variant parameters with the
        /// values it applies to.
        /// </summary>
        internal struct yRBjhffXJb29DDSB4a
        {
            public int j3N4amHjbxY;
            public string uMi4aXtWaTT;
            public BSwsTsJ2CUUOTvfXsL pfM4atBIywe;
            public GrpIndex Ehv4aSwPAgV;
            public GrpIndex olj4ayQDtmK;
            public string Seb4aYCaUY0;
            public string Ea74aaLrrd0;
            public string mD84auaUppk;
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
        private static int Rhj9iA4d5S(string restoreType) => int.TryParse(restoreType, out int value) ? value : -1;

        // The protector's call proxies.
        private static string VZPKsGUxclMfyfM7N4AY(int id) => btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        private static IDriveParameter LE9nUfUc1gmbIaMUeK8n(ParameterViewModel p) => p.Parameter;
        private static int YUm65uUcAUfPt6FneWKJ(IDriveParameter p) => p.Index;
        private static int aJ5fDlUgfwbgL6PUf2oL(IDriveParameter p) => p.Group;
        private static object ggj8EMUgudXaQeT59Mff(ParameterViewModel p) => p.ValueAsObject;
        private static double pcdw09UcnF9NwEmQ8Tpk(object value) => Convert.ToDouble(value);
        private static bool IlS8k3UcU3iAT35JITdw(System.Collections.IEnumerator e) => e.MoveNext();
        private static void A3MSIlUcBa5wTl7kaiir(IDisposable d) => d.Dispose();
        private static bool rC78uLUxx4ZvoLKeCEuu(string s) => string.IsNullOrEmpty(s);
        private static IDriveParameterGroup A8mCemUghPjKyyf5NRCe(IUserParameterSet set, int group) => set.GetGroup(group);
        private static int VvHAxbUcTyJCGaAihgEr(ParameterViewModel p) => p.Group;
        private static ParameterList l4PFohUgd67sWmTOERZ8(IDriveParameter p) => p.ParameterList;
        private static void laIJmCUggSuWjA7FVNkk(DriveParameter p, ParameterList list) => p.ParameterList = list;
        private static ValueListItem[] vGPldLUgcLIn4627UulR(List<ValueListItem> values) => values.ToArray();
        private static void uA1rpqUxE9Cq2RFxvgQh(ParameterViewModel p, IDriveParameterSource source) => p.ParentParameterSource = source;
        private static object lMdBjxUgrZCi7Nikspcm(IDriveParameter p) => p.DefaultValue;
        private static object bpcKMXUgKRBCOSJZnyix(object value) => Core.Lib.Utils.Helpers.GetCopy(value);
        private static void YdKdVkUge4sFhlBfQdQ4(IDriveParameter p, object value) => p.Value = value;
        private static bool e7gWK2UgQYcYJdRsee05(IUserParameterSet set, int group, ParameterViewModel p) => set.AddParamter(group, p);
        private static void U6WRkXUgandeDF547RKs(ParameterViewModel p, bool isDummy) => p.IsDummy = isDummy;
        private static void VFLiFiUgMOWgnIfJJc3U(ICollection<ParameterViewModel> list) => list.Clear();
        private static void OcCi35UgLITjP82F2o0W(IDriveParameterGroup group) => group.ParameterList.Clear();
        private static double xvZbi7UgtFdnMPda2TV6(double x, double y) => Math.Pow(x, y);
        private static double zoR0BMUgssKyAhrPKoa2(double x) => Math.Round(x);
        private static IUserParameterSet jjgPDWUgVvBdLNnGsyo2(OfflineDriveParameterSourceX80 source, int index) => source.GetParameterSet(index);
        private static int HX5iUEUgDqDTuA25oOLs(IDriveParameter p) => p.ParameterSetIndex;
        private static string O4gK5wUgBYhTtws95GFY(SourceDependency d) => d.rule;
        private static string YGqBJ2Ug8V2NoBnEvBSY(SourceDependency d) => d.data;
        private static string PKkhoeUg7eU5yePVYXCD(HandlingDataElement h) => h.type;
        private static string qqy9scUgvZScRexdWXLx(HandlingDataElement h) => h.data;
    }
}
