/*
 * Wraps a Cpu for the editor: formulas, parameters and texts get view models that work on the
 * model's own lists and objects, while totals and log pass straight through. Formula commands
 * change Model.Formulas and then FormulasViewModel, keeping both in the same order, since items
 * match formulas by index. Import and clear copy data into the same Cpu object, then refit the
 * items and drop the selection.
 */
using Sharp.Domain.Models;
using Sharp.Infra.Common;
using Sharp.Infra.ViewModelHelpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Sharp.Domain.ViewModels
{
    /// <summary>
    /// The cpu being edited.
    /// </summary>
    public class CpuViewModel : ViewModelBase
    {
        public CpuViewModel(Cpu model)
        {
            Model = model;
            Formulas = new FormulasViewModel(model.Formulas);
            Params = new ParamsViewModel(model.Params);
            Cadastro = new CadastroViewModel(model);

            // Remove finds the item's index in Formulas and removes that position from the model,
            // so the item must still be in the list.
            RemoveFormula = new RelayCommandAsync<ItemFormulasViewModel>(Remove, f => f != null && Formulas.Contains(f));
            DuplicateFormulaCommand = new RelayCommandAsync<object>(_ => Duplicate(), _ => SelectedFormula.Model != null);
            AddFormulaCommand = new RelayCommandAsync<object>(_ => Add());
            RemoveAllFormulasCommand = new RelayCommandAsync<object>(_ => RemoveAll());
            // A file that can't be read throws in Load, before anything in this cpu is changed.
            ImportDataCommand = new RelayCommandAsync<string>(path => CopyData(CpuFile.Load<Cpu>(path)));
            ClearCpuCommand = new RelayCommandAsync<object>(_ => CopyData(Cpu.CreateNew()));
        }

        public Cpu Model { get; }
        public CpuInfo Info { get { return Model.Info; } }
        public FormulasViewModel Formulas { get; }
        public SelectedFormulaViewModel SelectedFormula { get; } = new SelectedFormulaViewModel();
        public ParamsViewModel Params { get; }
        public CadastroViewModel Cadastro { get; }
        public List<Total> Totais { get { return Model.Totais; } }
        public List<LogEntry> Logs { get { return Model.Logs; } }

        public ICommand RemoveFormula { get; }
        public ICommand DuplicateFormulaCommand { get; }
        public ICommand AddFormulaCommand { get; }
        public ICommand RemoveAllFormulasCommand { get; }

        /// <summary>
        /// Copies a file's formulas, parameters and texts into this cpu.
        /// </summary>
        public ICommand ImportDataCommand { get; }

        /// <summary>
        /// Takes the formulas, parameters and texts back to a new cpu's.
        /// </summary>
        public ICommand ClearCpuCommand { get; }

        /// <summary>
        /// Moves the formula at index from to index to; false when nothing moved.
        /// </summary>
        public bool MoveFormula(int from, int to)
        {
            // With 3 formulas, MoveFormula(0, 2) puts the first one at the end and returns true,
            // while MoveFormula(1, 3) returns false.
            if (from == to || from < 0 || to < 0 || from >= Formulas.Count || to >= Formulas.Count)
                return false;
            var formula = Model.Formulas[from];
            // Removing and then inserting at to matches what ObservableCollection.Move does, so
            // the model and the items keep the same order.
            Model.Formulas.RemoveAt(from);
            Model.Formulas.Insert(to, formula);
            Formulas.Move(from, to);
            return true;
        }

        private void Remove(ItemFormulasViewModel item)
        {
            Model.Formulas.RemoveAt(Formulas.IndexOf(item));
            Formulas.Remove(item);
            if (SelectedFormula.Model == item)
                SelectedFormula.Model = null;
        }

        private void Duplicate()
        {
            // The copy goes right after the selected formula, and its steps are new objects.
            var index = Formulas.IndexOf(SelectedFormula.Model) + 1;
            Model.Formulas.Insert(index, SelectedFormula.Model.Formula.Clone());
            Formulas.Insert(index, new ItemFormulasViewModel(Model.Formulas[index]));
        }

        private void Add()
        {
            // The name is numbered from the new count: with 2 formulas it is "FORMULA 3".
            Model.Formulas.Add(new Formula { Nome = "FORMULA " + (Model.Formulas.Count + 1) });
            Formulas.Update();
        }

        private void RemoveAll()
        {
            Model.Formulas.Clear();
            SelectedFormula.Model = null;
            Formulas.Update();
        }

        private void CopyData(Cpu source)
        {
            Model.CopyDataFrom(source);
            // Update may give the selected item another formula or remove it, so the selection is
            // cleared.
            SelectedFormula.Model = null;
            Formulas.Update();
        }
    }

    /// <summary>
    /// A line for each of the cpu's parameters; SelectedItem is the one being edited.
    /// </summary>
    public class ParamsViewModel : ObservableCollection<PropertyViewModel>
    {
        public ParamsViewModel(Parametros parametros)
        {
            // Gives one line for each public property of Parametros, bound by name to this object,
            // so edits write to the model directly.
            foreach (var property in typeof(Parametros).GetProperties())
                Add(new PropertyViewModel(new ObjectPropertyPath(parametros, property.Name)));
            SelectedItem = this.FirstOrDefault();
        }

        public PropertyViewModel SelectedItem { get; set; }
    }
}
