using Sharp.Domain.Models;
using Sharp.Infra.Common;
using Sharp.Infra.ViewModelHelpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Sharp.Domain.ViewModels
{
    /// <summary>
    /// A formula in the cpu's list.
    /// </summary>
    public class ItemFormulasViewModel : ViewModelBase, IDisplayableMember
    {
        public ItemFormulasViewModel(Formula formula)
        {
            Formula = formula;
        }

        public Formula Formula { get; set; }

        public string DisplayMember { get { return Formula.Nome; } }

        /// <summary>
        /// The formula's steps in order, for the report.
        /// </summary>
        public IEnumerable<PassoViewModel> Passos { get { return Formula.Passos.Select(p => new PassoViewModel(p)); } }

        public void RefreshDisplay()
        {
            OnPropertyChanged(nameof(DisplayMember));
        }
    }

    /// <summary>
    /// The items of the cpu's formulas, in the model's order.
    /// </summary>
    public class FormulasViewModel : ObservableCollection<ItemFormulasViewModel>
    {
        private readonly List<Formula> _formulas;

        public FormulasViewModel(List<Formula> formulas)
        {
            _formulas = formulas;
            Update();
        }

        /// <summary>
        /// Brings the list in line with the model, keeping the existing items.
        /// </summary>
        public void Update()
        {
            for (var i = 0; i < _formulas.Count; i++)
            {
                if (i < Count)
                {
                    this[i].Formula = _formulas[i];
                    this[i].RefreshDisplay();
                }
                else
                    Add(new ItemFormulasViewModel(_formulas[i]));
            }
            while (Count > _formulas.Count)
                RemoveAt(Count - 1);
        }
    }

    /// <summary>
    /// The formula chosen in the list, and the view's callbacks for its step editor.
    /// </summary>
    public class SelectedFormulaViewModel : ViewModelBase
    {
        private ItemFormulasViewModel _model;

        public ItemFormulasViewModel Model
        {
            get { return _model; }
            set { _model = value; OnPropertyChanged(); }
        }

        public ViewModelBase SelectedPasso { get; } = new ViewModelBase();
    }

    /// <summary>
    /// A step of a formula.
    /// </summary>
    public class PassoViewModel : ViewModelBase, IDisplayableMember
    {
        public PassoViewModel(Passo model)
        {
            Model = model;
        }

        public Passo Model { get; }

        /// <summary>
        /// Set through the use case's SelectedPassoId, so the step editor leaves it out.
        /// </summary>
        public PassoTipo Type
        {
            get { return Model.Tipo; }
            internal set { Model.Tipo = value; RefreshDisplay(); }
        }

        [DisplayName("Tempo (s)")]
        public int Tempo
        {
            get { return Model.Tempo; }
            set { Model.Tempo = value; RefreshDisplay(); }
        }

        public string DisplayMember { get { return $"{new OptionDTO(Type).Text} - {Tempo} s"; } }

        public void RefreshDisplay()
        {
            OnPropertyChanged(nameof(DisplayMember));
        }
    }
}
