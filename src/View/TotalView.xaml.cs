/*
 * Shows the totals list grouped by category, keeps the selected CPU view model once loaded, and
 * returns to the CPU view from its back button.
 */
using Sharp.Domain.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sharp.Ui.View
{
    /// <summary>
    /// Interaction logic for TotalView.xaml
    /// </summary>
    public partial class TotalView : UserControl
	{
		CpuViewModel _cpuVm;

		public TotalView()
		{
			InitializeComponent();

			CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lvTotais.ItemsSource);
			// Adds the Category grouping only once, since the default view is shared by every user
			// of the same collection.
			if (view.GroupDescriptions.Count == 0)
			{
				var groupDescription = new PropertyGroupDescription("Category");
				view.GroupDescriptions.Add(groupDescription);
			}

			this.Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			this._cpuVm = (this.DataContext as AppViewModel).SelectedCpuVm;
		}
		private void ButtonVoltar_Click(object sender, RoutedEventArgs e)
		{
			App.SetNextView(App.View.Cpu);
		}
	}
}
