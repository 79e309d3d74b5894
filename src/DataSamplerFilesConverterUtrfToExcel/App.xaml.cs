using System.Windows;

namespace DataSamplerFilesConverterUtrfToExcel
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
