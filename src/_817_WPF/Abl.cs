using System;
using System.Collections.Generic;

namespace _817_WPF
{
    /// <summary>
    /// Ablaufsteuerung der Messaufgaben.
    /// </summary>
    public static class Abl
    {
        public enum tMessaufgabe
        {
            maNone, maAntastenOben, maAntastenUnten, maAntastenObenOhneStop, maAntastenUntenOhneStop,
            maBohrungOben, maBohrungUnten, maWelleVonOben, maWelleVonUnten, maBohrungDurchm, maWelle,
            maNut, maSteg, maBohrungsMittelpunkt, maDauerlauf, maDemoAblauf
        }

        public static tMessaufgabe NextMessaufgabe = tMessaufgabe.maNone;
        public static tMessaufgabe AktMessaufgabe = tMessaufgabe.maNone;
        public static int AktPos = 0;
        public static int AntastPos = 0;
        public static int[] aAntastPos = new int[2];
        public static bool MessaufgabeStepWait = false;
        public static bool Dauermessen = false;
        public static bool DauerlaufAufwärts = true;
        public static bool FährtAufwärts = false;
        public static int DemoZielPunktPosIdx = -1;
        public static Random rnd = new Random();

        public static bool Ready()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static bool AntastAblauf()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static void Abort()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }

        public static bool AbhebenReady()
        {
            throw new NotImplementedException("Measuring: Abl's sequences, the main window's measuring loop, Min/Max, endurance run and continuous measuring");
        }
    }
}
