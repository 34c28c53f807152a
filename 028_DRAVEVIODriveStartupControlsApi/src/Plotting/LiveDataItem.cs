/*
 * Plots a drive parameter as a live curve. Producers call AddXY to append points, readers take a
 * snapshot through NewData, and Flush clears both the base state and the buffered points. Every
 * access to the point buffer goes through one lock shared by all instances. While ForceDisable is
 * set, Enabled reads false and ignores writes. The translated display name combines the parameter
 * name from the translations provider with a signal property name built from DataBinding and Bit.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.WizardEngine.Api;
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    [Serializable]
    [ProtoContract]
    public partial class LiveDataItem : DataItem
    {
        /// <summary>
        /// Static, so this one lock serializes point access across every LiveDataItem, not just
        /// within one instance.
        /// </summary>
        private static readonly object s_syncRoot = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveDataItem()
        {
        }

        public LiveDataItem(string displayName, ParameterAddress parameterAddress)
            : base(displayName)
        {
            m_parameterAddress = parameterAddress;
        }

        /// <summary>
        /// Tag 101 matches LDITags.DataBinding. The binding string is the key for the provider
        /// lookup and for building the signal property name.
        /// </summary>
        [Editor("DRAVEVIO.DriveStartup.Controls.Parameters.DataBindingEditor, DRAVEVIO.DriveStartup.Controls", typeof(UITypeEditor)), TypeConverter("DRAVEVIO.DriveStartup.Components, DRAVEVIO.DriveStartup.Components"), ProtoMember(101)]
        public string DataBinding { get; set; }

        public override bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // While ForceDisable is true, the item reads as disabled whatever the base holds.
                if (ForceDisable)
                {
                    return false;
                }
                return base.Enabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Writes are dropped, not stored, so clearing ForceDisable later exposes the base
                // value from before it was set.
                if (ForceDisable)
                {
                    return;
                }
                base.Enabled = value;
            }
        }

        public override CurvePoint[] NewData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (s_syncRoot)
                {
                    // Snapshot taken under the lock, so it cannot interleave with AddXY or Flush.
                    return m_data.ToArray();
                }
            }
        }

        /// <summary>
        /// Serialized as tag 102, the same value as LDITags.BadDataBinding.
        /// </summary>
        [ProtoMember(102)]
        internal bool ForceDisable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddXY(double x, double y)
        {
            // Uses the same lock as NewData and Flush, so no point is added while the buffer is
            // read or cleared.
            lock (s_syncRoot)
            {
                m_data.Add(x, y);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Clone()
        {
            LiveDataItem liveDataItem = new LiveDataItem(DisplayName, m_parameterAddress)
            {
                Bit = Bit,
                Color = Color,
                Current = Current,
                CurrentIndex = CurrentIndex,
                Offset = Offset,
                Scale = Scale
            };
            if (ConfigpkgTranslations != null)
            {
                liveDataItem.ConfigpkgTranslations.AddRange(ConfigpkgTranslations);
            }
            liveDataItem.DriveLanguageTranslationsProvider = DriveLanguageTranslationsProvider;
            liveDataItem.m_data.AddRange(Data);
            liveDataItem.Flush();
            // Set after Flush. ForceDisable is not copied, so it is false on the clone and the
            // setter stores this value.
            liveDataItem.Enabled = Enabled;
            liveDataItem.DisplayFormat = DisplayFormat;
            liveDataItem.BufferSize = BufferSize;
            liveDataItem.DataBinding = DataBinding;
            return liveDataItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string FetchDriveLanguageSignalTranslation()
        {
            string bitSuffix;
            // A negative Bit gives no suffix; otherwise the bit number is appended, e.g. Bit 3
            // gives ".3".
            if (Bit < 0)
            {
                bitSuffix = string.Empty;
            }
            else
            {
                bitSuffix = $".{Bit}";
            }
            // A null provider, or no item for the current drive language, leads to the empty
            // string below.
            IParameterSourceItem parameterSourceItem = DriveLanguageTranslationsProvider?.GetParameterItem(DataBinding, (DriveLanguageEnum)CurrentDriveLanguageEnum);
            if (parameterSourceItem?.Parameter != null)
            {
                // Board, name and suffix joined by commas, e.g. "B,Speed,.3"; when Bit is negative
                // the text ends in a comma.
                return $"{parameterSourceItem.Parameter.Address.BoardIdentyfier},{parameterSourceItem.Name},{bitSuffix}";
            }
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string FetchSignalTranslationPropertyName()
        {
            return FetchSignalTranslationPropertyName(DataBinding, Bit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string FetchTranslatedDisplayName()
        {
            // Both translation keys are recomputed on each call and passed with the display name
            // to FetchTranslatedText.
            return FetchTranslatedText(DisplayName, FetchDriveLanguageSignalTranslation(), FetchSignalTranslationPropertyName());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Flush()
        {
            bool lockTaken = false;
            try
            {
                // Works like a lock statement: lockTaken makes Exit run only if Enter succeeded,
                // and base.Flush also runs under the lock.
                Monitor.Enter(s_syncRoot, ref lockTaken);

                base.Flush();

                m_data.Clear();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(s_syncRoot);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IfTranslationIdMatch(string translationId)
        {
            // Only ids beginning with "$Source" can match; null, blank or other ids return false
            // before any comparison.
            if (string.IsNullOrWhiteSpace(translationId) || !translationId.StartsWith("$Source"))
            {
                return false;
            }
            return string.Equals(FetchSignalTranslationPropertyName(DataBinding, Bit), translationId);
        }

        /// <summary>
        /// The constants equal the ProtoMember tags above: 101 is DataBinding's tag and 102 is
        /// ForceDisable's.
        /// </summary>
        public class LDITags
        {
            public const int BadDataBinding = 102;

            public const int DataBinding = 101;
        }
    }
}
