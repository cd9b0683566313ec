using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

namespace _817_WPF
{
	/// <summary>
	///   Provides access to set and retrieve display brightness as a single int
	/// </summary>
	public static class BrightnessAlt
	{
		[DllImport("gdi32.dll", EntryPoint = "SetDeviceGammaRamp")]
		unsafe static private extern bool SetDeviceGammaRamp(int hdc, void* ramp);
		private static bool initialized = false;
		private static int hdc = 0;
		private static Graphics pGraphics;

		/// <summary>
		///   Initializes the class by accessing the primary display adapter
		///   and it's device context in preparation for brightness change
		/// </summary>
		public static void InitializeClass()
		{
			// The screen device context is fetched once and reused by every later call.
			if (initialized == false)
			{
				pGraphics = Graphics.FromHwnd(IntPtr.Zero);
				IntPtr dc = pGraphics.GetHdc();
				hdc = dc.ToInt32();
				initialized = true;
			}
		}

		/// <summary>
		///   Sets display brightness to the new value.
		///   <param name="brightness">new brightness to set for the 
		///   display</param>
		///   <returns>true if success, false otherwise</returns>
		///   </summary>
		unsafe public static bool SetBrightness(short brightness)
		{
			InitializeClass();
			if (brightness > 255) brightness = 255;
			if (brightness < 0) brightness = 0;
			
			short* gArray = stackalloc short[3 * 256];
			short* idx = gArray;
			// Three 256-entry ramps, in red, green, blue order.
			for (int j = 0; j < 3; j++)
			{
				for (int i = 0; i < 256; i++)
				{
					// At brightness 128, entry 255 gives 65280. At 255, the 65535 cap applies from
					// entry 172 (172*383=65876). At 0, the top entry is 32640.
					int arrayVal = i * (brightness + 128);
					// The short cast keeps the 16-bit pattern, which the API reads as unsigned.
					if (arrayVal > ushort.MaxValue) arrayVal = ushort.MaxValue;

					*idx = (short)arrayVal;
					idx++;
				}
			}
			bool returnValue = SetDeviceGammaRamp(hdc, gArray);
			return returnValue;
		}
	}
}
