/*
 * Lets the user pick one or more .csv or .ydt files, asks once for confirmation, then converts
 * each chosen file in turn through a single Yd2Ym instance that reports to the form's status
 * label. When the form loads, the product version is added to the title. ValvanixParseException is
 * a serializable application exception.
 */
using System;
using System.Windows.Forms;

namespace ydConverter 
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void SelectFiles_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (MessageBox.Show("Click 'OK' to start conversion.", "Ready?", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // Created once per batch, so the previous position, time and last good yield
                    // kept by the converter carry over from one file's last record into the next
                    // file's first.
                    Yd2Ym conv = new ydConverter.Yd2Ym(toolStripStatusLabel1);
                    
                    foreach (String fileName in openFileDialog1.FileNames)
                    {
                        // The return code is not checked, and each status message replaces the one
                        // before, so the label ends up showing only the last file's outcome.
                        conv.Convert(fileName);
                    }
                }
            }
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            this.Text = "Yield Data Converter - Version: " + this.ProductVersion;
        }
    }

    [global::System.Serializable]
    public class ValvanixParseException : ApplicationException
    {
        public ValvanixParseException() { }
        public ValvanixParseException(string message) : base(message) { }
        public ValvanixParseException(string message, Exception inner) : base(message, inner) { }
        protected ValvanixParseException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
