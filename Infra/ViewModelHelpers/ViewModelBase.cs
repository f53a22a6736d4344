using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Sharp.Infra.ViewModelHelpers
{
    /// <summary>
    /// Change notification for view models, and the callbacks that a view sets so the view model
    /// can ask it to rebuild its editor or refresh the shown item.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public Action RefreshEditor { get; set; }

        [Browsable(false)]
        public Action RefreshItem { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
