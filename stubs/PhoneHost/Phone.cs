// Does the phone's part: starts the bridge stand-in and the UI thread, launches the app on HueClientView as
// the phone does, then on the UI thread taps the button that each line from the keyboard names ("link"
// presses the bridge's link button) and prints the screen.
using Hue_Demo_Phone;
using Hue_Demo_Phone.Views;
using HueBridge;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PhoneHost
{
    public static class Phone
    {
        static async Task Main()
        {
            BridgeServer bridge = BridgeServer.Start();
            var ui = new UIThread();
            HueClientView page = await Launch(ui);
            Console.Write(await ui.Invoke(() => Screen(page)));
            for (string line; (line = Console.ReadLine()) != null;)
            {
                line = line.Trim();
                if (line == "link")
                    bridge.PressLinkButton();
                else if (line != "" && !await ui.Invoke(() => Tap(page, line)))
                    Console.WriteLine("no button \"" + line + "\" on the screen");
                await Task.Delay(1000);
                Console.Write(await ui.Invoke(() => Screen(page)));
            }
            bridge.Stop();
        }

        public static Task<HueClientView> Launch(UIThread ui) => ui.Invoke(() =>
        {
            new App();
            return new HueClientView();
        });

        public static bool Tap(PhoneApplicationPage page, string text)
        {
            Button button = Visible(page.Content).OfType<Button>().FirstOrDefault(b => (string)b.Content == text);
            ApplicationBarIconButton barButton = page.ApplicationBar.Buttons.FirstOrDefault(b => b.Text == text);
            if (button != null)
                button.RaiseClick();
            else if (barButton != null)
                barButton.RaiseClick();
            return button != null || barButton != null;
        }

        public static string Screen(PhoneApplicationPage page)
        {
            var screen = new StringBuilder("--- screen ---\n");
            foreach (UIElement element in Visible(page.Content))
            {
                if (element is TextBlock text && !string.IsNullOrEmpty(text.Text))
                    screen.AppendLine(text.Text);
                else if (element is Button button)
                    screen.AppendLine("[" + button.Content + "]");
                else if (element is MediaElement media)
                    screen.AppendLine(media.Source + ": " + media.CurrentState);
            }
            return screen.AppendLine("app bar: " + string.Join(" ", page.ApplicationBar.Buttons.Select(b => "[" + b.Text + "]"))).ToString();
        }

        static IEnumerable<UIElement> Visible(UIElement element)
        {
            if (element == null || element.Visibility != Visibility.Visible)
                return Enumerable.Empty<UIElement>();
            return new[] { element }.Concat((element as Grid)?.Children.SelectMany(Visible) ?? Enumerable.Empty<UIElement>());
        }
    }
}
