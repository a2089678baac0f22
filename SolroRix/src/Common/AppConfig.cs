namespace SolroRix.Common
{
    /// <summary>
    /// Paths the views bind to through the "appConfig" resource of CommonStyles.xaml.
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// Pack path of the close button's image.
        /// </summary>
        public string CloseButtonImagePath
        {
            get { return "pack://application:,,,/SolroRix;component/Assets/Close-Melretro.png"; }
        }
    }
}
