/*
 * Lists the bitmap files that D.LogoDateien finds and previews the one picked, starting with the
 * current logo D.ProtLogo. The choice only goes into Gewählt. CloseOk hands it to
 * D.LogoÜbernehmen, and only if the user picked a file or pressed "no logo"; Cancel drops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace _817_WPF
{
    /// <summary>
    /// Logo der Protokolle: eine Bitmap vom USB-Stick wählen (OK übernimmt sie, "Kein Logo" entfernt es).
    /// </summary>
    public partial class PageMenüLogo : Page
    {
        private string Gewählt;   // null: unverändert, "": kein Logo

        public PageMenüLogo()
        {
            InitializeComponent();
            foreach (string f in D.LogoDateien()) ListBoxDateien.Items.Add(f);
            Vorschau(D.ProtLogo);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Tools.Translate.TranslateChildControls(this);
        }

        private void Vorschau(string Datei)
        {
            ImageLogo.Source = null;
            // An empty name (no logo) or a file that no longer exists leaves the preview blank
            // instead of failing to load.
            if (Datei == "" || !File.Exists(Datei)) return;
            BitmapImage b = new BitmapImage();
            b.BeginInit();
            b.CacheOption = BitmapCacheOption.OnLoad;   // die Datei bleibt nicht geöffnet
            b.UriSource = new Uri(Datei);
            b.EndInit();
            ImageLogo.Source = b;
        }

        private void ListBoxDateien_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // UnselectAll from the no-logo button also raises this event with no item; returning
            // here keeps Gewählt at "" instead of overwriting it.
            if (ListBoxDateien.SelectedItem == null) return;
            Gewählt = ListBoxDateien.SelectedItem.ToString();
            Vorschau(Gewählt);
        }

        private void ButtonKeinLogo_Click(object sender, RoutedEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
            ListBoxDateien.UnselectAll();
            Gewählt = "";
            Vorschau("");
        }

        public bool HandleCancel()
        {
            return true;
        }

        public bool HandleOk()
        {
            return true;
        }

        public void CloseCancel()
        {
        }

        public void CloseOk()
        {
            if (Gewählt != null) D.LogoÜbernehmen(Gewählt);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (D.ShowHelp(sender, e)) return;
        }
    }
}
