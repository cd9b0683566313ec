/*
 * Exercises data output and stored results against the static state of D, DataSend, ANT and Star.
 * Each test sends values through DataSend.MesswertSenden or calls the D helpers, then checks what
 * lands in the stick file, the daily result file, the print file, the radio receive list or the 2D
 * point lists. The fields capture every static setting a test may change. The constructor
 * redirects the result folder, USB drive and print file into a fresh temp folder and fixes unit,
 * resolution and decimal separator. Dispose closes the port, writes the captured values back and
 * deletes the folder. The shared collection "D" runs these tests one after another with the other
 * classes in it.
 */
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
        /// <summary>
        /// A new Guid per test instance gives each test its own folder, which Dispose deletes
        /// recursively.
        /// </summary>
        readonly string Tmp = Path.Combine(Path.GetTempPath(), "817Daten_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the settings as they
        /// were before this test changed them.
        /// </summary>
        readonly string MessDataPath = D.MessDataPath, UsbDrive = D.UsbDrive, DruckDatei = Star.DruckDatei;
        readonly D.tDataVerbindung DataVerbindung = D.DataVerbindung;
        readonly D.tDataModus DataModus = D.DataModus;
        readonly bool EinheitSenden = D.EinheitSenden, AntPairing = D.AntPairing;
        readonly int AntDeviceNr = D.AntDeviceNr, Nullpunkt = D.Nullpunkt;
        readonly D.tEinheit Einheit = D.Einheit;
        readonly D.tAuflösung Auflösung = D.Auflösung;
        readonly string DecSep = Tools.Cfg.DecSep;

        public DatenTests()
        {
            Directory.CreateDirectory(Tmp);
            D.MessDataPath = Path.Combine(Tmp, "Messdaten");
            D.UsbDrive = Path.Combine(Tmp, "Usb");
            Directory.CreateDirectory(D.MessDataPath);
            Directory.CreateDirectory(D.UsbDrive);
            Star.DruckDatei = Path.Combine(Tmp, "Druck.txt");
            // Millimetres, resolution a001 and a point separator make the expected strings
            // independent of machine settings; with them, raw 123456 prints as 12.35.
            D.Einheit = D.tEinheit.eMm; D.Auflösung = D.tAuflösung.a001; Tools.Cfg.DecSep = ".";
        }

        public void Dispose()
        {
            // Closes any port a test opened before the connection settings it used are put back.
            DataSend.ClosePort();
            D.MessDataPath = MessDataPath; D.UsbDrive = UsbDrive; Star.DruckDatei = DruckDatei;
            D.DataVerbindung = DataVerbindung; D.DataModus = DataModus; D.EinheitSenden = EinheitSenden;
            D.AntPairing = AntPairing; D.AntDeviceNr = AntDeviceNr; D.Nullpunkt = Nullpunkt;
            D.Einheit = Einheit; D.Auflösung = Auflösung; Tools.Cfg.DecSep = DecSep;
            // These radio and printer fields are not captured; they are reset to fixed empty or
            // false values instead.
            ANT.EmpfängerDeviceNr = 0; ANT.LstEmpfangen.Clear();
            Star.DruckerInReichweite = ""; Star.Connected = Star.Found = Star.BluetoothActive = false;
            // Leaves position 1 and empty 2D lists for the next test, as the 2D test asserts after
            // its own reset.
            D.Reset2D();
            Directory.Delete(Tmp, true);
        }

        /// <summary>
        /// Zero point type 0 and raw zero 0 make the printed numbers the raw values scaled
        /// directly. Ext defaults to int.MaxValue, which prints as no second value: Ebene gives one
        /// column, Bohrung two.
        /// </summary>
        static Messwert Mw(D.tMesswertTyp Typ, int Z, int Ext = int.MaxValue, int Id = 1)
        {
            return new Messwert { iId = Id, MesswertTyp = Typ, iValueZ1 = Z, iValueExt1 = Ext, NullpunktTyp = 0, iNullpunktRoh = 0 };
        }

        // 12.3456 mm; a bore at 20 mm with 10 mm diameter
        static readonly Messwert Ebene = Mw(D.tMesswertTyp.mtAntastenOben, 123456, Id: 7);
        static readonly Messwert Bohrung = Mw(D.tMesswertTyp.mtBohrungDurchm, 200000, 100000, 8);

        [Fact]
        public void UsbStick_GetsTheValueLines_InBothDataModes_WithAndWithoutUnits()
        {
            // The stick file sits directly under D.UsbDrive under DataSend's fixed name; the
            // phases below read and then delete it.
            string Stick = Path.Combine(D.UsbDrive, DataSend.UsbDateiName);
            D.DataVerbindung = D.tDataVerbindung.dvUSB;

            // Send-only mode without units. The second argument decides whether the id is
            // prefixed: Ebene without it gives "12.35", Bohrung with it gives "008", then both
            // values tab-separated.
            D.DataModus = D.tDataModus.dmSenden; D.EinheitSenden = false;
            DataSend.MesswertSenden(Ebene, false);
            DataSend.MesswertSenden(Bohrung, true);
            Assert.Equal(new[] { "12.35", "008\t20.00\t10.00" }, File.ReadAllLines(Stick));
            // Send-only stores nothing. The Exists guard keeps the check valid whether or not the
            // folder exists.
            Assert.Empty(Directory.Exists(D.MessDataPath) ? Directory.GetFiles(D.MessDataPath) : new string[0]);

            File.Delete(Stick);
            // Send-and-store with units: each value gets " mm", and the same lines are also
            // written to one result file in MessDataPath.
            D.DataModus = D.tDataModus.dmSendenUndSpeichern; D.EinheitSenden = true;
            DataSend.MesswertSenden(Ebene, false);
            DataSend.MesswertSenden(Bohrung, false);
            Assert.Equal(new[] { "12.35 mm", "20.00 mm\t10.00 mm" }, File.ReadAllLines(Stick));
            // the daily result file (its name holds the date)
            Assert.Equal(File.ReadAllLines(Stick), File.ReadAllLines(Directory.GetFiles(D.MessDataPath).Single()));

            File.Delete(Stick);
            // With the connection off nothing reaches the stick. With the drive path moved to a
            // folder that does not exist, no file appears at either the old or the new path.
            D.DataVerbindung = D.tDataVerbindung.dvOff;
            DataSend.MesswertSenden(Ebene, false);
            D.DataVerbindung = D.tDataVerbindung.dvUSB;
            D.UsbDrive = Path.Combine(Tmp, "abgezogen");
            DataSend.MesswertSenden(Ebene, false);
            Assert.False(File.Exists(Stick));
            Assert.False(File.Exists(Path.Combine(D.UsbDrive, DataSend.UsbDateiName)));
        }

        [Fact]
        public void RadioPairing_GivesTheReceiversDeviceNr_ThenOnlyThatNumberConnects()
        {
            ANT.EmpfängerDeviceNr = 4711;
            int Gemeldet = -1;
            Action<int> h = Nr => Gemeldet = Nr;
            ANT.NewDeviceNr += h;
            // The handler is removed in finally, so a failed assertion does not leave it attached
            // to the static event.
            try
            {
                // With pairing on, OpenPort is expected to report the receiver's number 4711
                // through NewDeviceNr and connect.
                D.AntPairing = true; D.AntDeviceNr = -1;
                DataSend.OpenPort(D.tDataVerbindung.dvMarComFunk);
                Assert.Equal(4711, Gemeldet);
                Assert.True(ANT.Connected);

                // the radio's receiver gets a decimal point whatever the display uses
                D.DataVerbindung = D.tDataVerbindung.dvMarComFunk;
                Tools.Cfg.DecSep = ",";
                DataSend.MesswertSenden(Ebene, false);
                Assert.Equal(new[] { "12.35" }, ANT.LstEmpfangen);

                DataSend.ClosePort();
                // With pairing off and the stored number equal to the receiver's, the port
                // connects without pairing.
                D.AntPairing = false; D.AntDeviceNr = 4711;
                DataSend.OpenPort(D.tDataVerbindung.dvMarComFunk);
                Assert.True(ANT.Connected);

                DataSend.ClosePort();
                // A stored number different from the receiver's (42 against 4711) opens the port
                // without connecting, and TextSenden then reports failure.
                D.AntDeviceNr = 42;
                DataSend.OpenPort(D.tDataVerbindung.dvMarComFunk);
                Assert.True(ANT.Opened);
                Assert.False(ANT.Connected);
                Assert.False(DataSend.TextSenden("1"));
            }
            finally { ANT.NewDeviceNr -= h; }
        }

        /// <summary>
        /// Polls up to 100 times at 50 ms, about 5 s at most. The caller asserts Connected
        /// afterwards, so a timeout shows up as that assertion failing.
        /// </summary>
        static void WarteAufDrucker()
        {
            for (int i = 0; i < 100 && !Star.Connected; i++) Thread.Sleep(50);
        }

        [Fact]
        public void Printer_IsFoundAndPrintsTheLines_NoPrinterNoPrint()
        {
            D.DataVerbindung = D.tDataVerbindung.dvDrucker;
            Assert.False(DataSend.MesswertSenden(Ebene, true));      // the send button shows the printing error
            // A print that fails leaves no print file behind.
            Assert.False(File.Exists(Star.DruckDatei));

            // Making a printer visible by this name is enough for OpenPort to find and connect it,
            // and the same string ends up in PrinterName.
            Star.DruckerInReichweite = "Star SM-L200 /00:11:62:00:00:01";
            DataSend.OpenPort(D.tDataVerbindung.dvDrucker);
            WarteAufDrucker();
            Assert.True(Star.Connected);
            Assert.Equal("Star SM-L200 /00:11:62:00:00:01", Star.PrinterName);
            DataSend.MesswertSenden(Ebene, true);
            DataSend.MesswertSenden(Bohrung, true);
            // Both values are sent with their id, so each printed line starts with the three-digit
            // id and the lines appear in send order.
            Assert.Equal(new[] { "007\t12.35", "008\t20.00\t10.00" }, File.ReadAllLines(Star.DruckDatei));
        }

        [Fact]
        public void StoredResults_ListedNewestFirst_CopiedToTheStickOverwriting_Deleted()
        {
            // The last-write times are one day apart in array order, so index 2 is newest; the
            // listing order comes from time, not from name or extension.
            string[] Namen = { "Results_260801-1000.pdf", "Results_260802-1000.txt", "Data_260803.txt" };
            for (int i = 0; i < 3; i++)
            {
                string f = Path.Combine(D.MessDataPath, Namen[i]);
                File.WriteAllText(f, "Inhalt " + i);
                File.SetLastWriteTime(f, new DateTime(2026, 8, 1 + i));
            }
            Assert.Equal(new[] { "Data_260803.txt", "Results_260802-1000.txt", "Results_260801-1000.pdf" }, D.MessdatenListe().Select(z => z.FileName));

            // A stale copy of the first file on the stick must be overwritten, and the return
            // value counts both copied files.
            File.WriteAllText(Path.Combine(D.UsbDrive, Namen[0]), "alt");
            Assert.Equal(2, D.MessdatenKopieren(new List<string> { Namen[0], Namen[1] }, D.UsbDrive));
            Assert.Equal("Inhalt 0", File.ReadAllText(Path.Combine(D.UsbDrive, Namen[0])));
            Assert.Equal("Inhalt 1", File.ReadAllText(Path.Combine(D.UsbDrive, Namen[1])));

            // The missing name is skipped and not counted, so one deletion is reported. Only
            // MessDataPath is affected: the stick copy remains.
            Assert.Equal(1, D.MessdatenLöschen(new List<string> { Namen[1], "fehlt.txt" }));
            Assert.Equal(new[] { "Data_260803.txt", "Results_260801-1000.pdf" }, D.MessdatenListe().Select(z => z.FileName));
            Assert.True(File.Exists(Path.Combine(D.UsbDrive, Namen[1])));
        }

        [Fact]
        public void TwoPassesOfBoreCentres_GiveXZPoints_OtherValuesAreNotTaken()
        {
            D.Reset2D();
            // With zero 0, first-position values go to Lst2DZ unchanged.
            D.Nullpunkt = 0;
            Assert.True(D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 1000)));
            // Only bore-centre values are taken; a plane probing returns false and is not stored.
            Assert.False(D.Add2DMesswert(Mw(D.tMesswertTyp.mtAntastenOben, 5)));
            Assert.True(D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 3000)));
            Assert.True(D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 5000)));
            // In position 1 only the Z list fills.
            Assert.Empty(D.Lst2DX);

            // turned by 90°, the new zero point set 500 higher
            D.Lage2D = 2;
            // Second-position values are taken relative to this zero: 2500 − 500 = 2000 and 4500 −
            // 500 = 4000 go to Lst2DX. The third Z value has no partner yet.
            D.Nullpunkt = 500;
            D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 2500));
            D.Add2DMesswert(Mw(D.tMesswertTyp.mtBohrungMitte, 4500));
            Assert.Equal(3, D.Lst2DZ.Count);
            Assert.Equal(2, D.Lst2DX.Count);
            // point n = n-th bore of each position: (X, Z) = (2000, 1000), (4000, 3000)
            Assert.Equal(new[] { 1000, 3000, 5000 }, D.Lst2DZ);
            Assert.Equal(new[] { 2000, 4000 }, D.Lst2DX);

            D.Reset2D();
            // Reset returns to position 1 and empties both lists.
            Assert.Equal(1, D.Lage2D);
            Assert.Empty(D.Lst2DZ);
            Assert.Empty(D.Lst2DX);
        }
    }
}
