/*
 * Holds the measuring program as a list of boxed step structs in the static LstProg, together with
 * its name, and converts it to and from a semicolon-separated text file. A program is built empty
 * by Create, built from selected measured values by CreateFromMwList, or read by Load. Save writes
 * it back in the same line format that Load parses. Positions and tolerances are raw integers, and
 * int.MaxValue marks an empty field. The type predicates at the end decide which steps get a
 * number and which can be referenced by distance and symmetry steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace _817_WPF
{
    /// <summary>
    /// Messprogramme: Liste der Programmschritte und ihre Dateien.
    /// </summary>
    public static class Prog
    {
        public enum tSave { sNone, sTXT, sPDF, sTXTundPDF }
        /// <summary>
        /// Display texts indexed by the tSave value, so the order must match the enum.
        /// </summary>
        public static string[] sSave = { "-", "TXT", "PDF", "TXT + PDF" };

        /// <summary>
        /// All values are raw integers. int.MaxValue in Soll, Tol1, Tol2 or TolPM means the field
        /// is empty, and Grenzen then skips the check. ISO null is written as an empty field; an
        /// empty string is kept as "=".
        /// </summary>
        public struct sToleranz
        {
            public D.tTolArt TolArt;
            public int Soll;
            public int Tol1;
            public int Tol2;
            public int TolPM;
            public string ISO;
        }

        /// <summary>
        /// ProgAblauf uses the last header in the list; without one the run uses the default, which
        /// saves nothing.
        /// </summary>
        public struct sHeader
        {
            public bool SaveInMwList;
            public tSave SaveAs;
        }

        public struct sEinMesspunkt
        {
            public D.tMesswertTyp MesswertTyp;
            public sToleranz Pos;
        }

        /// <summary>
        /// CalcIdx1 and CalcIdx2 are step numbers as counted by MesswertTypForIdx, starting at 1.
        /// The value 0 matches no result, so the calculation stays empty.
        /// </summary>
        public struct sEinMesspunktNeu
        {
            public D.tMesswertTyp MesswertTyp;
            public sToleranz Pos;
            public int CalcIdx1;
            public int CalcIdx2;
        }

        /// <summary>
        /// Abstand is the tolerance for the second value of the measurement (iValueExt1), checked
        /// separately from Pos.
        /// </summary>
        public struct sZweiMesspunkte
        {
            public D.tMesswertTyp MesswertTyp;
            public sToleranz Pos;
            public sToleranz Abstand;
        }

        /// <summary>
        /// With Stop set the run waits for the operator; otherwise it waits DelaySek seconds.
        /// </summary>
        public struct sDelay
        {
            public D.tMesswertTyp MesswertTyp;
            public bool Stop;
            public uint DelaySek;
        }

        public struct sOhneWert
        {
            public D.tMesswertTyp MesswertTyp;
        }

        /// <summary>
        /// The elements are boxed structs told apart with 'is'. Changing a step means replacing the
        /// list element, not editing a cast copy.
        /// </summary>
        public static List<object> LstProg = new List<object>();
        public static string ProgName = "";

        //----- Programmdatei ANFANG -----
        // Textdatei D.ProgDataPath\<Name><D.ProgExt>, eine Zeile je Eintrag von LstProg, Felder durch ';' getrennt:
        //   H;SaveInMwList;SaveAs                      sHeader
        //   E;MT;<Pos>                                 sEinMesspunkt
        //   N;MT;<Pos>;CalcIdx1;CalcIdx2               sEinMesspunktNeu
        //   Z;MT;<Pos>;<Abstand>                       sZweiMesspunkte
        //   D;MT;Stop;DelaySek                         sDelay
        //   O;MT                                       sOhneWert
        // <Toleranz> = TolArt;Soll;Tol1;Tol2;TolPM;ISO (Werte roh), ISO leer = null, sonst "=" + URL-kodiert.

        public static string FileName(string Name)
        {
            return Path.Combine(D.ProgDataPath, Name + D.ProgExt);
        }

        /// <summary>
        /// Neues leeres Programm: nur der Kopf (nicht in Messwertliste, nicht speichern).
        /// </summary>
        public static void Create(string Name)
        {
            ProgName = Name;
            LstProg.Clear();
            LstProg.Add(new sHeader { SaveInMwList = false, SaveAs = tSave.sNone });
        }

        /// <summary>
        /// Programm aus den im Hauptfenster ausgewählten Messwerten.
        /// </summary>
        public static void CreateFromMwList()
        {
            List<Messwert> Lst = new List<Messwert>();
            // Each selected grid item is cast to Messwert, so the grid must hold only Messwert
            // items.
            foreach (object o in App.AppWindow.DataGrid.SelectedItems) Lst.Add((Messwert)o);
            CreateFromMwList(Lst);
        }

        /// <summary>
        /// Ein Schritt je Messwert in der Reihenfolge der Messung (iId), der angezeigte Wert wird Sollwert
        /// (Toleranz aus, Toleranzfelder leer). Distanz/Symmetrie beziehen sich über ihren Kommentar "[Id1/Id2]" auf die
        /// Schritte der beiden Messwerte, sofern diese mit ausgewählt sind. Werte ohne Programmschritt
        /// (Min/Max, Winkel) werden übergangen.
        /// </summary>
        public static void CreateFromMwList(List<Messwert> Selected)
        {
            // Copied so that sorting does not reorder the caller's list.
            List<Messwert> Lst = new List<Messwert>(Selected);
            Lst.Sort((a, b) => a.iId.CompareTo(b.iId));
            // Resets LstProg to a single default header and clears ProgName.
            Create("");
            // Parallel lists: the values already processed that can be referenced, and their step
            // numbers at the same index.
            List<Messwert> Mws = new List<Messwert>();
            List<int> Idxs = new List<int>();
            // Counts numbered steps the same way ProgAblauf assigns Ergebnis.Nr, so that CalcIdx
            // values match at run time.
            int Idx = 0;
            foreach (Messwert mw in Lst)
            {
                D.tMesswertTyp MT = mw.MesswertTyp;
                // Sollwert ist der angezeigte Wert: eine Position gegen den Nullpunkt, gegen den sie gemessen wurde
                int Wert = mw.iValueZ1;
                // The value's own stored zero point is used unless it is int.MaxValue; then the
                // entry for its NullpunktTyp is used. Example: iValueZ1 15000 against zero point
                // 5000 gives Soll 10000.
                if (mw.IstPosition) Wert -= mw.iNullpunktRoh != int.MaxValue ? mw.iNullpunktRoh : D.aNullpunktRoh[mw.NullpunktTyp];
                if (MesswertTypIsCalc(MT))
                {
                    sEinMesspunktNeu P = new sEinMesspunktNeu { MesswertTyp = MT, Pos = Soll(Wert, null) };
                    string c = mw.Comment ?? "";
                    // Only the first '[', '/' and ']' count, and they must appear in that order.
                    // For example, "[3/5]" gives Id1 "3" and Id2 "5".
                    int i1 = c.IndexOf('['), i2 = c.IndexOf('/'), i3 = c.IndexOf(']');
                    if (i1 >= 0 && i2 > i1 && i3 > i2)
                    {
                        string Id1 = c.Substring(i1 + 1, i2 - i1 - 1).Trim(), Id2 = c.Substring(i2 + 1, i3 - i2 - 1).Trim();
                        // Only values earlier in iId order are in Mws, so a reference to a later
                        // or unselected value leaves that index at 0.
                        for (int k = 0; k < Mws.Count; k++)
                        {
                            if (Mws[k].sId == Id1) P.CalcIdx1 = Idxs[k];
                            if (Mws[k].sId == Id2) P.CalcIdx2 = Idxs[k];
                        }
                    }
                    LstProg.Add(P);
                }
                else if (MT == D.tMesswertTyp.mtBohrungDurchm || MT == D.tMesswertTyp.mtWelle || MT == D.tMesswertTyp.mtNut || MT == D.tMesswertTyp.mtSteg)
                {
                    // The second value's Soll gets ISO "" instead of null, so it is saved as "="
                    // and read back as "".
                    LstProg.Add(new sZweiMesspunkte { MesswertTyp = MT, Pos = Soll(Wert, null), Abstand = Soll(mw.iValueExt1, "") });
                }
                else if (MesswertTypForCalc(MT))
                {
                    // Single positions are stored as sEinMesspunktNeu with both CalcIdx at 0.
                    LstProg.Add(new sEinMesspunktNeu { MesswertTyp = MT, Pos = Soll(Wert, null) });
                }
                else if (MT == D.tMesswertTyp.mtNullpunkt)
                {
                    // A zero point step has no value and gets no number.
                    LstProg.Add(new sOhneWert { MesswertTyp = MT });
                }
                else continue;

                // A step is reached here only if it was added. Only position types are remembered
                // as references, so a distance cannot refer to another distance.
                if (MesswertTypForIdx(MT))
                {
                    Idx++;
                    if (MesswertTypForCalc(MT)) { Mws.Add(mw); Idxs.Add(Idx); }
                }
            }
        }

        // Sollwert ohne Toleranz, die Toleranzfelder leer (int.MaxValue) wie bei einem neuen Schritt im Editor
        static sToleranz Soll(int Wert, string ISO)
        {
            // taOff with empty tolerance fields: the step moves to Soll but nothing is checked.
            return new sToleranz { TolArt = D.tTolArt.taOff, Soll = Wert, Tol1 = int.MaxValue, Tol2 = int.MaxValue, TolPM = int.MaxValue, ISO = ISO };
        }

        public static void Load(string Name)
        {
            ProgName = Name;
            LstProg.Clear();
            // A missing file makes ReadAllLines throw. Lines with an unknown first field,
            // including empty lines, are skipped.
            foreach (string Zeile in File.ReadAllLines(FileName(Name), Encoding.UTF8))
            {
                string[] f = Zeile.Split(';');
                // Index of the first tolerance field, after the tag and the measured value type.
                int i = 2;
                switch (f[0])
                {
                    case "H":
                        // bool.Parse and Enum.Parse accept the names that Save writes ("True",
                        // "sPDF").
                        LstProg.Add(new sHeader { SaveInMwList = bool.Parse(f[1]), SaveAs = (tSave)Enum.Parse(typeof(tSave), f[2]) });
                        break;
                    case "E":
                        LstProg.Add(new sEinMesspunkt { MesswertTyp = Mt(f[1]), Pos = TolLesen(f, ref i) });
                        break;
                    case "N":
                        sEinMesspunktNeu N = new sEinMesspunktNeu { MesswertTyp = Mt(f[1]), Pos = TolLesen(f, ref i) };
                        // After one tolerance, i is 8, so the indices follow at fields 8 and 9.
                        N.CalcIdx1 = Int(f[i]);
                        N.CalcIdx2 = Int(f[i + 1]);
                        LstProg.Add(N);
                        break;
                    case "Z":
                        sZweiMesspunkte Z = new sZweiMesspunkte { MesswertTyp = Mt(f[1]), Pos = TolLesen(f, ref i) };
                        // The second tolerance occupies fields 8 to 13.
                        Z.Abstand = TolLesen(f, ref i);
                        LstProg.Add(Z);
                        break;
                    case "D":
                        LstProg.Add(new sDelay { MesswertTyp = Mt(f[1]), Stop = bool.Parse(f[2]), DelaySek = uint.Parse(f[3], CultureInfo.InvariantCulture) });
                        break;
                    case "O":
                        LstProg.Add(new sOhneWert { MesswertTyp = Mt(f[1]) });
                        break;
                }
            }
        }

        public static void Save(string Name)
        {
            List<string> Lst = new List<string>();
            foreach (object o in LstProg)
            {
                // bool and enum values are written by name, matching the Parse calls in Load.
                if (o is sHeader H) Lst.Add("H;" + H.SaveInMwList + ";" + H.SaveAs);
                else if (o is sEinMesspunkt E) Lst.Add("E;" + E.MesswertTyp + ";" + TolText(E.Pos));
                else if (o is sEinMesspunktNeu N) Lst.Add("N;" + N.MesswertTyp + ";" + TolText(N.Pos) + ";" + N.CalcIdx1.ToString(CultureInfo.InvariantCulture) + ";" + N.CalcIdx2.ToString(CultureInfo.InvariantCulture));
                else if (o is sZweiMesspunkte Z) Lst.Add("Z;" + Z.MesswertTyp + ";" + TolText(Z.Pos) + ";" + TolText(Z.Abstand));
                else if (o is sDelay Dl) Lst.Add("D;" + Dl.MesswertTyp + ";" + Dl.Stop + ";" + Dl.DelaySek.ToString(CultureInfo.InvariantCulture));
                else if (o is sOhneWert O) Lst.Add("O;" + O.MesswertTyp);
            }
            // Creates the folder if missing; WriteAllLines replaces an existing file.
            Directory.CreateDirectory(D.ProgDataPath);
            File.WriteAllLines(FileName(Name), Lst, Encoding.UTF8);
            // ProgName changes only after the write succeeded.
            ProgName = Name;
        }

        public static void Delete(string Name)
        {
            if (File.Exists(FileName(Name))) File.Delete(FileName(Name));
        }

        static string TolText(sToleranz T)
        {
            // The "=" prefix separates an empty ISO string from null, and escaping keeps a ';' in
            // the fit from splitting the line. For example, "H7" is written as "=H7".
            return T.TolArt + ";" + T.Soll.ToString(CultureInfo.InvariantCulture) + ";" + T.Tol1.ToString(CultureInfo.InvariantCulture) + ";"
                + T.Tol2.ToString(CultureInfo.InvariantCulture) + ";" + T.TolPM.ToString(CultureInfo.InvariantCulture) + ";" + (T.ISO == null ? "" : "=" + Uri.EscapeDataString(T.ISO));
        }

        static sToleranz TolLesen(string[] f, ref int i)
        {
            // Reads six consecutive fields starting at i; Substring(1) drops the "=" prefix.
            sToleranz T = new sToleranz
            {
                TolArt = (D.tTolArt)Enum.Parse(typeof(D.tTolArt), f[i]),
                Soll = Int(f[i + 1]), Tol1 = Int(f[i + 2]), Tol2 = Int(f[i + 3]), TolPM = Int(f[i + 4]),
                ISO = f[i + 5].Length == 0 ? null : Uri.UnescapeDataString(f[i + 5].Substring(1))
            };
            // Moves i past the six fields so the caller can read what follows.
            i += 6;
            return T;
        }

        static D.tMesswertTyp Mt(string s) { return (D.tMesswertTyp)Enum.Parse(typeof(D.tMesswertTyp), s); }
        /// <summary>
        /// Invariant culture so that files read the same regardless of the system locale.
        /// </summary>
        static int Int(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
        //----- Programmdatei ENDE -----

        //----- Messwerttypen ANFANG -----
        /// <summary>
        /// Schritte mit einer Position, auf die sich eine Berechnung (Distanz, Symmetrie) beziehen kann.
        /// </summary>
        public static bool MesswertTypForCalc(D.tMesswertTyp MT)
        {
            switch (MT)
            {
                case D.tMesswertTyp.mtAntastenOben:
                case D.tMesswertTyp.mtAntastenUnten:
                case D.tMesswertTyp.mtBohrungOben:
                case D.tMesswertTyp.mtBohrungUnten:
                case D.tMesswertTyp.mtWelleVonOben:
                case D.tMesswertTyp.mtWelleVonUnten:
                case D.tMesswertTyp.mtBohrungMitte:
                case D.tMesswertTyp.mtBohrungDurchm:
                case D.tMesswertTyp.mtWelle:
                case D.tMesswertTyp.mtNut:
                case D.tMesswertTyp.mtSteg:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Schritte mit eigener Nummer (alle mit Messwert, auch die Berechnungen); Nullpunkt und Pause zählen nicht.
        /// </summary>
        public static bool MesswertTypForIdx(D.tMesswertTyp MT)
        {
            // Zero point, zero point run and delay steps are in neither group and get no number.
            return MesswertTypForCalc(MT) || MesswertTypIsCalc(MT);
        }

        public static bool MesswertTypIsCalc(D.tMesswertTyp MT)
        {
            return MT == D.tMesswertTyp.mtDistanz || MT == D.tMesswertTyp.mtSymmetrie;
        }
        //----- Messwerttypen ENDE -----
    }
}
