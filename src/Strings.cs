/*
 * Holds the wizard's fixed texts in one place: search patterns and extensions for input files,
 * names of files and programs it writes or launches, web addresses for its buttons, and the
 * messages it shows to the user.
 */
namespace EMLConverterWizard
{
    /// <summary>
    /// Plain resource strings of the wizard.
    /// </summary>
    internal static class Strings
    {
        public const string PdfExtPattern = "*.pdf";
        public const string PdfFileType = ".pdf";
        public const string DirectoryPattern = "*";
        public const string DotMbox = ".mbox";
        public const string ExplorerExePath = "explorer.exe";
        public const string ConversionResultTextFile = "ConversionResult.txt";
        public const string SoftwarePromotionsLink = "http://www.ixdeto.example/buy-pdf-mark-wizard";
        public const string ContactLink = "http://www.ixdeto.example/contact";
        public const string SupportLink = "http://www.ixdeto.example/support";
        public const string Added = "added";
        public const string SearchSubFolder = "Do you want to stop searching the folders?";
        /// <summary>
        /// The run's closing message is this or ResultsNotComplete, followed by ResultsSaved and
        /// the output folder, which is why ResultsSaved begins with a space.
        /// </summary>
        public const string ResultsComplete = "The process is complete.";
        public const string ResultsNotComplete = "The process is not complete.";
        public const string ResultsSaved = " The output is saved in: ";
        /// <summary>
        /// Shown as a second message after the result of a run.
        /// </summary>
        public const string ExeON = "This is the trial version: it writes at most five files of each kind, with a watermark. Buy the full version to remove these limits.";
        public const string CloseWhileRunning = "Files are still being processed. Please wait until the process is complete.";
        public const string ConfirmExit = "Are you sure you want to exit?";
    }
}
