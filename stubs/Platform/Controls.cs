// Stands in for the phone's page and controls (Microsoft.Phone and System.Windows): only what the page and its
// XAML use, with a tap that the host can make and a media state that it can show. The host is not rebuilt.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using System.Windows;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Grid : UIElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class TextBlock : UIElement
    {
        public string Text { get; set; }
    }

    public class Button : UIElement
    {
        public object Content { get; set; }
        public ICommand Command { get; set; }
        public event EventHandler Click;

        public void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }

    public enum MediaElementState
    {
        Stopped,
        Playing
    }

    public class MediaElement : UIElement
    {
        public Uri Source { get; set; }
        /// <summary>
        /// AutoPlay defaults to false and never starts playback here; on the phone it defaults to
        /// true and plays once the source opens.
        /// </summary>
        public bool AutoPlay { get; set; }
        public MediaElementState CurrentState { get; private set; }

        public void Play() => CurrentState = MediaElementState.Playing;
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
    }

    public class ApplicationBarIconButton
    {
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        public void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }
}

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Bindings resolve against the page's DataContext and follow its PropertyChanged.
    /// </summary>
    public class PhoneApplicationPage : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        readonly List<Tuple<object, PropertyInfo, string>> _bindings = new List<Tuple<object, PropertyInfo, string>>();
        object _dataContext;

        public UIElement Content { get; set; }
        public ApplicationBar ApplicationBar { get; set; }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                if (_dataContext is INotifyPropertyChanged old)
                    old.PropertyChanged -= DataContextChanged;
                _dataContext = value;
                if (value is INotifyPropertyChanged source)
                    source.PropertyChanged += DataContextChanged;
                DataContextChanged(value, new PropertyChangedEventArgs(null));
            }
        }

        public object FindName(string name) => Names.TryGetValue(name, out object element) ? element : null;

        internal void Bind(object target, PropertyInfo property, string path)
        {
            _bindings.Add(Tuple.Create(target, property, path));
            DataContextChanged(_dataContext, new PropertyChangedEventArgs(path));
        }

        void DataContextChanged(object sender, PropertyChangedEventArgs e)
        {
            // A path the DataContext has no property for throws here, where a Silverlight binding
            // fails quietly and leaves the target as it was.
            foreach (var binding in _bindings)
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == binding.Item3)
                    binding.Item2.SetValue(binding.Item1, _dataContext?.GetType().GetProperty(binding.Item3).GetValue(_dataContext));
        }
    }
}
