/*
 * Holds a name paired with an unsigned value, and Clone makes a separate item with the same Name
 * and Value.
 */
namespace Core.Lib.BaseClass {
    public class ValueListItem {
        private string _Name = default;

        public string Name { get { return this._Name; } set { this._Name = value; } }
        public uint Value { get; set; } = default;

        /// <summary>
        /// Because strings are immutable, later changes to the copy leave the source item
        /// unchanged.
        /// </summary>
        public ValueListItem Clone() {
            var _Result = new ValueListItem();
            _Result.Name = this.Name;
            _Result.Value = this.Value;

            return _Result;
        }
    };
}
