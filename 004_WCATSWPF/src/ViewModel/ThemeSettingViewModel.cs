/*
 * Offers a dark and a light theme as links and keeps the selected link and
 * ThemeManager.Current.ThemeSource in step both ways: choosing a link pushes its Source to the
 * theme manager, and a ThemeSource change reported by the manager re-selects the matching link.
 * SelectedTheme stays null until one of these two paths runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using DordeRo;
using WCATSWPF.Common;
using static System.Resources.ResXFileRef;

namespace WCATSWPF.ViewModel
{
    public class ThemeSettingViewModel : BaseViewModel
    {
        readonly LinkCollection _Themes = new LinkCollection();
        private Link _SelectedTheme;
        public LinkCollection Themes => _Themes;

        public Link SelectedTheme
        {
            get => _SelectedTheme;
            set
            {
                if (!ReferenceEquals(_SelectedTheme, value))
                {
                    _SelectedTheme = value;
                    OnPropertyChanged(nameof(SelectedTheme));

                    // Runs only when a different link instance is chosen, so re-selecting the
                    // current link does not reassign the theme.
                    ThemeManager.Current.ThemeSource = value.Source;
                }
            }
        }
        public ThemeSettingViewModel()
        {
            _Themes.Add(new Link
            {
                DisplayName = "dark",
                Source = ThemeManager.DarkThemeSource,
            });

            _Themes.Add(new Link
            {
                DisplayName = "light",
                Source = ThemeManager.LightThemeSource
            });

            ThemeManager.Current.PropertyChanged += Current_PropertyChanged;
            
        }

        private void Current_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ThemeSource") 
            {
                SyncTheme();
            }
        }

        private void SyncTheme()
        {
            // Writes the field, not the setter, so syncing never pushes a theme back to the
            // manager; a source matching no listed link leaves null.
            _SelectedTheme = _Themes.FirstOrDefault(x => x.Source.Equals(ThemeManager.Current.ThemeSource));
            OnPropertyChanged(nameof(SelectedTheme));
        }
    }
}
