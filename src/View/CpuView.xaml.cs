/*
 * Code-behind for the screen that edits one cpu's formula list. It opens the related editing
 * views, confirms and removes formulas, duplicates or opens the selected formula, and lets the
 * user reorder formulas by dragging them within the list. Most actions call commands on App.Vm or
 * its SelectedCpuVm, then refresh the list's default collection view so the ListView shows the
 * change. Leaving the editor runs a chain of dialogs: an optional save to a file through Save,
 * then, for an external cpu whose send command can run, an optional send, where
 * SendingToConnectedCpu turns a failed send into advice and possibly a save. Drag reordering
 * shares state across three mouse handlers: startPoint from the press and startIndex from the drag
 * start, both used by the drop.
 */
using Microsoft.Win32;
using Sharp.Domain.Models;
using Sharp.Domain.ViewModels;
using Sharp.Infra.Common;
using Sharp.Infra.View;
using static Sharp.Ui.Common.Helper;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Sharp.Ui.View
{
    /// <summary>
    /// Interação lógica para CpuView.xaml
    /// </summary>
    public partial class CpuView : UserControl
    {
        /// <summary>
        /// Cpu view model read from the DataContext's SelectedCpuVm once, when the control is
        /// built. The removal command and the finish-edit check use it, while other handlers read
        /// App.Vm.SelectedCpuVm at the moment they run.
        /// </summary>
        private CpuViewModel _cpuVm;
        /// <summary>
        /// Mouse position at the last left-button press, taken relative to the root
        /// (GetPosition(null)); MouseMove measures the drag distance from it.
        /// </summary>
        private Point startPoint;
        private ContentNavigator _navigator = Application.Current.Resources["mainContent"] as ContentNavigator;
        /// <summary>
        /// List index captured when a drag starts, or -1 when no drag is pending; Drop passes it to
        /// MoveFormula as the from-index.
        /// </summary>
        private int startIndex = -1;

        public CpuView()
        {
            // Both the CanExecute test and the removal itself go to the cpu view model's
            // RemoveFormula. This command only adds the confirmation dialog and the list refresh.
            // It is made before InitializeComponent, whose Delete key binding reads it.
            RemoveFormula = new RelayCommandAsync<object>(ExecuteExcluirFormula, CanExecuteExcluirFormula);

            InitializeComponent();

            // The DataContext must already be an AppViewModel here, since the cast result is
            // dereferenced at once.
            _cpuVm = (DataContext as AppViewModel).SelectedCpuVm;

            App.Vm.OnCpuDisconnected += OnCpuDisconnect;
        }

        public RelayCommandAsync<object> RemoveFormula { get; }

        private void OnCpuDisconnect()
        {
        }

        private bool CanExecuteExcluirFormula(object item)
        {
            return _cpuVm.RemoveFormula.CanExecute(item);
        }

        /// <summary>
        /// Expects an ItemFormulasViewModel, whose DisplayMember goes into the prompt. Only an
        /// explicit Yes removes the formula; No, Cancel or closing the dialog leaves the list as it
        /// is.
        /// </summary>
        private void ExecuteExcluirFormula(object sender)
        {
            var vm = sender as ItemFormulasViewModel;
            var title = $"Confirmação de exclusão de fórmula";
            var msg = $"Deseja realmente excluir a fórmula {vm.DisplayMember}?";

            var messagebox = new CustomMessageBox(msg, title,
                   MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
            messagebox.ShowDialog();

            if (messagebox.Result == MessageBoxResult.Yes)
            {
                _cpuVm.RemoveFormula.Execute(vm);
                // Refreshing the default view over the list's source makes the ListView re-read
                // its items after the removal.
                CollectionViewSource.GetDefaultView(lvFormulas.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Each of these buttons only asks App to switch to another view; nothing is saved or
        /// checked first.
        /// </summary>
        private void ButtonText_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Textos);
        }

        private void ButtonParam_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Params);
        }

        private void ButtonTotal_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Total);
        }

        private void ButtonRelatorio_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Relatorio);
        }

        private void ButtonAtividade_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Atividade);
        }

        /// <summary>
        /// Makes sure the selected cpu view model holds a formula before an action that needs one.
        /// When its SelectedFormula.Model is null and the list has items, the ListView's current
        /// selection is copied in; if the ListView has no selection, the model stays null. Returns
        /// true only when a model ends up set, so edit, duplicate and double click do nothing
        /// otherwise.
        /// </summary>
        private bool SyncSelectedFormula()
        {
            // se nenhum item da lista foi selecionado, seta no view model o item que está selecionado na ListView
            if (App.Vm.SelectedCpuVm.SelectedFormula.Model == null &&
                lvFormulas.Items.Count > 0)
            {
                var item = lvFormulas.SelectedItem as ItemFormulasViewModel;
                App.Vm.SelectedCpuVm.SelectedFormula.Model = item;
            }
            // se a formula selecionada estiver preenchida, vai editar
            return (App.Vm.SelectedCpuVm.SelectedFormula?.Model != null);
        }

        private void ButtonFormEdit_Click(object sender, RoutedEventArgs e)
        {
            if (SyncSelectedFormula())
                App.SetNextView(App.View.Formula);
        }

        private void ButtonFormDuplicate_Click(object sender, RoutedEventArgs e)
        {
            if (!SyncSelectedFormula())
                return;

            // Runs only once a selected formula is set; the command is given no parameter.
            App.Vm.SelectedCpuVm.DuplicateFormulaCommand.Execute(null);
        }

        private void LvFormulaItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SyncSelectedFormula())
                App.SetNextView(App.View.Formula);
        }

        /// <summary>
        /// Opens a save dialog preset to the current file or, failing that, to the last path used.
        /// The file is written only if the user confirms, and the result tells whether it was.
        /// </summary>
        protected bool Save()
        {
            var saveFileDialog = new SaveFileDialog();
            // A non-empty current file name presets both folder and name. A name that starts with
            // '.', such as '.ext' with no base name, is cleared so the fallback below supplies
            // one.
            if (App.Vm.FileName != null)
            {
                if (App.Vm.FileName.Length !=0)
                {
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(App.Vm.FileName);
                    saveFileDialog.FileName = Path.GetFileName(App.Vm.FileName);
                }
                
                if (saveFileDialog.FileName.IndexOf('.') == 0)
                {
                    saveFileDialog.FileName = "";
                }
            }
            // Either part still empty falls back to the last full path stored through S. For
            // example, with no current file and a stored C:\data\a.ext, the dialog opens in
            // C:\data with the name a.ext.
            if (saveFileDialog.InitialDirectory.Length == 0)
            {
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(S.LoadLastFullPath());
            }

            if (saveFileDialog.FileName.Length == 0)
            {
                saveFileDialog.FileName = Path.GetFileName(S.LoadLastFullPath());
            }

            saveFileDialog.Filter = Properties.Resources.fileExtensionFilter;

            // ShowDialog returns a nullable bool; only true counts, so Cancel or closing the
            // dialog makes Save return false.
            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                var filename = saveFileDialog.FileName;
                // The chosen path is stored as the last path, so the next dialog opens there, and
                // is then handed to the app's save command.
                S.SaveLastFullPath(filename);
                App.Vm.SaveCpuViewModel.Execute(filename);
            }
            return result == true;
        }

        /// <summary>
        /// Runs the send command and turns any exception into a message for the user instead of
        /// letting it escape. alreadySaved picks the advice: with a file already written, the user
        /// is told to import it and retry. Without one, the user is told to save, is offered the
        /// save dialog, and is told to import and retry only after a confirmed save.
        /// </summary>
        private void SendingToConnectedCpu(bool alreadySaved)
        {
            try
            {
                App.Vm.SendToConnectedCpu.Execute(null);
            }
            catch (Exception)
            {
                if (alreadySaved)
                {
                    var error = new CustomMessageBox(
                        $"Infelizmente houve um problema ao salvar os dados na cpu conectada.\n\n" +
                        $"Tente novamente importando os dados do arquivo salvo.",
                        "Erro",
                        MessageBoxButton.OK);
                    // CustomMessageBox.Show is modal, so the code waits for the user to close it.
                    error.Show();
                }
                else
                {
                    var error = new CustomMessageBox(
                        $"Infelizmente houve um problema ao salvar os dados na cpu conectada. \n\n" +
                        $"Salve tudo em um arquivo, para não perder o trabalho.",
                        "Erro",
                        MessageBoxButton.OK);
                    error.Show();
                    
                    // There is no file copy yet, so the save dialog is offered right away to keep
                    // the work. If it is cancelled, there is no file to import from.
                    if (!Save())
                        return;

                    error = new CustomMessageBox(
                        $"Tente novamente importando os dados do arquivo salvo.",
                        "Erro",
                        MessageBoxButton.OK);
                    error.Show();
                }
                
            }
        }

        /// <summary>
        /// Two-step exit from the editor. First the user chooses whether to save to a file; Yes
        /// runs Save and then continues in the No branch, so Save's result only decides which
        /// advice a failed send gives. Then, only for a cpu whose source is External and whose send
        /// command can run, a second dialog asks whether to send to the connected cpu.
        /// </summary>
        private void ButtonFinishEdit_Click(object sender, RoutedEventArgs e)
        {
            
            var message = new CustomMessageBox(
                "Deseja salvar as alterações em um arquivo neste computador?", 
                "Salvar", 
                MessageBoxButton.YesNoCancel);
            message.Show();

            var saved = false;
            var result = message.Result;
            switch (result)
            {
                // None means the dialog was closed without pressing a button; like Cancel, it
                // keeps the user in the editor.
                case MessageBoxResult.None:
                case MessageBoxResult.Cancel:
                    return;
                case MessageBoxResult.Yes:
                    saved = Save();
                    // C# has no implicit fall-through between cases, so goto case carries a Yes on
                    // into the No branch.
                    goto case MessageBoxResult.No;
                case MessageBoxResult.No:
                    if (_cpuVm.Info.SourceType == CpuInfo.Type.External &&
                        App.Vm.SendToConnectedCpu.CanExecute(null))
                    {
                        var messageSend = new CustomMessageBox(
                            "Deseja salvar as alterações na cpu conectada na porta USB?",  
                            "Enviar", 
                            MessageBoxButton.YesNoCancel);
                        messageSend.Show();

                        result = messageSend.Result;
                        switch (result)
                        {
                            case MessageBoxResult.No:
                                break;
                            case MessageBoxResult.None:
                            case MessageBoxResult.Cancel:
                                return;
                            case MessageBoxResult.Yes:
                                SendingToConnectedCpu(saved);
                                break;
                            // A YesNoCancel dialog yields only Yes, No, Cancel or None; any other
                            // value throws.
                            default:
                                throw new Exception("Opção inválida");
                        }
                    }
                    // Both Yes and No end on the home view. Only Cancel, or closing either dialog
                    // without an answer, stays in the editor.
                    App.SetNextView(App.View.Home);
                    return;
                default:
                    throw new Exception("Opção inválida");
            }
        }

        /// <summary>
        /// Asks S for a file to open. A null path means none was chosen; otherwise the selected cpu
        /// view model imports data from that file.
        /// </summary>
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            var path = S.OpenFile();
            if (path != null)
                App.Vm.SelectedCpuVm.ImportDataCommand.Execute(path);
        }

        private void lstView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
        }

        // solução tirada de https://stackoverflow.com/questions/2521678/get-element-by-name-that-the-mouse-is-over-in-wpf
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            // Walks up the visual tree from the given element, testing the element itself first,
            // and returns the first one of type T, or null once the root is passed with no match.
            // The event's OriginalSource can be an element inside a ListViewItem, which is why the
            // walk is needed.
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        private void lstView_MouseMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(null);
            var diff = startPoint - point;

            // A drag starts only while the left button is held and the pointer has moved past the
            // system minimum on either axis. For example, with a 4 px minimum, a move of 3 px by 2
            // px does nothing, while a 5 px horizontal move starts the drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // Get the dragged ListViewItem
                    var listView = sender as ListView;
                    var listViewItem = FindAnchestor<ListViewItem>((DependencyObject)e.OriginalSource);
                    if (listViewItem == null)
                        return;

                    var dragged = (ItemFormulasViewModel)listView.ItemContainerGenerator.ItemFromContainer(listViewItem);

                    if (dragged == null)
                        return;

                    // The from-position recorded is the list's SelectedIndex, not looked up from
                    // the dragged item.
                    startIndex = listView.SelectedIndex;

                    // Initialize the drag & drop operation
                    var dragData = new DataObject("WorkItem", dragged);
                    // DoDragDrop returns only when the drag ends, so Drop runs while this call is
                    // still active.
                    DragDrop.DoDragDrop(listViewItem, dragData, DragDropEffects.Move | DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Only drags carrying the WorkItem format, and whose event Source is this same list, keep
        /// their effect; all others show as no-drop.
        /// </summary>
        private void lstView_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("WorkItem") || sender != e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Finds the list item under the drop point, gets its position in ItemsSource with
        /// Enumerable.Find, and asks the selected cpu view model to move the formula from
        /// startIndex to that position. The view is refreshed only when MoveFormula returns true.
        /// Example: dragging the item selected at index 0 onto the third item calls MoveFormula(0,
        /// 2).
        /// </summary>
        private void lstView_Drop(object sender, DragEventArgs e)
        {
            var newIndex = -1;
            if (e.Data.GetDataPresent("WorkItem") && sender == e.Source)
            {
                var listView = sender as ListView;
                var listViewItem = FindAnchestor<ListViewItem>((DependencyObject)e.OriginalSource);

                if (listViewItem == null)
                {
                    // Dropping outside any item leaves the order unchanged; startIndex is kept,
                    // but the next drag sets it again.
                    e.Effects = DragDropEffects.None;
                    return;
                }

                var target = (ItemFormulasViewModel)listView.ItemContainerGenerator.ItemFromContainer(listViewItem);
                e.Effects = DragDropEffects.Move;


                // Move item into observable collection 
                // (this will be automatically reflected to lstView.ItemsSource)
                newIndex = Sharp.Infra.Services.Services.Enumerable.Find(listView.ItemsSource, target);
                if (startIndex >= 0 && newIndex >= 0)
                    if (App.Vm.SelectedCpuVm.MoveFormula(startIndex, newIndex))
                        CollectionViewSource.GetDefaultView(listView.ItemsSource).Refresh();

                startIndex = -1;
            }
        }
    }
}
