/*
 * Declares no members of its own; construction just runs the ValueListItem base constructor.
 */
using Core.Lib.BaseClass;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public class GarrotroValueListItem : ValueListItem
    {
        public GarrotroValueListItem() : base()
        {
        }
    }
}
