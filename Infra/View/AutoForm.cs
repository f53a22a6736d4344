using Sharp.Infra.Common;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Sharp.Infra.View
{
    public static class AutoForm
    {
        /// <summary>
        /// Clears the panel and adds a label and a text box for each field. The text boxes edit
        /// the selector's SelectedItem, following the selection, or without a selector the
        /// panel's DataContext.
        /// </summary>
        public static void LoadControls(Panel panel, ItemUiEdit[] items, Selector selector = null)
        {
            var form = EditorBuilder.NewForm(panel);
            foreach (var item in items)
            {
                var textBox = new TextBox();
                var binding = selector != null
                    ? EditorBuilder.NewBinding("SelectedItem." + item.Path, selector)
                    : EditorBuilder.NewBinding(item.Path, null);
                EditorBuilder.BindText(textBox, binding, item.Validator);
                EditorBuilder.AddField(form, item.Label, textBox);
            }
        }
    }
}
