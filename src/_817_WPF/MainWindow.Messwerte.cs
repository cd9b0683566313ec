/*
 * Handles the measurement list on the main screen. The Distanz and Symmetrie buttons build a new
 * measurement from two selected ones and pass it to AddMesswert. AddMesswert stores it through D
 * and sets the two value displays and their symbols. MesswerteLöschen removes entries after a
 * question. The list, display modes and zero points live in D. After changing them, callers
 * refresh the grid with DataGridRefreshAndPosItem0 and then call CtrlButtonsEnabled, which
 * recomputes the buttons that depend on the selection and the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace _817_WPF
{
    public partial class MainWindow
    {
        //-------------------Berechnungen ANFANG--------------------------
        private void ButtonDistanzberechnung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Messwert a, b;
            // Without a valid pair nothing happens; otherwise the result is appended with the
            // scale symbol above and the distance symbol below.
            if (ZweiMesswerteGewählt(out a, out b)) AddMesswert(D.DistanzMesswert(a, b), D.tWertAnzeigeOben.waMassstab, D.tWertAnzeigeUnten.waDistanz);
        }

        private void ButtonSymmetrieberechnung_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Messwert a, b;
            // Same path as distance, with the symmetry symbol below.
            if (ZweiMesswerteGewählt(out a, out b)) AddMesswert(D.SymmetrieMesswert(a, b), D.tWertAnzeigeOben.waMassstab, D.tWertAnzeigeUnten.waSymmetrie);
        }

        private bool ZweiMesswerteGewählt(out Messwert a, out Messwert b)
        {
            int Idx1, Idx2, W1, W2;
            string s1, s2;
            a = b = null;
            // a and b are nulled first so the out parameters are set on failure too; of the values
            // the lookup returns, only the two indexes into D.LstMesswerte are used.
            if (!D.GetSelectedMesswertBerechnungsIdxsAndIdsAndValues(out Idx1, out Idx2, out s1, out s2, out W1, out W2)) return false;
            a = D.LstMesswerte[Idx1];
            b = D.LstMesswerte[Idx2];
            return true;
        }
        //-------------------Berechnungen ENDE--------------------------

        //-------------------Auto-Funktionen ANFANG--------------------------
        private void ButtonAutoDistanz_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.AutoDistanz = !D.AutoDistanz;
            Abl.Bezug = null;   // der nächste Wert ist der neue Bezug
            // The background brush is the OpacityMask of one of two images; the same pattern
            // serves the other toggle and zero-point buttons.
            ButtonAutoDistanz.Background = (D.AutoDistanz ? ImageAutoDistanzAktiv : ImageAutoDistanzInaktiv).OpacityMask;
        }

        private void ButtonAutoKette_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.AutoKette = !D.AutoKette;
            ButtonAutoKette.Background = (D.AutoKette ? ImageAutoKetteAktiv : ImageAutoKetteInaktiv).OpacityMask;
        }
        //-------------------Auto-Funktionen ENDE--------------------------

        //-------------------Nullpunkte ANFANG--------------------------
        private void ButtonNullpunktLetzterMesswert_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Refused while a measurement or a cone measurement runs.
            if (!Abl.Ready() || KonusMessung) return;
            // The grid is refreshed only when D reports a change, but the buttons are recomputed
            // either way.
            if (D.NullpunktLetzterMesswert()) DataGridRefreshAndPosItem0();
            CtrlButtonsEnabled();
        }

        private void ButtonNullpunkte_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            // Only from the main screen, with no measurement running.
            if (D.ActMenü != D.tMenü.mMain || !Abl.Ready() || KonusMessung) return;
            NavigateToMenü(D.tMenü.mNullpunkte, true);
            // Die Messwertliste bleibt sichtbar: aus ihr wird der Bezugswert gewählt
            DataGrid.UnselectAll();
            // NavigateToMenü hides the grid for every page, so it must be shown again after the
            // call, not before.
            DataGrid.Visibility = Visibility.Visible;
        }

        /// <summary>Symbol des aktiven Nullpunkts auf dem Knopf Nullpunkte.</summary>
        public void NullpunktAnzeigen()
        {
            // D.NullpunktAktiv indexes this five-entry array directly; a value outside 0..4
            // throws.
            Image[] aImg = { ImageNullpunktSchwarz, ImageNullpunktW01Schwarz, ImageNullpunktW02Schwarz, ImageNullpunktW03Schwarz, ImageNullpunktPrSchwarz };
            ButtonNullpunkte.Background = aImg[D.NullpunktAktiv].OpacityMask;
        }
        //-------------------Nullpunkte ENDE--------------------------

        //-------------------Messwertliste ANFANG--------------------------
        public void AddMesswert(Messwert mw, D.tWertAnzeigeOben WAO, D.tWertAnzeigeUnten WAU)
        {
            // If D does not store the measurement, a list-full warning appears and the displays,
            // modes and buttons stay as they were.
            if (!D.MesswertSpeichernUndSenden(mw))
            {
                WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, LblMsgMwListeVoll.Content.ToString(), "", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
                return;
            }
            D.WertAnzeigeOben = WAO;
            WertAnzeigeOben(WAO);
            // The upper label is rewritten only for a cone angle or a position; otherwise it keeps
            // its previous text.
            if (WAO == D.tWertAnzeigeOben.waKonusWinkel || mw.IstPosition) LblInValOben.Content = mw.sValue1Func(false, D.tSendDest.Anzeige, true, false);
            D.WertAnzeigeUnten = WAU;
            WertAnzeigeUnten(WAU);
            switch (WAU)
            {
                case D.tWertAnzeigeUnten.waNone: LblInValUnten.Content = ""; break;
                // The guarded case is tested before the plain waDistanz below. A distance with
                // iValueExt1 set (groove, web) shows its width via sValue2Func. One with
                // iValueExt1 == int.MaxValue falls to the later case and shows sValue1Func.
                case D.tWertAnzeigeUnten.waDistanz when mw.iValueExt1 != int.MaxValue:     // Nut, Steg: die Breite
                case D.tWertAnzeigeUnten.waDurchmesser: LblInValUnten.Content = mw.sValue2Func(D.tSendDest.Anzeige, out bool Blk); break;
                case D.tWertAnzeigeUnten.waDistanz:
                case D.tWertAnzeigeUnten.waSymmetrie:
                case D.tWertAnzeigeUnten.waMittelpunkt: LblInValUnten.Content = mw.sValue1Func(false, D.tSendDest.Anzeige, true, false); break;
                default: break;
            }
            CtrlButtonsEnabled();
        }

        /// <summary>Symbol der oberen Wertanzeige.</summary>
        public void WertAnzeigeOben(D.tWertAnzeigeOben WAO)
        {
            Image[] aImg = { ImgSymbolMassstabOben, ImgSymbolTasterDurchmOben, ImgSymbolKegelDurchmOben, ImgKonusWinkel };
            // The enum value indexes the four-entry array directly, so its order must match the
            // enum's.
            ImgSymbolOben.Source = aImg[(int)WAO].Source;
        }

        /// <summary>Symbol der unteren Wertanzeige; waNone zeigt keins.</summary>
        public void WertAnzeigeUnten(D.tWertAnzeigeUnten WAU)
        {
            Image[] aImg = { ImageLeer, ImgSymbolMassstabUnten, ImgSymbolTasterAbstandUnten, ImgDistanz, ImgSymmetrie, ImgDurchmesser, ImgMittelpunkt };
            // Indexed like the upper symbols, over seven entries.
            ImgSymbolUnten.Source = aImg[(int)WAU].Source;
        }

        /// <summary>
        /// Knöpfe, die von der Auswahl abhängen: Distanz- und Symmetrieberechnung bei zwei gewählten
        /// Positionen, Nullpunkt auf den letzten Messwert, Löschen (X) bei einer nicht leeren Liste.
        /// </summary>
        public void CtrlButtonsEnabled()
        {
            int Idx1, Idx2, W1, W2;
            string s1, s2;
            NullpunktAnzeigen();
            // Zwei is true only when D finds a valid pair among the selection; the indexes and
            // values it returns are discarded.
            bool Zwei = D.GetSelectedMesswertBerechnungsIdxsAndIdsAndValues(out Idx1, out Idx2, out s1, out s2, out W1, out W2);
            ButtonDistanzberechnung.IsEnabled = Zwei && !KonusMessung;
            ButtonSymmetrieberechnung.IsEnabled = Zwei && !KonusMessung;
            // Letzter concerns the entry at index 0, the one the grid scrolls to, and only if it
            // is a position.
            bool Letzter = D.LstMesswerte.Count > 0 && D.LstMesswerte[0].IstPosition;
            ButtonNullpunktLetzterMesswert.IsEnabled = Letzter && !KonusMessung;
            // The active icon appears when the active zero point's reference id equals that
            // entry's iId.
            ButtonNullpunktLetzterMesswert.Background = (Letzter && D.aNullpunktMwId[D.NullpunktAktiv] == D.LstMesswerte[0].iId ? ImageNullpunktLetzterMesswertAktiv : ImageNullpunktLetzterMesswertInaktiv).OpacityMask;
            // X is changed only on the idle main screen; during a measurement it stays as set, to
            // abort.
            if (D.ActMenü == D.tMenü.mMain && !KonusMessung && Abl.Ready()) ButtonAbbruch.IsEnabled = D.LstMesswerte.Count > 0;
        }

        public void DataGridRefreshAndPosItem0()
        {
            // ItemsSource is reassigned only if it points elsewhere; Items.Refresh makes the grid
            // re-read the list after D has changed it.
            if (DataGrid.ItemsSource != D.LstMesswerte) DataGrid.ItemsSource = D.LstMesswerte;
            DataGrid.Items.Refresh();
            if (D.LstMesswerte.Count > 0) DataGrid.ScrollIntoView(D.LstMesswerte[0]);
        }

        /// <summary>
        /// Löscht die gewählten Messwerte, ohne Auswahl alle, nach Rückfrage; ist ein Bezugswert
        /// eines Nullpunkts dabei, wird eigens gefragt. (X im Hauptfenster, wenn keine Messung läuft.)
        /// </summary>
        public void MesswerteLöschen()
        {
            List<Messwert> Lst = new List<Messwert>();
            foreach (object o in DataGrid.SelectedItems) Lst.Add((Messwert)o);
            // The question text is chosen before the list is filled, so no selection means the
            // delete-all question.
            string Frage = (Lst.Count == 0 ? LblMsgAlleMesswerteLöschen : Lst.Count == 1 ? LblMsgMesswertLöschen : LblMsgMesswerteLöschen).Content.ToString();
            if (Lst.Count == 0) Lst.AddRange(D.LstMesswerte);
            // An empty list with no selection returns without asking.
            if (Lst.Count == 0) return;
            // A reference value among the entries replaces the question with the reference
            // warning.
            if (D.BezugswertInListe(Lst)) Frage = LblMsgBezugswertInAuswahl.Content.ToString() + " " + LblMsgTrotzdemLöschen.Content.ToString();
            // No is the default; any answer other than Yes deletes nothing.
            if (WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, Frage, "", WPFMessageBox.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.None) != MessageBoxResult.Yes) return;
            D.MesswerteLöschen(Lst);
            // The selection is cleared before the refresh, and the buttons follow the shortened
            // list.
            DataGrid.UnselectAll();
            DataGridRefreshAndPosItem0();
            CtrlButtonsEnabled();
        }
        //-------------------Messwertliste ENDE--------------------------
    }
}
