namespace SolroRix.Views
{
    /// <summary>
    /// The range fields and buttons of the AddIPRange dialog; its DataContext is the
    /// ISpecifyIPRangeViewModel that AddIPRange sets.
    /// </summary>
    public partial class SpecifyIPRange : System.Windows.Controls.UserControl
    {
        public SpecifyIPRange()
        {
            InitializeComponent();
        }
    }
}
