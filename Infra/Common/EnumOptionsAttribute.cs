using System;
using System.ComponentModel;
using System.Linq;

namespace Sharp.Infra.Common
{
    /// <summary>
    /// Marks a property whose value is chosen among the values of an enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EnumOptionsAttribute : Attribute
    {
        public EnumOptionsAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; }

        public OptionDTO[] Options
        {
            get { return Enum.GetValues(EnumType).Cast<object>().Select(v => new OptionDTO(v)).ToArray(); }
        }
    }

    /// <summary>
    /// An enum value with the text shown for it: its [Description], else its name.
    /// </summary>
    public class OptionDTO
    {
        public OptionDTO(object value)
        {
            Value = value;
            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .Cast<DescriptionAttribute>().FirstOrDefault();
            Text = description != null ? description.Description : value.ToString();
        }

        public object Value { get; }
        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
