/*
 * A Prism pub/sub event whose payload is a list of parameter DTOs.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events
{
    public class WindowMonitorParameterAdd : PubSubEvent<List<ParameterBaseDTO>>
    {
    }
}
