using System.Windows;
using System.Windows.Controls;

namespace Sharp.Ui.View
{
    /// <summary>
    /// A read-only report of the cpu's formulas, each with its steps in order.
    /// </summary>
    public partial class RelatorioView : UserControl
    {
        public RelatorioView()
        {
            InitializeComponent();
        }

        private void ButtonVoltar_Click(object sender, RoutedEventArgs e)
        {
            App.SetNextView(App.View.Cpu);
        }
    }
}
