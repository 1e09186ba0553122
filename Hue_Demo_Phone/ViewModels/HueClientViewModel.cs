/*
 * A phone view model that keeps a registered user name in local app storage and drives the lights
 * from a one-second timer. The constructor starts StartupTasks, which loads the saved name. If a
 * name is found, it marks the user registered, passes the name to SetUser and fetches the lights.
 * It then gives the animation view model the hue service and starts a timer. On each tick the
 * timer either cycles the lights or refreshes them, depending on a flag that StartCycle and
 * EndCycle toggle.
 */
using System.Threading.Tasks;
namespace Hue_Demo_Phone.ViewModels
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Threading;
    using GalaSoft.MvvmLight.Command;
    using Windows.Storage;
    using Hue_Demo_PCL.ViewModels;
    using Hue_Demo_PCL.Models;

    public class HueClientViewModel : HueControlViewModel
    {
        private RelayCommand _registerUserCommand, _startCycle, _endCycle;
        private DispatcherTimer _dt = null;
        /// <summary>
        /// The timer handler reads this flag on every tick. It starts false, so ticks refresh the
        /// lights until StartCycle runs.
        /// </summary>
        private bool _isCycleLive = false;
        private HueClientAnimateViewModel _animateVM = new HueClientAnimateViewModel();

        public HueClientAnimateViewModel AnimateViewModel
        {
            get { return _animateVM; }
            set
            {
                _animateVM = value;
                RaisePropertyChanged("AnimateViewModel");
            }
        }

        public RelayCommand RegisterUser
        {
            // Created once and then reused. CanExecute returns false while IsWorking is set, and
            // the body checks IsWorking again so that two registrations cannot overlap.
            get { return _registerUserCommand ?? (_registerUserCommand = new RelayCommand(async () =>
            {
                if (!IsWorking)
                {
                    IsWorking = true;
                    var resp = await SetUser(UserName, true);
                    // A response containing "Error:" counts as failure. Any other response is
                    // itself the value that gets stored.
                    if (!resp.Contains("Error:"))
                    {
                        // The stored value is the SetUser response, not UserName. GetUserInfo
                        // later loads that value back into UserName.
                        await SaveUserInfo(resp);
                        IsUserRegistered = true;
                        GetLights.Execute(null);
                    }
                    else
                        ConnectionError = "Could not register. Did you press the 'link' button on your Hue hub?";
                    IsWorking = false;
                }

            }, () => !IsWorking)); }
        }

        public RelayCommand StartCycle
        {
            get
            {
                return _startCycle ?? (_startCycle = new RelayCommand(() =>
                {
                    _isCycleLive = true;
                }));
            }
        }

        public RelayCommand EndCycle
        {
            get
            {
                return _endCycle ?? (_endCycle = new RelayCommand(() =>
                {
                    _isCycleLive = false;
                }));
            }
        }

        public HueClientViewModel()
        {
            StartupTasks();
        }

        private async Task SaveUserInfo(string userName)
        {
            // ReplaceExisting overwrites any earlier file. The string is written with a
            // DataContractSerializer, so the reader must use the same serializer type.
            var file = await ApplicationData.Current.LocalFolder.CreateFileAsync("userName.txt", CreationCollisionOption.ReplaceExisting);
            using (var stream = await file.OpenStreamForWriteAsync())
            {
                var serializer = new DataContractSerializer(typeof(string));
                serializer.WriteObject(stream, userName);
                await stream.FlushAsync();
            }
        }

        private async Task<bool> GetUserInfo()
        {
            // Any failure, including a missing file, returns false and leaves UserName unchanged.
            try
            {
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync("userName.txt");
                using (var stream = (await file.OpenStreamForReadAsync()))
                {
                    var serializer = new DataContractSerializer(typeof(string));
                    UserName = (string)serializer.ReadObject(stream);
                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private async Task SaveBridgeInfo(HueSettings ipBridgeInfo)
        {
            // Bridge settings are stored in their own file with the same write pattern as the user
            // name.
            var file = await ApplicationData.Current.LocalFolder.CreateFileAsync("hueBridgeInfo.dat", CreationCollisionOption.ReplaceExisting);
            using (var stream = await file.OpenStreamForWriteAsync())
            {
                var serializer = new DataContractSerializer(typeof(HueSettings));
                serializer.WriteObject(stream, ipBridgeInfo);
                await stream.FlushAsync();
            }
        }

        private async Task<HueSettings> GetBridgeInfo()
        {
            // Any failure, such as a missing file or unreadable content, returns null instead of
            // throwing.
            try
            {
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync("hueBridgeInfo.dat");
                using (var stream = (await file.OpenStreamForReadAsync()))
                {
                    var serializer = new DataContractSerializer(typeof(HueSettings));
                    var ipBridgeInfo = (HueSettings)serializer.ReadObject(stream);
                    return ipBridgeInfo;
                }
            }
            catch(Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// The constructor does not wait for this method. The timer starts only after the name load
        /// and, if a name was found, the SetUser call have completed.
        /// </summary>
        private async void StartupTasks()
        {
            var userInfoLoaded = await GetUserInfo();
            if (userInfoLoaded)
            {
                IsUserRegistered = true;
                // The response is ignored here, unlike in RegisterUser.
                await SetUser(UserName, false);
                GetLights.Execute(null);
            }
            _animateVM._hueService = GetHueService();

            var dt = new DispatcherTimer();
            // The arguments are days, hours, minutes and seconds, so the interval is one second.
            dt.Interval = new TimeSpan(0, 0, 0, 1);
            dt.Tick += _dt_Tick_WinPhone;
            dt.Start();
        }
        void _dt_Tick_Win8(object sender, object e)
        {
            if (_isCycleLive)
                CycleLights.Execute(null);
            else
                GetLights.Execute(null);
        }

        void _dt_Tick_WinPhone(object sender, EventArgs e)
        {
            // Each tick runs exactly one of the two commands, chosen by the flag that StartCycle
            // sets and EndCycle clears.
            if (_isCycleLive)
                CycleLights.Execute(null);
            else
                GetLights.Execute(null);
        }
    }
}
