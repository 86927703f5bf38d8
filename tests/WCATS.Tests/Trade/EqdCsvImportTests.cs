/*
 * Tests the EQD CSV import. Each test writes a CSV with the shared header into its own temporary
 * folder and reads it with EQDCSVInstructionReader.ReadCSVInstructionFile. It then checks either
 * the parsed orders or a null result, which means the whole file was refused. Dispose deletes the
 * folder with its contents.
 */
using System;
using System.IO;
using System.Linq;
using WCATSWPF.ViewModel.Trade.EQD;

namespace WCATS.Tests.Trade
{
    /// <summary>The EQD order screen's CSV import of algo orders (EQDTradeWidgetViewModel).</summary>
    public class EqdCsvImportTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("wcats-eqdcsv").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string Write(string name, params string[] lines)
        {
            string file = Path.Combine(_dir, name);
            File.WriteAllLines(file, new[] { "symbol,side,qty,price,algo,begin,end,param" }.Concat(lines));
            return file;
        }

        /// <summary>
        /// Turns a local time today into UTC in the yyyyMMdd-HH:mm:ss form expected inside
        /// OrderParam; Utc(9, 30) is today's 09:30 local, shifted by the machine's offset.
        /// </summary>
        private static string Utc(int h, int m) => DateTime.Today.AddHours(h).AddMinutes(m).ToUniversalTime().ToString("yyyyMMdd-HH:mm:ss");

        [Fact]
        public void EachRowBecomesAnAlgoOrderWithItsWindowInUtcAndItsAlgoValue()
        {
            var lines = EQDCSVInstructionReader.ReadCSVInstructionFile(Write("K01.csv",
                "600000.SH,1,100,10.5,DMA,,,",
                "000001.SZ,2,200,8.2,ICEBERG,09:30:00,10:00:00,50",
                "000002.SZ,1,300,0,QMOC,14:50:00,,")).ToList();

            // Every row shares instruction type 'O', order type "0" and the client id K01, which
            // matches the file's name.
            Assert.All(lines, l => Assert.Equal(('O', "K01", "0"), (l.InstructionType, l.ClientId, l.OrderType)));
            Assert.Equal(("600000.SH", 100, 10.5, "847@DMA"), (lines[0].Symbol, lines[0].Qty, lines[0].Price, lines[0].OrderParam));
            // OrderParam joins tag@value pairs with '|': the algo, the start and end times in UTC,
            // then the param column; blank columns are left out, as the QMOC row shows.
            Assert.Equal($"847@ICEBERG|6205@{Utc(9, 30)}|6206@{Utc(10, 0)}|6231@50", lines[1].OrderParam);
            Assert.Equal($"847@QMOC|6205@{Utc(14, 50)}", lines[2].OrderParam);

            // a timed algo without a readable window rejects the whole file
            Assert.Null(EQDCSVInstructionReader.ReadCSVInstructionFile(Write("K02.csv",
                "600000.SH,1,100,10.5,DMA,,,", "000001.SZ,2,200,8.2,TWAP,later,10:00:00,")));
        }

        [Fact]
        public void ADynamicRowWithoutItsMinimumRateRejectsTheFileWithoutThrowing()
        {
            Assert.Null(EQDCSVInstructionReader.ReadCSVInstructionFile(Write("K03.csv",
                "000001.SZ,2,200,8.2,DYNAMIC,09:30:00,10:00:00,0.2")));
        }
    }
}
