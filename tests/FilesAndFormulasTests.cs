/*
 * Tests that drive the cpu view model through the app's commands and the formula edit use case.
 * They check that edits reach the model, the formula list and the files that are saved, imported
 * or kept as a backup.
 */
using Sharp.Domain.Models;
using Sharp.Domain.UsesCases;
using Sharp.Domain.ViewModels;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SharpApp.Tests
{
    public class FilesAndFormulasTests
    {
        /// <summary>
        /// Creates a cpu through the app's command and adds one formula per name straight to the
        /// model, each with one step of Tempo 1. It then asks the formula list to update, so the
        /// list shows formulas that went into the model directly.
        /// </summary>
        private static CpuViewModel NewCpu(TestApp app, params string[] formulas)
        {
            app.NewCpuViewModel.Execute(null);
            foreach (var nome in formulas)
                app.SelectedCpuVm.Model.Formulas.Add(new Formula { Nome = nome, Passos = { new Passo { Tempo = 1 } } });
            app.SelectedCpuVm.Formulas.Update();
            return app.SelectedCpuVm;
        }

        [Fact]
        public void NewCpuEditedThroughTheUseCaseIsSavedAndOpenedAgain()
        {
            var app = new TestApp();
            app.NewCpuViewModel.Execute(null);
            var cpu = app.SelectedCpuVm;
            // A new cpu is expected to live in memory, and its file name to be just ".shp" until
            // it is saved.
            Assert.Equal(CpuInfo.Type.Memory, cpu.Info.SourceType);
            Assert.Equal(".shp", app.FileName);
            cpu.AddFormulaCommand.Execute(null);
            cpu.AddFormulaCommand.Execute(null);

            // Selecting the second formula and passing its index makes the use case edit that one.
            // It gets the name "LIMPEZA", an Aquecimento step of 90 and then a step of 5.
            cpu.SelectedFormula.Model = cpu.Formulas[1];
            var edit = new FormulaEditUseCase(cpu.Model, cpu.Formulas.IndexOf(cpu.SelectedFormula.Model));
            edit.Nome = "LIMPEZA";
            edit.InsertPassoCommand.Execute(null);
            edit.SelectedPassoId = PassoTipo.Aquecimento;
            edit.SelectedPasso.Tempo = 90;
            // The second inserted step is later expected to be Dosagem, so a newly inserted step
            // starts as that kind.
            edit.InsertPassoCommand.Execute(null);
            edit.SelectedPasso.Tempo = 5;
            edit.SaveCommand.Execute(null);
            cpu.Formulas.Update();
            Assert.Equal("LIMPEZA", cpu.Formulas[1].DisplayMember);
            // After the save and the update, the selection is still the same object as the list's
            // entry at index 1.
            Assert.Same(cpu.SelectedFormula.Model, cpu.Formulas[1]);

            var path = TestApp.TempFile();
            try
            {
                // Saving gives the app the path as its file name, but the cpu keeps the Memory
                // source type. Opening the file then gives a new view model whose source is File.
                app.SaveCpuViewModel.Execute(path);
                Assert.Equal(path, app.FileName);
                Assert.Equal(CpuInfo.Type.Memory, cpu.Info.SourceType);

                app.OpenCpuViewModel.Execute(path);
                Assert.NotSame(cpu, app.SelectedCpuVm);
                Assert.Equal(CpuInfo.Type.File, app.SelectedCpuVm.Info.SourceType);
                var formulas = app.SelectedCpuVm.Model.Formulas;
                Assert.Equal(new[] { "FORMULA 1", "LIMPEZA" }, formulas.Select(f => f.Nome));
                Assert.Equal(new[] { PassoTipo.Aquecimento, PassoTipo.Dosagem }, formulas[1].Passos.Select(p => p.Tipo));
                Assert.Equal(new[] { 90, 5 }, formulas[1].Passos.Select(p => p.Tempo));
                // The opened file is expected to hold 8 products.
                Assert.Equal(8, app.SelectedCpuVm.Cadastro.Produtos.Count);
            }
            finally
            {
                // The temp file is deleted even when an assertion fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void UseCaseEditsACopyAndChangesTheKindOnlyWhenItDiffers()
        {
            var app = new TestApp();
            var cpu = NewCpu(app, "A");
            var edit = new FormulaEditUseCase(cpu.Model, 0);
            var raised = 0;
            edit.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(edit.SelectedPasso)) raised++; };
            // The step is already Dosagem, so setting the same kind raises no SelectedPasso
            // notice. Drenagem differs, so it raises one and the step shows "Drenar - 1 s".
            edit.SelectedPassoId = PassoTipo.Dosagem;
            Assert.Equal(0, raised);
            edit.SelectedPassoId = PassoTipo.Drenagem;
            Assert.Equal(1, raised);
            Assert.Equal("Drenar - 1 s", edit.SelectedPasso.DisplayMember);
            // The model's step is still Dosagem: the use case works on a copy until it saves.
            Assert.Equal(PassoTipo.Dosagem, cpu.Model.Formulas[0].Passos[0].Tipo);

            edit.InsertPassoCommand.Execute(null);
            edit.InsertPassoCommand.Execute(null);
            // There are three steps and the third is selected. Removing it selects the one before
            // it, at index 1. Removing the last two leaves no selection and disables the command.
            edit.SelectedPasso = edit.Passos[2];
            edit.RemovePassoCommand.Execute(null);
            Assert.Same(edit.Passos[1], edit.SelectedPasso);
            edit.RemovePassoCommand.Execute(null);
            edit.RemovePassoCommand.Execute(null);
            Assert.Null(edit.SelectedPasso);
            Assert.False(edit.RemovePassoCommand.CanExecute(null));

            // Index -1 makes the use case add a new formula. Saving twice is expected to add it
            // only once, so the count goes from 1 to 2.
            var added = new FormulaEditUseCase(cpu.Model, -1);
            added.SaveCommand.Execute(null);
            added.SaveCommand.Execute(null);
            Assert.Equal(2, cpu.Model.Formulas.Count);
        }

        [Fact]
        public void BadFileGivesANoticeAndItsExceptionGoesOn()
        {
            var app = new TestApp();
            var path = TestApp.TempFile();
            File.WriteAllText(path, "não é xml");
            try
            {
                // Opening a file that is not XML is expected to throw an InvalidOperationException
                // or a subclass of it. One notice is left, and no cpu is selected and no file name
                // is set.
                Assert.ThrowsAny<InvalidOperationException>(() => app.OpenCpuViewModel.Execute(path));
                Assert.Single(app.Notices);
                Assert.Null(app.SelectedCpuVm);
                Assert.Null(app.FileName);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CopiarDadosTakesFormulasParametersAndTextsAndKeepsTheRest()
        {
            // Builds and saves a source cpu that differs in its name, formulas, machine name,
            // first product and first total.
            var source = Cpu.CreateNew();
            source.Info.Name = "Outra";
            source.Formulas.Add(new Formula { Nome = "F1" });
            source.Formulas.Add(new Formula { Nome = "F2" });
            source.Params.NomeMaquina = "OUTRA";
            source.Produtos[0] = "SABAO";
            source.Totais[0].Valor = 7;
            var path = TestApp.TempFile();
            CpuFile.Save(source, path);

            var app = new TestApp();
            var cpu = NewCpu(app, "A");
            cpu.Model.Totais[0].Valor = 3;
            cpu.Model.Logs.Add(new LogEntry { Date = DateTime.Now, Text = "Ligada" });
            try
            {
                // Importing is expected to take the formulas, parameters and texts from the file.
                // The cpu keeps its name "Nova cpu", its total of 3 and its one log entry.
                cpu.ImportDataCommand.Execute(path);
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Equal(new[] { "F1", "F2" }, cpu.Formulas.Select(f => f.DisplayMember));
            Assert.Equal("OUTRA", cpu.Params.First().Value);
            Assert.Equal("SABAO", cpu.Cadastro.Produtos[0].Text);
            Assert.Equal("Nova cpu", cpu.Info.Name);
            Assert.Equal(3, cpu.Totais[0].Valor);
            Assert.Single(cpu.Logs);
        }

        [Fact]
        public void BackupIsSavedLoadedAndIgnored()
        {
            var app = new TestApp();
            NewCpu(app, "SALVA");
            app.FileName = "/tmp/editado.shp";
            // The backup keeps the file name along with the cpu. A fresh app that loads it gets
            // the formula "SALVA" and that name, a Memory source and no notices.
            app.SaveBackup();

            var restored = new TestApp();
            restored.LoadBackup();
            Assert.Equal("SALVA", restored.SelectedCpuVm.Formulas[0].DisplayMember);
            Assert.Equal("/tmp/editado.shp", restored.FileName);
            Assert.Equal(CpuInfo.Type.Memory, restored.SelectedCpuVm.Info.SourceType);
            Assert.Empty(restored.Notices);

            app.SaveBackup();
            // Once the backup is ignored, a fresh app's load gives one notice and an empty cpu.
            app.IgnoreBackup();
            var none = new TestApp();
            none.LoadBackup();
            Assert.Single(none.Notices);
            Assert.Empty(none.SelectedCpuVm.Formulas);
        }

        [Fact]
        public void FormulasAreDuplicatedRemovedAndCleared()
        {
            var app = new TestApp();
            var cpu = NewCpu(app, "A", "B");
            cpu.Model.Params.TempoPausa = 99;
            cpu.Model.Etapas[0] = "MUDADA";
            cpu.Model.Totais[0].Valor = 5;
            // With no formula selected, duplicating can't run.
            Assert.False(cpu.DuplicateFormulaCommand.CanExecute(null));

            cpu.SelectedFormula.Model = cpu.Formulas[0];
            // The copy goes right after the original and has its own step objects.
            cpu.DuplicateFormulaCommand.Execute(null);
            Assert.Equal(new[] { "A", "A", "B" }, cpu.Model.Formulas.Select(f => f.Nome));
            Assert.NotSame(cpu.Model.Formulas[0].Passos[0], cpu.Model.Formulas[1].Passos[0]);

            var removed = cpu.Formulas[0];
            // Removing the entry clears the selection, and the command can't run again for that
            // entry. The model and the list lose it together.
            cpu.RemoveFormula.Execute(removed);
            Assert.Null(cpu.SelectedFormula.Model);
            Assert.False(cpu.RemoveFormula.CanExecute(removed));
            Assert.Equal(new[] { "A", "B" }, cpu.Model.Formulas.Select(f => f.Nome));
            Assert.Equal(new[] { "A", "B" }, cpu.Formulas.Select(f => f.DisplayMember));

            cpu.RemoveAllFormulasCommand.Execute(null);
            Assert.Empty(cpu.Model.Formulas);
            Assert.Empty(cpu.Formulas);

            cpu.AddFormulaCommand.Execute(null);
            // Clearing removes the formulas and puts the defaults back in the parameters and texts
            // (TempoPausa 30, "ETAPA 1"), but the totals stay at 5.
            cpu.ClearCpuCommand.Execute(null);
            Assert.Empty(cpu.Formulas);
            Assert.Equal(30, cpu.Model.Params.TempoPausa);
            Assert.Equal("ETAPA 1", cpu.Cadastro.Etapas[0].Text);
            Assert.Equal(5, cpu.Totais[0].Valor);
        }

        [Fact]
        public void MoveFormulaReordersAndRefusesIndexesThatMoveNothing()
        {
            var app = new TestApp();
            var cpu = NewCpu(app, "A", "B", "C");
            // Moving from 0 to 2 takes A out and inserts it at index 2, so A, B, C becomes B, C,
            // A.
            Assert.True(cpu.MoveFormula(0, 2));
            Assert.Equal(new[] { "B", "C", "A" }, cpu.Model.Formulas.Select(f => f.Nome));
            Assert.Equal(new[] { "B", "C", "A" }, cpu.Formulas.Select(f => f.DisplayMember));
            // The same index, a negative index, or index 3 when there are three formulas returns
            // false and changes nothing.
            Assert.False(cpu.MoveFormula(1, 1));
            Assert.False(cpu.MoveFormula(-1, 0));
            Assert.False(cpu.MoveFormula(0, 3));
            Assert.Equal(new[] { "B", "C", "A" }, cpu.Model.Formulas.Select(f => f.Nome));
        }
    }
}
