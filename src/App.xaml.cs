/*
 * Configures the WPF application as a whole. It forces the pt-BR culture on the startup thread and
 * on WPF element language, keeps a static reference to the App instance, and recolors the Material
 * Design cyan primary palette once the dispatcher gets to the queued work. The shared AppViewModel
 * is looked up lazily from application resources and reached through CurrApp or the static Vm
 * shortcut. SetNextView stays empty until a window assigns its own view switcher, and an "adm"
 * command-line argument turns on admin mode in both App and the view model.
 */
using Sharp.Domain.ViewModels;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace Sharp.Ui
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static string DefaultThemeUri { get; } = 
            "pack://application:,,,/MaterialDesignColors;component/Themes/" +
            "Recommended/Primary/MaterialDesignColor.Cyan.xaml";
        public enum View //Don't change to keep the last crashed view
        {
            Home,
            Cpu,
            Formula,
            Params,
            Textos,
            Atividade,
            Total,
            Relatorio
        }
        /// <summary>
        /// Null until MainWindow assigns its ShowView on load, so calling it earlier throws a
        /// NullReferenceException.
        /// </summary>
        public static Action<View> SetNextView { get; set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Only a single argument exactly equal to "adm" turns admin mode on; any other
            // argument list leaves it off.
            if (e.Args.Length == 1 && e.Args[0] == "adm")
            {
                _isAdmMode = true;
                CurrApp.ViewModel.AdmMode = true;
            }
        }

        public App()
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pt-BR");
            // Without this override, WPF elements format bound numbers and dates as en-US whatever
            // the thread culture is; with it they follow pt-BR as well.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(
                    System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Set during construction, before the Startup event and before any window exists, so
            // CurrApp and Vm are usable from Application_Startup onward.
            _app = this;

            //Additional resources, put after all to load later 
            //because they cause powerfull resource replacing which makes slow, more starup time
            Dispatcher.BeginInvoke(new Action(() =>
            {
                //Adding dictionaries like that makes them load after all elements
                var res = Application.Current.Resources.MergedDictionaries;
                Uri oldUri = new Uri(DefaultThemeUri);
                // First throws if no merged dictionary has exactly this source, so application
                // resources must already merge the theme from DefaultThemeUri when this queued
                // action runs.
                var oldDict = res.First(e => e.Source == oldUri);

                //PrimaryLight
                oldDict["PrimaryHueLightBrush"] = new SolidColorBrush(Color.FromRgb(59, 187, 196));
                oldDict["PrimaryHueLightForegroundBrush"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                //PrimaryMid
                oldDict["PrimaryHueMidBrush"] = new SolidColorBrush(Color.FromRgb(50, 160, 168));
                oldDict["PrimaryHueMidForegroundBrush"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                //PrimaryDark
                oldDict["PrimaryHueDarkBrush"] = new SolidColorBrush(Color.FromRgb(41, 131, 132));
                oldDict["PrimaryHueDarkForegroundBrush"] = new SolidColorBrush(Color.FromRgb(255, 255, 255));

                // Add throws if CaptionBrush already exists in the dictionary; the key shares the
                // same brush object as PrimaryHueMidBrush.
                oldDict.Add("CaptionBrush", oldDict["PrimaryHueMidBrush"]);

                ResourceDictionary modern = new ResourceDictionary(); //New to order after
                modern.Source = new Uri(DefaultThemeUri);
                res.Add(modern);
            }));
        }

        public static AppViewModel Vm { get => CurrApp.ViewModel; }
        public AppViewModel ViewModel
        {
            // The resource indexer gives null for a missing key, and the as cast gives null for
            // another type. In both cases _vm stays null and the lookup is repeated on the next
            // access.
            get { if (_vm == null) _vm = Application.Current.Resources["appVm"] as AppViewModel; return _vm; }
        }
        protected bool _isAdmMode;
        public static App CurrApp { get => _app; }

        public bool IsInAdmMode { get => _isAdmMode; }

        protected static App _app;

        protected AppViewModel _vm;
    }
}
