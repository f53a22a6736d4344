using Sharp.Domain.Models;
using Sharp.Infra.Common;
using Sharp.Infra.ViewModelHelpers;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using UsbCpu;

namespace Sharp.Domain.ViewModels
{
    /// <summary>
    /// The program's state: the cpu being edited, its file, and the cpu plugged in by USB.
    /// </summary>
    public class AppViewModel : ViewModelBase
    {
        /// <summary>
        /// Bytes read from the USB cpu at a time, each block raising OnCpuConnecting.
        /// </summary>
        private const int BlockSize = 512;

        private readonly CpuPort _port = new CpuPort();
        private CpuViewModel _selectedCpuVm;
        private CpuViewModel _connectedCpuVm;

        public AppViewModel()
        {
            NewCpuViewModel = new RelayCommandAsync<object>(_ => New());
            OpenCpuViewModel = new RelayCommandAsync<string>(Open);
            SaveCpuViewModel = new RelayCommandAsync<string>(Save, _ => SelectedCpuVm != null);
            ConnectCpu = new RelayCommandAsync<object>(_ => Connect(), _ => CommState == CommState.Plugged);
            EditConnectedCpu = new RelayCommandAsync<object>(_ => EditConnected(), _ => CommState == CommState.OpenOk);
            SendToConnectedCpu = new RelayCommandAsync<object>(_ => Send(), _ => CommState == CommState.OpenOk);
            ZeroTotaisCommand = new RelayCommandAsync<object>(_ => ZeroTotais(), _ => AdmMode && SelectedCpuVm != null);
        }

        public bool AdmMode { get; set; }
        public CommState CommState { get; private set; }

        /// <summary>
        /// The path of the file being edited, or only the extension for a cpu that has none.
        /// </summary>
        public string FileName { get; set; }

