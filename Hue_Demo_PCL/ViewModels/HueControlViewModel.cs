/*
 * View model holding one HueService and exposing its user setup, a light list and two commands,
 * each created on first read and then reused. GetLights fetches the bridge's full reply and
 * rebuilds Lights from its "lights" object, swapping in a new collection so bindings see a single
 * Lights change; its CanExecute is IsUserRegistered. CycleLights shifts each light's hue and sends
 * it to the bridge one light at a time.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Hue_Demo_PCL.Models;
using Hue_Demo_PCL.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Hue_Demo_PCL.ViewModels
{
    public class HueControlViewModel : ViewModelBase
    {
        private HueService _hueService = new HueService();
        private RelayCommand _getLights, _cycleLights;
        private bool _isWorking = false;
        private string _userName;
        private bool _isUserRegistered = false;
        private string _connectionError;
        private ObservableCollection<HueLight> _lights = new ObservableCollection<HueLight>();

        public HueService GetHueService()
        {
            return _hueService;
        }

        /// <summary>
        /// Answers as HueService.SetupUser does: the user name, or text containing "Error:".
        /// </summary>
        public Task<string> SetUser(string userName, bool isNew)
        {
            return _hueService.SetupUser(userName, isNew);
        }

        public bool IsWorking
        {
            get { return _isWorking; }
            set { _isWorking = value; RaisePropertyChanged("IsWorking"); }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; RaisePropertyChanged("UserName"); }
        }

        public bool IsUserRegistered
        {
            get { return _isUserRegistered; }
            set { _isUserRegistered = value; RaisePropertyChanged("IsUserRegistered"); }
        }

        public string ConnectionError
        {
            get { return _connectionError; }
            set { _connectionError = value; RaisePropertyChanged("ConnectionError"); }
        }

        public ObservableCollection<HueLight> Lights
        {
            get { return _lights; }
            set { _lights = value; RaisePropertyChanged("Lights"); }
        }

        /// <summary>
        /// Runs from a timer every second, so a bridge that does not answer, or answers with an
        /// error, is reported in ConnectionError and never thrown.
        /// </summary>
        public RelayCommand GetLights
        {
            get
            {
                return _getLights ?? (_getLights = new RelayCommand(async () =>
                {
                    try
                    {
                        // An error reply from the bridge is a JSON array, which JObject.Parse
                        // rejects, so it lands in the catch.
                        JObject reply = JObject.Parse(await _hueService.GetLights());
                        var lights = new ObservableCollection<HueLight>();
                        // Each key of "lights" is the light's number as a string, such as "2",
                        // parsed into Index; a non-numeric key or a missing "lights" object also
                        // throws into the catch.
                        foreach (KeyValuePair<string, JToken> light in (JObject)reply["lights"])
                            lights.Add(new HueLight(light.Value.ToObject<RawHueResult>().LightState, int.Parse(light.Key)));
                        // Lights is replaced only after every entry has parsed, so a failed poll
                        // leaves the previous list in place.
                        Lights = lights;
                    }
                    catch (Exception ex)
                    {
                        ConnectionError = ex.Message;
                    }
                }, () => IsUserRegistered));
            }
        }

        public RelayCommand CycleLights
        {
            get
            {
                return _cycleLights ?? (_cycleLights = new RelayCommand(async () =>
                {
                    // Each call moves every light a sixth of the way round the colour wheel.
                    foreach (HueLight light in Lights)
                    {
                        // 65536 / 6 is 10922 in integer division; from hue 60000 the step gives
                        // 70922 % 65536 = 5386.
                        light.Hue = (light.Hue + 65536 / 6) % 65536;
                        // Awaiting inside the loop sends one light's update at a time, in list
                        // order.
                        await _hueService.SetLight(light);
                    }
                }));
            }
        }
    }
}
