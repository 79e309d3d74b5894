/*
 * Holds the input and output folder paths and the output format chosen in the window, and converts
 * every matching file under the input folder into an Excel or CSV file in a mirrored folder tree
 * under the output folder. Each property setter raises PropertyChanged so bindings refresh. The
 * window calls ValidData first and calls ConvertData only when ValidData returns true. ConvertData
 * works on a task and reports through message boxes, while ShowFolderBrowseDialog shows the picker
 * on the dispatcher captured at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Evteria.DataSampler.Converter;
using WPFFolderBrowser;

namespace DataSamplerFilesConverterUtrfToExcel
{
    public class MainViewModel : ViewModelBase
    {
        private string _utrfFilesPath = string.Empty;
        private string _excelFilesPath = string.Empty;
        private bool _inProccess;
        private Dispatcher _dispatcher;
        private bool _toCsv;

        public MainViewModel()
        {
            UtrfFilesPath = @"C:\";
            ExcelFilesPath = @"C:\";   
            // Captured here because Dispatcher.CurrentDispatcher gives the calling thread's
            // dispatcher; read later from a worker thread it would give a different one.
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public string UtrfFilesPath
        {
            get { return _utrfFilesPath; }
            set
            {
                _utrfFilesPath = value;
                OnPropertyChanged("UtrfFilesPath");
            }
        }

        public string ExcelFilesPath
        {
            get { return _excelFilesPath; }
            set
            {
                _excelFilesPath = value;
                OnPropertyChanged("ExcelFilesPath");
            }
        }

        public bool InProccess
        {
            get { return _inProccess; }
            set
            {
                _inProccess = value;
                OnPropertyChanged("InProccess");
            }
        }

        public bool ToCSV
        {
            get { return _toCsv; }
            set
            {
                _toCsv = value;
                OnPropertyChanged("ToCSV");
            }
        }  
        

        /// <summary>
        /// Returns at once because the work runs on a task. The first exception ends the loop, so
        /// files after a failing one are not converted, and the error message is shown instead of
        /// the success message.
        /// </summary>
        internal void ConvertData()
        {
            Task.Factory.StartNew(() =>
            {
                InProccess = true;
                var totalFilesConverted = 0;
                try
                {
                    // Matches only the name suffix, ignoring case, so "a.USMP" matches too. All
                    // subfolders are searched and each output keeps its file's subfolder and full
                    // name, so a\r.utrf, b\r.utrf and a\r.usmp target a\r.utrf.xlsx, b\r.utrf.xlsx
                    // and a\r.usmp.xlsx.
                    foreach (var fileName in Directory.GetFiles(UtrfFilesPath, "*.*", SearchOption.AllDirectories).Where(s => s.ToLower().EndsWith("utrf") || s.ToLower().EndsWith("usmp")))
                    {
                        var res = File.ReadAllBytes(fileName);
                        var fi = new FileInfo(fileName);
                        // Empty files are skipped and not counted, so if every match is empty or
                        // nothing matches, no success message appears.
                        if (fi.Length > 0)
                        {
                            totalFilesConverted++;
                            var converter = new Converter();
                            // Cuts the input folder prefix off the full path and trims leading
                            // separators, because Path.Combine returns a rooted second argument
                            // alone. With input C:\data and output D:\out, C:\data\a\r.utrf gives
                            // \a\r.utrf, then a\r.utrf, then D:\out\a\r.utrf.
                            var targetFile = Path.Combine(ExcelFilesPath, fileName.Substring(UtrfFilesPath.Length).TrimStart('\\', '/'));
                            Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                            // Reads the field behind ToCSV, and the extension is added to the full
                            // source name, so r.utrf becomes r.utrf.csv.
                            if (this._toCsv)
                                converter.Convert(fileName, targetFile + ".csv", Format.Csv);
                            else
                                converter.Convert(fileName, targetFile + ".xlsx");
                        }
                    }
                    if (totalFilesConverted > 0)
                    {
                        MessageBox.Show("File Converted Successfuly", "Convert", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    MessageBox.Show(e.Message, "Validation error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Validation error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    InProccess = false;
                }
            });
        }

        /// <summary>
        /// Checks only that both paths are non-empty and name existing folders, not what the
        /// folders contain.
        /// </summary>
        internal bool ValidData()
        {
            if (string.IsNullOrEmpty(UtrfFilesPath) || string.IsNullOrEmpty(ExcelFilesPath) ||
                !Directory.Exists(UtrfFilesPath) || !Directory.Exists(ExcelFilesPath))
            {
                MessageBox.Show("Please Choose Folder", "Folder validation error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This Method used to show folder browse
        /// </summary>
        /// <param name="inputFolder">if true, picks the input folder, keeping the previously selected UtrfFilesPath when cancelled; else the same for ExcelFilesPath</param>
        /// <param name="initialDirectory">initial directory that would be selected when the WPFFolderBrowserDialog is loaded</param>
        /// <returns>selected folder </returns>
        public string ShowFolderBrowseDialog(bool inputFolder, string initialDirectory = null)
        {
           string selectedFolder = inputFolder ? UtrfFilesPath : ExcelFilesPath;
            Action func =  delegate
            {
                var wpfFolderDialog = new WPFFolderBrowserDialog()
                {
                    DereferenceLinks = true
                };
                if (!string.IsNullOrEmpty(initialDirectory))
                    wpfFolderDialog.InitialDirectory = initialDirectory;
                wpfFolderDialog.ShowPlacesList = true;
                wpfFolderDialog.AddToMruList = true;
                // ShowDialog returns a nullable bool, and only true counts, so false and null both
                // keep the earlier folder.
                var result = wpfFolderDialog.ShowDialog();
                if (result.GetValueOrDefault())
                    selectedFolder = wpfFolderDialog.FileName;
            };
            // On the captured dispatcher's thread the dialog runs directly. Otherwise Invoke
            // blocks until the dialog closes, so selectedFolder is final before it is returned.
            if (_dispatcher.CheckAccess())
                func.Invoke();
            else
                _dispatcher.Invoke(func);
            return selectedFolder;
        }
    }

}
