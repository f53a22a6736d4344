using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Sharp.Infra.Common
{
    /// <summary>
    /// One property of one object, read and written by reflection.
    /// </summary>
    public class ObjectPropertyPath
    {
        private readonly PropertyInfo _property;

        public ObjectPropertyPath(object obj, string propertyName)
        {
            Target = obj;
            _property = obj.GetType().GetProperty(propertyName);
            if (_property == null)
                throw new ArgumentException($"{obj.GetType().Name} não tem a propriedade {propertyName}", nameof(propertyName));
        }

        public object Target { get; }
        public string PropertyName { get { return _property.Name; } }
        public Type PropertyType { get { return _property.PropertyType; } }
        public Attribute[] Attributes { get { return _property.GetCustomAttributes(true).Cast<Attribute>().ToArray(); } }

        public T GetAttribute<T>() where T : Attribute
        {
            return Attributes.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A text set on a property of another type is converted to that type first, as a form's
        /// text box gives it.
        /// </summary>
        public object Value
        {
            get { return _property.GetValue(Target); }
            set
            {
                if (value is string && PropertyType != typeof(string))
                    value = TypeDescriptor.GetConverter(PropertyType).ConvertFromString((string)value);
                _property.SetValue(Target, value);
            }
        }
    }
}
