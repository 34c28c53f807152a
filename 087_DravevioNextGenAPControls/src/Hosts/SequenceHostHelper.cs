/*
 * Keeps one SequenceHostHelper per thread, created on first Resolve call from that thread, so each
 * thread stores and reads its own current SequenceHost. SetHost replaces the stored host and then
 * publishes a SequenceHostContextChangedMessage so subscribers can react. GetHost returns the last
 * host set, or null before any SetHost.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public class SequenceHostHelper
    {
        private static readonly Dictionary<object, SequenceHostHelper> dictionary;
        private SequenceHost wrapped;
        public List<Point> LastAvailableSequenceStatePositions;

        static SequenceHostHelper()
        {
            dictionary = new Dictionary<object, SequenceHostHelper>();
        }

        public static SequenceHostHelper Resolve()
        {
            var thread = Thread.CurrentThread;
            // The lock makes the lookup and insert one step, so concurrent first calls from
            // different threads cannot corrupt the shared dictionary.
            lock (dictionary)
            {
                if (dictionary.ContainsKey(thread))
                    return dictionary[thread];

                var resolver = new SequenceHostHelper();
                dictionary.Add(thread, resolver);
                return resolver;
            }
        }

        private SequenceHostHelper()
        {
            LastAvailableSequenceStatePositions = new List<Point>();
        }

        public void SetHost(SequenceHost host)
        {
            wrapped = host;

            Messager.Instance.Publish<SequenceHostContextChangedMessage>();
        }

        public SequenceHost GetHost()
        {
            return wrapped;
        }
    }
}
