/*
 * Appends each spot message to a text box after a space and scrolls to the end; on load the
 * designer's text is replaced by one placeholder line.
 */
namespace StationMaster
{
    public partial class WhoSpottedMe : Form
    {
        
        public WhoSpottedMe()
        {
            InitializeComponent();
            
        }

        public void AddSpotMessage(string message)
        {
            richTextBox1.AppendText(" " + message);
            richTextBox1.ScrollToCaret();
        }
        private void WhoSpottedMe_Load(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            AddSpotMessage("spots will show here" + Environment.NewLine);
        }
    }
}
