using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace _817_WPF
{
    /// <summary>
    /// Menüs: Seiten im MainFrame, OK/X, Hilfe, Pfeiltasten.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Die im MainFrame gezeigte Seite (null auf dem Hauptbildschirm).
        /// </summary>
        public Page AktSeite = null;
        /// <summary>
        /// Das zuletzt mit dem Pfeil links verlassene Menü (mMain: keines), für den Pfeil rechts.
        /// </summary>
        D.tMenü MenüVor = D.tMenü.mMain;
        /// <summary>
        /// Die Seite, aus der die Tasterkalibrierung gerufen wurde, und ihr Menü: zurück erscheint sie wieder.
        /// </summary>
        Page SeiteVorTasterKalib = null;
        D.tMenü MenüVorTasterKalib = D.tMenü.mMain, CallMenüVorTasterKalib = D.tMenü.mMain;
        /// <summary>
        /// Sekundentakt für die Uhrzeit der Seiten Geräteeinstellungen und Startkonfiguration.
        /// </summary>
        DispatcherTimer TimerUhr;

        //-------------------Navigation ANFANG--------------------------
        /// <summary>
        /// Zeigt das Menü Menü im MainFrame (mMain: Hauptbildschirm mit Messwertliste).
        /// D.CallMenü wird das bisherige Menü. Ein Menü ohne Seite bleibt ohne Wirkung.
        /// </summary>
        public void NavigateToMenü(D.tMenü Menü, bool Vor)
        {
            D.tMenü CallAlt = D.CallMenü, ActAlt = D.ActMenü;
            bool OkAlt = ButtonOk.IsEnabled, AbbruchAlt = ButtonAbbruch.IsEnabled;
            // vor dem Anlegen der Seite: ihr Konstruktor liest D.CallMenü und kann OK sperren
            D.CallMenü = D.ActMenü;
            D.ActMenü = Menü;
            // auf dem Hauptbildschirm gibt erst eine Messung OK und X frei (StartMessen)
            ButtonOk.IsEnabled = Menü != D.tMenü.mMain;
            ButtonAbbruch.IsEnabled = Menü != D.tMenü.mMain;
            bool Zurück = !Vor && SeiteVorTasterKalib != null && Menü == MenüVorTasterKalib;
            Page Seite = Zurück ? SeiteVorTasterKalib : NeueSeite(Menü);
            if (Seite == null && Menü != D.tMenü.mMain)
            {
                // Menü ohne Seite: es bleibt beim bisherigen (ein Aufrufer kann die Messwertliste schon ausgeblendet haben)
                D.CallMenü = CallAlt;
                D.ActMenü = ActAlt;
                ButtonOk.IsEnabled = OkAlt;
                ButtonAbbruch.IsEnabled = AbbruchAlt;
                DataGrid.Visibility = ActAlt == D.tMenü.mMain ? Visibility.Visible : Visibility.Hidden;
                return;
            }
            if (Vor) MenüVor = D.tMenü.mMain;
            if (Menü == D.tMenü.mTasterKalib) { MenüVorTasterKalib = ActAlt; CallMenüVorTasterKalib = CallAlt; }
            SeiteVorTasterKalib = Menü == D.tMenü.mTasterKalib ? AktSeite : null;
            AktSeite = Seite;
            // die Knopfleisten des Hauptfensters: Messen auf dem Hauptbildschirm und in 2D, die obere
            // (Doppeltaster) auch in der Tasterkalibrierung; über den übrigen Seiten bleiben sie aus
            CanvasLowerMenüleiste.IsEnabled = Seite == null || Seite is Page2D;
            CanvasUpperMenüleiste.Visibility = Seite == null || Seite is PageTasterKalib ? Visibility.Visible : Visibility.Hidden;
            if (Seite == null)
            {
                MainFrame.Content = null;
                DataGrid.Visibility = Visibility.Visible;
                // Einheit, Auflösung oder Nullpunkte können sich geändert haben; die Seiten sperren die Tasterkalibrierung zeitweise
                DataGridRefreshAndPosItem0();
                CtrlButtonsEnabled();
                ButtonTasterkalibrierung.IsEnabled = true;
            }
            else
            {
                DataGrid.Visibility = Visibility.Hidden;
                MainFrame.Navigate(Seite);
                // die Kalibrierprüfung beginnt mit Init(true), auch zurück von der Tasterkalibrierung
                if (Seite is PageKalibWh) (Seite as PageKalibWh).Init(true);
                // zurück aus der Tasterkalibrierung: OK/X der Seite führen wieder zu ihrem Aufrufer
                if (Zurück) D.CallMenü = CallMenüVorTasterKalib;
            }
        }

        /// <summary>
        /// Neue Seite zum Menü; null für mMain und für Menüs ohne Seite.
        /// </summary>
        Page NeueSeite(D.tMenü Menü)
        {
            switch (Menü)
            {
                case D.tMenü.mMenü: return new PageMenüMain();
                case D.tMenü.mMinMax: return new PageMinMax();
                case D.tMenü.mRechtWink: return new PageRechtWink();
                case D.tMenü.m2D: return new Page2D();
                case D.tMenü.mNullpunkte: return new PageNullpunkte();
                case D.tMenü.mProgSelect: return new PageProgSelect();
                case D.tMenü.mProgEdit: return new PageProgEdit();
                case D.tMenü.mProgRun: return new PageProgRun();
                case D.tMenü.mMenüMessparameter: return new PageMenüMessparameter();
                case D.tMenü.mMenüGeräteeinstellungen: return new PageMenüGeräteeinstellungen();
                case D.tMenü.mStartConfig: return new PageStartConfig();
                case D.tMenü.mMenüKorrekturen: return new PageMenüKorrekturen();
                case D.tMenü.mMenüTempKomp: return new PageMenüTempKomp();
                case D.tMenü.mZKorrektur: return new PageZKorrektur();
                case D.tMenü.mXKorrektur: return new PageXKorrektur();
                case D.tMenü.mMenüDatentransfer: return new PageMenüDatentransfer();
                case D.tMenü.mMenüMessdaten: return new PageMenüMessdaten();
                case D.tMenü.mMenüDateiOptionen: return new PageMenüDateiOptionen();
                case D.tMenü.mMenüProtokollkopf: return new PageMenüProtokoll();
                case D.tMenü.mMenüLogo: return new PageMenüLogo();
                case D.tMenü.mMenüUpdate: return new PageUpdate();
                case D.tMenü.mMenüService: return new PageMenüService();
                case D.tMenü.mKalibWh: return new PageKalibWh();
                case D.tMenü.mServiceImExport: return new PageServiceImExport();
                case D.tMenü.mMenüTestParam: return new PageMenüTestParam();
                case D.tMenü.mServiceLog: return new PageServiceLog();
                case D.tMenü.mServiceDauerlauf: return new PageServiceDauerlauf();
                case D.tMenü.mServiceDauermess: return new PageServiceDauermess();
                case D.tMenü.mMenüTestFkt: return new PageMenüTestfunktionen();
                case D.tMenü.mMenüKalibNormal: return new PageKalibNormal();
                case D.tMenü.mTasterKalib: return new PageTasterKalib();
                default: return null;
            }
        }

        /// <summary>
        /// Ruft die Methode Name der gezeigten Seite (HandleOk, HandleCancel, CloseOk, CloseCancel);
        /// true, wenn die Seite sie nicht hat oder sie true zurückgibt.
        /// </summary>
        bool SeiteRufen(string Name)
        {
            MethodInfo m = AktSeite == null ? null : AktSeite.GetType().GetMethod(Name, Type.EmptyTypes);
            if (m == null) return true;
            try { return !(m.Invoke(AktSeite, null) is bool b) || b; }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Verlässt die Seite mit OK (Ok true) oder X, wenn sie es zulässt, zum aufrufenden Menü.
        /// </summary>
        bool SeiteVerlassen(bool Ok)
        {
            if (!SeiteRufen(Ok ? "HandleOk" : "HandleCancel")) return false;
            SeiteRufen(Ok ? "CloseOk" : "CloseCancel");
            if (Ok)
            {
                if (D.ActMenü == D.tMenü.mStartConfig) D.StartConfig = false;
                // zurück aus der Tasterkalibrierung in ihre Seite: die hält noch vorläufige Werte (Auflösung, Korrektur)
                if (SeiteVorTasterKalib == null) D.SaveIni();
                KopfzeileAnzeigen();
            }
            NavigateToMenü(D.Aufrufer(D.ActMenü), false);
            SetButtonDatenübertragung();
            return true;
        }
        //-------------------Navigation ENDE--------------------------

        //-------------------Buttons ANFANG--------------------------
        private void ButtonMenü_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (D.ActMenü != D.tMenü.mMain || KonusMessung) return;
            if (!Abl.Ready()) return;
            NavigateToMenü(D.tMenü.mMenü, true);
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (KonusMessung) { HandleKonusMessungOk(); return; }
            if (D.ActMenü == D.tMenü.mMain) { MessenOk(); return; }
            if (D.ActMenü == D.tMenü.m2D && MessenOk()) return;
            SeiteVerlassen(true);
        }

        private void ButtonAbbruch_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (KonusMessung) { HandleKonusMessungCancel(); return; }
            if (D.ActMenü == D.tMenü.mMain)
            {
                // laufende Messung abbrechen
                if (!Abl.Ready())
                {
                    Abl.Abort();
                    Tools.Buttons.ResetBlinkButton();
                    Tools.Buttons.ShowLastButtonInAktive();
                }
                else MesswerteLöschen();
                return;
            }
            SeiteVerlassen(false);
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            D.HelpActive = !D.HelpActive;
            Tools.Buttons.ShowButtonAktive(ButtonHelp, D.HelpActive);
        }

        /// <summary>
        /// Vor: wieder in das Menü, das zuletzt mit dem Pfeil links verlassen wurde.
        /// </summary>
        private void ButtonPfeilRechts_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (MenüVor == D.tMenü.mMain || D.Aufrufer(MenüVor) != D.ActMenü || KonusMessung) return;
            // Seiten, die erst ihr Aufrufer lädt (Programm, Korrekturtabelle), nur über ihren Button
            if (MenüVor == D.tMenü.mProgEdit || MenüVor == D.tMenü.mProgRun || MenüVor == D.tMenü.mZKorrektur || MenüVor == D.tMenü.mXKorrektur) return;
            if (D.ActMenü == D.tMenü.mMain && !Abl.Ready()) return;
            D.tMenü Menü = MenüVor;
            NavigateToMenü(Menü, true);
        }

        /// <summary>
        /// Zurück: verlässt die Seite wie X zum aufrufenden Menü.
        /// </summary>
        private void ButtonPfeilLinks_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            if (D.ActMenü == D.tMenü.mMain) return;
            D.tMenü Menü = D.ActMenü;
            if (SeiteVerlassen(false)) MenüVor = Menü;
        }
        //-------------------Buttons ENDE--------------------------

        //-------------------Start ANFANG--------------------------
        /// <summary>
        /// Start der Menüs: Datenordner, Einstellungen, Sprache, Sperre, erste Startkonfiguration.
        /// </summary>
        void MenüStart()
        {
            D.DatenordnerAnlegen();
            D.LoadIni();
            Tools.Cfg.SetCultureInfo();
            Tools.Buttons.Init(ImageOk, ImageAbbruch, ImageLeer);
            Tools.Translate.Init(this, D.Sprache, false, D.TranslateContents);
            // die Seiten hängen nicht im Verlauf des Frames (Navigation nur über die Menüs)
            MainFrame.Navigated += (s, e) => { while (MainFrame.CanGoBack) MainFrame.RemoveBackEntry(); };
            TimerUhr = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            TimerUhr.Tick += TimerUhr_Tick;
            TimerUhr.Start();
            KopfzeileAnzeigen();
            NavigateToMenü(D.StartConfig ? D.tMenü.mStartConfig : D.tMenü.mMain, true);
        }

        /// <summary>
        /// Titelleiste und Buttons nach den Einstellungen: Temperaturkompensation, Korrektur,
        /// Taster, Schnelltasten, Demo-Ablauf (Testparameter), Datum und Uhrzeit.
        /// </summary>
        void KopfzeileAnzeigen()
        {
            ButtonDemoAblauf.Visibility = D.DemoAblauf ? Visibility.Visible : Visibility.Hidden;
            ShowTK();
            ShowKorr();
            TasterAnzeigen();
            SchnelltastenAnzeigen();
            UhrAnzeigen();
        }

        void UhrAnzeigen()
        {
            LblDate.Content = DateTime.Now.ToString("d", Tools.Cfg.ci);
            LblTime.Content = DateTime.Now.ToString("HH:mm", Tools.Cfg.ci);
        }

        void TimerUhr_Tick(object sender, EventArgs e)
        {
            UhrAnzeigen();
            if (AktSeite is PageMenüGeräteeinstellungen) (AktSeite as PageMenüGeräteeinstellungen).SetTime(DateTime.Now);
            if (AktSeite is PageStartConfig) (AktSeite as PageStartConfig).SetTime(DateTime.Now);
        }
        //-------------------Start ENDE--------------------------
    }
}
