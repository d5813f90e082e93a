/*
 * Checks that MainForm, once shown, puts the product version in its title and loads its picture,
 * and that its Exit button hides it.
 */
using System.Windows.Forms;
using Xunit;

namespace ydConverter.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void StartShowsTitleWithVersion()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Assert.Equal("Yield Data Converter - Version: " + form.ProductVersion, form.Text);
                Assert.NotNull(((PictureBox)form.Controls["pictureBox1"]).Image);
                form.Close();
            }
        }

        [Fact]
        public void ExitButtonClosesTheForm()
        {
            var form = new MainForm();
            form.Show();
            ((Button)form.Controls["Exit"]).PerformClick();
            // Pumps pending window messages so any work queued by the click has run before Visible
            // is checked.
            Application.DoEvents();
            Assert.False(form.Visible);
        }
    }
}
