/*
 * Checks that CachedDriveParameter compares its value with the default by value: two separately
 * boxed shorts of 5 must count as at default and unchanged.
 */
using Core.Lib.BaseClass;
using DCS880_Assistant.ViewModel;
using Xunit;

namespace Assistants.Tests
{
    public class CachedDriveParameterTests
    {
        [Fact]
        public void Equal_values_in_separate_boxes_are_at_default_and_unchanged()
        {
            var cached = new CachedDriveParameter(new DriveParameter { RawValue = (short)5, DefaultValue = (short)5 });

            cached.Value = (short)5;

            Assert.True(cached.IsAtDefault);
            Assert.False(cached.IsChanged);
        }
    }
}
