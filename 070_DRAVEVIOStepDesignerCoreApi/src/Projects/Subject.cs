/*
 * Observer base class: attached observers are kept in an ArrayList, and Notify calls Updated on
 * each of them in the order they were attached.
 */
using System.Collections;

namespace DRAVEVIO.StepDesigner.Core.Api.Projects
{
    public abstract class Subject
    {
        private readonly ArrayList _observers;

        public void Attach(IObserver observer)
        {
            // Duplicates are allowed, so an observer attached twice is notified twice, and Detach
            // removes only its first occurrence.
            _observers.Add(observer);
        }

        public void Detach(IObserver observer)
        {
            _observers.Remove(observer);
        }

        public void Notify()
        {
            foreach (IObserver observer in _observers)
                observer.Updated();
        }

        protected Subject()
        {
            _observers = new ArrayList();
        }
    }
}
