/*
 * Exposes a static set of P/Invoke declarations that call into FTSHWAccess.dll to read and write
 * PCI configuration registers, physical memory, model-specific registers and I/O ports, together
 * with a circle geometry struct and a calibration layout enum. The class keeps no state of its
 * own, and each method binds to one native export. Most operations come in several addressing
 * forms, and C# overload resolution picks one by argument count and type. Callers must choose the
 * form that matches how they hold the device location or address.
 */
using System;

using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

using System.Windows.Forms;


namespace _817_WPF
{
    ///<summary>
    ///Zugriff auf PCI, Speicher, MSR und Ports über FTSHWAccess.dll
    ///</summary>
    internal static class FTSHWAccess
    {
        /// <summary>
        /// The DLL is resolved on the first call to any method here, not when the class loads. A
        /// missing FTSHWAccess.dll therefore shows up as a DllNotFoundException at that first call.
        /// A decorated entry-point name that the DLL does not export shows up as an
        /// EntryPointNotFoundException.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?GetDriverVersion@@YAKXZ", CharSet = CharSet.Auto)]
        [STAThread]
        public static extern uint GetDriverVersion();

        /// <summary>
        /// Reads a 64-bit register of processor iCPU, with the value coming back split across the
        /// two ref arguments. The caller joins them as ((ulong)MSRHigh &lt;&lt; 32) | MSRLow, so
        /// High 0x1 and Low 0x2 give 0x100000002.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?GetMSRRegister@@YGKHKPAK0@Z", CharSet = CharSet.Auto)]
        public static extern uint GetMSRRegister(int iCPU, uint MSRAddress, ref uint MSRHigh, ref uint MSRLow);

        /// <summary>
        /// Same read with an extra processor group argument placed between the CPU number and the
        /// register address. Argument order matters because P/Invoke passes everything positionally
        /// to the native export.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?GetMSRRegisterEx@@YGKHGKPAK0@Z", CharSet = CharSet.Auto)]
        public static extern uint GetMSRRegisterEx(int iCPU, ushort usProccesorGroup, uint MSRAddress, ref uint MSRHigh, ref uint MSRLow);

        /// <summary>
        /// Takes no arguments, and the uint result is returned as the native side produces it with
        /// no conversion to bool, so callers compare it themselves.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?HardwarePresent@@YAKXZ", CharSet = CharSet.Auto)]
        public static extern uint HardwarePresent();

        /// <summary>
        /// Searches by a uint class code, and Index is passed through to choose among matches. The
        /// found location is written back into pBusDeviceFunction in the single packed ushort form
        /// that the three-argument read and write overloads accept.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIFindClassCode@@YGGKGPAG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIFindClassCode(uint ClassCode, ushort Index, ref ushort pBusDeviceFunction);

        /// <summary>
        /// DeviceID comes before VendorID in the argument list. Both are ushort, so swapping them
        /// compiles and silently passes the wrong values.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIFindDevice@@YGGGGGPAG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIFindDevice(ushort DeviceID, ushort VendorID, ushort Index, ref ushort pBusDeviceFunction);

        /// <summary>
        /// This search returns bus, device and function as three separate ref values rather than
        /// one packed value, matching the five-argument read and write overloads.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIFindDeviceEx@@YGGGGGPAG00@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIFindDeviceEx(ushort DeviceID, ushort VendorID, ushort Index, ref ushort busNumber, ref ushort deviceNumber, ref ushort functionNumber);

        /// <summary>
        /// Takes the uint combined address that every Ex read and write method uses.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIGetSegmentGroupNumber@@YGGK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIGetSegmentGroupNumber(uint SegmentBusDeviceFunction);

        /// <summary>
        /// Overloads that share a C# name bind to different exports through their EntryPoint
        /// strings. The compiler picks one by argument list, so five ushort arguments plus a ref
        /// byte reach this export and three arguments reach the next.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigByte@@YGGGGGGPAE@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigByte(ushort BusNumber, ushort DeviceNumber, ushort FunctionNumber, ushort RegisterNumber, ref byte pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigByte@@YGGGGPAE@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigByte(ushort BusDeviceFunction, ushort RegisterNumber, ref byte pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigByteEx@@YGGKGPAE@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigByteEx(uint SegmentBusDeviceFunction, ushort RegisterNumber, ref byte pValue);

