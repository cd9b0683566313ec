using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace _817_WPF.Tests
{
    /// <summary>Data transfer (DataSend over radio, printer, USB stick), stored results, 2D.</summary>
    [Collection("D")]
    public class DatenTests : IDisposable
    {
        readonly string Tmp = Path.Combine(Path.GetTempPath(), "817Daten_" + Guid.NewGuid().ToString("N"));
        readonly string MessDataPath = D.MessDataPath, UsbDrive = D.UsbDrive, DruckDatei = Star.DruckDatei;
        readonly D.tDataVerbindung DataVerbindung = D.DataVerbindung;
        readonly D.tDataModus DataModus = D.DataModus;
        readonly bool EinheitSenden = D.EinheitSenden, AntPairing = D.AntPairing;
        readonly int AntDeviceNr = D.AntDeviceNr;

        public DatenTests()
        {
            Directory.CreateDirectory(Tmp);
            D.MessDataPath = Path.Combine(Tmp, "Messdaten");
            D.UsbDrive = Path.Combine(Tmp, "Usb");
            Directory.CreateDirectory(D.MessDataPath);
            Directory.CreateDirectory(D.UsbDrive);
            Star.DruckDatei = Path.Combine(Tmp, "Druck.txt");
        }

        public void Dispose()
        {
            DataSend.ClosePort();
            D.MessDataPath = MessDataPath; D.UsbDrive = UsbDrive; Star.DruckDatei = DruckDatei;
            D.DataVerbindung = DataVerbindung; D.DataModus = DataModus; D.EinheitSenden = EinheitSenden;
            D.AntPairing = AntPairing; D.AntDeviceNr = AntDeviceNr;
            ANT.EmpfängerDeviceNr = 0; ANT.LstEmpfangen.Clear();
            Star.DruckerInReichweite = ""; Star.Connected = Star.Found = Star.BluetoothActive = false;
            D.Reset2D();
            Directory.Delete(Tmp, true);
        }

        static Messwert Mw(D.tMesswertTyp Typ, int Z)
        {
            return new Messwert { MesswertTyp = Typ, iValueZ1 = Z, iValueExt1 = int.MaxValue };
        }

        [Fact]
        public void RadioPairing_GivesTheReceiversDeviceNr_ThenOnlyThatNumberConnects()
        {
            ANT.EmpfängerDeviceNr = 4711;
            int Gemeldet = -1;
            Action<int> h = Nr => Gemeldet = Nr;
            ANT.NewDeviceNr += h;
            try
            {
                D.AntPairing = true; D.AntDeviceNr = -1;
                DataSend.OpenPort(D.tDataVerbindung.dvMarComFunk);
                Assert.Equal(4711, Gemeldet);
                Assert.True(ANT.Connected);

                D.DataVerbindung = D.tDataVerbindung.dvMarComFunk;
                Assert.True(DataSend.TextSenden("12.345"));
                Assert.Equal(new[] { "12.345" }, ANT.LstEmpfangen);

                DataSend.ClosePort();
                D.AntPairing = false; D.AntDeviceNr = 4711;
                DataSend.OpenPort(D.tDataVerbindung.dvMarComFunk);
                Assert.True(ANT.Connected);

                DataSend.ClosePort();
                D.AntDeviceNr = 42;
                DataSend.OpenPort(D.tDataVerbindung.dvMarComFunk);
                Assert.True(ANT.Opened);
                Assert.False(ANT.Connected);
                Assert.False(DataSend.TextSenden("1"));
            }
            finally { ANT.NewDeviceNr -= h; }
        }

        static void WarteAufDrucker()
        {
            for (int i = 0; i < 100 && !Star.Connected; i++) Thread.Sleep(50);
        }

        [Fact]
        public void Printer_IsFoundAndPrintsTheLines_NoPrinterNoPrint()
        {
            D.DataVerbindung = D.tDataVerbindung.dvDrucker;
            Assert.False(DataSend.TextSenden("1.000"));
            Assert.False(File.Exists(Star.DruckDatei));

            Star.DruckerInReichweite = "Star SM-L200 /00:11:62:00:00:01";
            DataSend.OpenPort(D.tDataVerbindung.dvDrucker);
            WarteAufDrucker();
            Assert.True(Star.Connected);
            Assert.Equal("Star SM-L200 /00:11:62:00:00:01", Star.PrinterName);
            Assert.True(DataSend.TextSenden("1.000"));
            Assert.True(DataSend.TextSenden("2.500"));
            Assert.Equal(new[] { "1.000", "2.500" }, File.ReadAllLines(Star.DruckDatei));
        }

        [Fact]
        public void StoredResults_ListedNewestFirst_CopiedToTheStickOverwriting_Deleted()
        {
            string[] Namen = { "Results_260801-1000.pdf", "Results_260802-1000.txt", "Data_260803.txt" };
            for (int i = 0; i < 3; i++)
            {
                string f = Path.Combine(D.MessDataPath, Namen[i]);
                File.WriteAllText(f, "Inhalt " + i);
                File.SetLastWriteTime(f, new DateTime(2026, 8, 1 + i));
            }
            Assert.Equal(new[] { "Data_260803.txt", "Results_260802-1000.txt", "Results_260801-1000.pdf" }, D.MessdatenListe().Select(z => z.FileName));

            File.WriteAllText(Path.Combine(D.UsbDrive, Namen[0]), "alt");
            Assert.Equal(2, D.MessdatenKopieren(new List<string> { Namen[0], Namen[1] }, D.UsbDrive));
            Assert.Equal("Inhalt 0", File.ReadAllText(Path.Combine(D.UsbDrive, Namen[0])));
            Assert.Equal("Inhalt 1", File.ReadAllText(Path.Combine(D.UsbDrive, Namen[1])));

            Assert.Equal(1, D.MessdatenLöschen(new List<string> { Namen[1], "fehlt.txt" }));
            Assert.Equal(new[] { "Data_260803.txt", "Results_260801-1000.pdf" }, D.MessdatenListe().Select(z => z.FileName));
            Assert.True(File.Exists(Path.Combine(D.UsbDrive, Namen[1])));
        }

        [Fact]
        public void TwoPassesOfBoreCentres_GiveXZPoints_OtherValuesAreNotTaken()
        {
            D.Reset2D();
            Assert.True(D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 1000)));
            Assert.False(D.Add2DMesswert(Mw(D.tMesswertTyp.mtAntastenOben, 5)));
            Assert.True(D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 3000)));
            Assert.True(D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 5000)));
            Assert.Empty(D.Punkte2D());

            D.Lage2D = 2;
            D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 2000));
            D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 4000));
            Assert.Equal(3, D.Lst2DZ.Count);
            Assert.Equal(2, D.Lst2DX.Count);
            Assert.Equal(new[] { (2000, 1000), (4000, 3000) }, D.Punkte2D().Select(p => (p.X, p.Z)));

            D.Reset2D();
            Assert.Equal(1, D.Lage2D);
            Assert.Empty(D.Lst2DZ);
            Assert.Empty(D.Lst2DX);
        }
    }
}
