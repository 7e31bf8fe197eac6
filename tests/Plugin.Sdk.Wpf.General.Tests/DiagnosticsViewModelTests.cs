/*
 * Checks that DiagnosticsViewModel's DiagnosticCommand runs the supplied checks and publishes
 * their results, and that a throwing check lets its exception out and leaves DiagnosticsItems
 * null.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.Sdk.Wpf.Dialogs.Diagnostics;
using Serilog;
using TerminalMonitoring.Sdk.Models;
using Xunit;

namespace Plugin.Sdk.Wpf.General.Tests
{
    public class DiagnosticsViewModelTests
    {
        // As DialogService.ShowDiagnostics resolves it, less the window.
        private static DiagnosticsViewModel CreateDiagnostics(Func<IEnumerable<DiagnosticItem>> diagnosticAction) =>
            new DiagnosticsViewModel(Log.Logger, null, "Диагностика", "Проверки выполнены", "Продолжить", diagnosticAction);

        [Fact]
        public async Task DiagnosticCommandRunsTheChecksAndListsTheirResults()
        {
            var items = new[]
            {
                new DiagnosticItem { Name = "Сеть", Status = true },
                new DiagnosticItem { Name = "Принтер", Status = false },
                new DiagnosticItem { Name = "Сканер" },
            };
            // The lambda returns this same array, so the assertion compares the same three objects
            // in order; the third has a null Status, the unknown state.
            var diagnostics = CreateDiagnostics(() => items);

            await diagnostics.DiagnosticCommand.Execute();

            Assert.Equal(items, diagnostics.DiagnosticsItems);
        }

        [Fact]
        public async Task FailingChecksLeaveTheListEmpty()
        {
            var diagnostics = CreateDiagnostics(() => throw new InvalidOperationException("нет связи"));

            // Awaiting Execute brings back the checks' exception, so the command doesn't swallow
            // it.
            await Assert.ThrowsAsync<InvalidOperationException>(async () => await diagnostics.DiagnosticCommand.Execute());

            Assert.Null(diagnostics.DiagnosticsItems);
        }
    }
}
