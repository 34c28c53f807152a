/*
 * Builds WPF animations that slide a target element between two points over the duration held by
 * the base class. ToTimelineCollection gets the target from the base class, resets its transform
 * and returns an X and a Y animation for a storyboard to run together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dravevio.NextGenAP.Core.Animation.AnimationParameters
{
    public class TranslateAnimationParameters : BaseAnimationParameters
    {
        public TranslateAnimationParameters(System.TimeSpan duration, Point from, Point to) : base(duration)
        {
            From = from;
            To = to;
        }

        public Point To { get; set; }
        public Point From { get; set; }

        public override TimelineCollection ToTimelineCollection()
        {
            var result = new TimelineCollection();
            var target = GetTargetObject();

            // Any existing render transform is discarded; the property paths below resolve only
            // while a TranslateTransform sits here.
            target.RenderTransform = new TranslateTransform(0, 0);
            // With FillBehavior.HoldEnd, X keeps its end value after the animation ends.
            var translateX = new DoubleAnimation(From.X, To.X, new Duration(Duration), FillBehavior.HoldEnd);
            Storyboard.SetTarget(translateX, target);
            // The path walks from the target's RenderTransform to that transform's X. For example,
            // From (0,0) To (100,50) moves the element 100 units right and 50 down.
            Storyboard.SetTargetProperty(translateX, new PropertyPath("(0).(1)", Canvas.RenderTransformProperty, TranslateTransform.XProperty));
            result.Add(translateX);

            var translateY = new DoubleAnimation(From.Y, To.Y, new Duration(Duration));
            Storyboard.SetTarget(translateY, target);
            Storyboard.SetTargetProperty(translateY, new PropertyPath("(0).(1)", Canvas.RenderTransformProperty, TranslateTransform.YProperty));
            result.Add(translateY);

            return result;
        }
    }
}
