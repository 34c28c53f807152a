using EthernetScannerTool;
using Xunit;

public class EthernetScannerToolTests
{
    // A timeout typed by the user, with the limits 1..60: out-of-range values are clamped, a
    // non-canonical number is flagged, and an empty field counts as valid.
    [Theory]
    [InlineData("30", true, true, true, "30")]
    [InlineData("75", true, false, true, "60")]
    [InlineData("0", true, false, true, "1")]
    [InlineData("05", true, true, false, "5")]
    [InlineData("abc", false, false, false, "abc")]
    [InlineData("", true, true, true, "")]
    public void TimeoutValidation(string input, bool parseable, bool inRange, bool format, string trimmed)
    {
        var result = new IntegerValueValidator(1, 1, 60).Validate(input);

        Assert.Equal((parseable, inRange, format, trimmed), (result.IsParseable, result.IsInRange, result.IsCorrectFormat, result.TrimmedValue));
    }

    // A sub-timeout must not exceed the session timeout: compared as numbers; blanks pass, text fails.
    [Theory]
    [InlineData("9", "10", true)]
    [InlineData("10", "9", false)]
    [InlineData("", "5", true)]
    [InlineData("abc", "5", false)]
    public void LessOrEqualComparesNumbers(string left, string right, bool expected)
    {
        Assert.Equal(expected, new ValueComparer<int>().IsLessOrEqual(left, right));
    }

    // A value tracked from no value: an edit counts as a pending change, and resetting drops it.
    [Fact]
    public void AnEditToATrackerWithNoOriginalValueIsDetected()
    {
        var tracked = new ChangeTracked<string>(null);
        tracked.SetCurrentValue("5", "5");
        Assert.True(tracked.IsModified);

        tracked.Reset();
        Assert.False(tracked.IsModified);
    }
}
