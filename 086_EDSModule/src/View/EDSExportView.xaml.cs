/*
 * Code-behind for the EDS export view. It wires the export routed command to the view model's
 * IsExportable and ExportToEDS, and loads a parameter group when its expander opens. It also moves
 * parameters between the export groups and the view model's RemovedParameters list on clicks,
 * double-clicks and the Delete key. The export list's selection is captured on mouse-up into a
 * private snapshot, which later removals act on.
 */
namespace EDSModule.View
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;
   using Core.Lib.Events;
   using Core.Lib.Interface;
   using Core.Lib.Localization;
   using Core.Lib.Wpf;
   using Microsoft.Practices.Prism.PubSubEvents;
   using ViewModel;

   public partial class EDSExportView : UserControl, IView
   {
      public static RoutedCommand ExportCommand = new RoutedCommand();

      private bool isActive;

      private LocalizationProvider loc;

      public EDSExportView(IEventAggregator eventAggregator)
      {
         InitializeComponent();

         loc = (LocalizationProvider) FindResource("loc");
         loc.Initialize(eventAggregator, this);

         var exportToEdsCommandBinding = new CommandBinding(ExportCommand, ExportCommandExecuted, ExportCanExecute);

         CommandBindings.Add(exportToEdsCommandBinding);

         DataContextChanged += ViewDataContextChanged;
         currentListViewSelectedItems = new List<EdsParameterHolder>();
      }

      object IView.DataContext { get => DataContext; set => DataContext = value; }

      public event EventHandler<ContentActiveEventArgs> ActivityChanged;

      public Func<object> Dispose { get; set; }

      public bool HasFocus { get; set; }

      public bool IsActive
      {
         get { return isActive; }
         set
         {
            // Off the UI thread the event is raised through a synchronous Invoke. Either way it
            // fires only when there are handlers and the value changes, and the field is set
            // afterwards so the comparison sees the old value.
            if (!Dispatcher.CheckAccess())
            {
               Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                  new Action(() =>
                  {
                     if ((ActivityChanged != null) && (isActive != value))
                     {
                        ActivityChanged(this, new ContentActiveEventArgs {IsActive = value});
                     }
                  }));
            }
            else
            {
               if ((ActivityChanged != null) && (isActive != value))
               {
                  ActivityChanged(this, new ContentActiveEventArgs {IsActive = value});
               }
            }

            isActive = value;
         }
      }

      public string ModuleName { get; set; }

      public Func<object> ReconnectDataSource { get; set; }

      /// <summary>
      /// Snapshot of the export list selection taken on mouse-up; RemoveParametersFromExportList
      /// acts on it.
      /// </summary>
      private List<EdsParameterHolder> currentListViewSelectedItems { get; set; }

      public UserControl ToUserControl()
      {
         return this;
      }

      private void AddParameterBackToExport_Click(object sender, RoutedEventArgs e)
      {
         AddParametersBackToExportList();
      }

      private void AddParametersBackToExportList()
      {
         var selectedParameters = SelectedParametersList.SelectedItems;

         // Selected holders are copied into a separate list first, so the loop that edits the view
         // model's lists does not walk the live SelectedItems collection.
         var removeParameters = new List<EdsParameterHolder>();

         var viewModel = DataContext as EdsExportViewModel;

         if (viewModel != null)
         {
            foreach (var eID in selectedParameters)
            {
               var parameter = eID as EdsParameterHolder;
               if (null != parameter)
               {
                  removeParameters.Add(parameter);
               }
            }

            foreach (var parameter in removeParameters)
            {
               // Each one leaves the removed list and is handed back to the view model for the
               // export list.
               viewModel.RemovedParameters.Remove(parameter);
               viewModel.MoveExportParameterBack(parameter);
            }
         }
      }

      private void bitEditParameterListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         // A double-click removes the snapshot from the last mouse-up, not a selection read here.
         if (sender is ListView)
         {
            RemoveParametersFromExportList();
         }
      }

      private void bitEditParameterListView_MouseUp(object sender, MouseButtonEventArgs e)
      {
         var item = WpfTreeStructureExplorer.GetDependencyObjectFromVisualTree
             (e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
         var lv = sender as ListView;

         // Only a release over a row holding a parameter retakes the snapshot; clicks on empty
         // space keep the previous one.
         if ((null != item) && (item.Content as EdsParameterHolder != null))
         {
            currentListViewSelectedItems.Clear();
            if (lv != null)
            {
               foreach (var selectedItemInListView in lv.SelectedItems)
               {
                  var tmp = selectedItemInListView as EdsParameterHolder;
                  if (tmp != null)
                  {
                     currentListViewSelectedItems.Add(tmp);
                  }
               }
            }
         }
      }

      private void Expander_Expanded(object sender, RoutedEventArgs e)
      {
         var control = sender as Expander;

         if (control != null)
         {
            // Load parameters
            var parameterGroup = control.DataContext as ParameterGroup;

            if (parameterGroup != null)
            {
               // The result is ignored, and repeated expansions do nothing since the group loads
               // only once.
               parameterGroup.LoadParameters();
            }
         }
      }

      private void ExportCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         var viewModel = DataContext as EdsExportViewModel;

         // Export stays disabled until a view model is the DataContext.
         if (viewModel == null)
         {
            e.CanExecute = false;
            return;
         }

         e.CanExecute = viewModel.IsExportable();
      }

      /// <summary>
      /// Casts directly, relying on ExportCanExecute allowing the command only when a view model is
      /// present.
      /// </summary>
      private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         ((EdsExportViewModel) DataContext).ExportToEDS();
      }

      private void ParameterGroupsSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         var lv = sender as ListView;
         if (null != lv)
         {
            // Clears any selection as soon as it is made, so rows in this list never stay
            // selected.
            lv.SelectedIndex = -1;
         }
      }

      private void RemoveExportParameter_Click(object sender, RoutedEventArgs e)
      {
         RemoveParametersFromExportList();
      }

      private void RemoveParametersFromExportList()
      {
         var viewModel = DataContext as EdsExportViewModel;
         if (viewModel == null)
         {
            return;
         }

         foreach (var selected in currentListViewSelectedItems)
         {
            // Parameters already in the removed list with the same Group and Index are skipped, so
            // repeats are not added twice.
            var exisiting = viewModel.RemovedParameters.FirstOrDefault
                (p => (p.Group == selected.Group) && (p.Index == selected.Index));
            if (exisiting == null)
            {
               viewModel.RemoveExportParameter(selected);
               // RemovedParameters stays sorted by Group, then Index. With (1,5) and (2,3)
               // present, removing (1,7) finds no group 1 entry past 7. It then goes before (2,3),
               // the first entry of a higher group, giving (1,5), (1,7), (2,3).
               var exisitingWithIndex = viewModel.RemovedParameters.FirstOrDefault
                   (p => ((p.Group == selected.Group) && p.Index > selected.Index));
               if (exisitingWithIndex != null)
               {
                  var index = viewModel.RemovedParameters.IndexOf(exisitingWithIndex);
                  viewModel.RemovedParameters.Insert(index, selected);
               }
               else
               {
                  var exisitingWithBiggerGroup = viewModel.RemovedParameters.FirstOrDefault(p => p.Group > selected.Group);
                  if (exisitingWithBiggerGroup != null)
                  {
                     var index = viewModel.RemovedParameters.IndexOf(exisitingWithBiggerGroup);
                     viewModel.RemovedParameters.Insert(index, selected);
                  }
                  else
                  {
                     // No later group exists, so the parameter goes at the end.
                     viewModel.RemovedParameters.Add(selected);
                  }
               }
            }
         }
      }

      private void SelectedParametersList_KeyDown(object sender, KeyEventArgs e)
      {
         // Pressing Delete in the removed list sends the selected parameters back to the export
         // list.
         if (e.Key == Key.Delete)
         {
            AddParametersBackToExportList();
         }
      }

      private void ViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // Each new DataContext selects the first entry of the drive list.
         DriveList.SelectedIndex = 0;
      }
   }
}
