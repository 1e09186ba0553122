/*
 * Exposes one static MobileServiceClient, created once and shared by every caller, including
 * HueEmulatorService.
 */
using Microsoft.WindowsAzure.MobileServices;

namespace Hue_Demo_PCL.Services
{
    public class HueAzureService
    {
        public HueAzureService()
        {
        }

        public static MobileServiceClient MobileService = new MobileServiceClient("https://mobile-service.example/", "YOUR_APPLICATION_KEY");
    }
}
