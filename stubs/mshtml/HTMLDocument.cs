// Stand-in for the mshtml interop assembly: the document of WPF's WebBrowser control, rendered by
// Internet Explorer on Windows. Only the member that SolroRix reads.
namespace mshtml
{
    public class HTMLDocument
    {
        /// <summary>
        /// The document's title as the browser shows it.
        /// </summary>
        public string nameProp { get; set; }
    }
}
