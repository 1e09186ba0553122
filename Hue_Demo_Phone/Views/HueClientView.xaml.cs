/*
 * Code-behind for a phone page whose DataContext is the app-wide Hue client view model. Once the
 * user is registered, it hides the startup UI. The two cycle handlers each run the matching view
 * model command and then rebuild the application bar with the opposite button, so start and stop
 * alternate. A third handler plays a tone and runs a light animation.
 */
using Hue_Demo_Phone.ViewModels;
using Microsoft.Phone.Shell;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace Hue_Demo_Phone.Views
{
    public partial class HueClientView
    {
        public HueClientView()
        {
            InitializeComponent();

            DataContext = App.HueClientVM;
            // _viewModel casts DataContext, so this subscription must come after the assignment
            // above.
            _viewModel.PropertyChanged += HueClientVM_PropertyChanged;
        }

        private void HueClientVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The startup UI is hidden only when the change is to true; false leaves it visible.
            if ((e.PropertyName == "IsUserRegistered") && _viewModel.IsUserRegistered)
            {

                startupUI.Visibility = Visibility.Collapsed;

            }
        }

        private HueClientViewModel _viewModel
        {
            get { return (HueClientViewModel)DataContext; }
        }

        private void StartLightCycle(object sender, EventArgs e)
        {
            _viewModel.StartCycle.Execute(null);

            // A new bar replaces the old one, which drops the start button.
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton button2 = new ApplicationBarIconButton();
            button2.Click += StopCycle;

            button2.IconUri = new Uri("/Toolkit.Content/ApplicationBar.Cancel.png", UriKind.Relative);
            button2.Text = "stop cycle";

            ApplicationBar.Buttons.Add(button2);
        }
        

        private void StopCycle(object sender, EventArgs e)
        {
            _viewModel.EndCycle.Execute(null);
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton button2 = new ApplicationBarIconButton();
            button2.Click += StartLightCycle;
            button2.IconUri = new Uri("/Assets/AppBar/sync.png", UriKind.Relative);
            button2.Text = "cycle";

            ApplicationBar.Buttons.Add(button2);
        }

        private async void PlaySong(object sender, EventArgs e)
        {
            // The animate view model is set up before its command runs.
            _viewModel.AnimateViewModel.SetCloseEncounters();
            ufo_tone.Play();

            _viewModel.AnimateViewModel.AnimateLights.Execute(null);
        }
    }
}
