using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Core.Behaviors
{
    /// <summary>
    /// Attached behaviour: setting ItemSelected on a Selector runs that command with the selected
    /// item on each selection change.
    /// </summary>
    public static class SelectionBehavior
    {

        // *************** DATA MEMBERS ***************

        //represents the command used when items get selected in the ListView
        public static DependencyProperty ItemSelectedProperty =

            DependencyProperty.RegisterAttached

                ("ItemSelected", typeof(ICommand),

                    typeof(SelectionBehavior),

                        new FrameworkPropertyMetadata
                            (null, new PropertyChangedCallback(SelectedChanged)));




        // *************** PUBLIC METHODS ***************

        //
        // Sets the ItemSelected value for the attached callback property.
        // We're creating custom property to make it an attachable property.  
        // This can be bound just as any other property.
        //
        public static void SetItemSelected(DependencyObject target, ICommand value)
        {
            // Setting a non-null command where none was set subscribes to SelectionChanged;
            // setting null unsubscribes.
            target.SetValue(ItemSelectedProperty, value);
        }


        //
        // This method gets called when the ListView selection has changed. 
        //
        private static void Selector_Changed(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is passed to the command even when it is null after the selection
            // is cleared.
            Selector selector = sender as Selector;

            if (selector == null)
                return;

            //gets the ItemSelected value on the ListView
            ICommand command = (ICommand)selector.GetValue(ItemSelectedProperty);

            //executes the ItemSelected command and sends the selected item in the ListView as the argument
            command.Execute(selector.SelectedItem);
        }


        //
        // This method is called when the property ItemSelected gets set.
        // That property is an attached property and is defined in the attached behavior 
        // and referenced in the XAML defintion where we declare the attached behavior.
        //
        private static void SelectedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On anything other than a Selector the property is stored but never acts.
            Selector selector = sender as Selector;

            // Replacing one non-null command with another keeps the single existing subscription,
            // and the handler reads the current command at each change.
            if (selector == null)
                return;

            //if the old value is null, we're going to add the SelectionChanged event handler.
            if (e.OldValue == null)
                selector.SelectionChanged += new SelectionChangedEventHandler(Selector_Changed);

            //if new value is null, we're remove the SelectionChanged event handler.
            if (e.NewValue == null)
                selector.SelectionChanged -= new SelectionChangedEventHandler(Selector_Changed);
        }
    }
}
