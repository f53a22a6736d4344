/*
 * Lists the selected CPU's texts grouped by category, with a side list that switches between the
 * Produtos, Etapas and Tela Inicial collections. An editor area is built for the selected entry.
 * Choosing a category swaps the list's source and selects its first entry, and a change of entry
 * rebuilds the editor.
 */
using Sharp.Infra.View;
using Sharp.Domain.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sharp.Ui.View
{
    /// <summary>
    /// Interaction logic for TextosView.xaml
    /// </summary>
    public partial class TextosView : UserControl
	{
		CpuViewModel _cpuVm;

		public TextosView()
		{
			InitializeComponent();

			GroupByCategory();
			this.Loaded += OnLoaded;
		}

		/// <summary>
		/// Each list has its own default view, which is grouped the first time it is shown.
		/// </summary>
		private void GroupByCategory()
		{
			CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lv.ItemsSource);
			// Default views are shared per collection, so this check stops a second Category
			// grouping being added when a list is shown again.
			if (view.GroupDescriptions.Count == 0)
			{
				var groupDescription = new PropertyGroupDescription("Category");
				view.GroupDescriptions.Add(groupDescription);
			}
		}

		private void OnCatChanged()
		{
			// Text matching none of the three cases leaves the current source in place.
			switch (lvCat.SelectedItem.ToString())
			{
				case "Etapas": lv.ItemsSource = _cpuVm.Cadastro.Etapas; break;
				case "Produtos": lv.ItemsSource = _cpuVm.Cadastro.Produtos; break;
				case "Tela Inicial": lv.ItemsSource = _cpuVm.Cadastro.TelaInicial; break;
			}
			GroupByCategory();
			// Selecting the first entry keeps the editor tied to an item whenever the chosen list
			// is not empty.
			if (lv.Items.Count > 0)
				lv.SelectedItem = lv.Items[0];
		}
		
		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			this._cpuVm = (this.DataContext as AppViewModel).SelectedCpuVm;
			// Lets the view model ask this view to rebuild the editor.
			_cpuVm.Cadastro.SelectedItem.RefreshEditor = new Action(LoadEditor);
			lvCat.ItemsSource = new List<string>() { "Produtos", "Etapas", "Tela Inicial" };
			// The handler is attached and _cpuVm set before SelectedIndex becomes 0, because that
			// change raises SelectionChanged and OnCatChanged reads _cpuVm to load the first
			// category.
			lvCat.SelectionChanged += new SelectionChangedEventHandler(LvCat_SelectionChanged);
			lvCat.SelectedIndex = 0;
			LoadEditor();
		}

		private void ButtonCat_Click(object sender, RoutedEventArgs e)
		{
			Button b = sender as Button;
			// The category items are plain strings, so a button whose content matches one of them
			// selects that category and runs the same switch.
			lvCat.SelectedValue = b.Content;
		}
		
		private void LvCat_SelectionChanged(object sender, SelectionChangedEventArgs e) => OnCatChanged();

		private void LvCad_SelectionChanged(object sender, SelectionChangedEventArgs e) => LoadEditor();

		private void LoadEditor()
		{
			if (docCad != null)
				AutoForm.LoadControls(docCad, _cpuVm.Cadastro.SelectedItem.GetPropertiesEditSettings(), lv);
		}
		private void ButtonVoltar_Click(object sender, RoutedEventArgs e)
		{
			App.SetNextView(App.View.Cpu);
		}
	}
}
