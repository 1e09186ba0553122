using HueBridge;
using Hue_Demo_PCL.Services;
using Platform;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

// A started bridge routes the whole process's HTTP, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HueDemo.Tests
{
    /// <summary>
    /// Each test gets a new bridge and starts with no saved user.
    /// </summary>
    public abstract class BridgeTest : IDisposable
    {
        protected static readonly UIThread UI = new UIThread();
        protected static readonly string UserFile = Path.Combine(AppContext.BaseDirectory, "LocalState", "userName.txt");
        protected readonly BridgeServer Bridge = BridgeServer.Start();

        protected BridgeTest()
        {
            if (File.Exists(UserFile))
                File.Delete(UserFile);
        }

        public void Dispose() => Bridge.Stop();

        protected async Task<HueService> RegisteredService()
        {
            var service = new HueService();
            Bridge.PressLinkButton();
            await service.SetupUser("", true);
            return service;
        }

        /// <summary>
        /// Checks the condition on the UI thread until it holds, for up to fifteen seconds.
        /// </summary>
        protected static async Task Eventually(Func<bool> condition)
        {
            for (DateTime end = DateTime.Now.AddSeconds(15); !await UI.Invoke(condition); await Task.Delay(100))
                Assert.True(DateTime.Now < end, "the condition did not come true in time");
        }
    }
}
