/*
 * Runs the phone app's page on the shared UI thread against the test bridge, tapping buttons by
 * their text and reading the rendered screen, to check registration, restoring the saved user on
 * relaunch, colour cycling and its stop, the play show and the reset.
 */
using Hue_Demo_Phone;
using Hue_Demo_Phone.Views;
using PhoneHost;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace HueDemo.Tests
{
    /// <summary>
    /// Each test launches the app anew, as the phone host does, and works it through the page.
    /// </summary>
    public class PhoneAppTests : BridgeTest
    {
        HueClientView _page;

        async Task<HueClientView> Launch()
        {
            // The private static _hueClientVM is set to null by reflection before each launch, so
            // no view model stays in it from an earlier launch or test.
            typeof(App).GetField("_hueClientVM", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return _page = await Phone.Launch(UI);
        }

        /// <summary>
        /// Runs on the UI thread and fails the test when Phone.Tap returns false.
        /// </summary>
        Task Tap(string text) => UI.Invoke(() => Assert.True(Phone.Tap(_page, text)));

        string Screen() => Phone.Screen(_page);

        async Task LaunchRegistered()
        {
            await Launch();
            Bridge.PressLinkButton();
            await Tap("register");
            await Eventually(() => App.HueClientVM.Lights.Count == 3);
        }

        [Fact]
        public async Task RegisterIsRefusedUntilTheLinkButtonIsPressed()
        {
            await Launch();
            await Tap("register");
            await Eventually(() => Screen().Contains("Did you press the 'link' button"));
            Assert.Contains("[register]", await UI.Invoke(Screen));

            Bridge.PressLinkButton();
            await Tap("register");
            await Eventually(() => !Screen().Contains("[register]"));
            Assert.True(File.Exists(UserFile));
            await Eventually(() => App.HueClientVM.Lights.Count == 3);
        }

        [Fact]
        public async Task NewStartRestoresTheSavedUser()
        {
            await LaunchRegistered();

            await Launch();

            await Eventually(() => !Screen().Contains("[register]") && App.HueClientVM.Lights.Count == 3);
        }

        [Fact]
        public async Task CycleStepsTheBulbsUntilStopped()
        {
            await LaunchRegistered();
            await Tap("cycle");
            Assert.Contains("app bar: [stop cycle]", await UI.Invoke(Screen));

            // Each step adds 10922 to a hue and wraps at 65536: from 60000 one step gives 70922 −
            // 65536 = 5386, and from 8000 two steps give 29844.
            await Eventually(() => Bridge.Lights["3"].Hue == (60000 + 10922) % 65536);
            await Eventually(() => Bridge.Lights["1"].Hue == 8000 + 2 * 10922);
            await Tap("stop cycle");
            Assert.Contains("app bar: [cycle]", await UI.Invoke(Screen));
            // The hue must still be the two-step value after 2.5 seconds, so no step followed the
            // stop.
            await Task.Delay(2500);
            Assert.Equal(8000 + 2 * 10922, Bridge.Lights["1"].Hue);
        }

        [Fact]
        public async Task PlayRunsTheShowWithTheTune()
        {
            await LaunchRegistered();

            await Tap("play");

            Assert.Contains("ufo_tone.wav: Playing", await UI.Invoke(Screen));
            await Eventually(() => Bridge.Lights["2"].Hue == 43690 && Bridge.Lights["2"].Bri == 20);
            // These are checked right after bulb 2 shows hue 43690 and brightness 20, so bulbs 1
            // and 3 must by then hold hues 10922 and 54612 at saturation 254 and brightness 20.
            Assert.Equal((10922, 254, 20), (Bridge.Lights["1"].Hue, Bridge.Lights["1"].Sat, Bridge.Lights["1"].Bri));
            Assert.Equal((54612, 254, 20), (Bridge.Lights["3"].Hue, Bridge.Lights["3"].Sat, Bridge.Lights["3"].Bri));
        }

        [Fact]
        public async Task ResetTurnsEveryBulbBlack()
        {
            await LaunchRegistered();

            await UI.Invoke(() => App.HueClientVM.AnimateViewModel.RunReset());

            foreach (string bulb in new[] { "1", "2", "3" })
                await Eventually(() => (Bridge.Lights[bulb].Hue, Bridge.Lights[bulb].Sat, Bridge.Lights[bulb].Bri) == (0, 0, 10));
        }
    }
}
