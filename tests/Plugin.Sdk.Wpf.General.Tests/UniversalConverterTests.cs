/*
 * Checks that UniversalConverter maps the value through the given function and that TryConvert
 * reports success with the function's string.
 */
using Plugin.Sdk.Wpf.Converters;
using Xunit;

namespace Plugin.Sdk.Wpf.General.Tests
{
    public class UniversalConverterTests
    {
        [Fact]
        public void ConvertsThroughTheGivenFunction()
        {
            var converter = new UniversalConverter<int, string>(seconds => $"{seconds} сек.");

            Assert.True(converter.TryConvert(5, typeof(string), null, out var result));
            Assert.Equal("5 сек.", result);
        }
    }
}
