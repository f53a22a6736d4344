/*
 * Hosts the application shell: one view at a time sits in contentControl, chosen by ShowView,
 * which the window hands to App.SetNextView once loaded. The Loaded handler wires the window into
 * the App view model for status text, connection progress and dialog requests. It then shows a
 * splash, offers to restore a backup after a crash, and plugs the CPU using this window's native
 * handle. A per-frame rendering callback repaints the connection label from the view model's
 * CommState. An unhandled dispatcher exception outside the Home view saves a backup and a crash
 * flag, which the Loaded handler finds on the next start.
 */
using Sharp.Domain.ViewModels;
using Sharp.Infra.ViewModelHelpers;
using Sharp.Ui.View;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Threading;

namespace Sharp.Ui
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            String title = "SharpApp";

            //Get da version of application
            title = String.Format("{0} - V.{1} - {2}",
                title, App.Vm.GetAppVersionString(), App.Vm.GetAppVersionDateString());
            this.Title = title;

            Loaded += MainWindow_Loaded;
        }
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // SetNextView is assigned before its first use; the Home call then sets both
            // _currentView and the content.
            App.Vm.StatusSender = UpdateStatusBar;
            App.SetNextView = ShowView;
            App.SetNextView(App.View.Home);
            App.Vm.OnCpuConnecting += OnCpuConnecting;
            App.Vm.Message += OnAvailableNotice;
            // The handler leaves e.Handled false, so after the backup is written WPF still treats
            // the exception as unhandled.
            App.CurrApp.DispatcherUnhandledException += CurrApp_DispatcherUnhandledException;
            // Blocks the UI thread for 1.5 seconds, then fades the splash out over 2 seconds.
            ShowSplashScreen();

            // Rendering fires on the UI thread once per frame, so the label follows CommState
            // without needing any change event.
            CompositionTarget.Rendering += UsbStatusRender;

            KeyDown += MainWindow_KeyDown;

            // The dialog is modal, so Result is read after the user answers. Yes loads the backup
            // and opens the Cpu view; any other outcome discards it. The flag is cleared either
            // way, so the question is asked once per crash.
            if (Common.Helper.S.LastCrashed)
            {
                var msg = new CustomMessageBox(
                    "O programa não foi encerrado corretamente da última vez.\n" +
                    "Deseja restaurar o arquivo que estava sendo editado?",
                    "Restauração",
                    MessageBoxButton.YesNo);
                msg.Show();

                if (msg.Result == MessageBoxResult.Yes)
                {
                    App.Vm.LoadBackup();
                    App.SetNextView(App.View.Cpu);
                }
                else
                    App.Vm.IgnoreBackup();

                Common.Helper.S.ClearCrash();
            }
            
            // Runs in Loaded because the window's native handle is zero until its HWND has been
            // created.
            PlugCpu();
        }
        protected void PlugCpu()
        {
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            App.Vm.PlugCpu(windowHandle);
        }

        private void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Left Ctrl plus E throws a plain Exception on the UI thread, which goes through
            // CurrApp_DispatcherUnhandledException like any other unhandled failure.
            if (e.Key == System.Windows.Input.Key.E &&
                System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl))
            {
                throw new Exception();
            }
        }

        private void CurrApp_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Only views other than Home trigger a backup and the crash flag.
            if (_currentView != App.View.Home)
            {
                App.Vm.SaveBackup();
                Common.Helper.S.SaveCrash();
            }
        }

        private void ShowSplashScreen()
        {
            try
            {
                var splash = new SplashScreen("Resources/SharpAppSplash.jpg");
                splash.Show(false);
                Thread.Sleep(1500);
                splash.Close(new TimeSpan(0, 0, 2));
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void UsbStatusRender(object sender, EventArgs e)
        {
            switch (App.Vm.CommState)
            {
                case CommState.OpenOk:
                    lblCpuStatus.Content = "Cpu conectada";
                    lblCpuStatus.Foreground = new SolidColorBrush(Colors.Green);
                    break;
                case CommState.Plugged:
                    lblCpuStatus.Content = "Cpu plugada";
                    lblCpuStatus.Foreground = new SolidColorBrush(Colors.Blue);
                    break;
                case CommState.Connecting:
                    // _progress comes from OnCpuConnecting, so a value of 40 shows "Cpu conectando
                    // (40%)". The color check avoids creating a new brush on every frame while
                    // connecting.
                    lblCpuStatus.Content = $"Cpu conectando ({_progress}%)";
                    var color = (lblCpuStatus.Foreground as SolidColorBrush).Color;
                    if(color != Colors.Goldenrod)
                        lblCpuStatus.Foreground = new SolidColorBrush(Colors.Goldenrod);
                    break;
                default:
                    lblCpuStatus.Content = "Cpu desconectada";
                    lblCpuStatus.Foreground = new SolidColorBrush(Colors.LightCoral);
                    break;
            }
        }
        private int _progress;

        protected App.View _currentView;

        private void UpdateStatusBar(String msg)
        {
            // Invoke is synchronous, so StatusSender may be called from any thread and returns
            // only once the text is set.
            this.Dispatcher.Invoke(() => statusBar.Text = msg);
        }

        /// <summary>
        /// Hides Window.Content, so views assigned through a MainWindow reference go into
        /// contentControl inside the window's layout instead of replacing all of it.
        /// </summary>
        new public object Content
        {
            get { return contentControl.Content; }
            set
            {
                contentControl.Content = value;

                UserControl uc = value as UserControl;

                //Bottom bar
                String newTitle = "";
                // The home view clears the title text. Other views show the CPU name, with the
                // file name in front for memory and file sources. For FileName "abc.prj" and CPU
                // name "X1" the text is "Arquivo: abc (X1 )"; with an empty file name it is
                // "Arquivo: X1".
                if (!(uc is MainView))
                {
                    //Bottom bar
                    switch (App.Vm.SelectedCpuVm.Info.SourceType)
                    {
                        case Domain.Models.CpuInfo.Type.Memory:
                        case Domain.Models.CpuInfo.Type.File:
                            var fileName = Path.GetFileNameWithoutExtension(App.Vm.FileName);
                            if (fileName.Length > 0)
                                newTitle = "Arquivo: " + fileName + " (" + App.Vm.SelectedCpuVm.Info.Name + " )";
                            else
                                newTitle = "Arquivo: " + App.Vm.SelectedCpuVm.Info.Name;
                            break;
                        default:
                            newTitle = App.Vm.SelectedCpuVm.Info.Name;
                            break;
                    }

                }
                tblckTitle.Text = newTitle;

            }
        }

        private void OnCpuConnected()
        {
        }

        private void OnCpuConnecting(int progress)
        {
            _progress = progress;
        }

        private void OnCpuDisconnected()
        {
        }

        private void OnAvailableNotice(Object sender, DialogViewModel e)
        {
            var thread = Thread.CurrentThread;
            // Foreground threads, the UI thread included, show the dialog directly. Background
            // threads hand it to the UI dispatcher with Invoke, which waits until the modal dialog
            // has closed.
            if (!thread.IsBackground)
            {
                CustomMessageBox msg = new CustomMessageBox(e);
                msg.Show();
            }
            else
            {
                Action show = new Action(() =>
                {
                    CustomMessageBox msg = new CustomMessageBox(e);
                    msg.Show();
                });
                this.Dispatcher.Invoke(show);
            }
        }
        public App.View CurrentView { get { return _currentView; } }
        private void ShowView(App.View v)
        {
            // The view is recorded before it is built, and a new view instance is created on every
            // call, even when the requested view is already current.
            _currentView = v;
            switch (v)
            {
                case App.View.Home:
                    this.Content = new MainView();
                    break;
                case App.View.Cpu:
                    this.Content = new CpuView();
                    break;
                case App.View.Formula:
                    this.Content = new FormulaView();
                    break;
                case App.View.Params:
                    this.Content = new ParamsView();
                    break;
                case App.View.Textos:
                    this.Content = new TextosView();
                    break;
                case App.View.Atividade:
                    this.Content = new AtividadeView();
                    break;
                case App.View.Total:
                    this.Content = new TotalView();
                    break;
                case App.View.Relatorio:
                    this.Content = new RelatorioView();
                    break;
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // Repeats the CPU plug attempt made when the window loaded.
            PlugCpu();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
