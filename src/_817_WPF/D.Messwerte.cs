using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace _817_WPF
{
    public static partial class D
    {
        //-------------------Messwertliste ANFANG--------------------------
        // Höchstzahl der Messwerte in der Liste und der Ergebnisdateien je Ordner
        public static int MaxMesswerte = 999;
        public static int MaxDateien = 500;
        // Datei der Messwertliste in CommonDataPath (überdauert einen Neustart)
        public static string MesswerteDatei = "Messwerte.txt";

        public static int NextMesswertId()
        {
            int Max = 0;
            foreach (Messwert mw in LstMesswerte) if (mw.iId > Max) Max = mw.iId;
            return Max + 1;
        }

        public static string IdString(int Id)
        {
            return Id.ToString("000");
        }

        /// <summary>
        /// Neuer Messwert oben in die Liste (mit dem Nullpunkt, gegen den er gemessen wurde), in die
        /// Datei, ins DataGrid und über die Datenverbindung. false: die Liste ist voll.
        /// </summary>
        public static bool MesswertSpeichernUndSenden(Messwert mw)
        {
            if (LstMesswerte.Count >= MaxMesswerte) return false;
            if (mw.IstPosition && mw.iNullpunktRoh == int.MaxValue) mw.iNullpunktRoh = aNullpunktRoh[mw.NullpunktTyp];
            mw.Image1 = SymbolPfad(mw.Image1);
            mw.Image2 = SymbolPfad(mw.Image2);
            mw.ImageNull = SymbolPfad(mw.ImageNull);
            LstMesswerte.Insert(0, mw);
            SaveLstMesswerte(true);
            if (App.AppWindow != null) App.AppWindow.DataGridRefreshAndPosItem0();
            if (DataVerbindung != tDataVerbindung.dvOff) DataSend.MesswertSenden(mw, false);
            return true;
        }

        /// <summary>Bilddatei eines Symbols: ein Name ohne Pfad liegt als .bmp in PrintPath.</summary>
        public static string SymbolPfad(string Name)
        {
            if (string.IsNullOrEmpty(Name) || Path.IsPathRooted(Name)) return Name;
            return PrintPath + Name + (Path.HasExtension(Name) ? "" : ".bmp");
        }

        /// <summary>
        /// Schreibt die Nullpunkte und die Messwertliste (älteste zuerst); NurNeuster hängt nur den
        /// neuesten Messwert an.
        /// </summary>
        public static void SaveLstMesswerte(bool NurNeuster)
        {
            string f = Path.Combine(CommonDataPath, MesswerteDatei);
            Directory.CreateDirectory(CommonDataPath);
            if (NurNeuster && File.Exists(f))
            {
                if (LstMesswerte.Count > 0) File.AppendAllText(f, LstMesswerte[0].DatZeile() + "\r\n", Encoding.UTF8);
                return;
            }
            StringBuilder sb = new StringBuilder("N\t" + NullpunktAktiv + "\t" + string.Join("\t", aNullpunktRoh) + "\t" + string.Join("\t", aNullpunktMwId) + "\r\n");
            for (int i = LstMesswerte.Count - 1; i >= 0; i--) sb.Append(LstMesswerte[i].DatZeile() + "\r\n");
            File.WriteAllText(f, sb.ToString(), Encoding.UTF8);
        }

        public static void LoadLstMesswerte()
        {
            string f = Path.Combine(CommonDataPath, MesswerteDatei);
            LstMesswerte.Clear();
            if (!File.Exists(f)) return;
            foreach (string z in File.ReadAllLines(f, Encoding.UTF8))
            {
                string[] t = z.Split('\t');
                int n = aNullpunktRoh.Length;
                if (t[0] == "N" && t.Length == 2 + 2 * n)
                {
                    NullpunktAktiv = int.Parse(t[1]);
                    for (int i = 0; i < n; i++) { aNullpunktRoh[i] = int.Parse(t[2 + i]); aNullpunktMwId[i] = int.Parse(t[2 + n + i]); }
                    Nullpunkt = aNullpunktRoh[NullpunktAktiv];
                }
                Messwert mw = Messwert.AusDatZeile(z);
                if (mw != null) LstMesswerte.Insert(0, mw);
            }
        }

        /// <summary>TXT-Datei der Messwerte, eine Zeile je Wert (Messwert.TxtZeile).</summary>
        public static void ExportLstMesswerte(string FileName, List<Messwert> Lst, bool Anhängen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Messwert mw in Lst) sb.Append(mw.TxtZeile(tSendDest.TXT) + "\r\n");
            if (Anhängen) File.AppendAllText(FileName, sb.ToString(), Encoding.UTF8);
            else File.WriteAllText(FileName, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>Löscht die Messwerte; ein Nullpunkt bleibt, verliert aber seinen Bezugswert.</summary>
        public static void MesswerteLöschen(List<Messwert> Lst)
        {
            foreach (Messwert mw in Lst.ToList())
            {
                LstMesswerte.Remove(mw);
                for (int i = 0; i < aNullpunktMwId.Length; i++) if (aNullpunktMwId[i] == mw.iId) aNullpunktMwId[i] = 0;
            }
            SaveLstMesswerte(false);
        }

        /// <summary>Ein Messwert der Liste ist der Bezugswert eines Nullpunkts.</summary>
        public static bool BezugswertInListe(List<Messwert> Lst)
        {
            return Lst.Any(mw => mw.iId != 0 && aNullpunktMwId.Contains(mw.iId));
        }
        //-------------------Messwertliste ENDE--------------------------

        //-------------------Berechnungen ANFANG--------------------------
        /// <summary>
        /// Die zwei im DataGrid gewählten Messwerte (nach Nummer): ihre Indizes in LstMesswerte,
        /// Nummern und Positionen. false, wenn nicht genau zwei Positionen gewählt sind.
        /// </summary>
        public static bool GetSelectedMesswertBerechnungsIdxsAndIdsAndValues(out int Idx1, out int Idx2, out string sId1, out string sId2, out int Wert1, out int Wert2)
        {
            List<Messwert> Sel = new List<Messwert>();
            foreach (object o in App.AppWindow.DataGrid.SelectedItems) Sel.Add((Messwert)o);
            return MesswertBerechnungsWerte(Sel, out Idx1, out Idx2, out sId1, out sId2, out Wert1, out Wert2);
        }

        public static bool MesswertBerechnungsWerte(List<Messwert> Sel, out int Idx1, out int Idx2, out string sId1, out string sId2, out int Wert1, out int Wert2)
        {
            Idx1 = Idx2 = -1; sId1 = sId2 = ""; Wert1 = Wert2 = 0;
            if (Sel.Count != 2 || !Sel[0].IstPosition || !Sel[1].IstPosition) return false;
            Messwert a = Sel[0], b = Sel[1];
            if (b.iId < a.iId) { a = Sel[1]; b = Sel[0]; }
            Idx1 = LstMesswerte.IndexOf(a); sId1 = a.sId; Wert1 = a.iValueZ1;
            Idx2 = LstMesswerte.IndexOf(b); sId2 = b.sId; Wert2 = b.iValueZ1;
            return true;
        }

        /// <summary>Distanz des späteren Messwerts b zum früheren a.</summary>
        public static Messwert DistanzMesswert(Messwert a, Messwert b)
        {
            return new Messwert
            {
                MesswertTyp = tMesswertTyp.mtDistanz, NullpunktTyp = -5, ImageNull = "", iId = NextMesswertId(), iValueZ1 = b.iValueZ1 - a.iValueZ1,
                iValueExt1 = int.MaxValue, Image1 = aMesswertTypImage1[(int)tMesswertTyp.mtDistanz], Comment = "[" + a.sId + "/" + b.sId + "]"
            };
        }

        /// <summary>Mitte (Symmetrie) zweier Positionen, gegen den Nullpunkt des ersten Werts.</summary>
        public static Messwert SymmetrieMesswert(Messwert a, Messwert b)
        {
            return new Messwert
            {
                MesswertTyp = tMesswertTyp.mtSymmetrie, NullpunktTyp = a.NullpunktTyp, iNullpunktRoh = a.iNullpunktRoh, ImageNull = a.ImageNull, iId = NextMesswertId(),
                iValueZ1 = (int)(((long)a.iValueZ1 + b.iValueZ1) / 2), iValueExt1 = int.MaxValue, Image1 = aMesswertTypImage1[(int)tMesswertTyp.mtSymmetrie],
                Comment = "[" + a.sId + "/" + b.sId + "]"
            };
        }
        //-------------------Berechnungen ENDE--------------------------

        //-------------------Dateien ANFANG--------------------------
        /// <summary>Dateiname mit Datum und Zeit, z.B. 817_Results_261213-173005.</summary>
        public static string FileNamePrj(string Name, DateTime dt)
        {
            return ShortPrjName + "_" + Name + "_" + dt.ToString("yyMMdd-HHmmss");
        }

        public static int FileCount(string Dir)
        {
            return FileCount("*", Dir);
        }

        public static int FileCount(string Pattern, string Dir)
        {
            return Directory.Exists(Dir) ? Directory.GetFiles(Dir, Pattern).Length : 0;
        }

        /// <summary>Löscht die ältesten Dateien, bis höchstens MaxDateien bleiben.</summary>
        public static void DeleteOldestFiles(string Dir)
        {
            FileInfo[] Files = new DirectoryInfo(Dir).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ToArray();
            for (int i = 0; i < Files.Length - MaxDateien; i++) Files[i].Delete();
        }

        public static void ShowFile(string FileName)
        {
            try { Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true }); }
            catch (System.ComponentModel.Win32Exception) { }
        }
        //-------------------Dateien ENDE--------------------------

        //-------------------Nullpunkte ANFANG--------------------------
        // Nullpunkte: 0 Maschinennullpunkt, 1-3 Werkstücknullpunkte W01-W03, 4 Preset Pr.
        // aNullpunktRoh: Maschinenposition des Nullpunkts (beim Preset: Position minus Presetwert),
        // aNullpunktMwId: Nummer des Bezugswerts (0: keiner). D.Nullpunkt ist die Lage des aktiven.
        public static string[] aNullpunkt = { "Abs", "W01", "W02", "W03", "Pr" };
        public static string[] aNullpunktImage = { "Nullpunkt", "NullpunktW01", "NullpunktW02", "NullpunktW03", "NullpunktPr" };
        public static int[] aNullpunktRoh = { 0, 0, 0, 0, 0 };
        public static int[] aNullpunktMwId = { 0, 0, 0, 0, 0 };
        public static int NullpunktAktiv = 0;

        public static int NullpunktTyp()
        {
            return NullpunktAktiv;
        }

        public static string ImageNull()
        {
            return SymbolPfad(aNullpunktImage[NullpunktAktiv]);
        }

        public static void NullpunktWählen(int Typ)
        {
            NullpunktAktiv = Typ;
            Nullpunkt = aNullpunktRoh[Typ];
        }

        /// <summary>Setzt Nullpunkt Typ (1-4) so, dass der Messwert mw den Wert PresetRoh zeigt, und wählt ihn.</summary>
        public static void NullpunktSetzen(int Typ, Messwert mw, int PresetRoh)
        {
            aNullpunktRoh[Typ] = mw.iValueZ1 - PresetRoh;
            aNullpunktMwId[Typ] = mw.iId;
            NullpunktWählen(Typ);
        }

        /// <summary>
        /// Nullpunkt auf den letzten Messwert: der aktive Werkstücknullpunkt (beim Maschinennullpunkt
        /// W01). false, wenn der letzte Messwert keine Position ist.
        /// </summary>
        public static bool NullpunktLetzterMesswert()
        {
            if (LstMesswerte.Count == 0 || !LstMesswerte[0].IstPosition) return false;
            NullpunktSetzen(NullpunktAktiv == 0 ? 1 : NullpunktAktiv, LstMesswerte[0], 0);
            SaveLstMesswerte(false);
            return true;
        }
        //-------------------Nullpunkte ENDE--------------------------
        //-------------------Protokoll-Logo ANFANG--------------------------
        /// <summary>Die Bitmaps (*.bmp) im Hauptverzeichnis der USB-Sticks.</summary>
        public static List<string> LogoDateien()
        {
            List<string> Lst = new List<string>();
            GetUsbDrives();
            foreach (string Lw in LstUsbDrives) if (Directory.Exists(Lw)) Lst.AddRange(Directory.GetFiles(Lw, "*.bmp"));
            return Lst;
        }

        /// <summary>Kopiert die Bitmap als Logo der Protokolle nach CommonDataPath (leer: kein Logo).</summary>
        public static void LogoÜbernehmen(string Datei)
        {
            ProtLogo = "";
            if (Datei == "") return;
            Directory.CreateDirectory(CommonDataPath);
            ProtLogo = Path.Combine(CommonDataPath, "Logo.bmp");
            File.Copy(Datei, ProtLogo, true);
        }
        //-------------------Protokoll-Logo ENDE--------------------------
    }
}
