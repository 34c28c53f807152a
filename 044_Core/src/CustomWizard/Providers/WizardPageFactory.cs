using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using ActiproSoftware.Windows.Controls.Wizard;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using WizardControlTypes = Core.CustomWizard.Models.WizardControlTypes;
using WizardComponentConfiguration = Core.CustomWizard.Models.WizardComponentConfiguration;


namespace Core.CustomWizard.Providers
{
    /// <summary>
    /// Implementation of a wizard page factory for <see cref="WizardPage"/> objects.
    /// </summary>
    internal class WizardPageFactory : IWizardPageFactory, IDisposable
    {
        /// <summary>
        /// Interface defining the styles that can be used to create a wizard page.
        /// </summary>
        private IWizardStylesProvider _IWizardStylesProvider;

        /// <summary>
        /// Interface defining how to handle components in wizards (creation, translation, styles, binding).
        /// </summary>
        private IWizardComponentProvider _IWizardComponentProvider;

        private bool disposedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardPageFactory"/> class.
        /// </summary>
        /// <param name="stylesProvider">Interface that defines the used styles.</param>
        /// <param name="componentProvider">Interface that defines the used components.</param>
        public WizardPageFactory(IWizardStylesProvider stylesProvider, IWizardComponentProvider componentProvider)
        {
            this._IWizardStylesProvider = stylesProvider;
            this._IWizardComponentProvider = componentProvider;
        }

        /// <summary>
        /// Handles the creation of a wizard page.
        /// This includes different settings and the layout of visible components on the page.
        /// </summary>
        /// <param name="configuration">The configurations for the wizard page.</param>
        /// <param name="dataContext">Tue data context for the wizard page.</param>
        /// <returns>Returns the created wizard page.</returns>
        public WizardPage CreatePage(WizardPageConfiguration configuration, object dataContext)
        {
            WizardPage wizardPage;

            // A missing configuration yields no page instead of an exception. Callers must handle
            // null.
            if (configuration == null)
            {
                return null;
            }

            wizardPage = new WizardPage
            {
                Name = string.Format("WizardPage_{0}", configuration.Position),
                Caption = this._IWizardComponentProvider.TryToTranslate(configuration.Title),
                Description = this._IWizardComponentProvider.TryToTranslate(configuration.Description),
                Padding = new Thickness(10),
                DataContext = dataContext,
                MaxWidth = 1200,
                MaxHeight = 800
            };

            // A result that is not a Binding throws on the cast. A null result leaves the button
            // at its default state.
            Binding nextButtonEnabledBinding = (Binding)this._IWizardComponentProvider.CreateBinding("nextButtonEnabled");
            if (nextButtonEnabledBinding != null)
            {
                BindingOperations.SetBinding(wizardPage, WizardPage.NextButtonEnabledProperty, nextButtonEnabledBinding);
            }

            Binding finishButtonEnabledBinding = (Binding)this._IWizardComponentProvider.CreateBinding("finalizeButtonEnabled");
            if (finishButtonEnabledBinding != null)
            {
                BindingOperations.SetBinding(wizardPage, WizardPage.FinishButtonEnabledProperty, finishButtonEnabledBinding);
            }

            // Resource references rather than fixed brushes, so a theme change at runtime
            // recolours existing pages.
            wizardPage.SetResourceReference(Control.BackgroundProperty, this._IWizardStylesProvider.PageBackgroundName);
            wizardPage.SetResourceReference(Control.ForegroundProperty, this._IWizardStylesProvider.PageForegroundName);

            // Tables take two rows (caption, then table) and every other component one, so three
            // components with one table give 4 rows. Components with an empty identifier are still
            // counted, so trailing rows may stay empty.
            Grid content = CreateGridArea(configuration.Components.Select(x => x.Type == WizardControlTypes.Table ? 2 : 1).Sum());

            this.AddComponentsToPage(content, configuration);

            // The AdornerDecorator gives the controls inside the ScrollViewer their own adorner
            // layer, so adorners such as validation markers are drawn within the page content.
            wizardPage.Content = new AdornerDecorator
            {
                Child = new ScrollViewer
                {
                    Content = content,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    CanContentScroll = true,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Stretch
                }
            };

            return wizardPage;
        }

