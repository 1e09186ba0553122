/*
 * Checks that the emulator returns the latest state set for an index and throws
 * InvalidOperationException for an index never set.
 */
using Hue_Demo_PCL.Models;
using Hue_Demo_PCL.Services;
using System;
using System.Threading.Tasks;
using Xunit;

namespace HueDemo.Tests
{
    public class HueEmulatorServiceTests
    {
        [Fact]
        public async Task GetLightReturnsTheNewestStateOfThatLight()
        {
            var emulator = new HueEmulatorService();

            await emulator.SetLight(new HueLight { Index = 5, IsOn = true, Red = 250, Brightness = 100 });
            await emulator.SetLight(new HueLight { Index = 5, IsOn = true, Blue = 250, Brightness = 200 });
            HueLight light = await emulator.GetLight(5);

            // The second light carries no Red, so none of the first remains; pure blue gives hue
            // 43690, two thirds of 65535, and saturation 254.
            Assert.Equal((0, 0, 250, 43690, 254, 200), (light.Red, light.Green, light.Blue, light.Hue, light.Saturation, light.Brightness));
            await Assert.ThrowsAsync<InvalidOperationException>(() => emulator.GetLight(6));
        }
    }
}
