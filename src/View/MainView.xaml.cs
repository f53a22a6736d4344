/*
 * Code-behind for the start screen: start a new cpu, open one from a file, or edit a cpu on the
 * USB port, each leading to the cpu editor when a cpu view model is selected. The USB button's
 * text and enabled state follow app events. Plugged enables it, disconnected disables it, and
 * pressing it before the data is loaded starts a connection and shows a waiting state until the
 * connected event opens the editor. The event handlers queue their work on the UI thread and are
 * unsubscribed when the view unloads.
 */
using Sharp.Domain.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Sharp.Ui.View
{
    /// <summary>
    /// Interação lógica para MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Set from the DataContext on Loaded; the click and connect handlers use it, so they
        /// depend on the view having loaded.
        /// </summary>
        private AppViewModel _appVm;

        public MainView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnload;
            App.Vm.OnCpuConnected += OnCpuConnected;
            App.Vm.OnCpuPlugged += OnCpuPlugged;
            App.Vm.OnCpuDisconnected += OnCpuDisconnected;
            // The button's first state depends on whether connecting or editing the connected cpu
            // can run now.
            if (App.Vm.ConnectCpu.CanExecute(0) || App.Vm.EditConnectedCpu.CanExecute(0))
            {
                EnableEditUsbCpuButton();
            } else
            {
                DisableEditUsbCpuButton();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _appVm = DataContext as AppViewModel;
        }

        private void OnUnload(object sender, System.EventArgs e)
        {
            App.Vm.OnCpuConnected -= OnCpuConnected;
            App.Vm.OnCpuPlugged -= OnCpuPlugged;
            App.Vm.OnCpuDisconnected -= OnCpuDisconnected;
        }

        /// <summary>
        /// Expects the button's content to be a StackPanel whose second child is a TextBlock
        /// holding the label.
        /// </summary>
        private void ConfigEditUsbCpuButton(string newText, bool isEnabled)
        {
            buttonEditUsbCpu.IsEnabled = isEnabled;
            (((StackPanel)buttonEditUsbCpu.Content).Children[1] as TextBlock).Text = newText;
        }

        private void EnableEditUsbCpuButton()
        {
            ConfigEditUsbCpuButton("Editar cpu usb", true);
        }

        private void DisableEditUsbCpuButton()
        {
            ConfigEditUsbCpuButton("Aguardando plugar uma cpu usb", false);
        }

        private void WaitConnectToEditUsbCpuButton()
        {
            ConfigEditUsbCpuButton("Aguardando carregar dados da cpu usb", false);
        }

        /// <summary>
        /// Navigates only when a cpu view model is selected, then stores App.Vm.FileName as the
        /// last path used by later file dialogs.
        /// </summary>
        private void EditCpu()
        {
            if (_appVm.SelectedCpuVm != null)
            {
                App.SetNextView(App.View.Cpu);
                Common.Helper.S.SaveLastFullPath(App.Vm.FileName);
            }
        }

        private void OnCpuDisconnected()
        {
            // BeginInvoke queues the update on the UI thread, so these events may be raised from
            // any thread.
            Dispatcher.BeginInvoke(new System.Action(() => 
            {
                DisableEditUsbCpuButton();
            }));
        }

        private void OnCpuPlugged()
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                EnableEditUsbCpuButton();
            }));
        }

        private void OnCpuConnected()
        {
            Dispatcher.BeginInvoke(new System.Action(() => 
            {
                _appVm.EditConnectedCpu.Execute(null);
                EditCpu();
            }));
        }

        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            _appVm.NewCpuViewModel.Execute(null);
            EditCpu();
        }

        private void ButtonEditUsbCpu_Click(object sender, RoutedEventArgs e)
        {
            // If the connected cpu cannot be edited yet, a connection is started and the button
            // waits; OnCpuConnected then runs the edit and opens the editor.
            if (!_appVm.EditConnectedCpu.CanExecute(null))
            {
                _appVm.ConnectCpu.Execute(null);
                WaitConnectToEditUsbCpuButton();
            } else
            {
                _appVm.EditConnectedCpu.Execute(null);
                EditCpu();
            }
        }

        private void ButtonOpen_Click(object sender, RoutedEventArgs e)
        {
            var path = Common.Helper.S.OpenFile();
            if(path != null)
            {
                // Any exception while opening the file is swallowed, and the view stays on the
                // start screen.
                try
                {
                    _appVm.OpenCpuViewModel.Execute(path);
                    EditCpu();
                }
                catch (System.Exception)
                {
                    return;
                }
            }
        }
    }
}
