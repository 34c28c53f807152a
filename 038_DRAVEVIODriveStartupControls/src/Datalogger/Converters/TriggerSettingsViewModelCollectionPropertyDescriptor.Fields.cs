/*
 * Keeps the state of a property descriptor that stands for one element of a trigger collection.
 * The constructor stores the collection and the position, and names the property by position, so
 * index 3 gives "#3".
 */
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
    public partial class TriggerSettingsViewModelCollectionPropertyDescriptor
    {
        private readonly TriggerSettingsViewModelCollection collection;
        private readonly int componentIndex;

        /// <summary>Describes the item at <paramref name="index"/> of <paramref name="coll"/>.</summary>
        public TriggerSettingsViewModelCollectionPropertyDescriptor(TriggerSettingsViewModelCollection coll, int index)
            : base("#" + index, null)
        {
            this.collection = coll;
            this.componentIndex = index;
        }
    }
}
