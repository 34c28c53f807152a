/*
 * Keeps registered tree nodes in a flat list and tracks one current node; the order of
 * registration drives step navigation. Register appends a node and calls the StepRegistered hook.
 * UnRegister removes a node after its descendants, calling StepUnregistered for each one. MoveTo,
 * Next and Previous change CurrentStep, whose setter raises StepChanged only when the reference
 * differs. Clear unregisters the root nodes and resets the current node to null.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.WizardEngine.Api;
using Autofac;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{

    public class NavigationService<T> where T : class,ITreeNode<T>
    {
        /// <summary>
        /// Resolved when an instance is constructed, so the container must already be built by
        /// then.
        /// </summary>
        private readonly IDSLoggerManager _logger =
           IoC.Container.Resolve<IDSLoggerManager>();

        protected List<T> Elements = new List<T>();
        private T _CurrentStep;

        /// <summary>
        /// The empty default handler lets the setter raise the event without a null check.
        /// </summary>
        public event EventHandler StepChanged = delegate { };
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Elements.Count; }
        }

        public T CurrentStep
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._CurrentStep; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Under the class constraint this compares references, so assigning the same node
                // again raises nothing.
                if (this._CurrentStep != value)
                {
                    this._CurrentStep = value;
                    this.StepChanged(this, EventArgs.Empty);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // The ToList copy is needed because UnRegister removes items from Elements during the
            // loop; each root takes its descendants with it.
            this.Elements.Where(e => e.Parent == null).ToList().ForEach(UnRegister);
            this.CurrentStep = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveTo(T element)
        {
            _logger.DebugLog("element: " + element);

            // This is a reference comparison, and a node registered twice makes SingleOrDefault
            // throw rather than return it.
            var step = Elements.SingleOrDefault(step1 => step1 == element);

            if (step != null)
            {
                this.CurrentStep = step;
                return;
            }
            throw new InvalidOperationException("The specified element does not exist in the navigation service.");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Next()
        {
            if (CurrentStep == null)
                throw new InvalidOperationException("No steps have been registered with the handler");

            _logger.DebugLog("next step: " + this.CurrentStep);

            var elements = this.Elements.ToList();
            // Scans in registration order for the current node and moves to the one after it. With
            // [A, B, C] and B current, C becomes current. With C current, or with a current node
            // no longer in the list, nothing changes and no event fires.
            int current = 0;
            while (current < elements.Count)
            {
                if (elements[current] == this.CurrentStep)
                    if (current + 1 < elements.Count)
                    {
                        this.CurrentStep = elements[current + 1];
                        return;
                    }
                current += 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Previous()
        {
            if (CurrentStep == null)
                throw new InvalidOperationException("No steps have been registered with the handler");

            _logger.DebugLog("prev step: " + this.CurrentStep);

            var elements = this.Elements.ToList();
            // Mirrors Next: with [A, B, C] and B current, A becomes current; with A current
            // nothing changes.
            int current = 0;
            while (current < elements.Count)
            {
                if (elements[current] == this.CurrentStep)
                    if (current - 1 >= 0)
                    {
                        this.CurrentStep = elements[current - 1];
                        return;
                    }
                current += 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        public void PrintStructure()
        {
            _logger.DebugLog("BEGIN STRUCTURE");

            if (CurrentStep == null)
                return;

            foreach (var item in this.Elements.Where(t => t.Parent == null))
            {
            }

            _logger.DebugLog("END STRUCTURE");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(T step)
        {
            // There is no duplicate check, and the position appended here fixes where the node
            // falls for Next and Previous.
            Elements.Add(step);
            StepRegistered(step);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void StepRegistered(T args)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void StepUnregistered(T args)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnRegister(T step)
        {
            // Descendants go first, so StepUnregistered sees children before their parent.
            UnRegisterChildren(step);
            Elements.Remove(step);
            StepUnregistered(step);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        void PrintStep(T step, string text)
        {
            if (step == null) return;
            _logger.DebugLog(text + step);
            foreach (var child in step.Children)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnRegisterChildren(T parent)
        {
            // Recurses depth-first, so leaves are removed first. StepUnregistered is called for
            // each child even when it was never registered and Remove found nothing.
            foreach (var child in parent.Children)
            {
                UnRegisterChildren(child);
                Elements.Remove(child);
                StepUnregistered(child);
            }
        }
    }
}
