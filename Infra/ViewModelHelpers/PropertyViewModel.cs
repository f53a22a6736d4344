using Sharp.Infra.Common;
using System.ComponentModel;

namespace Sharp.Infra.ViewModelHelpers
{
    /// <summary>
    /// One property shown in a list: its name ([DisplayName] or its own), its [Category] and its
    /// current value.
    /// </summary>
    public class PropertyViewModel : ViewModelBase
    {
        public PropertyViewModel(ObjectPropertyPath path)
        {
            ObjPropPath = path;
        }

        public ObjectPropertyPath ObjPropPath { get; }

        public string Name
        {
            get { return ObjPropPath.GetAttribute<DisplayNameAttribute>()?.DisplayName ?? ObjPropPath.PropertyName; }
        }

        public string Category
        {
            get { return ObjPropPath.GetAttribute<CategoryAttribute>()?.Category; }
        }

        public object Value { get { return ObjPropPath.Value; } }

        public void RefreshValue()
        {
            OnPropertyChanged(nameof(Value));
        }
    }
}
