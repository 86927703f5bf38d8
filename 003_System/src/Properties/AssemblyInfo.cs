using System.Runtime.CompilerServices;

// No ThemeInfo here: ResourceManager reads this assembly's attributes, and a WPF attribute would
// keep the strings from loading where WPF is absent (the tests). The controls' styles and the
// message box's view stand in Themes/Generic.xaml, which the program's App.xaml merges.
[assembly: InternalsVisibleTo("WCATS.Tests")]
