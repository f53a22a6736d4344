using Sharp.Domain.Models;
using Sharp.Domain.ViewModels;
using Sharp.Infra.Common;
using Sharp.Infra.ViewModelHelpers;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Sharp.Domain.UsesCases
{
    /// <summary>
    /// Edits a copy of the cpu's formula at index (-1: a new one); SaveCommand writes it back, a
    /// new one at the end of the list.
    /// </summary>
    public class FormulaEditUseCase : ViewModelBase
    {
        private readonly Cpu _cpu;
        private int _index;
        private string _nome;
        private PassoViewModel _selectedPasso;

        public FormulaEditUseCase(Cpu cpu, int index)
        {
            _cpu = cpu;
            _index = index;
            var formula = index >= 0 ? cpu.Formulas[index].Clone() : new Formula { Nome = "NOVA FORMULA" };
            _nome = formula.Nome;
            Passos = new ObservableCollection<PassoViewModel>(formula.Passos.Select(p => new PassoViewModel(p)));
            _selectedPasso = Passos.FirstOrDefault();

            InsertPassoCommand = new RelayCommandAsync<object>(_ => InsertPasso());
            RemovePassoCommand = new RelayCommandAsync<object>(_ => RemovePasso(), _ => SelectedPasso != null);
            SaveCommand = new RelayCommandAsync<object>(_ => Save());
        }

        [StringLcd(Cpu.LcdLength)]
        public string Nome
        {
            get { return _nome; }
            set { _nome = value; OnPropertyChanged(); }
        }

        public ObservableCollection<PassoViewModel> Passos { get; }

        public PassoViewModel SelectedPasso
        {
            get { return _selectedPasso; }
            set { _selectedPasso = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The kind of the selected step. Setting another one changes the step and raises
        /// SelectedPasso's change; setting the same one raises nothing.
        /// </summary>
        [EnumOptions(typeof(PassoTipo))]
        public PassoTipo SelectedPassoId
        {
            get { return SelectedPasso != null ? SelectedPasso.Type : default(PassoTipo); }
            set
            {
                if (SelectedPasso == null || SelectedPasso.Type == value)
                    return;
                SelectedPasso.Type = value;
                OnPropertyChanged(nameof(SelectedPasso));
            }
        }

        /// <summary>
        /// Inserts a step after the selected one (at the end when none is) and selects it.
        /// </summary>
        public ICommand InsertPassoCommand { get; }

        /// <summary>
        /// Removes the selected step and selects the one now in its place.
        /// </summary>
        public ICommand RemovePassoCommand { get; }

        public ICommand SaveCommand { get; }

        private void InsertPasso()
        {
            var passo = new PassoViewModel(new Passo());
            Passos.Insert(SelectedPasso != null ? Passos.IndexOf(SelectedPasso) + 1 : Passos.Count, passo);
            SelectedPasso = passo;
        }

        private void RemovePasso()
        {
            var index = Passos.IndexOf(SelectedPasso);
            Passos.RemoveAt(index);
            SelectedPasso = Passos.Count == 0 ? null : Passos[System.Math.Min(index, Passos.Count - 1)];
        }

        private void Save()
        {
            var formula = new Formula { Nome = Nome, Passos = Passos.Select(p => p.Model).ToList() }.Clone();
            if (_index >= 0)
                _cpu.Formulas[_index] = formula;
            else
            {
                _cpu.Formulas.Add(formula);
                _index = _cpu.Formulas.Count - 1;
            }
        }
    }
}
