/*
 * Checks UpdateHueSat on primary colours, a magenta and black; the 250/50/250 mix has saturation
 * 200/250 × 254 = 203.
 */
using Hue_Demo_PCL.Models;
using Xunit;

namespace HueDemo.Tests
{
    public class HueLightTests
    {
        [Theory]
        [InlineData(250, 0, 0, 0, 254)]
        [InlineData(0, 250, 0, 21845, 254)]
        [InlineData(0, 0, 250, 43690, 254)]
        [InlineData(250, 50, 250, 54612, 203)]
        [InlineData(0, 0, 0, 0, 0)]
        public void UpdateHueSatFollowsTheColourWheel(int red, int green, int blue, int hue, int saturation)
        {
            // Hue and Saturation start at 1, so black's expected zeros prove they were
            // overwritten.
            var light = new HueLight { Red = red, Green = green, Blue = blue, Hue = 1, Saturation = 1 };

            light.UpdateHueSat();

            Assert.Equal(hue, light.Hue);
            Assert.Equal(saturation, light.Saturation);
        }
    }
}
