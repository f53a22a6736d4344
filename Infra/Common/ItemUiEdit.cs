using System.Windows.Controls;

namespace Sharp.Infra.Common
{
    /// <summary>
    /// One field of a form: its label, the binding path of the property it edits and an optional
    /// validator.
    /// </summary>
    public class ItemUiEdit
    {
        public ItemUiEdit(string label, string path, ValidationRule validator = null)
        {
            Label = label;
            Path = path;
            Validator = validator;
        }

        public string Label { get; }
        public string Path { get; }
        public ValidationRule Validator { get; }
    }
}
