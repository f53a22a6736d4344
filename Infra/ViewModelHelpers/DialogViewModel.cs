/*
 * Holds what a message dialog shows: its title, icon kind, buttons, an optional object to edit and
 * a progress range. Only Text, Result and CurrentProgress raise PropertyChanged.
 */
using System.Windows;

namespace Sharp.Infra.ViewModelHelpers
{
    /// <summary>
    /// A notice or question for CustomMessageBox. Text, Result and CurrentProgress may change while
    /// the dialog is open.
    /// </summary>
    public class DialogViewModel : ViewModelBase
    {
        private string _text;
        private MessageBoxResult _result;
        private int _currentProgress;

        /// <summary>
        /// These raise no notice, so a bound view sees them only as they were when it read them.
        /// </summary>
        public string Title { get; set; }
        public MessageBoxImage Type { get; set; }
        public MessageBoxButton ResultOptions { get; set; }
        public object ObjectToEdit { get; set; }
        public int MaxProgress { get; set; }

        public string Text
        {
            get { return _text; }
            set { _text = value; OnPropertyChanged(); }
        }

        public MessageBoxResult Result
        {
            get { return _result; }
            set { _result = value; OnPropertyChanged(); }
        }

        public int CurrentProgress
        {
            get { return _currentProgress; }
            set { _currentProgress = value; OnPropertyChanged(); }
        }
    }
}
