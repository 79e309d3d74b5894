/*
 * Selects the output Converter writes: Xlsx by default, or Csv.
 */
namespace Evteria.DataSampler.Converter
{
    public enum Format
    {
        Xlsx,
        Csv
    }
}
