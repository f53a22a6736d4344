using System.ComponentModel;

namespace Sharp.Domain.Models
{
    /// <summary>
    /// A count the cpu keeps. Valor raises its change, so a list shows it zeroed.
    /// </summary>
    public class Total : INotifyPropertyChanged
    {
        private long _valor;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Category { get; set; }
        public string Descricao { get; set; }

        public long Valor
        {
            get { return _valor; }
            set
            {
                _valor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Valor)));
            }
        }
    }
}
