using System.Windows;
using System.Windows.Media.Animation;
using Dravevio.NextGenAP.Core.Animation.AnimationParameters;

namespace Dravevio.NextGenAP.Core.Animation
{
    /// <summary>
    /// The element events an animation can start on.
    /// </summary>
    public enum AnimationEvents
    {
        OnLoad
    }

    /// <summary>
    /// Normal plays once; UnitaryPingpong plays once forth and once back.
    /// </summary>
    public enum AnimationMode
    {
        Normal,
        UnitaryPingpong
    }

    /// <summary>
    /// Puts an animation on an element as an event trigger, so it starts each time the event is
    /// raised; clearing the element's Triggers removes it.
    /// </summary>
    public static class AnimationManager
    {
        public static void SetAnimationOnEvent(FrameworkElement element, AnimationEvents animationEvent, BaseAnimationParameters parameters)
        {
            SetAnimationOnEvent(element, FrameworkElement.LoadedEvent, parameters);
        }

        public static void SetAnimationOnEvent(FrameworkElement element, RoutedEvent routedEvent, BaseAnimationParameters parameters)
        {
            parameters.SetTargetObject(element);
            var storyboard = new Storyboard();
            foreach (var timeline in parameters.ToTimelineCollection())
            {
                storyboard.Children.Add(timeline);
            }

            var trigger = new EventTrigger(routedEvent);
            trigger.Actions.Add(new BeginStoryboard { Storyboard = storyboard });
            element.Triggers.Add(trigger);
        }
    }
}
