/*
 * Builds a multi-page input wizard at run time from an XML print template, then stores what the
 * user enters back into that template's items before printing. The caller constructs the window,
 * calls CreateSafetyPrintContainer with a template path, and then shows it as a dialog.
 * TryDeserializeContainer turns each template item into a row holding a caption and a control,
 * fills it from a safety parameter list, a channel callback or the current time, and records
 * editable controls in controlEntries by page name and control name. Page-change handlers stop the
 * user leaving a page whose mandatory controls are empty and copy the values of the page being
 * left. The finish handler checks the last page, writes every recorded value back into the
 * matching template items, publishes a usage event and calls the print delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Controls.Wizard;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.Wpf;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.ViewModel;
using WizardPage = ActiproSoftware.Windows.Controls.Wizard.WizardPage;

namespace SafetySetting2.View
{
    public partial class SafetyPrintWizard : Window, ISafetyPrintWizard
    {
        /// <summary>
        /// 출력 마법사와 Data Source 제공을 위해 연결한 컨트롤 리스트
        /// </summary>
        private readonly List<WizardControlEntry> controlEntries = new List<WizardControlEntry>();

        /// <summary>
        /// 외부 데이터 소스를 파라미터로 전달
        /// </summary>
        private readonly Func<int, string> devInfo;
        /// <summary>
        /// Supplies the wizard button texts and window title through MultilanguageProcess.
        /// </summary>
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        /// <summary>
        /// Called as the last step of OnWizardFinish, after values have been written into the
        /// template items; when null, finishing only updates those items.
        /// </summary>
        private readonly Action printFunc;
        /// <summary>
        /// Searched by GetPrintParameter for "SafetyParam" sources by group and index; when null,
        /// those sources fill nothing.
        /// </summary>
        private readonly List<SafetyParameter> parameters;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        /// <summary>
        /// Half-transparent (alpha 127) brush used as the background of every generated page.
        /// </summary>
        private readonly Brush errorBrush = new SolidColorBrush(Color.FromArgb(127, 255, 245, 154));
        /// <summary>
        /// Opaque brush used as the header background of every generated page.
        /// </summary>
        private readonly Brush notFilledErrorBrush = new SolidColorBrush(Color.FromArgb(255, 251, 239, 21));

        /// <summary>
        /// 출력될 safety Wizard 객체
        /// </summary>
        private SafetyPrintContainer _printContainer;
        /// <summary>
        /// Marks a mandatory control that was found empty during page-change or finish validation.
        /// </summary>
        private readonly SolidColorBrush filledButNotCompliant = new SolidColorBrush(Color.FromArgb(84, 255, 0, 0));
        /// <summary>
        /// Restores the background of a mandatory control once it is filled.
        /// </summary>
        private readonly SolidColorBrush normalBrush = Brushes.White;

        /// <summary>
        /// Set after validation has sent the wizard back to the page it was leaving; the next
        /// page-change request is cancelled once and the flag is cleared.
        /// </summary>
        private bool isFoceClosing;
        /// <summary>
        /// True while the page last validated had an empty mandatory control; OnSelectedPageChanged
        /// skips value collection while it is set.
        /// </summary>
        private bool isNextSkip;
        /// <summary>
        /// Name of the page the user was held on; a change request from that same page while
        /// isNextSkip is still set is cancelled once.
        /// </summary>
        private string prvSeelctedItemId = string.Empty;

        public SafetyPrintWizard(ICustomLogger logger,
            ILocalizationProvider localizationProvider,
            IUsageAnalyticsCollector usageAnalyticsCollector,
            List<SafetyParameter> parameters,
            Func<int, string> devInfo,
            Action printFunc = null)
        {
            this.logger = logger;
            this.localizationProvider = localizationProvider;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            // InitializeComponent must run before MultilanguageProcess, because that method writes
            // to the wizard element created by the XAML.
            this.InitializeComponent();

            // The wizard has no pages at this point; they are added only when
            // CreateSafetyPrintContainer is called.
            this.MultilanguageProcess();
            this.devInfo = devInfo;
            this.printFunc = printFunc;
            this.parameters = parameters;
        }

        /// <summary>
        /// 출력 Wizard 생성 파일 오픈
        /// </summary>
        public SafetyPrintContainer CreateSafetyPrintContainer(string templateFile)
        {
            SafetyPrintContainer container;
            // On success the container is also kept in _printContainer, so its items receive the
            // entered values when the user finishes, and the caller can read them from the
            // returned object.
            if (!this.TryDeserializeContainer(templateFile, out container))
            {
                this.logger.Error(@"template파일을 읽어 들이지 못하였습니다.");
                MessageBox.Show(@"template파일을 읽어 들이지 못하였습니다.");
                // The failure has already been logged and shown to the user, so callers only need
                // to handle the null result.
                return null;
            }

            return container;
        }

        /// <summary>
        /// Loads the template and rebuilds every wizard page from it, one horizontal row per
        /// template item. Returns false only for a blank path or a failed load. Each row is
        /// indented by heading level. Its controls are named after the item's ItemID so that the
        /// event handlers can find them again.
        /// </summary>
        private bool TryDeserializeContainer(string filePath,
            out SafetyPrintContainer container)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                this.logger.Warn("template파일 경로가 null입니다.");
                container = null;
                return false;
            }

            this.logger.Info("Deserialized template job: " + filePath);
            // Pages are removed before the load is attempted, so a failed load leaves the wizard
            // with no pages.
            this.wizard.Items.Clear();

            container = this.LoadContainer(filePath);
            if (container == null)
            {
                return false;
            }

            // The handlers and the finish write-back work on this stored container, so it is set
            // before any page is built.
            this._printContainer = container;
            // Window size comes from the template; the widths below are derived from this width.
            this.window.Height = this._printContainer.Wizard.WizardHeight;
            this.window.Width = this._printContainer.Wizard.WizardWidth;

            // Usable row width, e.g. a template width of 700 gives 700 - 50 - 10 = 640.
            double ctrFullWid = this.window.Width - 50 - 10;
            // Half of the row width for caption/control pairs, e.g. 640 gives 320.
            double ctrRefWid = ctrFullWid / 2;

            this.logger.Info(string.Format("{0} {1}: {2}", "Print wizard", "page count", this._printContainer.Wizard.Pages.Count));

            // Pixels of indentation added for each heading level above 1.
            int leftMargin = 8;

            for (int pg = 0; pg < this._printContainer.Wizard.Pages.Count; pg++)
            {
                var wizardPage = new WizardPage();
                SafetyWizardPage safetyWizardPage = this._printContainer.Wizard.Pages[pg];
                wizardPage.Caption = Utils.WizardTranslationItem(safetyWizardPage.PageTitle);
                wizardPage.Description = Utils.WizardTranslationItem(safetyWizardPage.PageDesc);
                // This name is the key that links controlEntries to a page; the handlers compare
                // it with the selected page's Name, so it must stay unique per page.
                wizardPage.Name = "safetyWizardPage" + pg;
                wizardPage.Background = this.errorBrush;
                wizardPage.HeaderBackground = this.notFilledErrorBrush;

                var pagePanel = new StackPanel();

                foreach (SafetyWizardItem item in this._printContainer.Wizard.Pages[pg].WizardItems)
                {
                    // Heading levels 0 and 1 both give no indentation; level 3 gives (3 - 1) * 8 =
                    // 16 pixels.
                    double balanceWidth = 0;
                    if (item.HeadingLevel != 0)
                    {
                        balanceWidth = (item.HeadingLevel - 1) * leftMargin;
                    }

                    Control control;
                    Label caption;
                    var childPanel = new StackPanel();

                    childPanel.Orientation = Orientation.Horizontal;
                    childPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
                    childPanel.VerticalAlignment = VerticalAlignment.Stretch;

                    // The indent is applied as a left margin on the whole row, so caption and
                    // control shift together.
                    childPanel.Margin = new Thickness(balanceWidth, 0, 0, 0);

                    string itemType = item.Type;

                    // An item type other than the five handled here produces an empty row with no
                    // control and no entry; it can still receive the mandatory star below.
                    switch (itemType)
                    {
                        case "Double":
                            // Caption and box each take half the row minus half the indent, so the
                            // pair fills the indented row: with 640, 320 and an indent of 16, each
                            // is 320 - 8 = 312, and 312 * 2 = 624 = 640 - 16.
                            caption = new Label
                            {
                                MinWidth = ctrRefWid - balanceWidth / 2
                            };

                            caption.Margin = new Thickness(0, 2, 0, 2);
                            caption.Content = Utils.WizardTranslationItem(item.Caption);
                            Utils.SetFontStyle(caption, item.HeadingLevel);
                            // Name is set from ItemID, so ItemID must be usable as a WPF element
                            // name; the handlers look the control up by this name.
                            control = new DoubleEditBox
                            {
                                Margin = new Thickness(0, 2, 0, 2),
                                Name = item.ItemID,
                                MinWidth = ctrRefWid - balanceWidth / 2,
                                MaxWidth = ctrRefWid - balanceWidth / 2,
                            };
                            Utils.SetFontStyle(control, item.HeadingLevel);

                            // Auto-fill needs both the flag and a data source; otherwise the box
                            // starts empty.
                            if (item.IsAutoFill && !string.IsNullOrEmpty(item.DataSource))
                            {
                                try
                                {
                                    double? value = null;
                                    try
                                    {
                                        // Values are converted with the invariant culture, so the
                                        // string "1.5" becomes 1.5. A value that cannot be
                                        // converted, such as a DateTime, throws; the exception is
                                        // logged and the box is left empty.
                                        object paramValue = this.GetPrintParameter((string)item.DataSource);
                                        if (paramValue != null)
                                        {
                                            value = Convert.ToDouble(paramValue, System.Globalization.CultureInfo.InvariantCulture); // convert do double
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Core.Lib.BaseClass.Logger.Instance.Error("Double Print Item Setting Error: " + ex.Message);
                                    }

                                    ((DoubleEditBox)control).Value = value;
                                }
                                catch (Exception ex)
                                {
                                    this.logger.Warn("Metadata error: " + ex.Message);
                                }
                            }

                            //auto filled이라 하더라도 필수 입력임에도 편집은 불가인 경우가 있음.
                            if (item.IsEditable == false)
                            {
                                // A disabled Double box gets no entry, so it is never validated or
                                // collected, and its template item keeps its template value.
                                control.IsEnabled = false;
                            }
                            else
                            {
                                // Value starts as the template item's value and is overwritten
                                // only when the control holds a value at collection time.
                                this.controlEntries.Add(new WizardControlEntry
                                {
                                    PageName = wizardPage.Name,
                                    ControlName = control.Name,
                                    Value = item.Value,
                                    IsMandatory = item.IsMandatory
                                });
                            }

                            childPanel.Children.Add(caption);
                            childPanel.Children.Add(control);

                            break;

                        // With a caption the text box takes half the row; without one it spans the
                        // whole indented row.
                        case "Text":

                            if (!string.IsNullOrEmpty(item.Caption))
                            {
                                caption = new Label
                                {
                                    MinWidth = ctrRefWid - balanceWidth / 2,
                                    Margin = new Thickness(0, 2, 0, 2)
                                };

                                caption.Content = Utils.WizardTranslationItem(item.Caption);
                                Utils.SetFontStyle(caption, item.HeadingLevel);
                                childPanel.Children.Add(caption);

                                control = new TextBox
                                {
                                    MinWidth = ctrRefWid - balanceWidth / 2,
                                    Margin = new Thickness(0, 2, 0, 2),
                                    MaxWidth = ctrRefWid - balanceWidth / 2
                                };
                            }
                            else
                            {
                                control = new TextBox
                                {
                                    MinWidth = ctrFullWid - balanceWidth,
                                    Margin = new Thickness(0, 2, 0, 2),
                                    MaxWidth = ctrFullWid - balanceWidth
                                };
                            }

                            // Named after the caption branch so that both branches share the same
                            // naming, styling and registration.
                            control.Name = item.ItemID;
                            Utils.SetFontStyle(control, item.HeadingLevel);

                            // The source value is shown through ToString, so a "Date" source shows
                            // the current time in the current culture's format, and a null result
                            // leaves the box empty.
                            if (item.IsAutoFill && !string.IsNullOrEmpty(item.DataSource))
                            {
                                ((TextBox)control).Text =
                                    this.GetPrintParameter((string)item.DataSource)?.ToString();
                            }

                            // Unlike the Double and Date cases, a Text entry is recorded even when
                            // the box is disabled, so a mandatory read-only text box is still
                            // validated and written back.
                            this.controlEntries.Add(new WizardControlEntry
                            {
                                PageName = wizardPage.Name,
                                ControlName = control.Name,
                                Value = item.Value,
                                IsMandatory = item.IsMandatory
                            });

                            childPanel.Children.Add(control);

                            if (item.IsEditable == false)
                            {
                                control.IsEnabled = false;
                            }

                            break;

                        // Display-only row: not named and not recorded, so it takes no part in
                        // validation or write-back.
                        case "Label":
                            var wLabel = new Label
                            {
                                MinWidth = ctrFullWid - balanceWidth,
                                Margin = new Thickness(0, 2, 0, 2)
                            };

                            wLabel.Content = Utils.WizardTranslationItem(item.Caption);
                            Utils.SetFontStyle(wLabel, item.HeadingLevel);
                            childPanel.Children.Add(wLabel);

                            break;

                        // Multi-line box that spans the indented row and grows up to a third of
                        // the window height, e.g. 600 gives at most 200.
                        case "TextArea":

                            var txtBox = new TextBox
                            {
                                MinWidth = ctrFullWid - balanceWidth,
                                Margin = new Thickness(0, 2, 0, 2),
                                MinHeight = 64,
                                MaxHeight = this.window.Height / 3,
                                MaxWidth = ctrFullWid - balanceWidth
                            };
                            Utils.SetFontStyle(txtBox, item.HeadingLevel);
                            txtBox.AcceptsReturn = true;
                            txtBox.TextWrapping = TextWrapping.Wrap;
                            txtBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                            txtBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                            if (item.IsEditable)
                            {
                                // Only an editable text area gets a name, so only editable ones
                                // can be found by the handlers.
                                txtBox.Name = item.ItemID;
                            }
                            else
                            {
                                txtBox.IsEnabled = false;
                            }

                            // Auto-fill uses the same ToString conversion as the single-line Text
                            // case.
                            if (item.IsAutoFill && !string.IsNullOrEmpty(item.DataSource))
                            {
                                txtBox.Text = this.GetPrintParameter((string)item.DataSource)?.ToString();
                            }

                            if (item.IsEditable)
                            {
                                this.controlEntries.Add(new WizardControlEntry
                                {
                                    PageName = wizardPage.Name,
                                    ControlName = txtBox.Name,
                                    Value = item.Value,
                                    IsMandatory = item.IsMandatory
                                });
                            }

                            childPanel.Children.Add(txtBox);

                            break;

                        case "CheckBox":
                            // Check boxes span the indented row and are always recorded, whatever
                            // IsEditable and IsAutoFill say.
                            var chkBox = new CheckBox
                            {
                                MinWidth = ctrFullWid - balanceWidth,
                                Margin = new Thickness(0, 4, 0, 4)
                            };

                            chkBox.Content = Utils.WizardTranslationItem(item.Caption);
                            chkBox.Name = item.ItemID;
                            // Starts unchecked rather than indeterminate, so IsChecked has a value
                            // from the start.
                            chkBox.IsChecked = false;
                            Utils.SetFontStyle(chkBox, item.HeadingLevel);

                            // LinkedCheckBox keeps the box itself so the finish write-back can
                            // read IsChecked directly instead of the collected Value.
                            this.controlEntries.Add(new WizardControlEntry
                            {
                                PageName = wizardPage.Name,
                                ControlName = chkBox.Name,
                                Value = item.Value,
                                IsMandatory = item.IsMandatory,
                                LinkedCheckBox = chkBox
                            });
                            childPanel.Children.Add(chkBox);

                            break;

                        // Same caption/width layout as the Text case, using a date-time edit box.
                        case "Date":
                            if (!string.IsNullOrEmpty(item.Caption))
                            {
                                caption = new Label()
                                {
                                    MinWidth = ctrRefWid - balanceWidth / 2,
                                    Margin = new Thickness(0, 2, 0, 2)
                                };

                                caption.Content = Utils.WizardTranslationItem(item.Caption);
                                Utils.SetFontStyle(caption, item.HeadingLevel);
                                childPanel.Children.Add(caption);

                                control = new DateTimeEditBox
                                {
                                    MinWidth = ctrRefWid - balanceWidth / 2,
                                    Margin = new Thickness(0, 2, 0, 2),
                                };
                            }
                            else
                            {
                                control = new DateTimeEditBox
                                {
                                    MinWidth = ctrFullWid - balanceWidth,
                                    Margin = new Thickness(0, 2, 0, 2),
                                };
                            }

                            control.Name = item.ItemID;
                            Utils.SetFontStyle(control, item.HeadingLevel);
                            if (item.IsEditable == false)
                            {
                                control.IsEnabled = false;
                            }
                            else
                            {
                                this.controlEntries.Add(new WizardControlEntry
                                {
                                    PageName = wizardPage.Name,
                                    ControlName = control.Name,
                                    Value = item.Value,
                                    IsMandatory = item.IsMandatory
                                });
                            }

                            // The "as DateTime?" cast fills the box only when the source yields a
                            // DateTime, such as the "Date" source; a string or number from a
                            // parameter or the callback leaves it empty.
                            if (item.IsAutoFill && !string.IsNullOrEmpty(item.DataSource))
                            {
                                ((DateTimeEditBox)control).Value = this.GetPrintParameter((string)item.DataSource) as DateTime?;
                            }

                            childPanel.Children.Add(control);

                            break;
                    }

                    // Marks any item flagged mandatory with a red star after its controls;
                    // validation itself relies on controlEntries, not on this label.
                    if (item.IsMandatory)
                    {
                        var mandLabel = new Label
                        {
                            FontSize = 18,
                            FontWeight = FontWeights.Bold,
                            Foreground = Brushes.Red,
                            Content = "*"
                        };
                        childPanel.Children.Add(mandLabel);
                    }

                    pagePanel.Children.Add(childPanel);
                }

                wizardPage.Content = pagePanel;

                this.wizard.Items.Add(wizardPage);
            }

            // Selecting the first page raises the page-change events with no old page, which the
            // handlers ignore.
            this.wizard.SelectedIndex = 0;
            return true;
        }

        /// <summary>
        /// Returns null for an empty path, a file that cannot be opened, or XML that cannot be read
        /// as a SafetyPrintContainer; each case is logged as a warning and none throws to the
        /// caller.
        /// </summary>
        private SafetyPrintContainer LoadContainer(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                this.logger.Warn("Print wizard file path is empty.");
                return null;
            }

            this.logger.Info("Loading print wizard file: " + filePath);

            SafetyPrintContainer container = new SafetyPrintContainer();
            FileStream stream;
            try
            {
                // Opening is kept in its own try so an open failure is logged separately from a
                // deserialize failure.
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                this.logger.Warn("Print wizard file open error: " + ex.Message);
                stream = null;
            }

            if (stream == null)
            {
                return null;
            }

            try
            {
                var serializer = new XmlSerializer(typeof(SafetyPrintContainer));
                XmlReader reader = XmlReader.Create(stream);
                container = serializer.Deserialize(reader) as SafetyPrintContainer;
            }
            catch (Exception ex)
            {
                this.logger.Warn("Print wizard file deserialize error: " + ex.Message);
                container = null;
            }
            finally
            {
                // The stream is closed whether or not deserialization succeeded.
                stream.Close();
            }

            return container;
        }

        /// <summary>
        /// Reads the translated texts for the window title and the Print, Close, Next and Prev
        /// buttons from the localization provider.
        /// </summary>
        private void MultilanguageProcess()
        {
            this.wizard.WindowTitleBaseText = this.localizationProvider.GetTranslation("PrintDoc");
            this.wizard.FinishButtonText = this.localizationProvider.GetTranslation("Print");
            this.wizard.CancelButtonText = this.localizationProvider.GetTranslation("Close");
            this.wizard.NextButtonText = this.localizationProvider.GetTranslation("Next");
            this.wizard.BackButtonText = this.localizationProvider.GetTranslation("Prev");
        }

        /// <summary>
        /// Resolves a template data source to a value, or null when it matches no known form.
        /// "SafetyParam.2.5" returns the Value of the first parameter with group 2 and index 5.
        /// "TestData.3" returns devInfo(3). "Date" returns the current time. Only the prefix is
        /// checked, and a source with the wrong number of dot-separated parts yields null. Errors
        /// while converting the parts are logged and also yield null.
        /// </summary>
        private object GetPrintParameter(string dataSource)
        {
            object value = null;

            if (dataSource.StartsWith("SafetyParam"))
            {
                if (this.parameters != null)
                {
                    try
                    {
                        // Expects three parts: the prefix, a group number and an index number.
                        string[] sourceId = dataSource.Split('.');

                        if (sourceId.Length == 3)
                        {
                            var uniqueId = new
                            {
                                grp = Convert.ToInt32(sourceId[1]),
                                indx = Convert.ToInt32(sourceId[2])
                            };

                            // Only the first match is used if several parameters share a group and
                            // index.
                            SafetyParameter param =
                                this.parameters.FirstOrDefault(
                                    p => p.Group == uniqueId.grp && p.Index == uniqueId.indx);
                            if (param != null)
                            {
                                value = param.Value;
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        this.logger.Warn("Get print item value error: " + ex2.Message);
                    }
                }
            }
            else if (dataSource.StartsWith("TestData"))
            {
                // Expects two parts: the prefix and a channel index passed to devInfo.
                string[] sourceId = dataSource.Split('.');
                if (sourceId.Length == 2)
                {
                    try
                    {
                        int chIndex = Convert.ToInt32(sourceId[1]);
                        value = this.devInfo.Invoke(chIndex);
                    }
                    catch (Exception ex)
                    {
                        this.logger.Warn("Print item convert string to index error: " + ex.Message);
                    }
                }
            }
            else if (dataSource == "Date")
            {
                value = DateTime.Now;
            }

            return value;
        }

        #region Wizard event handler

        private void OnWizardCancel(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return false.
            this.DialogResult = false;
        }

        /// <summary>
        /// Runs in three passes over controlEntries: checks the mandatory controls on the current
        /// page, copies that page's values into the entries, then writes the entries of every page
        /// into the template items. Earlier pages were checked and collected when the user left
        /// them.
        /// </summary>
        private void OnWizardFinish(object sender, RoutedEventArgs e)
        {
            bool missing = false;
            foreach (WizardControlEntry entry in this.controlEntries)
            {
                // Only mandatory entries on the page being shown are checked here.
                if (entry.PageName != this.wizard.SelectedPage.Name || !entry.IsMandatory)
                {
                    continue;
                }

                var control = WpfTreeStructureExplorer.FindUIElement(this.wizard.SelectedPage, entry.ControlName) as Control;
                if (control == null)
                {
                    continue;
                }

                // A number or date box is filled when it has a value, a check box when IsChecked
                // is not indeterminate, and a text box when it has non-whitespace text; any other
                // control type counts as filled.
                bool filled = control.GetType() == typeof(DoubleEditBox) ? ((DoubleEditBox)control).Value.HasValue
                    : control.GetType() == typeof(DateTimeEditBox) ? ((DateTimeEditBox)control).Value.HasValue
                    : control.GetType() == typeof(CheckBox) ? ((CheckBox)control).IsChecked.HasValue
                    : control.GetType() != typeof(TextBox) || !string.IsNullOrWhiteSpace(((TextBox)control).Text);
                control.Background = filled ? this.normalBrush : this.filledButNotCompliant;
                // Every empty control is marked, not just the first, so the user sees all of them
                // at once.
                missing |= !filled;
            }

            if (missing)
            {
                // Marks the event handled and returns before any value is collected, any item is
                // changed or printFunc runs.
                e.Handled = true;
                return;
            }

            // Collects all entries on the current page, mandatory or not. A control without a
            // value leaves the entry's previous value in place.
            foreach (WizardControlEntry entry in this.controlEntries)
            {
                if (entry.PageName != this.wizard.SelectedPage.Name)
                {
                    continue;
                }

                var element = (FrameworkElement)WpfTreeStructureExplorer.FindUIElement(this.wizard.SelectedPage, entry.ControlName);
                if (element == null)
                {
                    continue;
                }

                if (element.GetType() == typeof(DoubleEditBox))
                {
                    double? value = ((DoubleEditBox)element).Value;
                    if (value.HasValue)
                    {
                        entry.Value = value;
                    }
                }
                else if (element.GetType() == typeof(DateTimeEditBox))
                {
                    DateTime? value = ((DateTimeEditBox)element).Value;
                    if (value.HasValue)
                    {
                        entry.Value = value;
                    }
                }
                else if (element.GetType() == typeof(CheckBox))
                {
                    bool? value = ((CheckBox)element).IsChecked;
                    if (value.HasValue)
                    {
                        entry.Value = value;
                    }
                }
                else if (element.GetType() == typeof(TextBox))
                {
                    string sValue = ((TextBox)element).Text;
                    if (sValue != null)
                    {
                        entry.Value = sValue;
                    }
                }
            }

            // Every entry is matched against every item on every page by ItemID, so an ItemID used
            // twice gives both items the same value.
            foreach (WizardControlEntry entry in this.controlEntries)
            {
                for (int i = 0; i < this._printContainer.Wizard.Pages.Count; i++)
                {
                    foreach (SafetyWizardItem item in this._printContainer.Wizard.Pages[i].WizardItems)
                    {
                        if (entry.ControlName != item.ItemID)
                        {
                            continue;
                        }

                        if (entry.LinkedCheckBox != null && entry.LinkedCheckBox.GetType() == typeof(CheckBox))
                        {
                            // Check boxes are read live from the control instead of from the
                            // collected Value.
                            item.Value = ((CheckBox)entry.LinkedCheckBox).IsChecked;
                        }
                        else
                        {
                            item.Value = entry.Value;
                        }
                    }
                }
            }

            // Published only after validation has passed and the values have been written back.
            this.usageAnalyticsCollector.PublishEventData("Safety.PrintSafetyCard", null, null);

            if (this.printFunc != null)
            {
                this.printFunc();
            }
        }

        /// <summary>
        /// Validates the mandatory controls of the page being left, in either direction, and
        /// cancels the change if any are empty. When it sends the wizard back, it sets
        /// isFoceClosing, isNextSkip and prvSeelctedItemId so that the requests that follow are
        /// cancelled once each before validation runs again.
        /// </summary>
        private void OnSelectedPageChanging(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // The first selection, made when the pages are built, has no old page and is never
            // validated.
            if (e.OldSelectedPage == null)
            {
                return;
            }

            if (this.isFoceClosing)
            {
                e.Cancel = true;
                this.isFoceClosing = false;
                return;
            }

            if (this.isNextSkip && e.OldSelectedPage.Name == this.prvSeelctedItemId)
            {
                e.Cancel = true;
                this.isNextSkip = false;
                return;
            }

            // Cleared here so each validation starts fresh; the loop below sets it again if an
            // empty control is found.
            this.isNextSkip = false;

            foreach (WizardControlEntry entry in this.controlEntries)
            {
                if (entry.PageName != e.OldSelectedPage.Name || !entry.IsMandatory)
                {
                    continue;
                }

                var element = (FrameworkElement)WpfTreeStructureExplorer.FindUIElement(e.OldSelectedPage, entry.ControlName);
                if (element == null)
                {
                    continue;
                }

                bool filled;
                if (element.GetType() == typeof(DoubleEditBox))
                {
                    filled = ((DoubleEditBox)element).Value.HasValue;
                }
                else if (element.GetType() == typeof(DateTimeEditBox))
                {
                    filled = ((DateTimeEditBox)element).Value.HasValue;
                }
                else if (element.GetType() == typeof(CheckBox))
                {
                    filled = ((CheckBox)element).IsChecked.HasValue;
                }
                else if (element.GetType() == typeof(TextBox))
                {
                    filled = !string.IsNullOrWhiteSpace(((TextBox)element).Text);
                }
                else
                {
                    // Control types not handled here are not validated.
                    continue;
                }

                if (filled)
                {
                    ((Control)element).Background = this.normalBrush;
                }
                else
                {
                    this.isNextSkip = true;
                    if (element is Control control)
                    {
                        control.Background = this.filledButNotCompliant;
                    }
                }
            }

            // All mandatory controls are filled: forget the held page and let the change go ahead.
            if (!this.isNextSkip)
            {
                this.prvSeelctedItemId = null;
                return;
            }

            //필수항목이 입력되지 않은 경우 이전 페이지에 머무름
            e.Cancel = true;
            this.isFoceClosing = true;
            this.prvSeelctedItemId = e.OldSelectedPage.Name;
            // Reselects the old page after cancelling; isFoceClosing makes the change request
            // raised after this one be cancelled without validation.
            this.wizard.SelectedPage = (WizardPage)e.OldSelectedPage;
        }

        /// <summary>
        /// After a permitted page change, copies the current values of every recorded control on
        /// the page just left into its entry, so OnWizardFinish can write back pages that are no
        /// longer shown. Controls without a value keep the entry's previous value.
        /// </summary>
        private void OnSelectedPageChanged(object sender, WizardSelectedPageChangeEventArgs e)
        {
            if (e.OldSelectedPage == null)
            {
                return;
            }

            // While the last validation failed, nothing is collected.
            if (this.isNextSkip)
            {
                e.Cancel = true;
                return;
            }

            foreach (WizardControlEntry entry in this.controlEntries)
            {
                if (entry.PageName != e.OldSelectedPage.Name)
                {
                    continue;
                }

                var element = (FrameworkElement)WpfTreeStructureExplorer.FindUIElement(e.OldSelectedPage, entry.ControlName);
                if (element == null)
                {
                    continue;
                }

                if (element.GetType() == typeof(DoubleEditBox))
                {
                    double? value = ((DoubleEditBox)element).Value;
                    if (value.HasValue)
                    {
                        entry.Value = value;
                    }
                }
                else if (element.GetType() == typeof(DateTimeEditBox))
                {
                    DateTime? value = ((DateTimeEditBox)element).Value;
                    if (value.HasValue)
                    {
                        entry.Value = value;
                    }
                }
                else if (element.GetType() == typeof(CheckBox))
                {
                    bool? value = ((CheckBox)element).IsChecked;
                    if (value.HasValue)
                    {
                        entry.Value = value;
                    }
                }
                else if (element.GetType() == typeof(TextBox))
                {
                    string sValue = ((TextBox)element).Text;
                    if (sValue != null)
                    {
                        entry.Value = sValue;
                    }
                }
            }
        }

        #endregion

        #region MemberHandling

        /// <summary>
        /// Forwards the interface's Closed event to the window's own Closed event so callers using
        /// the interface are notified when the window closes.
        /// </summary>
        event EventHandler ISafetyPrintWizard.Closed
        {
            add
            {
                this.Closed += value;
            }

            remove
            {
                this.Closed -= value;
            }
        }

        /// <summary>
        /// Shows the window modally through the interface and returns its DialogResult, which
        /// OnWizardCancel sets to false.
        /// </summary>
        bool? ISafetyPrintWizard.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion

        /// <summary>
        /// One recorded control: the page it lives on, its element name, whether it is mandatory
        /// and the last value collected from it. Value starts as the template item's value.
        /// </summary>
        private class WizardControlEntry
        {
            /// <summary>
            /// Set only for check boxes, to the check box itself.
            /// </summary>
            public object LinkedCheckBox;

            public string ControlName { get; set; }

            public bool IsMandatory { get; set; }

            public string PageName { get; set; }

            public object Value { get; set; }

            /// <summary>
            /// Joins page, control and value with underscores, e.g. page "safetyWizardPage1",
            /// control "A1" and value 3 give "safetyWizardPage1_A1_3".
            /// </summary>
            public override string ToString()
            {
                return this.PageName
                       + @"_"
                       + this.ControlName
                       + @"_"
                       + this.Value;
            }
        }
    }
}
