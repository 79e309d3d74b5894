// Stand-in for the WPFFolderBrowser package, which is not served here. It keeps only the members
// that MainViewModel uses and shows the .NET Framework's own folder picker.
using System.Windows.Forms;

namespace WPFFolderBrowser
{
    public class WPFFolderBrowserDialog
    {
        public bool DereferenceLinks { get; set; }

        public string InitialDirectory { get; set; }

        public bool ShowPlacesList { get; set; }

        public bool AddToMruList { get; set; }

        /// <summary>
        /// The chosen folder; left as it was when the dialog is cancelled.
        /// </summary>
        public string FileName { get; set; }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(InitialDirectory))
                    dialog.SelectedPath = InitialDirectory;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
