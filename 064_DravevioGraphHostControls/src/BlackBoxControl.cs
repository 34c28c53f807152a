/*
 * A graph host control that loads its visuals from XAML and adds one string Description, kept as a
 * dependency property so it can be bound, styled and edited in designers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for BlackBoxControl.xaml
    /// </summary>
    public partial class BlackBoxControl : GraphHostControl
    {
        /// <summary>
        /// Default is an empty string, not null, so the getter's cast yields "" until a value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(String), typeof(BlackBoxControl),
                                                                                            new UIPropertyMetadata(String.Empty));

        public BlackBoxControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Category attribute groups this property under GraphHost in designer property grids.
        /// </summary>
        [System.ComponentModel.Category("GraphHost")]
        public String Description
        {
            get
            {
                return (String)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }
    }
}
