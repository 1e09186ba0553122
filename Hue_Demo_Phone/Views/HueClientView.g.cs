// Stands for what the phone build generates from HueClientView.xaml: the page's base class, its named
// elements and InitializeComponent.
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Hue_Demo_Phone.Views
{
    public partial class HueClientView : PhoneApplicationPage
    {
        internal Grid LayoutRoot;
        internal MediaElement ufo_tone;
        internal Grid startupUI;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/Hue_Demo_Phone;component/Views/HueClientView.xaml", UriKind.Relative));
            LayoutRoot = (Grid)FindName("LayoutRoot");
            ufo_tone = (MediaElement)FindName("ufo_tone");
            startupUI = (Grid)FindName("startupUI");
        }
    }
}
