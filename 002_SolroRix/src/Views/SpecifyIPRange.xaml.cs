namespace SolroRix.Views
{
    public partial class SpecifyIPRange : System.Windows.Controls.UserControl
    {
        public SpecifyIPRange()
        {
            InitializeComponent();
        }
    }
}
