/*
 * A ScrollViewer that keeps an observable list of group descriptions rebuilt from a bindable
 * source collection. When the source property is set to a collection that raises change
 * notifications, each later change to that collection clears the list and refills it with the
 * converter's output for the current source. The list is filled only in response to those
 * collection changes, not at the moment the property is set. Once loaded, the control forces a
 * layout pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.App.Converters;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.App.Controls
{
    public class GroupedScrollViewer : ScrollViewer
    {
        public static DependencyProperty HorizontalBarGroupDescriptionsSourceProperty;

        /// <summary>
        /// The private setter keeps the constructor's single instance, so anything bound to this
        /// collection keeps seeing the same object while its contents are replaced.
        /// </summary>
        public ObservableCollection<GroupDescription> HorizontalBarGroupDescriptions { get; private set; }

        public IEnumerable HorizontalBarGroupDescriptionsSource
        {
            get { return GetValue(HorizontalBarGroupDescriptionsSourceProperty) as IEnumerable; }
            set { SetValue(HorizontalBarGroupDescriptionsSourceProperty, value); }
        }

        public GroupedScrollViewer()
        {
            HorizontalBarGroupDescriptions = new ObservableCollection<GroupDescription>();
            Loaded += GroupedScrollViewer_Loaded;
        }

        static GroupedScrollViewer()
        {
            HorizontalBarGroupDescriptionsSourceProperty = DependencyProperty.Register(
                nameof(HorizontalBarGroupDescriptionsSource), typeof(IEnumerable),
                typeof(GroupedScrollViewer),
                new PropertyMetadata(null, (c, e) =>
                {
                    // A null value or a source without change notifications attaches no handler,
                    // so the list keeps its current contents.
                    if (e.NewValue is INotifyCollectionChanged)
                    {
                        ((INotifyCollectionChanged) e.NewValue).CollectionChanged += (sender, args) =>
                        {
                            // `c` is the control whose property changed, captured so the handler
                            // refills that same instance.
                            var viewer = (GroupedScrollViewer) c;
                            // Clearing first makes each change a full rebuild rather than
                            // appending duplicates.
                            viewer.HorizontalBarGroupDescriptions.Clear();
                            viewer.HorizontalBarGroupDescriptions.AddRange(
                              new AvailableBlocksToGroupDescriptionsConverter().Convert(
                                ((GroupedScrollViewer)c).HorizontalBarGroupDescriptionsSource)
                              );
                        };
                    }
                }));
        }

        private void GroupedScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Forces a synchronous measure and arrange once the control is in the visual tree.
            UpdateLayout();
        }
    }
}
