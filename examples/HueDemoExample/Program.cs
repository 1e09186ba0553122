/*
 * Console run-through: starts a local BridgeServer, then drives HueService, HueEmulatorService and
 * HueClientViewModel in turn and prints each answer. The first UpdateSettings goes out before any
 * link-button press and the second just after one, and the view model gets a press of its own
 * before RegisterUser. The bridge is stopped only after the view model's cycle and reset have had
 * time to run.
 */
using Hue_Demo_Phone.ViewModels;
using Hue_Demo_PCL.Models;
using Hue_Demo_PCL.Services;
using HueBridge;
using System;
using System.Threading.Tasks;

namespace HueDemoExample
{
    static class Program
    {
        static async Task Main()
        {
            // Start must come first: it points this process's HTTP proxy at BridgeServer, so every
            // service request below reaches it.
            BridgeServer bridge = BridgeServer.Start();
            var service = new HueService();

            HueSettings hub = await service.GetBridgeIP();
            Console.WriteLine("GetBridgeIP: " + hub.InternalIPAddress);
            Console.WriteLine("UpdateSettings: " + await service.UpdateSettings(hub.InternalIPAddress, ""));
            bridge.PressLinkButton();
            Console.WriteLine("UpdateSettings after the link button: " + await service.UpdateSettings(hub.InternalIPAddress, ""));
            Console.WriteLine("IsBridgeAvailable: " + await service.IsBridgeAvailable());

            foreach (var light in new[] { new HueLight { Index = 1, IsOn = true, Hue = 21845, Saturation = 254, Brightness = 200 },
                                          new HueLight { Index = 2, IsOn = false, Hue = 43690, Saturation = 100, Brightness = 50 } })
            {
                Console.WriteLine("SetLight " + light.Index + ": " + await service.SetLight(light));
                HueLight read = await service.GetLight(light.Index);
                Console.WriteLine("GetLight {0}: on={1} hue={2} sat={3} bri={4}", read.Index, read.IsOn, read.Hue, read.Saturation, read.Brightness);
            }
            // BridgeServer knows only lights "1" to "3", so index -1 matches none of them.
            Console.WriteLine("SetLight -1: " + await service.SetLight(new HueLight { Index = -1 }));

            var emulator = new HueEmulatorService();
            Console.WriteLine("Emulator SetLight 1: " + await emulator.SetLight(new HueLight { Index = 1, IsOn = true, Red = 250, Green = 250, Brightness = 100 }));
            HueLight emulated = await emulator.GetLight(1);
            Console.WriteLine("Emulator GetLight 1: rgb={0},{1},{2} hue={3} sat={4}", emulated.Red, emulated.Green, emulated.Blue, emulated.Hue, emulated.Saturation);

            var viewModel = new HueClientViewModel();
            // A fresh press, since BridgeServer accepts a registration only within 30 seconds of
            // the last press.
            bridge.PressLinkButton();
            viewModel.RegisterUser.Execute(null);
            // Polls every 100 ms until the view model reports a registered user and at least one
            // light; if either never happens, the loop does not end.
            while (!viewModel.IsUserRegistered || viewModel.Lights.Count == 0)
                await Task.Delay(100);
            Console.WriteLine("HueClientViewModel registered, lights: " + viewModel.Lights.Count);
            viewModel.StartCycle.Execute(null);
            await Task.Delay(3500);
            viewModel.EndCycle.Execute(null);
            Console.WriteLine("Cycle stopped");
            viewModel.AnimateViewModel.RunReset();
            await Task.Delay(1000);
            Console.WriteLine("RunReset done");
            bridge.Stop();
        }
    }
}
