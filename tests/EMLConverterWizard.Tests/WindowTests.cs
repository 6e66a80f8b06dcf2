/*
 * Starts a long conversion and checks that closing the window is refused while it runs;
 * afterwards, closing asks for confirmation and No keeps the window open.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EMLConverterWizard.Tests
{
    /// <summary>Closing the window.</summary>
    public class WindowTests
    {
        [Fact]
        public void ClosingDuringARunIsRefusedAndOtherwiseAsked()
        {
            using (var wizard = new Wizard())
            {
                string input = Path.Combine(wizard.Dir, "in");
                Directory.CreateDirectory(input);
                for (int i = 0; i < 80; i++)
                    File.WriteAllBytes(Path.Combine(input, "D" + i + ".pdf"), Pdfs.Document(3, new Mark("intro", 1)));
                wizard.ToStepFour(input, input);
                wizard.Call(() => wizard.Field<TextBox>("textBoxOutputFile").Text = Path.Combine(wizard.Dir, "out"));
                wizard.Press("buttonNext");
                // The output folder appearing shows that the run has started.
                Wizard.Wait(() => Directory.Exists(Path.Combine(wizard.Dir, "out")) ? "" : null);

                // BeginInvoke queues the close, so the test thread stays free to answer the prompt
                // it raises.
                wizard.Window.BeginInvoke(new System.Action(() => wizard.Window.Close()));
                Assert.Equal(Wizard.Strings("CloseWhileRunning"), Wizard.Answer("OK"));
                Wizard.Answer("OK");
                Wizard.Answer("OK");
                Assert.Contains(wizard.Window, Wizard.OpenForms());

                wizard.Window.BeginInvoke(new System.Action(() => wizard.Window.Close()));
                Assert.Equal(Wizard.Strings("ConfirmExit"), Wizard.Answer("No"));
                Assert.True(wizard.Call(() => wizard.Window.Visible));
            }
        }
    }
}
