/*
 * Switches the application's colour theme by swapping one merged resource dictionary and reports
 * the switch through PropertyChanged. Current gives one shared instance, created on first read.
 * The two commands set ThemeSource to one of the two static Uris, and the setter performs the
 * swap. The instance starts with no ThemeSource, so the first set always removes and re-merges a
 * dictionary, even if that theme is already loaded.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DordeRo
{
    /// <summary>
    /// The application's colour theme: ThemeSource is the theme dictionary merged last into
    /// Application.Current.Resources, so that its brushes win over the ones defined before it.
    /// </summary>
    public class ThemeManager : INotifyPropertyChanged
    {
        public static readonly Uri DarkThemeSource = new Uri("pack://application:,,,/WCATSThemes;component/Themes/Dark.xaml", UriKind.Absolute);
        public static readonly Uri LightThemeSource = new Uri("pack://application:,,,/WCATSThemes;component/Themes/Light.xaml", UriKind.Absolute);

        private static ThemeManager _Current;
        public static ThemeManager Current
        {
            get
            {
                if (_Current == null)
                {
                    _Current = new ThemeManager();
                }
                return _Current;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private Uri _ThemeSource;
        public Uri ThemeSource
        {
            get => _ThemeSource;
            set
            {
                // A null value or the current value is ignored, so repeating a command neither
                // reloads the dictionary nor raises the event again.
                if (value == null || value.Equals(_ThemeSource)) return;

                var merged = Application.Current.Resources.MergedDictionaries;
                // Only the dictionary of the previous theme is replaced; the others stay in place.
                var old = merged.FirstOrDefault(d => d.Source != null && (d.Source.Equals(DarkThemeSource) || d.Source.Equals(LightThemeSource)));
                // FirstOrDefault removes at most one dictionary, and only one whose Source is one
                // of the two constants. A dictionary merged from any other Uri stays in place when
                // the theme changes.
                if (old != null) merged.Remove(old);
                merged.Add(new ResourceDictionary { Source = value });

                // The field and the event follow the merge, so a binding sees the new value only
                // after the new brushes are already in the resources.
                _ThemeSource = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ThemeSource)));
            }
        }

        private ICommand _DarkThemeCommand;
        public ICommand DarkThemeCommand
        {
            get
            {
                if (_DarkThemeCommand == null)
                {
                    // The parameter is ignored. The command is created on first read and the same
                    // instance is returned afterwards.
                    _DarkThemeCommand = new RelayCommand(param => ThemeSource = DarkThemeSource);
                }
                return _DarkThemeCommand;
            }
        }

        private ICommand _LightThemeCommand;
        public ICommand LightThemeCommand
        {
            get
            {
                if (_LightThemeCommand == null)
                {
                    _LightThemeCommand = new RelayCommand(param => ThemeSource = LightThemeSource);
                }
                return _LightThemeCommand;
            }
        }
    }
}
