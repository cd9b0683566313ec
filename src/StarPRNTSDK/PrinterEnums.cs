/*
 * Declares the status, paper size, language and model codes of the namespace, giving each member
 * an explicit integer value.
 */
namespace StarPRNTSDK
{
    /// <summary>
    /// The five status enums share Invalid = 0 and Impossible = 1, so an unassigned field of any of
    /// them reads as Invalid.
    /// </summary>
    public enum PrinterStatus
    {
        Invalid = 0,
        Impossible = 1,
        Online = 2,
        Offline = 3
    }

    public enum PrinterPaperStatus
    {
        Invalid = 0,
        Impossible = 1,
        Ready = 2,
        NearEmpty = 3,
        Empty = 4
    }

    public enum PrinterCoverStatus
    {
        Invalid = 0,
        Impossible = 1,
        Open = 2,
        Close = 3,
    }

    public enum CashDrawerStatus
    {
        Invalid = 0,
        Impossible = 1,
        Open = 2,
        Close = 3,
    }

    public enum BarcodeReaderStatus
    {
        Invalid = 0,
        Impossible = 1,
        Connect = 2,
        Disconnect = 3,
    }

    /// <summary>
    /// Here 0 is TwoInch, so a default value reads as a two-inch size rather than Unknown.
    /// </summary>
    public enum PaperSizeType
    {
        TwoInch = 0,
        ThreeInch = 1,
        FourInch = 2,
        Unknown = 3
    }

    public enum LanguageType
    {
        English = 0,
        Japanese = 1,
        French = 2,
        Portuguese = 3,
        Spanish = 4,
        German = 5,
        Russian = 6,
        SimplifiedChinese = 7,
        TraditionalChinese = 8,
        Utf8MultiLanguage = 9,
        Unknown = 10,
    }


    /// <summary>
    /// Internal, so it is visible only inside this assembly; Unknown = 22 comes after the 22 named
    /// models numbered 0 to 21.
    /// </summary>
    internal enum PrinterModel
    {
        L200 = 0,
        L300 = 1,
        S210i = 2,
        S220i = 3,
        S230i = 4,
        T300i = 5,
        T400i = 6,
        S210i_StarPRNT = 7,
        S220i_StarPRNT = 8,
        S230i_StarPRNT = 9,
        T300i_StarPRNT = 10,
        T400i_StarPRNT = 11,
        BSC10 = 12,
        FVP10 = 13,
        SP700 = 14,
        TSP650II = 15,
        TSP700II = 16,
        TSP800II = 17,
        POP10 = 18,
        MCP20 = 19,
        MCP30 = 20,
        TSP100 = 21,
        Unknown = 22
    }
}
