/*
 * Drives the phone's client view model and HueControlViewModel against a fresh test bridge:
 * registration before the link button is pressed must leave no saved user file, registration after
 * it must save one and load three lights, and a stopped bridge must show as a ConnectionError.
 */
extern alias phoneViewModels;

using Hue_Demo_PCL.ViewModels;
using System.IO;
using System.Threading.Tasks;
using Xunit;
using ClientViewModel = phoneViewModels::Hue_Demo_Phone.ViewModels.HueClientViewModel;

namespace HueDemo.Tests
{
    public class ClientViewModelTests : BridgeTest
    {
        [Fact]
        public async Task RegistrationIsKeptOnlyWhenTheBridgeAccepts()
        {
            var viewModel = new ClientViewModel();

            viewModel.RegisterUser.Execute(null);
            // Waiting for IsWorking to clear as well ensures the failed attempt has finished
            // before the file is checked.
            await Eventually(() => viewModel.ConnectionError != null && !viewModel.IsWorking);
            Assert.False(viewModel.IsUserRegistered);
            Assert.False(File.Exists(UserFile));

            Bridge.PressLinkButton();
            viewModel.RegisterUser.Execute(null);
            await Eventually(() => viewModel.Lights.Count == 3);
            Assert.True(viewModel.IsUserRegistered);
            Assert.True(File.Exists(UserFile));
        }

        [Fact]
        public async Task LightsFromABridgeThatStoppedAnsweringBecomeAConnectionError()
        {
            var viewModel = new HueControlViewModel { IsUserRegistered = true };
            Bridge.Stop();

            viewModel.GetLights.Execute(null);

            await Eventually(() => viewModel.ConnectionError != null);
        }
    }
}
