using System;
using System.Windows;
using System.Windows.Controls;
using MessageBox = WPFMessageBox.MessageBox;
using MessageBoxButton = WPFMessageBox.MessageBoxButton;

namespace _817_WPF
{
    public partial class MainWindow
    {
        //----- Messtakt ANFANG -----
        int SekTakte = 0;
        bool RefGefragt = false;

        /// <summary>Die Ereignisse von Abl an die Anzeige und an die Seite im MainFrame leiten.</summary>
        void MessenStart()
        {
            Abl.NeuerZWert += Abl_NeuerZWert;
            Abl.AufgabeFertig += Abl_AufgabeFertig;
            Abl.FahrtFertig += () => SeiteMelden("DauerlaufFahrtReady");
            Abl.StepWait += Abl_StepWait;
            Abl.Beendet += () =>
            {
                if (D.ActMenü != D.tMenü.mMain && D.ActMenü != D.tMenü.m2D) return;
                Tools.Buttons.ResetBlinkButton();
                Tools.Buttons.ShowLastButtonInAktive();
            };
        }

        /// <summary>Der Messtakt: alle DM.ZyklusMs ein Schritt von Abl (und damit der Säule), einmal je Sekunde TimerSek_Tick der Seite.</summary>
        void TimerMessen_Tick(object sender, EventArgs e)
        {
            bool KorrState = DM.KorrState;
            Abl.Zyklus();
            // die Säule meldet eine neue Korrekturtabelle erst im Status: die Kopfzeile zeigt es
            if (DM.KorrState != KorrState) ShowKorr();
            DiagZyklus();
            if (DemoAblauf && Abl.Ready() && D.ActMenü == D.tMenü.mMain && StartMessen(ButtonDemoAblauf, Abl.tMessaufgabe.maDemoAblauf)) DemoAblaufStep++;
            if (++SekTakte < 1000 / DM.ZyklusMs) return;
            SekTakte = 0;
            SeiteMelden("TimerSek_Tick");
        }

        void Abl_NeuerZWert()
        {
            D.LogMw(DM.RohPos, DM.Pos);
            SeiteMelden("NewZVal");
            // Live-Anzeige während der Antastung: erste Antastung oben, zweite unten
            if (D.ActMenü == D.tMenü.mMain && Abl.AntastAblauf() && D.WertAnzeigeOben == D.tWertAnzeigeOben.waMassstab)
            {
                string s = DM.RohPosToUnitString(true, Abl.AktPos, Abl.FährtAufwärts, D.NullpunktTyp()) + " ";
                if (Abl.AntastungNr == 0) LblInValOben.Content = s;
                else LblInValUnten.Content = s;
            }
        }

        void Abl_AufgabeFertig()
        {
            // Seiten mit eigener Auswertung (Wiederholmessung, Dauermessung, Tasterkalibrierung) bekommen die Antastposition
            if (!SeiteMelden("NeuMesswert", Abl.AntastPos) && D.ActMenü == D.tMenü.mMain) Abl.MesswerteÜbergeben(AddMesswert);
        }

        void Abl_StepWait()
        {
            if (!SeiteMelden("SetBlinkButtonWelle") && D.ActMenü == D.tMenü.mMain) Tools.Buttons.SetBlinkButton(Abl.AktMessaufgabe == Abl.tMessaufgabe.maSteg ? ButtonSteg : ButtonWelle);
        }

        /// <summary>Säule nicht referenziert: einmal je Verbindung fragen, ob die Referenzfahrt starten soll.</summary>
        void ReferenzFragen()
        {
            if (DM.Referenziert || RefGefragt) return;
            RefGefragt = true;
            if (MessageBox.Show(Tools.Translate.ButtonContents, LblMsgRefStart.Content.ToString(), LblMsgArbeitsbereichFrei.Content.ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                DM.AddNextAction(DM.tAction.aStartReferenceDrive);
        }

        /// <summary>OK des Hauptfensters während einer Messung (ButtonOk_Click auf dem Hauptbildschirm): der Kontaktwert gilt sofort. false, wenn keine Messung läuft.</summary>
        public bool MessenOk()
        {
            if (Abl.Ready()) return false;
            Abl.Übernehmen();
            return true;
        }

        //----- Messtakt ENDE -----

        private void ButtonQuick_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            Abl.Quick = !Abl.Quick;
            ButtonQuick.Background = (Abl.Quick ? ImgQuickAktiv : ImgQuickInaktiv).OpacityMask;
        }

        private void ButtonDoppeltasterOben_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.DoppeltasterOben = true;
            TasterAnzeigen();
        }

        private void ButtonDoppeltasterUnten_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            D.DoppeltasterOben = false;
            TasterAnzeigen();
        }
    }
}
