/*
 * Presents an OPC group whose items hold fault-log text as a fault logger. Any change the group
 * reports is forwarded as the parameterless Updated event. GetMessages turns each non-blank item
 * value into a message tagged with its drive's name. UpdateMessages first rereads every item value
 * from the server. StartUpdating and StopUpdating only toggle the group's OnLine flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using OpcRcw.Da;

namespace Core.Modules.FaultLogger
{
    public class FaultLoggerACS800 : Lib.BaseClass.FaultLogger
    {
        private readonly IOpcGroup _loggerNode;

        public FaultLoggerACS800(IOpcGroup loggerNode)
        {
            _loggerNode = loggerNode;
            _loggerNode.Updated += OnUpdated;
        }

        private Action _updated = delegate { };

        public override event Action Updated
        {
            add
            {
                // Lock-free subscribe: combine with the current delegate and swap it in only if no
                // other thread replaced it meanwhile, otherwise retry with the newer value.
                var handler = _updated;
                Action expectedHandler;
                do
                {
                    expectedHandler = handler;
                    var newHandler = (Action)Delegate.Combine(expectedHandler, value);
                    handler = Interlocked.CompareExchange(ref _updated, newHandler, expectedHandler);
                } while (handler != expectedHandler);
            }
            remove
            {
                // Same retry loop as add, removing the handler instead.
                var handler = _updated;
                Action expectedHandler;
                do
                {
                    expectedHandler = handler;
                    var newHandler = (Action)Delegate.Remove(expectedHandler, value);
                    handler = Interlocked.CompareExchange(ref _updated, newHandler, expectedHandler);
                } while (handler != expectedHandler);
            }
        }

        public override void Clear()
        {
            _loggerNode.GetChild("Clear_fault_logger").GetItem("Clear_fault_logger.Clear_fault_logger").Value = true;
        }

        public override System.Collections.Generic.IList<FaultLogMessage> GetMessages()
        {
            var items = new List<FaultLogMessage>();

            foreach (var item in _loggerNode.Items)
            {
                // Values that are not strings, or are blank, give no message.
                var text = item.Value as string;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    var msg = new FaultLogMessageACS800(text);

                    var group = item.OpcAddress;
                    // Ids are cut from the address. For "{3}{7}" the first '}' is at 2, so the
                    // server id is "3" from index 1. The drive id runs from index 4 up to the last
                    // '}', giving "7". Non-numeric text makes Convert.ToInt32 throw, which aborts
                    // the whole call.
                    var firstParenthesisIndex = group.IndexOf('}');
                    var serverId = Convert.ToInt32(group.Substring(1, firstParenthesisIndex - 1));
                    var driveId = Convert.ToInt32(
                        group.Substring(firstParenthesisIndex + 2,
                            group.LastIndexOf('}') - (firstParenthesisIndex + 2)));
                    msg.Drive = ((IBaseDrive)item.Server.GetDrive(serverId, driveId)).Name;

                    items.Add(msg);
                }
            }

            return items;
        }

        public override void StartUpdating()
        {
            _loggerNode.OnLine = true;
        }

        public override void StopUpdating()
        {
            _loggerNode.OnLine = false;
        }

        public override System.Collections.Generic.IList<FaultLogMessage> UpdateMessages()
        {
            var addresses = _loggerNode.Items.Select(item => item.OpcAddress).ToArray();

            // Values come back in address order, which is item order, so the running index pairs
            // them. If the result is null, items keep their old values but messages are still
            // built.
            var values = _loggerNode.ReadValues(addresses);

            if (values != null)
            {
                var index = 0;
                foreach (DataItem item in _loggerNode.Items)
                {
                    var value = values[index++];
                    if (!item.ValueEquals(value))
                        item.UpdateValue(value);
                }
            }

            return GetMessages();
        }

        private void OnUpdated(IDataItem item)
        {
            _updated?.Invoke();
        }
    }
}
