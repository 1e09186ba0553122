/*
 * Drives a Hue light client on a Windows app. On construction it loads a saved user name from
 * local storage, sets that user on the hub again, fetches the lights and then starts a one-second
 * timer. Each tick either cycles the lights or refreshes them, depending on a flag that the
 * StartCycle and EndCycle commands toggle. RegisterUser registers a new user with the hub and, on
 * success, saves the returned name so later launches skip registration. Hub calls and the light
 * commands come from the inherited view model.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Hue_Demo_PCL.Lib;
using Hue_Demo_PCL.Lib.Abstract;
using GalaSoft.MvvmLight.Command;
using Hue_Demo_PCL.ViewModels;
using Hue_Demo_PCL.Models;
using Windows.Storage;
using Windows.UI.Xaml;


namespace Hue_Demo_Phone.ViewModels
{
    /// <summary>
    /// Adds local storage of the user name, a polling timer and a cycle on/off switch on top of the
    /// inherited hub controls.
    /// </summary>
    public class HueClientViewModel : HueControlViewModel
    {

        #region Members
        /// <summary>
        /// Created in StartupTasks rather than in the constructor, so it stays null until the
        /// stored user info has been read.
        /// </summary>
        private DispatcherTimer _dt;

        #region Command Implementations
        #region Register User Command
        private RelayCommand _registerUserCommand;
        /// <summary>
        /// Runs as async void through RelayCommand; setting IsWorking before the first await keeps
        /// a second press from starting a parallel registration.
        /// </summary>
        async private void RegisterUserImplementation()
        {
            if (!IsWorking)
            {
                IsWorking = true;
                var registrationStatus = await SetUser(UserName, true);
                // SetUser reports a refused registration by an answer containing "Error:"; any
                // other value is what gets saved as the user name.
                if (!registrationStatus.Contains("Error:"))
                {
                    await SaveUserInfo(registrationStatus);
                    IsUserRegistered = true;
                    GetLights.Execute(null);
                }
                else
                {
                    ConnectionError = "Could not register. Did you press the 'link' button on your Hue hub?";
                    
                }
                IsWorking = false;
            }
        }
        /// <summary>
        /// Serves as the command's CanExecute check and mirrors the guard inside
        /// RegisterUserImplementation.
        /// </summary>
        private bool CanRegisterUserImplementation()
        {
            return !IsWorking;
        }
        #endregion
        #region Start Cycle Command
        private RelayCommand _startCycle;
        #endregion
        #region End Cycle Command
        private RelayCommand _endCycle;
        #endregion
        #endregion
        /// <summary>
        /// Read on every timer tick. StartCycle and EndCycle only flip it, so a change takes effect
        /// at the next tick, up to one second later.
        /// </summary>
        private bool _isCycleLive = false;

        HueClientAnimateViewModel _animateVM = new HueClientAnimateViewModel();
        #endregion

        #region Constructor
        public HueClientViewModel()
        {
            StartupTasks();
        }

        /// <summary>
        /// Called from the constructor without being awaited, so the constructor returns before the
        /// file read and hub calls finish; the timer starts only after they complete.
        /// </summary>
        async private void StartupTasks()
        {

            if (await GetUserInfo() == true)
            {
                IsUserRegistered = true;
                // Passes false here, unlike the true passed at registration, and the returned
                // value is not checked on this path.
                await SetUser(UserName, false);
                GetLights.Execute(null);
            }
            // Gives the animation view model the same hub service before any tick can run.
            _animateVM._hueService = GetHueService();
            _dt = new DispatcherTimer();
            // TimeSpan(days, hours, minutes, seconds) gives one second between ticks.
            _dt.Interval = new TimeSpan(0, 0, 0, 1);
            _dt.Tick += _dt_Tick_Win8;
            _dt.Start();
        }
        #endregion

        #region Methods

        async private Task SaveUserInfo(string userName)
        {
            // ReplaceExisting overwrites any earlier name, so the latest successful registration
            // wins.
            var userNameFile = await ApplicationData.Current.LocalFolder.CreateFileAsync("userName.txt", CreationCollisionOption.ReplaceExisting);
            Stream ouputStream = await userNameFile.OpenStreamForWriteAsync();
            // Writes the string as DataContract XML; GetUserInfo must read it back with the same
            // serializer type.
            DataContractSerializer _serializer = new DataContractSerializer(typeof(string));
            _serializer.WriteObject(ouputStream, userName);
            await ouputStream.FlushAsync();
            ouputStream.Dispose();

        }
        /// <summary>
        /// Returns false on any exception, which includes the first run when userName.txt does not
        /// exist yet. On success it also sets UserName as a side effect.
        /// </summary>
        async private Task<bool> GetUserInfo()
        {
            try
            {
                var userNameFile = await ApplicationData.Current.LocalFolder.GetFileAsync("userName.txt");
                using (Stream inputStream = await userNameFile.OpenStreamForReadAsync())
                {
                    DataContractSerializer _serializer = new DataContractSerializer(typeof(string));
                    UserName = (string)_serializer.ReadObject(inputStream);
                    return (true);

                }

            }
            catch (Exception e)
            {
                return (false);
            }
        }

        async private Task SaveBridgeInfo(HueSettings ipBridgeInfo)
        {
            var hueBridgeInfoFile = await ApplicationData.Current.LocalFolder.CreateFileAsync("hueBridgeInfo.dat", CreationCollisionOption.ReplaceExisting);
            Stream ouputStream = await hueBridgeInfoFile.OpenStreamForWriteAsync();
            DataContractSerializer _serializer = new DataContractSerializer(typeof(HueSettings));
            _serializer.WriteObject(ouputStream, ipBridgeInfo);
            await ouputStream.FlushAsync();
            ouputStream.Dispose();
        }

        async private Task<HueSettings> GetBridgeInfo()
        {
            try
            {
                var hueBridgeInfoFile = await ApplicationData.Current.LocalFolder.GetFileAsync("hueBridgeInfo.dat");
                using (Stream inputStream = await hueBridgeInfoFile.OpenStreamForReadAsync())
                {
                    DataContractSerializer _serializer = new DataContractSerializer(typeof(HueSettings));
                    HueSettings ipBridgeInfo = (HueSettings)_serializer.ReadObject(inputStream);
                    return ipBridgeInfo;

                }

            }
            catch (Exception e)
            {
                return (null);
            }
        }
        #endregion

        #region Properties
        public HueClientAnimateViewModel AnimateViewModel
        {
            get { return (_animateVM); }
            set { _animateVM = value; RaisePropertyChanged("AnimateViewModel"); }
        }

        public RelayCommand RegisterUser
        {
            get
            {
                // Created once on first access and cached, so every binding gets the same command
                // instance.
                return _registerUserCommand
                    ?? (_registerUserCommand = new RelayCommand(RegisterUserImplementation, CanRegisterUserImplementation));
            }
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

        private void _dt_Tick_WinPhone(object sender, EventArgs e)
        {
            if (_isCycleLive)
            {
                CycleLights.Execute(null);
            }
            else
            {
                GetLights.Execute(null);
            }
        }

        /// <summary>
        /// Attached to the timer in StartupTasks and run every second on the UI thread. It calls
        /// CycleLights while the cycle flag is set and GetLights otherwise.
        /// </summary>
        private void _dt_Tick_Win8(object sender, object e)
        {
            if (_isCycleLive)
            {
                CycleLights.Execute(null);
            }
            else
            {
                GetLights.Execute(null);
            }
        }
        #endregion
    }
}
