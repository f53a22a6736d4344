/*
 * Shows a list filtered by a start and an end date picker. The constructor attaches DateFilter to
 * the list's default collection view, and each picker change refreshes that view so the filter
 * runs again. Loading captures the selected CPU view model, and the back button returns to the CPU
 * view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sharp.Domain.ViewModels;

namespace Sharp.Ui.View
{
    public partial class AtividadeView
    {
        private CpuViewModel _cpuVm;

        public AtividadeView()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;

            var cv = CollectionViewSource.GetDefaultView(lv.ItemsSource);
            cv.Filter = DateFilter;
        }

        private bool DateFilter(object item)
        {
            var logDto = item as ILogDTO;

            var dtItem = logDto.Date;
            var dtIni = dtpIni.SelectedDate;
            var dtFin = dtpFinal.SelectedDate;
            if (dtIni != null)
            {
                // When both dates are set, the lower bound is midnight of the start day and the
                // upper bound adds 23:59:59 to the end value, so an end date of the 10th at
                // midnight admits items up to the 10th at 23:59:59.
                if (dtFin != null)
                    return dtItem >= dtIni.Value.Date && dtItem <= dtFin.Value.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            if (dtIni != null)
                return dtItem >= dtIni.Value.Date;

            if (dtFin != null)
                return dtItem.Date <= dtFin.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

            return true;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _cpuVm = (this.DataContext as AppViewModel).SelectedCpuVm;
        }

        private void ButtonVoltar_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Cpu);
        }

        private void SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var cv = CollectionViewSource.GetDefaultView(lv.ItemsSource);
            cv.Refresh();
        }
    }
}