        /// <summary>
        /// The packed and separate forms of the DWord read are declared in the opposite order to
        /// the byte reads. Binding follows the parameter list, not the order of declaration.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigDWord@@YGGGGPAK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigDWord(ushort BusDeviceFunction, ushort RegisterNumber, ref uint pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigDWord@@YGGGGGGPAK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigDWord(ushort BusNumber, ushort DeviceNumber, ushort FunctionNumber, ushort RegisterNumber, ref uint pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigDWordEx@@YGGKGPAK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigDWordEx(uint SegmentBusDeviceFunction, ushort RegisterNumber, ref uint pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigSpace@@YGKGGGPAE@Z", CharSet = CharSet.Auto)]
        public static extern uint PCIReadConfigSpace(ushort busNumber, ushort deviceNumber, ushort functionNumber, ref char PCIConfigInfo);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigSpaceHdr@@YGKGGGPAE@Z", CharSet = CharSet.Auto)]
        public static extern uint PCIReadConfigSpaceHdr(ushort busNumber, ushort deviceNumber, ushort functionNumber, ref char PCIConfigInfo);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigWord@@YGGGGGGPAG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigWord(ushort BusNumber, ushort DeviceNumber, ushort FunctionNumber, ushort RegisterNumber, ref ushort pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigWord@@YGGGGPAG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigWord(ushort BusDeviceFunction, ushort RegisterNumber, ref ushort pValue);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIReadConfigWordEx@@YGGKGPAG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIReadConfigWordEx(uint SegmentBusDeviceFunction, ushort RegisterNumber, ref ushort pValue);

        /// <summary>
        /// Writes take the value by value rather than by ref and use the same three addressing
        /// forms as the reads. The byte writes declare Value as char, so it is marshalled according
        /// to CharSet.Auto.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigByte@@YGGGGE@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigByte(ushort BusDeviceFunction, ushort RegisterNumber, char Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigByte@@YGGGGGGE@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigByte(ushort busNumber, ushort deviceNumber, ushort functionNumber, ushort Offset, char Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigByteEx@@YGGKGE@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigByteEx(uint SegmentBusDeviceFunction, ushort RegisterNumber, char Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigDWord@@YGGGGK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigDWord(ushort BusDeviceFunction, ushort RegisterNumber, uint Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigDWord@@YGGGGGGK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigDWord(ushort busNumber, ushort deviceNumber, ushort functionNumber, ushort Offset, uint Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigDWordEx@@YGGKGK@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigDWordEx(uint SegmentBusDeviceFunction, ushort RegisterNumber, uint Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigWord@@YGGGGGGG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigWord(ushort busNumber, ushort deviceNumber, ushort functionNumber, ushort Offset, ushort Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigWord@@YGGGGG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigWord(ushort BusDeviceFunction, ushort RegisterNumber, ushort Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?PCIWriteConfigWordEx@@YGGKGG@Z", CharSet = CharSet.Auto)]
        public static extern ushort PCIWriteConfigWordEx(uint SegmentBusDeviceFunction, ushort RegisterNumber, ushort Value);

        /// <summary>
        /// The one-argument form passes only a 32-bit low address. The two-argument form splits a
        /// wider address into halves, so physical address 0x100000010 goes as phyAddressHigh 0x1
        /// and phyAddressLow 0x10.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryByte@@YGEK@Z", CharSet = CharSet.Auto)]
        public static extern byte ReadMemoryByte(uint phyAddressLow);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryByte@@YGEKK@Z", CharSet = CharSet.Auto)]
        public static extern byte ReadMemoryByte(uint phyAddressHigh, uint phyAddressLow);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryDWord@@YGKK@Z", CharSet = CharSet.Auto)]
        public static extern uint ReadMemoryDWord(uint phyAddressLow);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryDWord@@YGKKK@Z", CharSet = CharSet.Auto)]
        public static extern uint ReadMemoryDWord(uint phyAddressHigh, uint phyAddressLow);

        /// <summary>
        /// The QWord read takes the whole address as a single ulong instead of two halves.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryQWord@@YG_K_K@Z", CharSet = CharSet.Auto)]
        public static extern ulong ReadMemoryQWord(ulong phyAddress);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryWord@@YGGK@Z", CharSet = CharSet.Auto)]
        public static extern ushort ReadMemoryWord(uint phyAddressLow);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?ReadMemoryWord@@YGGKK@Z", CharSet = CharSet.Auto)]
        public static extern ushort ReadMemoryWord(uint phyAddressHigh, uint phyAddressLow);

        /// <summary>
        /// Writes the register from two 32-bit halves. To write 0x100000002, pass MSRHigh
        /// (uint)(value &gt;&gt; 32) = 0x1 and MSRLow (uint)value = 0x2.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?SetMSRRegister@@YGKHKKK@Z", CharSet = CharSet.Auto)]
        public static extern uint SetMSRRegister(int iCPU, uint MSRAddress, uint MSRHigh, uint MSRLow);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?SetMSRRegisterEx@@YGKHGKKK@Z", CharSet = CharSet.Auto)]
        public static extern uint SetMSRRegisterEx(int iCPU, ushort usProcessorGroup, uint MSRAddress, uint MSRHigh, uint MSRLow);

        /// <summary>
        /// Each memory write returns a value of the width written, and the byte writes take the
        /// value as char, like the PCI byte writes.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryByte@@YGEKE@Z", CharSet = CharSet.Auto)]
        public static extern byte WriteMemoryByte(uint phyAddressLow, char Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryByte@@YGEKKE@Z", CharSet = CharSet.Auto)]
        public static extern byte WriteMemoryByte(uint phyAddressHigh, uint phyAddressLow, char Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryDWord@@YGKKK@Z", CharSet = CharSet.Auto)]
        public static extern uint WriteMemoryDWord(uint phyAddressLow, uint Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryDWord@@YGKKKK@Z", CharSet = CharSet.Auto)]
        public static extern uint WriteMemoryDWord(uint phyAddressHigh, uint phyAddressLow, uint Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryQWord@@YG_K_K0@Z", CharSet = CharSet.Auto)]
        public static extern ulong WriteMemoryQWord(ulong phyAddress, ulong Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryWord@@YGGKG@Z", CharSet = CharSet.Auto)]
        public static extern ushort WriteMemoryWord(uint phyAddressLow, ushort Value);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?WriteMemoryWord@@YGGKKG@Z", CharSet = CharSet.Auto)]
        public static extern ushort WriteMemoryWord(uint phyAddressHigh, uint phyAddressLow, ushort Value);

        /// <summary>
        /// These are port reads of 8, 16 and 32 bits. The port number is a ushort, so only ports 0
        /// to 65535 can be addressed.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?_Inp@@YGEG@Z", CharSet = CharSet.Auto)]
        public static extern byte _Inp(ushort usPort);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?_Inpw@@YGGG@Z", CharSet = CharSet.Auto)]
        public static extern ushort _Inpw(ushort usPort);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?_Inpd@@YGKG@Z", CharSet = CharSet.Auto)]
        public static extern uint _Inpd(ushort usPort);

        /// <summary>
        /// Port writes take the port first and the data second, mirroring the three read widths.
        /// </summary>
        [DllImport("FTSHWAccess.dll", EntryPoint = "?_Outp@@YGEGG@Z", CharSet = CharSet.Auto)]
        public static extern byte _Outp(ushort usPort, ushort databyte);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?_Outpw@@YGGGG@Z", CharSet = CharSet.Auto)]
        public static extern ushort _Outpw(ushort usPort, ushort dataword);

        [DllImport("FTSHWAccess.dll", EntryPoint = "?_Outpd@@YGKGK@Z", CharSet = CharSet.Auto)]
        public static extern uint _Outpd(ushort usPort, uint datalong);
    }


    /// <summary>
    /// Plain value type with public fields and no constructor, internal to the assembly. Assignment
    /// copies all fields, and a default instance has every coordinate, radius, angle and index at
    /// zero.
    /// </summary>
    internal struct sCircle   // 16.12.2010  Revision
    {
          public double x,y;                     // Kreismittelpunktkoordinaten,     rela. Inkrementell
	      public double r;                       // Kreisradius
	      /// <summary>
	      /// Both angles are in radians, so a full circle spans 2 * Math.PI, about 6.283.
	      /// </summary>
	      public double s;                       // Kreis-Startwinkel  (2D) [rad]
	      public double g;                       // Kreis-Endwinkel    (2D) [rad]

	      public double Gx,Gy;                   // Globale Mittelpunktkoordinate absolut
	      public int i,j;                        // Indexpointern aus und nach
   
      };



	/// <summary>
	///  Layouttyp zur Bestimmung des Messablaufs im RC Messprogramm
	/// </summary>
    // 16.12.2010  Revision
    public enum tKalibTyp
	{ 
		/// <summary>
		/// Members carry implicit values in declaration order, from ksAntastVonOben 0 through
		/// ksWelle 7. Reordering or inserting members changes the numbers that are stored or
		/// compared.
		/// </summary>
		ksAntastVonOben,
		ksAntastVonUnten,
		ksBohrungUnten,
		ksBohrungOben,
		ksWelleVonOben,
		ksWelleVonUnten,
		ksBohrung,
		ksWelle,
		/// <summary>
		/// EnumCount is not a layout. Coming after the eight layouts it gets the value 8, so it can
		/// size arrays or bound loops over them, and it stays equal to the count only while it
		/// remains last.
		/// </summary>
		EnumCount
	}
}
