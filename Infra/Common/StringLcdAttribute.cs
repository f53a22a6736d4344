/*
 * Marks a property whose text must fit in Length characters, and turns that limit into a WPF
 * ValidationRule that a form's text box can check. Fits holds the rule; the nested rule only calls
 * it and supplies the message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Sharp.Infra.Common
{
    /// <summary>
    /// Marks a text shown on the cpu's LCD, whose lines hold Length characters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringLcdAttribute : Attribute
    {
        public StringLcdAttribute(int length)
        {
            Length = length;
        }

        public int Length { get; }

        public bool Fits(string text)
        {
            // Null counts as fitting, so an unset text passes. With Length 4, "ABCD" fits and
            // "ABCDE" does not.
            return text == null || text.Length <= Length;
        }

        /// <summary>
        /// Each read builds a new rule that keeps this attribute, so the rule checks against this
        /// Length.
        /// </summary>
        public ValidationRule Validator { get { return new LcdTextRule(this); } }

        private class LcdTextRule : ValidationRule
        {
            private readonly StringLcdAttribute _lcd;

            public LcdTextRule(StringLcdAttribute lcd)
            {
                _lcd = lcd;
            }

            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                // A value that is not a string becomes null here, and Fits accepts null.
                if (_lcd.Fits(value as string))
                    return ValidationResult.ValidResult;
                return new ValidationResult(false, $"O texto deve ter no máximo {_lcd.Length} caracteres");
            }
        }
    }
}
