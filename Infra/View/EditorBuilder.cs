using Sharp.Infra.Common;
using Sharp.Infra.ViewModelHelpers;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Sharp.Infra.View
{
    /// <summary>
    /// Fills a panel with a label and an editor for each public read/write property of an object
    /// that is not marked [Browsable(false)]. For an ObjectPropertyPathBindable, only the property
    /// its path names is edited, through its Value.
    /// </summary>
    public class EditorBuilder
    {
        public EditorBuilder(object obj, Panel panel)
        {
            var form = NewForm(panel);
            var bindable = obj as ObjectPropertyPathBindable;
            if (bindable != null)
            {
                AddEditor(form, bindable.Path, new ObjectPropertyPath(bindable, nameof(bindable.Value)));
                return;
            }
            foreach (var property in obj.GetType().GetProperties())
            {
                var browsable = property.GetCustomAttribute<BrowsableAttribute>();
                if (property.GetGetMethod() != null && property.GetSetMethod() != null &&
                    (browsable == null || browsable.Browsable))
                {
                    var path = new ObjectPropertyPath(obj, property.Name);
                    AddEditor(form, path, path);
                }
            }
        }

        /// <summary>
        /// Adds the editor of the property that described tells of, bound to edited.
        /// </summary>
        private static void AddEditor(Panel form, ObjectPropertyPath described, ObjectPropertyPath edited)
        {
            var label = described.GetAttribute<DisplayNameAttribute>()?.DisplayName ?? described.PropertyName;
            var options = described.GetAttribute<EnumOptionsAttribute>();
            Control editor;
            if (options != null)
            {
                var combo = new ComboBox();
                ConfigCombobox(combo, edited, options.Options);
                editor = combo;
            }
            else if (described.PropertyType == typeof(bool))
            {
                editor = new CheckBox();
                editor.SetBinding(ToggleButton.IsCheckedProperty, NewBinding(edited.PropertyName, edited.Target));
            }
            else
            {
                var text = new TextBox();
                ConfigTextbox(text, edited, described.GetAttribute<StringLcdAttribute>()?.Validator);
                editor = text;
            }
            AddField(form, label, editor);
        }

        public static void ConfigTextbox(TextBox textBox, ObjectPropertyPath path, ValidationRule validator)
        {
            BindText(textBox, NewBinding(path.PropertyName, path.Target), validator);
        }

        public static void ConfigCombobox(ComboBox comboBox, ObjectPropertyPath path, OptionDTO[] options)
        {
            comboBox.ItemsSource = options;
            comboBox.DisplayMemberPath = nameof(OptionDTO.Text);
            comboBox.SelectedValuePath = nameof(OptionDTO.Value);
            comboBox.SetBinding(Selector.SelectedValueProperty, NewBinding(path.PropertyName, path.Target));
        }

        /// <summary>
        /// Clears the panel and gives the stack that the fields go into.
        /// </summary>
        internal static Panel NewForm(Panel panel)
        {
            panel.Children.Clear();
            var form = new StackPanel();
            panel.Children.Add(form);
            return form;
        }

        internal static void AddField(Panel form, string label, Control editor)
        {
            form.Children.Add(new Label { Content = label });
            form.Children.Add(editor);
        }

        /// <summary>
        /// A two-way binding that updates its source on each change; without a source it follows
        /// the DataContext.
        /// </summary>
        internal static Binding NewBinding(string path, object source)
        {
            var binding = new Binding(path)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                ValidatesOnExceptions = true
            };
            if (source != null)
                binding.Source = source;
            return binding;
        }

        internal static void BindText(TextBox textBox, Binding binding, ValidationRule validator)
        {
            if (validator != null)
                binding.ValidationRules.Add(validator);
            textBox.SetBinding(TextBox.TextProperty, binding);
        }
    }
}
