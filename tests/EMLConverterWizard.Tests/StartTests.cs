/*
 * Opens a fresh Wizard and checks its first state: title from strApplicationTitle, buy and
 * register buttons shown, unregistered, on step one.
 */
using System.Windows.Forms;
using Xunit;

namespace EMLConverterWizard.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheWindowStartsOnStepOneUnregistered()
        {
            using (var wizard = new Wizard())
            {
                string title = wizard.Field<string>("strApplicationTitle");
                // The title must be non-empty, so the next check cannot pass on two empty strings.
                Assert.NotEmpty(title);
                Assert.Equal(title, wizard.Call(() => wizard.Window.Text));
                Assert.True(wizard.Visible("buttonBuyNow"));
                Assert.True(wizard.Visible("buttonRegister"));
                Assert.True(wizard.Field<bool>("isUnregistered"));
                Assert.Equal("Step 1 of 4: Select Input File", wizard.Step);
            }
        }
    }
}