        /// <summary>
        /// Shall create a grid area for the rows and cols of wizard components.
        /// </summary>
        /// <param name="numberOfRows">The defined rows for the grid.</param>
        /// <returns>Returns the grid area with three cols and the right number of rows.</returns>
        private static Grid CreateGridArea(int numberOfRows)
        {
            int i;
            Grid grid = new Grid { };

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            // Auto-sized column capped at 20 pixels that holds the mandatory-field star. It
            // collapses when no component is mandatory.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto), MaxWidth = 20 });

            for (i = 0; i < numberOfRows; i++)
            {
                RowDefinition row = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
                grid.RowDefinitions.Add(row);
            }

            return grid;
        }

        /// <summary>
        /// Shall add all visible components to one wizard page.
        /// </summary>
        /// <param name="layoutGrid">The grid area that defined the layout for the components.</param>
        /// <param name="configuration">The configurations for visible components of one wizard page.</param>
        private void AddComponentsToPage(Grid layoutGrid, WizardPageConfiguration configuration)
        {
            FrameworkElement ctrl, lbl, frame;
            TextBlock tblock;
            WizardControlTypes type;
            int i;

            if (configuration == null || configuration.Components == null)
            {
                return;
            }
            i = 0;
            foreach (WizardComponentConfiguration currentConfiguration in configuration.Components)
            {
                // Components without an identifier are skipped entirely and take no row index.
                if (string.IsNullOrEmpty(currentConfiguration?.Identifier))
                {
                    continue;
                }

                lbl = (FrameworkElement)this._IWizardComponentProvider.CreateLabelComponent(currentConfiguration);

                if (lbl != null)
                {
                    layoutGrid.Children.Add(lbl);

                    type = currentConfiguration.Type;

                    // Label-only components and table captions span all three columns. Other
                    // labels stay in column 0, beside their control in column 1.
                    if (type == WizardControlTypes.Label || type == WizardControlTypes.Table)
                    {
                        Grid.SetColumn(lbl, 0);
                        Grid.SetColumnSpan(lbl, layoutGrid.ColumnDefinitions.Count);
                    }
                    else
                    {
                        Grid.SetColumn(lbl, 0);
                    }

                    Grid.SetRow(lbl, i);
                }

                // A table puts its caption on row i and the table on row i+1, using both rows
                // counted for it. Without a caption the table moves up to row i and its second
                // counted row stays empty.
                if (currentConfiguration.Type == WizardControlTypes.Table)
                {
                    if (lbl != null)
                    {
                        i++;
                    }

                    frame = (FrameworkElement)this._IWizardComponentProvider.CreateTable(currentConfiguration as WizardTableConfiguration);
                    if (frame != null)
                    {
                        layoutGrid.Children.Add(frame);
                        Grid.SetColumn(frame, 0);
                        Grid.SetColumnSpan(frame, layoutGrid.ColumnDefinitions.Count);
                        Grid.SetRow(frame, i);
                    }
                }
                else
                {
                    ctrl = (FrameworkElement)this._IWizardComponentProvider.CreateControlComponent(currentConfiguration);

                    if (ctrl != null)
                    {
                        layoutGrid.Children.Add(ctrl);
                        Grid.SetColumn(ctrl, 1);
                        Grid.SetRow(ctrl, i);

                        if (currentConfiguration.IsMandatory)
                        {
                            // The provider must return a TextBlock here, or the cast throws. The
                            // star shares the control's row.
                            tblock = (TextBlock)this._IWizardComponentProvider.CreateStarLabel(currentConfiguration);

                            layoutGrid.Children.Add(tblock);
                            Grid.SetColumn(tblock, 2);
                            Grid.SetRow(tblock, i);
                        }
                    }
                }
                // Advances once per component that has an identifier, whether or not any of its
                // elements were created. Row positions therefore follow the configuration order.
                i++;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Public Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Only managed providers are released. There is no finalizer path.
            this.Dispose(true);
        }

        /// <summary>
        /// A protected method that releases the used providers.
        /// Called with "true" it releases all managed resources.
        /// </summary>
        /// <param name="disposing">Flag indicating whether the managed resources are to be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The factory disposes the providers passed to its constructor, so it owns
                    // them. The same instances must not be used elsewhere after this. Once nulled,
                    // CreatePage can no longer be used.
                    if (this._IWizardComponentProvider != null)
                    {
                        this._IWizardComponentProvider.Dispose();
                        this._IWizardComponentProvider = null;
                    }

                    if (this._IWizardStylesProvider != null)
                    {
                        this._IWizardStylesProvider.Dispose();
                        this._IWizardStylesProvider = null;
                    }
                }

                this.disposedValue = true;
            }
        }


        #endregion
    }
}
