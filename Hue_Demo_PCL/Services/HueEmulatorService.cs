/*
 * Stores and reads light states as AMSHueLight rows in a mobile service table. The constructor
 * takes the shared static client from HueAzureService, so SetLight and GetLight can be called
 * right after construction. SetLight copies a HueLight into a new row; GetLight turns the newest
 * row for an index back into a HueLight.
 */
using System;

using Microsoft.WindowsAzure.MobileServices;
using System.Threading.Tasks;
using System.Collections.Generic;
using Hue_Demo_PCL.Models;
using System.Linq;

namespace Hue_Demo_PCL.Services
{
	public class HueEmulatorService
	{
		public MobileServiceClient MobileService;
		MobileServiceCollection<AMSHueLight, AMSHueLight> hueLights;
		IMobileServiceTable<AMSHueLight> hueLightTable;

		public HueEmulatorService()
		{
			InitializeService();
		}

		public void InitializeService()
		{
			AMSHueLight light = new AMSHueLight();
			light.Index = -1;
			light.IsOn = true;
			light.Saturation = 0;
			light.Hue = 0;
			light.Brightness = 0;
			light.Red = 0;
			light.Green = 0;
			light.Blue = 0;

			MobileService = HueAzureService.MobileService;
			hueLightTable = MobileService.GetTable<AMSHueLight>();
		}

		public async Task<string> SetLight(HueLight hl)
		{
            AMSHueLight light = new AMSHueLight();
            // This runs before the copy so the row receives Hue and Saturation as UpdateHueSat
            // leaves them; it also changes the caller's object.
            hl.UpdateHueSat();
            light.Index = hl.Index;
            light.IsOn = hl.IsOn;
            light.Saturation = hl.Saturation;
            light.Hue = hl.Hue;
            light.Brightness = hl.Brightness;
            light.Red = hl.Red;
            light.Green = hl.Green;
			light.Blue = hl.Blue;

			// Each call inserts a new row rather than updating one, so rows for an index
			// accumulate and GetLight has to pick the latest.
			await MobileService.GetTable<AMSHueLight>().InsertAsync(light);
			return "Light Set";
		}

		public async Task<HueLight> GetLight(int index)
		{
			IMobileServiceTable<AMSHueLight> _lightsTable = MobileService.GetTable<AMSHueLight>();
			// The query runs on the server; results come back newest first.
			List<AMSHueLight> AllItems = await _lightsTable.Where(light => light.Index == index).OrderByDescending(l => l.Id).ToListAsync();
			// First throws InvalidOperationException when no row has this index.
			AMSHueLight singleItem = AllItems.First();
			HueLight hl = new HueLight();
			hl.Index = singleItem.Index;
			hl.IsOn = singleItem.IsOn;
			hl.Saturation = singleItem.Saturation;
			hl.Hue = singleItem.Hue;
			hl.Brightness = singleItem.Brightness;
			hl.Red = singleItem.Red;
			hl.Green = singleItem.Green;
			hl.Blue = singleItem.Blue;

			return hl;
		}
	}
}
