// Stands in for FSCBMCAPI, the mainboard maker's BMC GPIO API (a C# class over a native DLL).
// Simulated: an 8-bit port and a direction table kept in memory. Bit 0 is the power button
// (low = pressed) and starts high; the other bits start low, and all bits start as inputs.

/// <summary>
/// GPIO port of the board's BMC. Bit n of the port byte is GPIO_n. The direction table is kept
/// and reported but does not gate writes: Set/ClearGPIOBit (the program) and SetInputBit (a test,
/// playing the outside world) both change the port byte, and every valid call succeeds.
/// </summary>
public static class FSCBMCAPI
{
    public enum GPIO_Bit
    {
        GPIO_0 = 0,
        GPIO_1 = 1,
        GPIO_2 = 2,
        GPIO_3 = 3,
        GPIO_4 = 4,
        GPIO_5 = 5,
        GPIO_6 = 6,
        GPIO_7 = 7
    }

    public enum GPIO_RetVal
    {
        GPIO_SUCCESS,
        GPIO_FAILED,
        GPIO_INVALID_BMC
    }

    public enum GPIO_Direction
    {
        GPIO_BIT_INPUT,
        GPIO_BIT_OUTPUT
    }

    private static readonly object Lock = new object();
    private static byte Port = 0x01;
    private static readonly GPIO_Direction[] Directions = new GPIO_Direction[8];

    public static bool ConnectBMCApi()
    {
        return true;
    }

    /// <summary>Sets canConnect to 1: the BMC is usable.</summary>
    public static void CheckConnect(ref int canConnect)
    {
        canConnect = 1;
    }

    /// <summary>Fills dirs[0] with the direction of GPIO_0.</summary>
    public static GPIO_RetVal GetGPIODirection(GPIO_Direction[] dirs)
    {
        if (dirs == null || dirs.Length < 1) return GPIO_RetVal.GPIO_FAILED;
        lock (Lock) dirs[0] = Directions[0];
        return GPIO_RetVal.GPIO_SUCCESS;
    }

    public static GPIO_RetVal SetGPIOBitDirection(GPIO_Bit bit, GPIO_Direction dir)
    {
        if (!Valid(bit)) return GPIO_RetVal.GPIO_FAILED;
        lock (Lock) Directions[(int)bit] = dir;
        return GPIO_RetVal.GPIO_SUCCESS;
    }

    /// <summary>Fills dir[0] with the direction of the bit.</summary>
    public static GPIO_RetVal GetGPIOBitDirection(GPIO_Bit bit, GPIO_Direction[] dir)
    {
        if (!Valid(bit) || dir == null || dir.Length < 1) return GPIO_RetVal.GPIO_FAILED;
        lock (Lock) dir[0] = Directions[(int)bit];
        return GPIO_RetVal.GPIO_SUCCESS;
    }

    /// <summary>Fills port[0] with the port byte.</summary>
    public static GPIO_RetVal ReadGPIOPort(byte[] port)
    {
        if (port == null || port.Length < 1) return GPIO_RetVal.GPIO_FAILED;
        lock (Lock) port[0] = Port;
        return GPIO_RetVal.GPIO_SUCCESS;
    }

    /// <summary>Drives the bit high.</summary>
    public static GPIO_RetVal SetGPIOBit(GPIO_Bit bit)
    {
        return WriteBit(bit, true);
    }

    /// <summary>Drives the bit low.</summary>
    public static GPIO_RetVal ClearGPIOBit(GPIO_Bit bit)
    {
        return WriteBit(bit, false);
    }

    /// <summary>
    /// For tests: the level that the outside world puts on an input bit (e.g. GPIO_0 low = power
    /// button pressed).
    /// </summary>
    public static GPIO_RetVal SetInputBit(GPIO_Bit bit, bool high)
    {
        return WriteBit(bit, high);
    }

    private static GPIO_RetVal WriteBit(GPIO_Bit bit, bool high)
    {
        if (!Valid(bit)) return GPIO_RetVal.GPIO_FAILED;
        lock (Lock)
        {
            if (high)
                Port |= (byte)(1 << (int)bit);
            else
                Port &= (byte)~(1 << (int)bit);
        }
        return GPIO_RetVal.GPIO_SUCCESS;
    }

    private static bool Valid(GPIO_Bit bit)
    {
        return bit >= GPIO_Bit.GPIO_0 && bit <= GPIO_Bit.GPIO_7;
    }
}
