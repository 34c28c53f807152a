/*
 * Pairs a data item with an offline and an online parameter view model and exposes the offline
 * value as text or as an object, optionally falling back to the online value when the offline one
 * is blank. DriveAddress, Group, Index and ParameterType are plain settable properties that only
 * store what callers assign.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;

namespace Core.Modules.CustomParameterBrowser
{
    public class VirtualParameterAdapter
    {
        private readonly IDataItem _Item;

        public VirtualParameterAdapter(IDataItem item)
        {
            _Item = item;
        }
        /// <summary>
        /// The server item behind the parameter; its polling stops when the set is disposed.
        /// </summary>
        public IDataItem Item => _Item;

        public string DriveAddress { get; set; }
        public int Group { get; set; }
        public bool IfEmptyGetOnlineValue { get; set; }
        public int Index { get; set; }

        public ParameterViewModel OfflineParameterViewModel { get; set; }
        /// <summary>
        /// Returns the offline value's text. When that text is null or whitespace and
        /// IfEmptyGetOnlineValue is set, the online value's text is used instead, or string.Empty
        /// if there is no online value. For example, with offline "  ", the flag true and online 5,
        /// the result is "5".
        /// </summary>
        public string OfflineValue
        {
            get
            {
                if (OfflineParameterViewModel != null)
                {
                    var s = OfflineParameterViewModel?.ValueAsObject?.ToString();
                    if (string.IsNullOrWhiteSpace(s))
                    {
                        if (IfEmptyGetOnlineValue && OnlineParameterViewModel?.ValueAsObject != null)
                            return OnlineParameterViewModel.ValueAsObject.ToString();

                        return string.Empty;
                    }

                    return OfflineParameterViewModel.ValueAsObject.ToString();
                }
                return string.Empty;
            }
            // Writes straight to the offline view model, so OfflineParameterViewModel must be
            // assigned before this setter is used.
            set => OfflineParameterViewModel.ValueAsObject = value;
        }

        /// <summary>
        /// Makes the same choice as OfflineValue but returns the underlying objects without
        /// converting them, so the example above yields the integer 5. Blank or missing values come
        /// back as string.Empty, never null.
        /// </summary>
        public object OfflineValueObject
        {
            get
            {
                if (OfflineParameterViewModel != null)
                {
                    var s = OfflineParameterViewModel?.ValueAsObject?.ToString();
                    if (string.IsNullOrWhiteSpace(s))
                    {
                        if (IfEmptyGetOnlineValue && OnlineParameterViewModel?.ValueAsObject != null)
                            return OnlineParameterViewModel.ValueAsObject;

                        return string.Empty;
                    }

                    return OfflineParameterViewModel.ValueAsObject;
                }
                return string.Empty;
            }
        }
        public ParameterViewModel OnlineParameterViewModel { get; set; }
      
        public string ParameterType { get; set; }
    }
}
