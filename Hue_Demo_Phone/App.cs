using Hue_Demo_Phone.ViewModels;
using System.Windows;

namespace Hue_Demo_Phone
{
    public class App : Application
    {
        private static HueClientViewModel _hueClientVM;

        /// <summary>
        /// Created on first use and shared by every page for the life of the app.
        /// </summary>
        public static HueClientViewModel HueClientVM
        {
            get { return _hueClientVM ?? (_hueClientVM = new HueClientViewModel()); }
        }
    }
}
