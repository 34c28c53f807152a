/*
 * Backs the control panel preview window. It holds a list of TextViewModel items supplied through
 * SetItems and groups them by TextItemType into contact info, fault, warning and generic events.
 * From those groups it builds the label, title lines and description the window binds to.
 * Visibility and selection properties are recomputed on every read from Items and two private
 * flags that the setters keep opposite to each other. Each change to Items or to a selection
 * raises PropertyChanged for the dependent properties so bindings re-read them, and the label is
 * shortened to a pixel width measured with System.Drawing.
 */
using ActiproSoftware.Windows.Input;

using Core.UserControls;

using LocalizationEditor.Views;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace LocalizationEditor.ViewModels.Factories
{
    /// <summary>
    /// Класс контролла предпросмотра панели управления
    /// </summary>
    public partial class ControlPanelPreviewWindowProvider : BaseWindowProvider<ControlPanelPreviewWindow>
    {
        /// <summary>
        /// Команда закрытия
        /// </summary>
        public DelegateCommand<object> CloseCommand
        {
            get => closeCommand;
            // The setter raises PropertyChanged only when a different command instance is
            // assigned.
            private set
            {
                if (closeCommand == value)
                    return;

                closeCommand = value;
                OnPropertyChanged(nameof(CloseCommand));
            }
        }
        /// <summary>
        /// CanClose reads this value, so any non-empty text blocks the close command; ClearError
        /// empties it before the window is shown.
        /// </summary>
        public string Error
        {
            get => error;
            set
            {
                if (error == value)
                    return;

                base.SetField(ref error, value, nameof(Error));
                OnPropertyChanged(nameof(Error));
            }
        }
        /// <summary>
        /// True only when a ContactInfo item exists and its shown text (NewText, or DefaultText
        /// when NewText is blank) is not whitespace.
        /// </summary>
        public bool IsContactInfoVisible
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                return HasContactInfo() && !string.IsNullOrWhiteSpace(TextPreviewContactInfo);

            }
        }
        /// <summary>
        /// Contact info forces this to true even when there are no fault events; otherwise it
        /// depends on a FaultEvent item being present.
        /// </summary>
        public bool IsFaultInfoVisible
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                if ((Items?.Count >= 1) == false)
                    return false;

                if (IsContactInfoVisible == true)
                    return true;

                return HasFaultEvents();
            }
        }
        /// <summary>
        /// The getter ANDs the stored flag with IsFaultInfoVisible, so a stale true flag reads as
        /// false once fault info is hidden.
        /// </summary>
        public bool IsSelectedAsFault
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                return IsFaultInfoVisible && isSelectedAsFault;
            }
            set
            {
                if (isSelectedAsFault == value)
                    return;

                // Clearing is refused when the warning option is not visible, which keeps at least
                // one of the two options selected; setting true clears the warning flag.
                if (value == false && IsSelectedAsWarningVisible == false)
                    return;

                isSelectedAsFault = value;
                OnPropertyChanged(nameof(IsSelectedAsFault));

                isSelectedAsWarning = !value;
                OnPropertyChanged(nameof(IsSelectedAsWarning));

                // The preview texts depend on which option is selected, so they are re-notified
                // after both flags change.
                OnPropertyChanged(nameof(TextPreviewLabel));
                OnPropertyChanged(nameof(TextPreviewLine1));
                OnPropertyChanged(nameof(TextPreviewLine2));
                OnPropertyChanged(nameof(TextPreviewDescription));
            }
        }
        /// <summary>
        /// Hidden whenever contact info is shown, because the contact view takes the place of the
        /// fault/warning choice.
        /// </summary>
        public bool IsSelectedAsFaultVisible
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                if (IsContactInfoVisible == true)
                    return false;

                return Items?.Count >= 1 && HasFaultEvents();
            }
        }
        public bool IsSelectedAsWarning
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                return IsWarningInfoVisible && isSelectedAsWarning;
            }
            set
            {
                if (isSelectedAsWarning == value)
                    return;

                // Mirrors the IsSelectedAsFault setter: the warning option can only be turned off
                // when the fault option is available to take over.
                if (value == false && IsSelectedAsFaultVisible == false)
                    return;

                isSelectedAsWarning = value;
                OnPropertyChanged(nameof(IsSelectedAsWarning));

                isSelectedAsFault = !value;
                OnPropertyChanged(nameof(IsSelectedAsFault));

                OnPropertyChanged(nameof(TextPreviewLabel));
                OnPropertyChanged(nameof(TextPreviewLine1));
                OnPropertyChanged(nameof(TextPreviewLine2));
                OnPropertyChanged(nameof(TextPreviewDescription));
            }
        }
        /// <summary>
        /// Same test as IsWarningInfoVisible; the two names are bound separately but currently
        /// agree in every case.
        /// </summary>
        public bool IsSelectedAsWarningVisible
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                return Items?.Count >= 1 && HasWarningEvents();
            }
        }
        public bool IsWarningInfoVisible
        {
            get
            {
                if (Items?.Count <= 0)
                    return false;

                return Items?.Count >= 1 && HasWarningEvents();
            }
        }

        /// <summary>
        /// The setter notifies every derived text and visibility property, because all of them are
        /// computed from this list.
        /// </summary>
        public List<TextViewModel> Items
        {
            get => itemList;
            private set
            {
                if (itemList == value)
                    return;

                itemList = value;
                OnPropertyChanged(nameof(Items));
                OnPropertyChanged(nameof(TextPreviewContactInfo));
                OnPropertyChanged(nameof(TextPreviewDescription));
                OnPropertyChanged(nameof(TextPreviewLabel));
                OnPropertyChanged(nameof(TextPreviewLine1));
                OnPropertyChanged(nameof(TextPreviewLine2));
                OnPropertyChanged(nameof(IsContactInfoVisible));
                OnPropertyChanged(nameof(IsSelectedAsFault));
                OnPropertyChanged(nameof(IsSelectedAsWarning));
                OnPropertyChanged(nameof(IsFaultInfoVisible));
                OnPropertyChanged(nameof(IsSelectedAsWarningVisible));
                OnPropertyChanged(nameof(IsSelectedAsFaultVisible));
                OnPropertyChanged(nameof(IsWarningInfoVisible));
            }
        }
        /// <summary>
        /// previewDate is captured once per instance, so both date strings show the same moment;
        /// the invariant culture keeps the format independent of system settings.
        /// </summary>
        public string TextPreviewBottomDate => previewDate.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// Returns an empty string when there is no ContactInfo item; otherwise NewText is
        /// preferred over DefaultText.
        /// </summary>
        public string TextPreviewContactInfo
        {
            get
            {
                string label = string.Empty;

                var contact = GetContactInfo();
                if (contact != null)
                {
                    if (string.IsNullOrWhiteSpace(contact.NewText))
                        label += contact.DefaultText;
                    else
                        label += contact.NewText;
                }

                return label;
            }
        }
        /// <summary>
        /// The description comes from the second item of the active group while the label comes
        /// from the first; for example, two fault events F1 and F2 give label F1 and description
        /// F2.
        /// </summary>
        public string TextPreviewDescription
        {
            get
            {
                if (IsContactInfoVisible)
                    return localizationProvider.GetTranslation("TextPreview_Fault");

                // With neither option visible, the raw list order is used instead: Items[1]
                // becomes the description, matching Items[0] as the label.
                if (IsSelectedAsFaultVisible == false && IsSelectedAsWarningVisible == false && Items?.Count > 1)
                {
                    if (!string.IsNullOrWhiteSpace(Items[1].NewText))
                        return Items[1].NewText;
                    else return Items[1].DefaultText ?? "";
                }

                if (IsSelectedAsWarning)
                {
                    var warning = GetSecondWarningEvent();
                    if (warning != null)
                    {
                        if (string.IsNullOrWhiteSpace(warning.NewText))
                            return warning.DefaultText;

                        return warning.NewText;
                    }
                }

                // With the fault option selected and fewer than two fault events, the second
                // generic event is used instead.
                if (isSelectedAsFault)
                {
                    var eventItem = GetSecondFaultEvent();
                    if (eventItem != null)
                    {
                        if (string.IsNullOrWhiteSpace(eventItem.NewText))
                            return eventItem.DefaultText;

                        return eventItem.NewText;
                    }

                    var genericItem = GetSecondGenericEvent();
                    if (genericItem != null)
                    {
                        if (string.IsNullOrWhiteSpace(genericItem.NewText))
                            return genericItem.DefaultText;

                        return genericItem.NewText;
                    }
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// The label is clipped to LabelFieldPxWidth. Contact info takes priority, then the
        /// selected warning or fault event, and finally the first generic event when those lookups
        /// find nothing.
        /// </summary>
        public string TextPreviewLabel
        {
            get
            {
                if (IsContactInfoVisible)
                    return localizationProvider.GetTranslation("TextPreview_ContactInfo");

                if (Items?.Count > 0)
                {
                    // With neither option visible, the first item in list order becomes the label
                    // regardless of its type.
                    if (IsSelectedAsFaultVisible == false && IsSelectedAsWarningVisible == false)
                    {
                        if (!string.IsNullOrWhiteSpace(Items[0].NewText))
                            return CutTextToPxWidth(LabelFieldPxWidth, Items[0].NewText);
                        else return CutTextToPxWidth(LabelFieldPxWidth, Items[0].DefaultText);
                    }

                    if (IsSelectedAsWarning)
                    {
                        var warning = GetFirstWarningEvent();
                        if (warning != null)
                        {
                            if (!string.IsNullOrWhiteSpace(warning.NewText))
                                return CutTextToPxWidth(LabelFieldPxWidth, warning.NewText);
                            else return CutTextToPxWidth(LabelFieldPxWidth, warning.DefaultText);
                        }
                    }

                    if (isSelectedAsFault)
                    {
                        var eventItem = GetFirstFaultEvent();
                        if (eventItem != null)
                        {
                            if (!string.IsNullOrWhiteSpace(eventItem.NewText))
                                return CutTextToPxWidth(LabelFieldPxWidth, eventItem.NewText);
                            else return CutTextToPxWidth(LabelFieldPxWidth, eventItem.DefaultText);
                        }
                    }

                    // Reached when the selected group has no first event, so a generic event can
                    // still fill the label.
                    var genericItem = GetFirstGenericEvent();
                    if (genericItem != null)
                    {
                        if (!string.IsNullOrWhiteSpace(genericItem.NewText))
                            return CutTextToPxWidth(LabelFieldPxWidth, genericItem.NewText);
                        else return CutTextToPxWidth(LabelFieldPxWidth, genericItem.DefaultText);
                    }
                }
                return string.Empty;
            }
        }
        public string TextPreviewLabelDate => previewDate.ToString(ShortDateFormat, System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// The title text depends only on which option is selected; " on" is appended after the
        /// translated text.
        /// </summary>
        public string TextPreviewLine1
        {
            get
            {
                if (IsSelectedAsFault)
                {
                    return localizationProvider.GetTranslation("TextPreview_FaultTitle1") + " on";
                }
                else if (IsSelectedAsWarning)
                {
                    return localizationProvider.GetTranslation("TextPreview_WarningTitle1") + " on";
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Both branches use the same translation key, so the second title line is identical for
        /// faults and warnings.
        /// </summary>
        public string TextPreviewLine2
        {
            get
            {
                if (IsSelectedAsFault)
                {
                    return localizationProvider.GetTranslation("TextPreview_EventTitle2") + " :";
                }
                else if (IsSelectedAsWarning)
                {
                    return localizationProvider.GetTranslation("TextPreview_EventTitle2") + " :";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Shortens text one character at a time, adding "..." until its measured width fits
        /// pxWidth. Blank or null text is returned unchanged.
        /// </summary>
        public static string CutTextToPxWidth(int pxWidth, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            // Width is measured with a fixed 14-point Roboto font, and the result is only as
            // accurate as that font matches the window's.
            System.Drawing.Font font = new System.Drawing.Font("Roboto", 14);
            try
            { 
                using (var img = new System.Drawing.Bitmap(360, 620))
                {
                    // Forcing 96 DPI makes the measured pixels match the device-independent units
                    // the window lays out in.
                    if (img.HorizontalResolution != 96 || img.VerticalResolution != 96)
                    {
                        img.SetResolution(96, 96);
                    }

                    var gLocal = System.Drawing.Graphics.FromImage(img);
                    int pixWidth = MeasureString(text, font, gLocal);

                    while (pixWidth > pxWidth)
                    {
                        // After the first pass the text already ends with "...", so four
                        // characters are cut and "..." is re-added, removing one real character
                        // per pass; for example "Hello" becomes "Hell..." and then "Hel...".
                        if (text.EndsWith("...", StringComparison.InvariantCultureIgnoreCase))
                            text = text.Substring(0, text.Length - 4) + "...";
                        else
                            text = text.Substring(0, text.Length - 1) + "...";

                        pixWidth = MeasureString(text, font, gLocal);

                        // Stops once only one character and the ellipsis remain (length 4), even
                        // if the result is still too wide.
                        if (text.Length <= 4)
                            break;
                    }
                }
            }
            finally
            {
                font?.Dispose();
            }
            return text;
        }
        /// <summary>
        /// Any previous error is cleared so the window opens with the close command enabled.
        /// </summary>
        public override Window Show(Window owner)
        {
            ClearError();
            return base.Show(owner);
        }
        public override bool ShowDialog(Window owner)
        {
            ClearError();
            return base.ShowDialog(owner);
        }
        /// <summary>
        /// The error is cleared only when the window is not already shown, so an open window keeps
        /// its current error.
        /// </summary>
        public override void ShowOnce(Window owner)
        {
            if (IsShownOnceVisible == false)
                ClearError();

            base.ShowOnce(owner);
        }
        /// <summary>
        /// The window receives the same eventAggregator this provider holds.
        /// </summary>
        protected override ControlPanelPreviewWindow CreateWindow()
        {
            return new ControlPanelPreviewWindow(eventAggregator);
        }

        // Measure the width of string. 
        private static int MeasureString(string text, System.Drawing.Font font, System.Drawing.Graphics gLocal)
        {
            // Measures the bounds of a single character range covering the whole string, laid out
            // in a 1000 by 1000 rectangle.
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            try
            {
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, 1000, 1000);

                System.Drawing.CharacterRange[] ranges =
                {
                    new System.Drawing.CharacterRange(0, text.Length)
                };

                format.SetMeasurableCharacterRanges(ranges);

                var measuredRanges = gLocal.MeasureCharacterRanges(text, font, rect, format);
                rect = measuredRanges[0].GetBounds(gLocal);

                // One pixel is added before the fractional right edge is truncated; a right edge
                // of 52.3 gives 53.
                return (int)(rect.Right + 1.0f);
            }
            finally
            {
                format?.Dispose();
            }
        }

        /// <summary>
        /// The close command is allowed only while Error is null or empty.
        /// </summary>
        private bool CanClose(object obj) => string.IsNullOrEmpty(Error);
        private TextViewModel GetContactInfo() => Items.FirstOrDefault(q => q.TextItemType == TextItemType.ContactInfo);
        /// <summary>
        /// Each group keeps the item order of Items, so "first" and "second" follow that order.
        /// </summary>
        private IEnumerable<TextViewModel> GetFaultEvents() => Items?.Where(q => q.TextItemType == TextItemType.FaultEvent);
        private TextViewModel GetFirstFaultEvent() => GetFaultEvents().FirstOrDefault();
        /// <summary>
        /// Skip(1) gives the second item of the group, or null when the group has fewer than two
        /// items.
        /// </summary>
        private TextViewModel GetSecondFaultEvent() => GetFaultEvents().Skip(1).FirstOrDefault();
        private IEnumerable<TextViewModel> GetWarningEvents() => Items?.Where(q => q.TextItemType == TextItemType.WarningEvent);
        private TextViewModel GetFirstWarningEvent() => GetWarningEvents().FirstOrDefault();
        private TextViewModel GetSecondWarningEvent() => GetWarningEvents().Skip(1).FirstOrDefault();
        private IEnumerable<TextViewModel> GetGenericEvents() => Items?.Where(q => q.TextItemType == TextItemType.GenericEvent);
        private TextViewModel GetFirstGenericEvent() => GetGenericEvents().FirstOrDefault();
        private TextViewModel GetSecondGenericEvent() => GetGenericEvents().Skip(1).FirstOrDefault();

        private bool HasContactInfo() => Items.Any(q => q.TextItemType == TextItemType.ContactInfo);
        private bool HasFaultEvents() => Items.Any(q => q.TextItemType == TextItemType.FaultEvent);
        private bool HasWarningEvents() => Items.Any(q => q.TextItemType == TextItemType.WarningEvent);

        private void CloseExecuted(object obj)
        {
            base.CloseWindow(obj as ControlPanelPreviewWindow, true);
        }

        /// <summary>
        /// The backing field is written directly, so no PropertyChanged is raised for Error.
        /// </summary>
        private void ClearError()
        {
            error = string.Empty;
        }

        #region MEMBERS

        /// <summary>
        /// Replaces the list and picks the initial selection, then re-notifies the properties that
        /// depend on the selection flags.
        /// </summary>
        internal void SetItems(IEnumerable<TextViewModel> items)
        {
            // Items is assigned first because every visibility property tested below reads it.
            Items = items.ToList();

            // Warning is preselected when no option applies or only warnings are available; every
            // other case selects fault. For example, contact info with no warning events selects
            // fault, while contact info with warnings selects warning.
            if (IsContactInfoVisible == false && IsSelectedAsFaultVisible == false && IsSelectedAsWarningVisible == false
                || IsSelectedAsFaultVisible == false && IsSelectedAsWarningVisible == true)
            {
                isSelectedAsFault = false;
                isSelectedAsWarning = true;
            }
            else
            {
                isSelectedAsFault = true;
                isSelectedAsWarning = false;
            }

            // The flags were written to fields, bypassing their setters, so the dependent
            // properties are notified here after the Items setter's own notifications.
            OnPropertyChanged(nameof(Items));

            OnPropertyChanged(nameof(IsWarningInfoVisible));
            OnPropertyChanged(nameof(IsContactInfoVisible));
            OnPropertyChanged(nameof(IsSelectedAsFault));
            OnPropertyChanged(nameof(IsSelectedAsWarning));

            OnPropertyChanged(nameof(TextPreviewLabel));
            OnPropertyChanged(nameof(TextPreviewLine1));
            OnPropertyChanged(nameof(TextPreviewLine2));
            OnPropertyChanged(nameof(TextPreviewDescription));

            OnPropertyChanged(nameof(TextPreviewBottomDate));
        }

        private DelegateCommand<object> closeCommand;
        private string error;
        private List<TextViewModel> itemList;
        /// <summary>
        /// Fault starts as the selected option until SetItems chooses one from the actual items.
        /// </summary>
        private bool isSelectedAsFault = true;
        private bool isSelectedAsWarning = false;
        /// <summary>
        /// Fixed at construction, so reopening the same provider keeps showing the original date.
        /// </summary>
        private readonly DateTime previewDate = DateTime.Now;

        #endregion MEMBERS
    }
}
