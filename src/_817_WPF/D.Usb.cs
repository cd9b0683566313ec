using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace _817_WPF
{
    public static partial class D
    {
        //----- USB ANFANG -----
        static System.Windows.Threading.DispatcherTimer TimerUsb;

        /// <summary>
        /// Kopiert die Dateien zu Pattern aus SourceDir nach DestDir (vorhandene werden überschrieben)
        /// und gibt ihre Anzahl zurück.
        /// </summary>
        public static int CopyFiles(string Pattern, string SourceDir, string DestDir)
        {
            int Cnt = 0;
            Directory.CreateDirectory(DestDir);
            foreach (string s in Directory.GetFiles(SourceDir, Pattern))
            {
                File.Copy(s, Path.Combine(DestDir, Path.GetFileName(s)), true);
                Cnt++;
            }
            return Cnt;
        }

        /// <summary>
        /// Liest die Wechsellaufwerke sofort und danach jede Sekunde; ändert sich die Liste, erfährt es
        /// die angezeigte Seite über UsbCountChanged().
        /// </summary>
        public static void StartUsbDriveControl()
        {
            GetUsbDrives();
            if (TimerUsb == null)
            {
                TimerUsb = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                TimerUsb.Tick += TimerUsb_Tick;
            }
            TimerUsb.Start();
        }

        public static void EndUsbDriveControl()
        {
            if (TimerUsb != null) TimerUsb.Stop();
        }

        static void TimerUsb_Tick(object sender, EventArgs e)
        {
            if (!GetUsbDrives()) return;
            // die gezeigte Seite, die eine USB-Auswahl hat (Programme, Messdaten, Datentransfer, Update)
            object P = App.AppWindow?.MainFrame.Content;
            System.Reflection.MethodInfo m = P?.GetType().GetMethod("UsbCountChanged", Type.EmptyTypes);
            if (m != null) m.Invoke(P, null);
        }

        /// <summary>
        /// Füllt LstUsbDrives (Stammverzeichnis, z. B. "E:\") und LstUsbDriveNames (z. B. "E: STICK")
        /// mit den bereiten Wechsellaufwerken; true, wenn sich die Liste geändert hat.
        /// </summary>
        static bool GetUsbDrives()
        {
            List<string> Drives = new List<string>();
            List<string> Names = new List<string>();
            foreach (DriveInfo di in DriveInfo.GetDrives())
            {
                if (di.DriveType != DriveType.Removable || !di.IsReady) continue;
                Drives.Add(di.Name);
                Names.Add((di.Name.TrimEnd('\\') + " " + di.VolumeLabel).Trim());
            }
            bool Changed = string.Join("|", Drives) != string.Join("|", LstUsbDrives);
            LstUsbDrives.Clear(); LstUsbDrives.AddRange(Drives);
            LstUsbDriveNames.Clear(); LstUsbDriveNames.AddRange(Names);
            return Changed;
        }
        //----- USB ENDE -----

        /// <summary>
        /// true, wenn die Zeile Index des DataGrid ganz im sichtbaren Bereich liegt.
        /// </summary>
        public static bool DataGridRowVisible(DataGrid Grid, int Index)
        {
            DataGridRow Row = Index < 0 ? null : Grid.ItemContainerGenerator.ContainerFromIndex(Index) as DataGridRow;
            if (Row == null || !Row.IsVisible) return false;
            Rect R = Row.TransformToAncestor(Grid).TransformBounds(new Rect(0, 0, Row.ActualWidth, Row.ActualHeight));
            return R.Top >= 0 && R.Bottom <= Grid.ActualHeight;
        }
    }
}
