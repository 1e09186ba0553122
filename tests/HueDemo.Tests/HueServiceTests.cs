/*
 * Exercises HueService against the test bridge: registration replies with "Error:" until the link
 * button is pressed, a registered user reads the three lights and reads back what it set,
 * discovery finds the bridge's own address, and availability follows whether the bridge still
 * answers.
 */
using Hue_Demo_PCL.Models;
using Hue_Demo_PCL.Services;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace HueDemo.Tests
{
    public class HueServiceTests : BridgeTest
    {
        [Fact]
        public async Task RegistrationNeedsTheLinkButton()
        {
            var service = new HueService();
            Assert.StartsWith("Error:", await service.SetupUser("", true));

            Bridge.PressLinkButton();
            Assert.DoesNotContain("Error", await service.SetupUser("", true));
        }

        [Fact]
        public async Task RegisteredUserGetsTheLights()
        {
            HueService service = await RegisteredService();

            JObject reply = JObject.Parse(await service.GetLights());

            Assert.Equal(new[] { "1", "2", "3" }, ((JObject)reply["lights"]).Properties().Select(p => p.Name));
        }

        [Fact]
        public async Task SetLightIsReadBackByGetLight()
        {
            HueService service = await RegisteredService();

            await service.SetLight(new HueLight { Index = 2, IsOn = false, Hue = 1234, Saturation = 56, Brightness = 78 });
            HueLight light = await service.GetLight(2);

            Assert.Equal((2, false, 1234, 56, 78), (light.Index, light.IsOn, light.Hue, light.Saturation, light.Brightness));
            // An index the bridge lacks gives null rather than an exception.
            Assert.Null(await service.GetLight(9));
            // Index -1 returns this message, and the next assertion shows that no bulb took the
            // hue of 1.
            Assert.Equal("No light index defined", await service.SetLight(new HueLight { Index = -1, Hue = 1 }));
            Assert.All(Bridge.Lights.Values, l => Assert.NotEqual(1, l.Hue));
        }

        [Fact]
        public async Task DiscoveredBridgeIsWhereUpdateSettingsRegisters()
        {
            var service = new HueService();
            HueSettings hub = await service.GetBridgeIP();
            Assert.Equal(Bridge.Address, hub.InternalIPAddress);

            Bridge.PressLinkButton();
            // With the link button pressed, UpdateSettings at the discovered address is enough for
            // GetLight to succeed without a separate SetupUser.
            Assert.DoesNotContain("Error", await service.UpdateSettings(hub.InternalIPAddress, ""));
            Assert.NotNull(await service.GetLight(1));
        }

        [Fact]
        public async Task BridgeIsAvailableOnlyWhileItAnswers()
        {
            var service = new HueService();
            Assert.True(await service.IsBridgeAvailable());

            Bridge.Stop();
            Assert.False(await service.IsBridgeAvailable());
        }
    }
}
