/*
 * Lists parameters grouped by Category and shows an editor for the selected one. On load, and on
 * each accepted selection change, the pick is stored in the CPU view model's Params.SelectedItem
 * and the editor is rebuilt from that item's property path. Edits made in the editor call back to
 * refresh the selected item's displayed value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sharp.Domain.ViewModels;
using Sharp.Infra.Common;
using Sharp.Infra.View;
using Sharp.Infra.ViewModelHelpers;

namespace Sharp.Ui.View
{
    /// <summary>
    /// Lógica interna para ParamsView.xaml
    /// </summary>
    public partial class ParamsView
    {
        private CpuViewModel _cpuVm;

        public ParamsView()
        {
            InitializeComponent();

            //--- Criando a definição de agrupamento
            var cvs = (CollectionView)CollectionViewSource.GetDefaultView(lvParam.ItemsSource);
            // The default view is shared for the same source, so adding the grouping only when
            // none exists avoids stacking duplicate Category groups.
            if (cvs.GroupDescriptions.Count == 0)
            {
                var gd = new PropertyGroupDescription("Category");
                cvs.GroupDescriptions.Add(gd);
            }


            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _cpuVm = (this.DataContext as AppViewModel).SelectedCpuVm;
            LoadEditor();
        }

        private void RefreshSelectedItem()
        {
        }

        private long _lastLvChangeTicks;

        private void LvParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            long now = DateTime.Now.Ticks;

            // A tick is 100 ns, so 5,000,000 ticks ignores any change that arrives within half a
            // second of the last accepted one.
            if (now - _lastLvChangeTicks < 5000000)
                return;

            _lastLvChangeTicks = now; 

            if (_cpuVm == null) 
                return;

            if (lvParam.SelectedIndex == -1 || lvParam.SelectedItems.Count == 0)
                return;

            PropertyViewModel lviParamSelected;

            // With several rows selected, the last one wins and the selection is cleared; the
            // SelectionChanged that the clearing raises falls inside the half-second window and
            // returns early.
            if (lvParam.SelectedItems.Count > 1)
            {
                lviParamSelected = lvParam.SelectedItems[lvParam.SelectedItems.Count-1] as PropertyViewModel;
                lvParam.SelectedItems.Clear();
            }
            else
            {
                lviParamSelected = lvParam.SelectedItems[0] as PropertyViewModel;
            }

            if (lviParamSelected != _cpuVm.Params.SelectedItem)
            {
                _cpuVm.Params.SelectedItem = lviParamSelected;
                LoadEditor();
            }
        }

        private void LoadEditor()
        {
            if (docParamEditor != null)
            {
                // The wrapper's PropertyChanged is the path back from edits made in the editor to
                // the value the list displays.
                var oppb = new ObjectPropertyPathBindable(_cpuVm.Params.SelectedItem.ObjPropPath);
                oppb.PropertyChanged += Oppb_PropertyChanged;
                new EditorBuilder(oppb, docParamEditor);
            }
        }

        private void Oppb_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _cpuVm.Params.SelectedItem.RefreshValue();
        }

        private void ButtonVoltar_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Cpu);
        }
    }
}