        public CpuViewModel SelectedCpuVm
        {
            get { return _selectedCpuVm; }
            set { _selectedCpuVm = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Gets a short line after each job, for the status bar.
        /// </summary>
        public Action<string> StatusSender { get; set; }

        /// <summary>
        /// Notices for the user, raised on the UI thread or on a background one.
        /// </summary>
        public event EventHandler<DialogViewModel> Message;

        public event Action OnCpuPlugged;
        public event Action OnCpuDisconnected;
        public event Action OnCpuConnected;

        /// <summary>
        /// The share of the USB cpu's data read so far, 0 to 100.
        /// </summary>
        public event Action<int> OnCpuConnecting;

        public ICommand NewCpuViewModel { get; }
        public ICommand OpenCpuViewModel { get; }
        public ICommand SaveCpuViewModel { get; }
        public ICommand ConnectCpu { get; }
        public ICommand EditConnectedCpu { get; }
        public ICommand SendToConnectedCpu { get; }

        /// <summary>
        /// Zeroes the totals of the cpu being edited; only in admin mode.
        /// </summary>
        public ICommand ZeroTotaisCommand { get; }

        private static string BackupPath { get { return AppDataPath("backup" + CpuFile.Extension); } }

        public string GetAppVersionString()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        public string GetAppVersionDateString()
        {
            return File.GetLastWriteTime(Assembly.GetEntryAssembly().Location).ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Keeps the cpu being edited, with its file name and source, for LoadBackup. It runs in
        /// the crash handler, so it never throws.
        /// </summary>
        public void SaveBackup()
        {
            try
            {
                if (SelectedCpuVm != null)
                    CpuFile.Save(new CpuBackup { FileName = FileName, Cpu = SelectedCpuVm.Model }, BackupPath);
            }
            catch (Exception)
            {
            }
        }

        public void LoadBackup()
        {
            try
            {
                var backup = CpuFile.Load<CpuBackup>(BackupPath);
                SelectedCpuVm = new CpuViewModel(backup.Cpu);
                FileName = backup.FileName;
                Status("Arquivo restaurado");
            }
            catch (Exception ex)
            {
                NotifyError("Restauração", "Não foi possível restaurar o arquivo.\n" + ex.Message);
                New();
            }
            IgnoreBackup();
        }

        public void IgnoreBackup()
        {
            File.Delete(BackupPath);
        }

        /// <summary>
        /// Registers the window that the USB driver tells of plugs, and checks the port. A cpu
        /// found plugged is Plugged again, so ConnectCpu reads it anew.
        /// </summary>
        public void PlugCpu(IntPtr windowHandle)
        {
            _port.RegisterWindow(windowHandle);
            if (_port.IsPlugged)
            {
                CommState = CommState.Plugged;
                OnCpuPlugged?.Invoke();
            }
            else
            {
                CommState = CommState.Closed;
                OnCpuDisconnected?.Invoke();
            }
        }

        private void New()
        {
            SelectedCpuVm = new CpuViewModel(Cpu.CreateNew());
            FileName = CpuFile.Extension;
            Status("Nova cpu");
        }

        /// <summary>
        /// A file that can't be read gives a notice, and its exception goes on to the caller.
        /// </summary>
        private void Open(string path)
        {
            Cpu cpu;
            try
            {
                cpu = CpuFile.Load<Cpu>(path);
            }
            catch (Exception ex)
            {
                NotifyError("Erro", $"Não foi possível abrir o arquivo {Path.GetFileName(path)}.\n{ex.Message}");
                throw;
            }
            cpu.Info.SourceType = CpuInfo.Type.File;
            SelectedCpuVm = new CpuViewModel(cpu);
            FileName = path;
            Status("Arquivo aberto: " + path);
        }

        private void Save(string path)
        {
            CpuFile.Save(SelectedCpuVm.Model, path);
            FileName = path;
            Status("Arquivo salvo: " + path);
        }

        private void ZeroTotais()
        {
            foreach (var total in SelectedCpuVm.Totais)
                total.Valor = 0;
            Status("Totais apagados");
        }

        private void Connect()
        {
            CommState = CommState.Connecting;
            new Thread(ReadConnectedCpu) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Reads the USB cpu in blocks on a background thread. A failure gives a notice and leaves
        /// the cpu plugged, so it can be read again.
        /// </summary>
        private void ReadConnectedCpu()
        {
            try
            {
                OnCpuConnecting?.Invoke(0);
                var size = _port.DataSize;
                var data = new byte[size];
                for (var offset = 0; offset < size; offset += BlockSize)
                {
                    var block = _port.ReadBlock(offset, BlockSize);
                    block.CopyTo(data, offset);
                    OnCpuConnecting?.Invoke((offset + block.Length) * 100 / size);
                }
                var cpu = CpuFile.FromBytes<Cpu>(data);
                cpu.Info.SourceType = CpuInfo.Type.External;
                _connectedCpuVm = new CpuViewModel(cpu);
                CommState = CommState.OpenOk;
                Status("Cpu usb lida");
                OnCpuConnected?.Invoke();
            }
            catch (Exception ex)
            {
                NotifyError("Erro", "Não foi possível ler a cpu usb.\n" + ex.Message);
                CommState = CommState.Plugged;
                OnCpuPlugged?.Invoke();
            }
        }

        private void EditConnected()
        {
            SelectedCpuVm = _connectedCpuVm;
            FileName = CpuFile.Extension;
        }

        /// <summary>
        /// Writes the cpu being edited to the USB cpu; a failure throws to the caller.
        /// </summary>
        private void Send()
        {
            _port.WriteAll(CpuFile.ToBytes(SelectedCpuVm.Model));
            Status("Dados enviados para a cpu usb");
        }

        private void Status(string text)
        {
            StatusSender?.Invoke(text);
        }

        /// <summary>
        /// The one place that builds a DialogViewModel, whose WPF types the rest of this class
        /// does without.
        /// </summary>
        protected virtual void NotifyError(string title, string text)
        {
            Message?.Invoke(this, new DialogViewModel
            {
                Title = title,
                Text = text,
                Type = MessageBoxImage.Error,
                ResultOptions = MessageBoxButton.OK
            });
        }

        private static string AppDataPath(string fileName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SharpApp");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }
}
