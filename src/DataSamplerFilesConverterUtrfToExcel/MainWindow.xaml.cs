/*
 * Code-behind for the main window. It plays an animated GIF frame by frame with a timer and
 * forwards button and check box events to a MainViewModel set as DataContext. The folder buttons
 * store the dialog's result in the view model, and while the separate-folder check box is
 * unchecked the input folder is copied to the output. The Convert button validates before starting
 * a conversion.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Evteria.DataSampler.Converter;
using WPFFolderBrowser;

namespace DataSamplerFilesConverterUtrfToExcel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private int _frameIndex;
        private DispatcherTimer _timer;
        public MainWindow()
        {
            InitializeComponent();
            GifImage();

            // Must come after GifImage, which sets DataContext to the window itself; in the
            // reverse order the type checks in the handlers below would fail and the buttons would
            // do nothing.
            this.DataContext = new MainViewModel();
        }

        private void Button_Click_Input(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is MainViewModel)
            {
                var mainviewModel = this.DataContext as MainViewModel;
                mainviewModel.UtrfFilesPath = mainviewModel.ShowFolderBrowseDialog(true);
                // While the check box is unchecked, output files are written under the input
                // folder.
                if (!anotherFolderCheckBox.IsChecked.Value)
                    mainviewModel.ExcelFilesPath = mainviewModel.UtrfFilesPath;
            }
        }

        private void Button_Click_Output(object sender, RoutedEventArgs e)
        {

            if (this.DataContext is MainViewModel)
            {
                var mainviewModel = this.DataContext as MainViewModel;
                mainviewModel.ExcelFilesPath = mainviewModel.ShowFolderBrowseDialog(false);
            }
        }

        private void Convert_Button_Click(object sender, RoutedEventArgs e)
        {

            if (this.DataContext is MainViewModel)
            {
                var mainviewModel = this.DataContext as MainViewModel;
                // ConvertData returns as soon as its task starts, so this handler does not block
                // the window.
                if (mainviewModel.ValidData())
                    mainviewModel.ConvertData();
            }
        }

        public void GifImage()
        {
            this.InitializeComponent();
            this.DelayOfEachFrame = 100; // Or any other value suits for you.
            this.DataContext = this;

            var timer = new DispatcherTimer();
            this._timer = timer;
            this.mainImage.Stretch = Stretch.None;
            timer.Tick += new EventHandler(timer_Tick);
            // DelayOfEachFrame is read once here, so later changes to it do not change the tick
            // rate.
            timer.Interval = TimeSpan.FromMilliseconds(DelayOfEachFrame);
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                timer.IsEnabled = false;
            }
            else
            {
                timer.IsEnabled = true;
            }
            timer.Start();
        }

        public int DelayOfEachFrame { get; set; }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The GIF is decoded again from the application resource on every tick, and only the
            // frame at _frameIndex is shown.
            var gifDecoder = new GifBitmapDecoder(
                new Uri(@"pack://application:,,,/Resources/3D_view.gif"),
                BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

            var frame = gifDecoder.Frames[this._frameIndex];
            if (this.DelayOfEachFrame > 0)
            {
                // The image is sized to the first frame's dimensions.
                this.mainImage.Height = gifDecoder.Frames[0].Height;
            }
            this.mainImage.Width = gifDecoder.Frames[0].Width;
            this.mainImage.Source = frame;
            this.mainImage.Stretch = Stretch.Fill;
            this._frameIndex++;
            // Wraps the index: with 3 frames, successive ticks show frames 0, 1, 2, 0, 1 and so
            // on.
            if (this._frameIndex == gifDecoder.Frames.Count) this._frameIndex = 0;
        }

        public void Dispose()
        {
            // Stopping the timer ends the ticks, so the image stays on its last frame.
            _timer.Stop();
        }

        private void AnotherFolderCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // When separate folders are turned off, the output path goes back to the input path;
            // the null check skips this when DataContext is not a MainViewModel.
            if (!anotherFolderCheckBox.IsChecked.Value)
            {
                var mainviewModel = this.DataContext as MainViewModel;
                if (mainviewModel != null)
                    mainviewModel.ExcelFilesPath = mainviewModel.UtrfFilesPath;
            }
        }
    }

}
