/*
 * Code-behind for the editor of one formula and its steps. On load it builds a FormulaEditUseCase
 * from the cpu model and the selected formula's index, and makes it the DataContext. It then wires
 * the name textbox and the step-type combobox through EditorBuilder, using attributes on the use
 * case's properties, and points the step view model's refresh callbacks back at this view. The
 * step editor panel is rebuilt whenever the use case reports a new SelectedPasso. On unload the
 * use case's save command runs and the cpu's formula list is updated, so every route away from
 * this view saves first.
 */
using Sharp.Domain.UsesCases;
using Sharp.Domain.ViewModels;
using Sharp.Infra.View;
using Sharp.Infra.ViewModelHelpers;
using Sharp.Infra.Common;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sharp.Ui.View
{
    /// <summary>
    /// Interação lógica para FormulaView.xaml
    /// </summary>
    public partial class FormulaView : UserControl
    {
        private CpuViewModel _cpuVm;
        /// <summary>
        /// Created again on each load; Unloaded relies on it, so a load must come before an unload.
        /// </summary>
        private FormulaEditUseCase _formulaUseCase;
        private ICollectionView _colView;

        public FormulaView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += FormulaView_Unloaded;
        }

        private void FormulaView_Unloaded(object sender, RoutedEventArgs e)
        {
            _formulaUseCase.SaveCommand.Execute(null);
            App.Vm.SelectedCpuVm.Formulas.Update();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _cpuVm = App.Vm.SelectedCpuVm;
            // These callbacks let the selected step view model ask this view to rebuild the step
            // editor or redraw the selected list entry; each load replaces them.
            _cpuVm.SelectedFormula.SelectedPasso.RefreshEditor = () =>
            {
                LoadPassoEditor();
            };

            _cpuVm.SelectedFormula.SelectedPasso.RefreshItem = () =>
            {
                (lvPassos.SelectedItem as IDisplayableMember).RefreshDisplay();
            };
            // The use case is built from the cpu model and this index, so it edits the formula at
            // that position in the list.
            var index = _cpuVm.Formulas.IndexOf(_cpuVm.SelectedFormula.Model);
            _formulaUseCase = new FormulaEditUseCase(_cpuVm.Model, index);
            DataContext = _formulaUseCase;

            // Nome formula editor
            var nomeFormulaPath = new ObjectPropertyPath(_formulaUseCase, nameof(_formulaUseCase.Nome));
            // First throws if the Nome property has no StringLcdAttribute; that attribute's
            // validator is attached to the textbox.
            var nomeAttr = nomeFormulaPath.Attributes
                .First(x => x is StringLcdAttribute) as StringLcdAttribute;
            EditorBuilder.ConfigTextbox(txbNomeFormula, nomeFormulaPath, nomeAttr.Validator);

            // tipo passo
            var selPassoIdPath = new ObjectPropertyPath(_formulaUseCase, nameof(_formulaUseCase.SelectedPassoId));
            var enumDto = (selPassoIdPath.Attributes
                .First(x => x is EnumOptionsAttribute) as EnumOptionsAttribute).Options;
            EditorBuilder.ConfigCombobox(cboSelPassoId, selPassoIdPath, enumDto);

            _formulaUseCase.PropertyChanged += _formulaUseCase_PropertyChanged;

            docPasso.Margin = new Thickness(0, 20, 0, 0);
            // The step editor is built here only when the panel has no children yet.
            if (docPasso.Children.Count == 0)
                LoadPassoEditor();

            _colView = CollectionViewSource.GetDefaultView(lvPassos.ItemsSource);
            _colView.Refresh();
        }

        /// <summary>
        /// Reacts only to SelectedPasso changes. The combobox scans its ItemsSource with a running
        /// index and selects the option whose Value equals the step's Type; for example, a match on
        /// the third option sets SelectedIndex to 2. With no match, the index is left unchanged.
        /// The step editor is then rebuilt.
        /// </summary>
        private void _formulaUseCase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_formulaUseCase.SelectedPasso))
            {
                // posiciona o combobox na opção correta, sem disparar o evento de refresh do editor
                if(_formulaUseCase.SelectedPasso != null)
                {
                    var index = 0;
                    foreach (var item in cboSelPassoId.ItemsSource)
                    {
                        if ((item as OptionDTO).Value.Equals(_formulaUseCase.SelectedPasso.Type))
                        {
                            cboSelPassoId.SelectedIndex = index;
                            break;
                        }
                        index++;
                    }
                }

                LoadPassoEditor();
            }
        }

        /// <summary>
        /// A new EditorBuilder fills docPasso for the selected step; only the constructor call is
        /// made, and the builder object is not kept.
        /// </summary>
        private void LoadPassoEditor()
        {
            if (_formulaUseCase.SelectedPasso != null)
                new EditorBuilder(_formulaUseCase.SelectedPasso, docPasso);
        }

        private void LvPassos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// These buttons only refresh the collection view over the step list.
        /// </summary>
        private void ButtonRemoverPasso_Click(object sender, RoutedEventArgs e)
        {
            _colView.Refresh();
        }

        private void ButtonInsertPasso_Click(object sender, RoutedEventArgs e)
        {
            _colView.Refresh();
        }

        private void ButtonVoltar_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Cpu);
        }       
    }
}
