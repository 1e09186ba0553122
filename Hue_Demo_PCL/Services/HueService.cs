/*
 * Talks to a Hue bridge over its HTTP JSON API: it checks that the bridge answers, registers a
 * user, reads all lights or one light, sets a light's state, and looks up bridges through an
 * online discovery service. Each method builds its own HttpClient and forms URLs from two shared
 * fields, the bridge address and the user name, so a user should be set up through SetupUser or
 * UpdateSettings before the light calls. Many failures come back as false, null or an
 * error-message string, though GetLights and GetLight let an exception from the request itself
 * propagate.
 */
using Hue_Demo_PCL.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Hue_Demo_PCL.Services
{
    public class HueService
    {
        /// <summary>
        /// Set by the constructor that takes settings and by GetBridgeIP; the address used in URLs
        /// is held separately in bridgeIP.
        /// </summary>
        public HueSettings Hub;

        // Vairables to hold the responses when sending commands to the bridge
        private string returnedUser;
        private string userName = ""; // Saved user on device
        private string verifiedUser = ""; // Newly generated user to be saved
        
        // Default bridge IP address
        private string bridgeIP = "192.168.1.2";     

        public HueService()
        {

        }

        public HueService(HueSettings hub)
        {
            Hub = hub;
        }

        // Checks to see if the Bridge is available by pinging an API command.
        public async Task<bool> IsBridgeAvailable()
        {
            HttpClient httpclient = new HttpClient();
            Uri u = new Uri(string.Format("http://{0}/api/{1}", bridgeIP, userName));
            string result = "";
            try
            {
                var response = await httpclient.GetAsync(u);
                result = await response.Content.ReadAsStringAsync();
                // Any body longer than five characters counts as available, including a JSON error
                // reply; "[]" has two characters and gives false, and a failed request or read
                // also gives false.
                if (result != null && result.Length > 5)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        
        // Setup a new user
        public async Task<string> SetupUser(string savedUser, bool isNew)
        {
            // The stored user is set before any request so a new registration asks for it, and
            // later calls use it unless the bridge accepts a new user.
            userName = savedUser;
            // Preset to the stored user so that when isNew is false the caller simply gets
            // savedUser back without contacting the bridge.
            returnedUser = savedUser;
            if(isNew)
               returnedUser = await SetupUser();

            return returnedUser;
        }

        public async Task<string> SetupUser()
        {
            try
            {
                HttpClient httpclient = new HttpClient();
                // The app registers as device type "DemoProject" under the stored user name.
                var newDeveloper = new { devicetype = "DemoProject", username = userName };
                string json = JsonConvert.SerializeObject(newDeveloper);
                var response = await httpclient.PostAsync(string.Format("http://{0}/api", bridgeIP), new StringContent(json));
                string result = "";
                try
                {
                    result = await response.Content.ReadAsStringAsync();
                    JArray array =  JArray.Parse(result);

                    var idx = 0;
                    // A two-element reply uses the second entry, any other count the first; for
                    // [{"success":{"username":"abc"}}] idx stays 0 and "abc" is returned. An empty
                    // array, or an entry without "success", throws here or below and ends in the
                    // catch.
                    if (array.Count == 2)
                        idx = 1;
                    var item = array[idx];
                    var success = item["success"];
                    var username = success["username"];
                    verifiedUser = username.ToString();
                    // Later calls go out under the user the bridge has just accepted.
                    userName = verifiedUser;


                    return verifiedUser;
                }
                catch (Exception ex)
                {
                    // Parse failures come back as a string starting with "Error: ", so callers
                    // must tell a user name from an error by its text.
                    result = "Error: " + ex.Message;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Covers failures of serialization or of the POST itself, which happen outside the
                // inner try.
                return "Error: " + ex.Message;
            }
        }


        // Gets all lights
        public async Task<string> GetLights()
        {

            HttpClient httpclient = new HttpClient();
            Uri u = new Uri(string.Format("http://{0}/api/{1}", bridgeIP, userName));
            var response = await httpclient.GetAsync(u);

            string result = "";
            try
            {
                result = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return result;
        }

        // Sets a light's state
        public async Task<string> SetLight(HueLight hl)
        {
            var raw = new { on = hl.IsOn, hue = hl.Hue, sat = hl.Saturation, bri = hl.Brightness }; // Hack to get around issue with struct ordering
            // The JSON is built before the index check, but nothing is sent for index -1.
            string json = JsonConvert.SerializeObject(raw);

            if(hl.Index == -1)
                return "No light index defined";

            HttpClient httpclient = new HttpClient();
            string url = string.Format("http://{0}/api/{1}/lights/{2}/state", bridgeIP, userName, hl.Index);
            string responseValue = "";

            try
            {
                // The bridge's reply text is returned as is, whether it reports success or an
                // error; only an exception is replaced by its message.
                var response = await httpclient.PutAsync(url, new StringContent(json));
                responseValue = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                responseValue = ex.Message;
            }
            return responseValue;
        }

        // Gets the state of a light
        public async Task<HueLight> GetLight(int index)
        {
            HttpClient httpclient = new HttpClient();
            string url = string.Format("http://{0}/api/{1}/lights/{2}", bridgeIP, userName, index);
            // The GET sits outside the try, so a network failure propagates to the caller instead
            // of giving null.
            var response = await httpclient.GetAsync(url);
            string result = "";

            try
            {
                result = await response.Content.ReadAsStringAsync();
                // The light's state is read from LightState and paired with the requested index;
                // any read or parse failure returns null.
                RawHueResult rawResult = JsonConvert.DeserializeObject<RawHueResult>(result);
                HueLight hueLight = new HueLight(rawResult.LightState, index);
                return hueLight;

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        // Gets the bridge IP address
        public async Task<HueSettings> GetBridgeIP()
        {
            try
            {
                HttpClient httpclient = new HttpClient();
                var response = await httpclient.GetAsync("http://www.meethue.com/api/nupnp");
                string result = "";
                try
                {
                    result = await response.Content.ReadAsStringAsync();
                    List<HueSettings> hub = JsonConvert.DeserializeObject<List<HueSettings>>(result);

                    // Exactly one discovered bridge is accepted; zero or several give null and
                    // leave Hub as it was.
                    if (hub != null && hub.Count == 1)
                    {
                        Hub = hub[0];
                        return Hub;
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        // Update the bridge IP address
        public async Task<string> UpdateSettings(string ip, string user)
        {
            // The new address and user take effect for all later calls, and userName keeps the
            // given value if registration fails; the result is the accepted user name or an
            // "Error: " string.
            bridgeIP = ip;
            userName = user;
            return await SetupUser();
        }

    }
}
