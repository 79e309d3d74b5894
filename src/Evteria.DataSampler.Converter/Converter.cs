// A data sampler file, .utrf and .usmp alike, as BinaryReader reads it (little-endian):
// an Int32 N, the number of sampled values; N names, each a BinaryReader string (7-bit encoded
// length, then UTF-8); then, to the end of the file, one record per sample: an Int64 time in
// DateTime ticks, then N Doubles.
using System;
using System.Data;
using System.IO;
using MiniExcelLibs;
using MiniExcelLibs.Attributes;
using MiniExcelLibs.Csv;

namespace Evteria.DataSampler.Converter
{
    /// <summary>
    /// Writes a data sampler file as one table: a header row of Time and the value names, then one
    /// row per record.
    /// </summary>
    public class Converter
    {
        public void Convert(string sourceFile, string targetFile, Format format = Format.Xlsx)
        {
            var table = new DataTable();
            using (var reader = new BinaryReader(File.OpenRead(sourceFile)))
            {
                var count = reader.ReadInt32();
                table.Columns.Add("Time", typeof(DateTime));
                for (var i = 0; i < count; i++)
                    table.Columns.Add(reader.ReadString(), typeof(double));
                // A file cut inside a record throws the reader's EndOfStreamException.
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    var values = new object[count + 1];
                    values[0] = new DateTime(reader.ReadInt64());
                    for (var i = 1; i <= count; i++)
                        values[i] = reader.ReadDouble();
                    table.Rows.Add(values);
                }
            }
            // An existing target is overwritten. CSV writes the time to the millisecond, as xlsx
            // keeps it; MiniExcel's own CSV time format drops everything under a second.
            var csvConfiguration = new CsvConfiguration { DynamicColumns = new[] { new DynamicExcelColumn("Time") { Format = "yyyy-MM-dd HH:mm:ss.fff" } } };
            MiniExcel.SaveAs(targetFile, table, excelType: format == Format.Csv ? ExcelType.CSV : ExcelType.XLSX,
                configuration: format == Format.Csv ? csvConfiguration : null, overwriteFile: true);
        }
    }
}
