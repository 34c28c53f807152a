/*
 * Describes animations as objects that become WPF timelines aimed at one element. The caller sets
 * the target with SetTargetObject, then ToTimelineCollection builds the timelines, and each one
 * passes through Prepare, which sets its target, its property path and whether it plays back. The
 * aggregate gives its own target to every child and collects their timelines, so they all run in
 * one storyboard. The other subclasses animate Opacity or the colour of the Background or
 * Foreground brush.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dravevio.NextGenAP.Core.Animation.AnimationParameters
{
    /// <summary>
    /// What an animation does, turned into timelines for the element it is put on.
    /// </summary>
    public abstract class BaseAnimationParameters
    {
        /// <summary>
        /// Null until SetTargetObject runs. Prepare reads it, so the target must be set before
        /// timelines are built.
        /// </summary>
        private FrameworkElement _target;

        /// <summary>
        /// Leaves Duration at zero and the mode at Normal. The aggregate uses this constructor, and
        /// its own values never reach its children's timelines.
        /// </summary>
        protected BaseAnimationParameters()
        {
        }

        protected BaseAnimationParameters(TimeSpan duration, AnimationMode animationMode = AnimationMode.Normal)
        {
            Duration = duration;
            AnimationMode = animationMode;
        }

        public TimeSpan Duration { get; set; }

        public AnimationMode AnimationMode { get; set; }

        public virtual void SetTargetObject(FrameworkElement target)
        {
            _target = target;
        }

        public FrameworkElement GetTargetObject()
        {
            return _target;
        }

        public abstract TimelineCollection ToTimelineCollection();

        /// <summary>
        /// Targets the timeline at the element and plays it back again in ping-pong mode.
        /// </summary>
        protected Timeline Prepare(Timeline timeline, string path)
        {
            // AutoReverse plays the timeline backwards after the forward run, so a ping-pong run
            // of 300 ms takes 600 ms in all.
            timeline.AutoReverse = AnimationMode == AnimationMode.UnitaryPingpong;
            Storyboard.SetTarget(timeline, GetTargetObject());
            // The path is resolved against the target when the storyboard begins.
            // "Background.Color", for example, needs a brush set on the element.
            Storyboard.SetTargetProperty(timeline, new PropertyPath(path));
            return timeline;
        }
    }

    /// <summary>
    /// Several animations that run together.
    /// </summary>
    public class AggregateAnimationParameters : BaseAnimationParameters
    {
        /// <summary>
        /// The children in the order given. With no children, the aggregate yields an empty
        /// collection.
        /// </summary>
        private readonly BaseAnimationParameters[] _parameters;

        public AggregateAnimationParameters(params BaseAnimationParameters[] parameters)
        {
            _parameters = parameters;
        }

        public override void SetTargetObject(FrameworkElement target)
        {
            // Setting the base field as well makes GetTargetObject on the aggregate return the
            // element too.
            base.SetTargetObject(target);
            foreach (var parameters in _parameters)
            {
                parameters.SetTargetObject(target);
            }
        }

        public override TimelineCollection ToTimelineCollection()
        {
            var result = new TimelineCollection();
            foreach (var parameters in _parameters)
            {
                // The children's timelines are added as they are, each already prepared with its
                // own mode, in child order.
                foreach (var timeline in parameters.ToTimelineCollection())
                {
                    result.Add(timeline);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Fades the element's Opacity. The constructor does not take a mode, so it starts as Normal;
    /// the AnimationMode property can still be set afterwards.
    /// </summary>
    public class OpacityAnimationParameters : BaseAnimationParameters
    {
        public OpacityAnimationParameters(TimeSpan duration, double from, double to) : base(duration)
        {
            From = from;
            To = to;
        }

        public double From { get; set; }

        public double To { get; set; }

        public override TimelineCollection ToTimelineCollection()
        {
            return new TimelineCollection { Prepare(new DoubleAnimation(From, To, new Duration(Duration)), "Opacity") };
        }
    }

    /// <summary>
    /// Fades the colour of the element's Background brush.
    /// </summary>
    public class BackgroundAnimationParameters : BaseAnimationParameters
    {
        public BackgroundAnimationParameters(TimeSpan duration, double accelerationRatio, Color from, Color to, AnimationMode animationMode = AnimationMode.Normal)
            : base(duration, animationMode)
        {
            // The share of Duration spent speeding up, from 0 to 1. For example, 0.5 with one
            // second accelerates through the first half second.
            AccelerationRatio = accelerationRatio;
            From = from;
            To = to;
        }

        public double AccelerationRatio { get; set; }

        public Color From { get; set; }

        public Color To { get; set; }

        public override TimelineCollection ToTimelineCollection()
        {
            var animation = new ColorAnimation(From, To, new Duration(Duration)) { AccelerationRatio = AccelerationRatio };
            return new TimelineCollection { Prepare(animation, "Background.Color") };
        }
    }

    /// <summary>
    /// Fades the colour of the element's Foreground brush.
    /// </summary>
    public class ForegroundAnimationParameters : BaseAnimationParameters
    {
        public ForegroundAnimationParameters(TimeSpan duration, Color from, Color to, AnimationMode animationMode = AnimationMode.Normal)
            : base(duration, animationMode)
        {
            From = from;
            To = to;
        }

        public Color From { get; set; }

        public Color To { get; set; }

        public override TimelineCollection ToTimelineCollection()
        {
            // Unlike the background animation, this one has no acceleration setting.
            return new TimelineCollection { Prepare(new ColorAnimation(From, To, new Duration(Duration)), "Foreground.Color") };
        }
    }
}
