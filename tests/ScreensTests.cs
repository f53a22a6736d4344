/*
 * Tests that edits made through the parameter list and the text lists of a new cpu show in the
 * view models and in the saved file.
 */
using Sharp.Domain.Models;
using Sharp.Infra.ViewModelHelpers;
using System.IO;
using System.Linq;
using Xunit;

namespace SharpApp.Tests
{
    public class ScreensTests
    {
        /// <summary>
        /// Saves through the app's command to a temp file, reads it back as a Cpu, and deletes the
        /// file even when loading throws.
        /// </summary>
        private static Cpu SaveAndRead(TestApp app)
        {
            var path = TestApp.TempFile();
            try
            {
                app.SaveCpuViewModel.Execute(path);
                return CpuFile.Load<Cpu>(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ParameterEditedThroughItsBindableIsInTheSavedFile()
        {
            var app = new TestApp();
            app.NewCpuViewModel.Execute(null);
            var parameters = app.SelectedCpuVm.Params;
            Assert.Same(parameters[0], parameters.SelectedItem);
            // The parameters are expected in two categories, Geral and then Tempos.
            Assert.Equal(new[] { "Geral", "Tempos" }, parameters.Select(p => p.Category).Distinct());

            parameters.SelectedItem = parameters.First(p => p.Name == "Tempo de pausa (s)");
            var bindable = new ObjectPropertyPathBindable(parameters.SelectedItem.ObjPropPath);
            var refreshed = 0;
            parameters.SelectedItem.PropertyChanged += (s, e) => refreshed++;
            // Setting the bindable's Value raises its PropertyChanged, which refreshes the list
            // item, so refreshed becomes 1.
            bindable.PropertyChanged += (s, e) => parameters.SelectedItem.RefreshValue();
            // The text "45" is converted to the property's type on the way in, so the list and the
            // file both hold the number 45.
            bindable.Value = "45";

            Assert.Equal(1, refreshed);
            Assert.Equal(45, parameters.SelectedItem.Value);
            Assert.Equal(45, SaveAndRead(app).Params.TempoPausa);
        }

        [Fact]
        public void TextEditedOnACadastroItemIsInTheSavedFile()
        {
            var app = new TestApp();
            app.NewCpuViewModel.Execute(null);
            var cadastro = app.SelectedCpuVm.Cadastro;
            Assert.Same(cadastro.Produtos[0], cadastro.SelectedItem);
            Assert.Equal(2, cadastro.TelaInicial.Count);

            // Text set on a list item reaches the model's texts, as the saved file shows. The
            // first product, left alone, keeps "PRODUTO 1".
            cadastro.Etapas[2].Text = "ENXAGUE";
            cadastro.TelaInicial[1].Text = "OLA";

            var saved = SaveAndRead(app);
            Assert.Equal("ENXAGUE", saved.Etapas[2]);
            Assert.Equal("OLA", saved.TelaInicial[1]);
            Assert.Equal("PRODUTO 1", saved.Produtos[0]);
        }

        [Fact]
        public void TotalsAreZeroedOnlyInAdminMode()
        {
            var app = new TestApp();
            app.NewCpuViewModel.Execute(null);
            var totais = app.SelectedCpuVm.Totais;
            totais.ForEach(t => t.Valor = 12);

            // Outside admin mode the command can't run, and the totals stay at 12. Once AdmMode is
            // on, it sets every total to 0.
            Assert.False(app.ZeroTotaisCommand.CanExecute(null));
            app.ZeroTotaisCommand.Execute(null);
            Assert.All(totais, t => Assert.Equal(12, t.Valor));

            app.AdmMode = true;
            app.ZeroTotaisCommand.Execute(null);
            Assert.All(totais, t => Assert.Equal(0, t.Valor));
        }
    }
}
