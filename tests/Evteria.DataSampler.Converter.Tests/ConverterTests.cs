/*
 * Checks Converter against a small sampler file built in a fresh temporary folder per test
 * instance, which Dispose deletes with its contents. Each test writes the file with
 * WriteSamplerFile and converts it. The xlsx result is read back through MiniExcel with a header
 * row, the CSV result is compared as raw text, and a truncated file must raise
 * EndOfStreamException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniExcelLibs;
using Xunit;

namespace Evteria.DataSampler.Converter.Tests
{
    public class ConverterTests : IDisposable
    {
        private static readonly DateTime First = new DateTime(2024, 3, 1, 12, 0, 0);
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes a sampler file with the values Pressure and Flow and two records, 1.25 seconds apart.
        /// </summary>
        private string WriteSamplerFile()
        {
            var fileName = Path.Combine(_folder, "run.utrf");
            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                // The count 2 must match the two names and the two Doubles in each record, or
                // every later read misaligns.
                writer.Write(2);
                writer.Write("Pressure");
                writer.Write("Flow");
                writer.Write(First.Ticks);
                writer.Write(1.5);
                writer.Write(-2.0);
                // This is 12,500,000 ticks after First, so the quarter second tests sub-second
                // precision in both formats.
                writer.Write(First.AddSeconds(1.25).Ticks);
                writer.Write(3.25);
                writer.Write(4.0);
            }
            return fileName;
        }

        [Fact]
        public void ConvertsToXlsx()
        {
            var target = Path.Combine(_folder, "run.xlsx");
            // Existing content here checks that Convert overwrites the target.
            File.WriteAllText(target, "an older result");

            new Converter().Convert(WriteSamplerFile(), target);

            var rows = MiniExcel.Query(target, useHeaderRow: true).Cast<IDictionary<string, object>>().ToList();
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "Time", "Pressure", "Flow" }, rows[0].Keys);
            Assert.Equal(new object[] { First, 1.5, -2.0 }, rows[0].Values);
            Assert.Equal(new object[] { First.AddSeconds(1.25), 3.25, 4.0 }, rows[1].Values);
        }

        [Fact]
        public void ConvertsToCsv()
        {
            var target = Path.Combine(_folder, "run.csv");

            new Converter().Convert(WriteSamplerFile(), target, Format.Csv);

            // Time is quoted with milliseconds from the configured format, while -2.0 and 4.0
            // print as -2 and 4.
            Assert.Equal("Time,Pressure,Flow\r\n\"2024-03-01 12:00:00.000\",1.5,-2\r\n\"2024-03-01 12:00:01.250\",3.25,4\r\n",
                File.ReadAllText(target));
        }

        [Fact]
        public void FileCutInsideARecordThrows()
        {
            var source = WriteSamplerFile();
            using (var stream = File.OpenWrite(source))
                stream.SetLength(stream.Length - 4);

            Assert.Throws<EndOfStreamException>(() => new Converter().Convert(source, Path.Combine(_folder, "run.xlsx")));
        }
    }
}
