/*
 * Lets a WPF PasswordBox's Password take part in data binding through an attached BoundPassword
 * property. Each write to that property passes through the coerce callback, which attaches the
 * box's PasswordChanged handler. Typing in the box runs that handler, which copies Password into
 * BoundPassword while a private updating flag is set. A change coming from the binding runs
 * PasswordPropertyChanged, which writes the new value into the box with the handler detached. The
 * flag and the detach together stop the two directions from feeding each other in a loop.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Controls;

public static class PasswordBoxAssistant
{
    public static readonly DependencyProperty BoundPasswordProperty = DependencyProperty.RegisterAttached(
        "BoundPassword", typeof(string), typeof(PasswordBoxAssistant),
        new UIPropertyMetadata(null, PasswordPropertyChanged, CoerceBoundPassword));

    /// <summary>
    /// Private flag, true only while PasswordChanged is writing, so PasswordPropertyChanged can
    /// tell a change typed in the box from one made by the binding.
    /// </summary>
    private static readonly DependencyProperty UpdatingPasswordProperty =
        DependencyProperty.RegisterAttached("IsUpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant),
            new PropertyMetadata(false));

    public static string GetBoundPassword(DependencyObject dependencyObject)
    {
        // A null object gives an empty string instead of throwing.
        return dependencyObject == null ? string.Empty : (string)dependencyObject.GetValue(BoundPasswordProperty);
    }

    public static void SetBoundPassword(DependencyObject dependencyObject, string value)
    {
        if (dependencyObject == null)
            return;
        dependencyObject.SetValue(BoundPasswordProperty, value);
    }

    private static object CoerceBoundPassword(DependencyObject dependencyObject, object baseValue)
    {
        // Runs on every write, including one equal to the default, so the box is always subscribed.
        if (dependencyObject is PasswordBox passwordBox)
        {
            // Removing before adding keeps exactly one subscription, however many times coercion
            // runs.
            passwordBox.PasswordChanged -= PasswordChanged;
            passwordBox.PasswordChanged += PasswordChanged;
        }
        return baseValue;
    }

    private static bool GetIsUpdatingPassword(DependencyObject dependencyObject)
    {
        return (bool)dependencyObject.GetValue(UpdatingPasswordProperty);
    }

    private static void PasswordChanged(object sender, RoutedEventArgs e)
    {
        var passwordBox = sender as PasswordBox;
        // With the flag set, PasswordPropertyChanged returns early rather than assigning the same
        // value back into the box.
        SetIsUpdatingPassword(passwordBox, true);
        SetBoundPassword(passwordBox, passwordBox.Password);
        SetIsUpdatingPassword(passwordBox, false);
    }

    private static void PasswordPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is PasswordBox passwordBox)
        {
            if (GetIsUpdatingPassword(passwordBox))
                return;

            // Detaching while assigning Password keeps the assignment from raising PasswordChanged
            // and pushing the value straight back into BoundPassword.
            passwordBox.PasswordChanged -= PasswordChanged;
            passwordBox.Password = e.NewValue?.ToString();
            passwordBox.PasswordChanged += PasswordChanged;
        }
    }

    private static void SetIsUpdatingPassword(DependencyObject dependencyObject, bool value)
    {
        dependencyObject.SetValue(UpdatingPasswordProperty, value);
    }
}
