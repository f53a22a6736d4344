/*
 * Tests the app's USB cpu cycle by pointing SHARPAPP_USBCPU at a temp file, writing cpu bytes
 * there, then driving PlugCpu, ConnectCpu, EditConnectedCpu and SendToConnectedCpu. xUnit builds a
 * new instance for each test, so each test has its own file, set up in the constructor and
 * removed, along with the variable, in Dispose. Each test must plug before connecting.
 */
using Sharp.Domain.Models;
using Sharp.Domain.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace SharpApp.Tests
{
    /// <summary>
    /// The USB cpu through its stand-in, whose memory is the file named by SHARPAPP_USBCPU.
    /// </summary>
    public class UsbCpuTests : IDisposable
    {
        private readonly string _memory = TestApp.TempFile();

        public UsbCpuTests()
        {
            // The variable is process-wide and must be set before PlugCpu reads it.
            Environment.SetEnvironmentVariable("SHARPAPP_USBCPU", _memory);
        }

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so tests that never write it still
            // clean up.
            File.Delete(_memory);
            Environment.SetEnvironmentVariable("SHARPAPP_USBCPU", null);
        }

        private TestApp PluggedApp()
        {
            var app = new TestApp();
            app.PlugCpu(IntPtr.Zero);
            return app;
        }

        private static void ConnectAndWait(TestApp app)
        {
            using (var done = new ManualResetEventSlim())
            {
                // Both events release the wait, so a failed read that falls back to Plugged ends
                // the wait too; the 20-second limit turns a hang into a failed assert.
                app.OnCpuConnected += done.Set;
                app.OnCpuPlugged += done.Set;
                app.ConnectCpu.Execute(null);
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
            }
        }

        [Fact]
        public void NoFileGivesClosedAndAFileGivesPlugged()
        {
            var app = new TestApp();
            var disconnected = 0;
            var plugged = 0;
            app.OnCpuDisconnected += () => disconnected++;
            app.OnCpuPlugged += () => plugged++;
            // With no file written yet, plugging ends Closed and raises the disconnect event once.
            app.PlugCpu(IntPtr.Zero);
            Assert.Equal(CommState.Closed, app.CommState);
            Assert.Equal(1, disconnected);
            Assert.False(app.ConnectCpu.CanExecute(0));

            File.WriteAllBytes(_memory, CpuFile.ToBytes(Cpu.CreateNew()));
            app.PlugCpu(IntPtr.Zero);
            Assert.Equal(CommState.Plugged, app.CommState);
            Assert.Equal(1, plugged);
            Assert.True(app.ConnectCpu.CanExecute(0));
        }

        [Fact]
        public void ConnectReadsTheCpuWithProgressAndAnEditIsSentBack()
        {
            var cpu = Cpu.CreateNew();
            cpu.Info.Name = "Cpu da linha 2";
            cpu.Formulas.Add(new Formula { Nome = "USB" });
            File.WriteAllBytes(_memory, CpuFile.ToBytes(cpu));
            var app = PluggedApp();
            var progress = new List<int>();
            app.OnCpuConnecting += progress.Add;

            ConnectAndWait(app);
            Assert.Equal(CommState.OpenOk, app.CommState);
            Assert.Empty(app.Notices);
            // Connecting must report at least three progress values, running from 0 to 100.
            Assert.True(progress.Count > 2);
            Assert.Equal(0, progress[0]);
            Assert.Equal(100, progress[progress.Count - 1]);
            // Connecting alone selects no cpu; EditConnectedCpu creates the view model.
            Assert.Null(app.SelectedCpuVm);

            app.EditConnectedCpu.Execute(null);
            Assert.Equal(CpuInfo.Type.External, app.SelectedCpuVm.Info.SourceType);
            Assert.Equal("Cpu da linha 2", app.SelectedCpuVm.Info.Name);
            Assert.Equal("USB", app.SelectedCpuVm.Formulas[0].DisplayMember);

            // One formula added to the one loaded gives two in the file, so the send writes back.
            app.SelectedCpuVm.AddFormulaCommand.Execute(null);
            app.SendToConnectedCpu.Execute(null);
            Assert.Equal(2, CpuFile.Load<Cpu>(_memory).Formulas.Count);

            // With the file gone, the send throws IOException and does not add a notice.
            File.Delete(_memory);
            Assert.Throws<IOException>(() => app.SendToConnectedCpu.Execute(null));
        }

        [Fact]
        public void UnreadableCpuGivesANoticeAndStaysPlugged()
        {
            File.WriteAllText(_memory, "<lixo");
            var app = PluggedApp();
            ConnectAndWait(app);
            Assert.Equal(CommState.Plugged, app.CommState);
            // An unreadable file gives exactly one notice and leaves nothing to edit.
            Assert.Single(app.Notices);
            Assert.False(app.EditConnectedCpu.CanExecute(null));
        }
    }
}
