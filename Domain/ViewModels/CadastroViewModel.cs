/*
 * Wraps each of the cpu's three LCD text lists in TextoViewModel items, which read and write the
 * entry at their index. Edits therefore go straight into the Cpu model, with no step to save them
 * back. The selection starts on the first product, or is null when there are none.
 */
using Sharp.Domain.Models;
using Sharp.Infra.Common;
using Sharp.Infra.ViewModelHelpers;
using System.Collections.Generic;
using System.Linq;

namespace Sharp.Domain.ViewModels
{
    /// <summary>
    /// The cpu's LCD texts, by list.
    /// </summary>
    public class CadastroViewModel
    {
        public CadastroViewModel(Cpu cpu)
        {
            Produtos = Items(cpu.Produtos, "Produtos");
            Etapas = Items(cpu.Etapas, "Etapas");
            TelaInicial = Items(cpu.TelaInicial, "Tela Inicial");
            SelectedItem = Produtos.FirstOrDefault();
        }

        public List<TextoViewModel> Produtos { get; }
        public List<TextoViewModel> Etapas { get; }
        public List<TextoViewModel> TelaInicial { get; }
        public TextoViewModel SelectedItem { get; }

        private static List<TextoViewModel> Items(List<string> texts, string category)
        {
            // Each item keeps the list and its position, not the string, so it always shows the
            // list's current entry. Its index must stay inside the list, or Text throws.
            return texts.Select((t, i) => new TextoViewModel(texts, i, category)).ToList();
        }
    }

    /// <summary>
    /// One LCD text, edited in place in the cpu's list.
    /// </summary>
    public class TextoViewModel : ViewModelBase, IPropertiesEditables
    {
        private readonly List<string> _texts;
        private readonly int _index;

        public TextoViewModel(List<string> texts, int index, string category)
        {
            _texts = texts;
            _index = index;
            Category = category;
        }

        public string Category { get; }

        public string Text
        {
            get { return _texts[_index]; }
            // Writing replaces the string in the model's list itself, so saving the Cpu keeps the
            // edit.
            set { _texts[_index] = value; OnPropertyChanged(); }
        }

        public ItemUiEdit[] GetPropertiesEditSettings()
        {
            // The editor gets one field, Text, checked by the same 16-character LCD rule as the
            // machine name.
            return new[] { new ItemUiEdit("Texto", nameof(Text), new StringLcdAttribute(Cpu.LcdLength).Validator) };
        }
    }
}
