/*
 * Holds composite format strings indexed by decimal-place count, so DecimalFormats[2] gives
 * "{0:0.00}" and shows two decimals.
 */
namespace Core.Lib.BaseClass {
    internal static class ParameterViewModelConsts {
        private static readonly string[] _decimalFormats = { "{0:0}", "{0:0.0}", "{0:0.00}", "{0:0.000}", "{0:0.0000}", "{0:0.00000}", "{0:0.000000}", "{0:0.0000000}", "{0:0.00000000}", "{0:0.000000000}" };
        public static string[] DecimalFormats { get => _decimalFormats;}
    }
}
