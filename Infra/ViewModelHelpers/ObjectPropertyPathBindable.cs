using Sharp.Infra.Common;

namespace Sharp.Infra.ViewModelHelpers
{
    /// <summary>
    /// Edits one property of an object through Value, raising PropertyChanged on each change.
    /// </summary>
    public class ObjectPropertyPathBindable : ViewModelBase
    {
        public ObjectPropertyPathBindable(ObjectPropertyPath path)
        {
            Path = path;
        }

        public ObjectPropertyPath Path { get; }

        public object Value
        {
            get { return Path.Value; }
            set { Path.Value = value; OnPropertyChanged(); }
        }
    }

    /// <summary>
    /// An object that tells which of its properties a form edits, and how.
    /// </summary>
    public interface IPropertiesEditables
    {
        ItemUiEdit[] GetPropertiesEditSettings();
    }
}
