/*
 * Drives a board-management controller's GPIO pins through FSCBMCAPI. Init connects, makes pin 0
 * an input and pins 1 to 7 outputs, drives pins 1 to 5 to their stored default levels and starts a
 * 20 ms dispatcher timer. After a 5 s settling period, each tick reads the port and posts a window
 * message when pin 0 changes. It also mirrors pin 4 into its state field and shuts Windows down if
 * pin 0 stays low for more than 3 s. Beeps pulse pin 3 low when connected and fall back to console
 * beeps otherwise.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace _817_WPF
{
	using static FSCBMCAPI;

	public class BMC
	{
		private static bool Connected = false; 
		private static int bCanConnect = 0;
		private static int TimerCall = 0;
		private static DispatcherTimer TimerRead = new DispatcherTimer();

		/// <summary>
		/// Masks for reading the port byte, each equal to 1 shifted by its pin number; for example,
		/// pin 4 gives 1 &lt;&lt; 4 = 16.
		/// </summary>
		public static byte Bit_GPIO0_Int_OnOff = 1;
		public static byte Bit_GPIO1_Enab = 2;
		public static byte Bit_GPIO2_Pillar_OnOff = 4;
		public static byte Bit_GPIO3_Beeper = 8;
		public static byte Bit_GPIO4_Kill_OnOff = 16;
		public static byte Bit_GPIO5_ResetUSB = 32;
		public static byte Bit_GPIO7_ResetFTDI = 128;

		public const int WM_BMC_GPIO_0 = 45000;

		/// <summary>
		/// Last known pin levels, with true meaning high. Pin 0 starts false, so the first read
		/// that finds it high posts a message.
		/// </summary>
		public static bool State_GPIO0_Int_OnOff = false;
		public static bool State_GPIO1_Enab = true;
		public static bool State_GPIO2_Pillar_OnOff = true;
		public static bool State_GPIO3_Beeper = true;
		public static bool State_GPIO4_Kill_OnOff = true;
		public static bool State_GPIO5_ResetUSB = true;

		public const GPIO_Bit GPIO0_Int_OnOff = GPIO_Bit.GPIO_0;
		public const GPIO_Bit GPIO1_Enab = GPIO_Bit.GPIO_1;
		public const GPIO_Bit GPIO2_Pillar_OnOff = GPIO_Bit.GPIO_2;
		public const GPIO_Bit GPIO3_Beeper = GPIO_Bit.GPIO_3;
		public const GPIO_Bit GPIO4_Kill_OnOff = GPIO_Bit.GPIO_4;
		public const GPIO_Bit GPIO5_ResetUSB = GPIO_Bit.GPIO_5;

		private static GPIO_RetVal ucRetVal;

		private static bool OnOffPushed = false;
		private static int OnOffStartTick = 0;

		private static bool BeepStarted = false;
		private static int BeepStartTick = 0;
		private static int BeepTimes = 0;
		private static int BeepDuration = 0;

		public static bool Init()
		{
			Connected = ConnectBMCApi();

			CheckConnect(ref bCanConnect);

			// Both the API connection and CheckConnect must succeed, and bCanConnect must be
			// exactly 1.
			Connected = Connected && (bCanConnect == 1);

			if (Connected)
			{
				var Bits = new GPIO_Direction[1];
				ucRetVal = GetGPIODirection(Bits);

				if(ucRetVal == GPIO_RetVal.GPIO_FAILED)
				{
					WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, "ERROR BMC: GPIO FAILED", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
				}
				else if (ucRetVal == GPIO_RetVal.GPIO_INVALID_BMC)
				{
					WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, "ERROR BMC: GPIO INVALID BMC", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
				}

				// If reading the direction fails, the pins are not set up and no timer starts, but
				// Init still returns true because Connected is not changed.
				if (ucRetVal == GPIO_RetVal.GPIO_SUCCESS)
				{
					ucRetVal = SetGPIOBitDirection(GPIO_Bit.GPIO_0, GPIO_Direction.GPIO_BIT_INPUT);
					
					// ucRetVal is overwritten on each call, so it keeps only the last result.
					for (GPIO_Bit i = GPIO_Bit.GPIO_1; i <= GPIO_Bit.GPIO_7; i++)
					{
						ucRetVal = SetGPIOBitDirection(i, GPIO_Direction.GPIO_BIT_OUTPUT);
					}

					for (GPIO_Bit i = GPIO_Bit.GPIO_0; i <= GPIO_Bit.GPIO_7; i++)
					{
						ucRetVal = GetGPIOBitDirection(i, Bits);
					}

					SetGPIOBit(GPIO1_Enab, State_GPIO1_Enab);
					SetGPIOBit(GPIO2_Pillar_OnOff, State_GPIO2_Pillar_OnOff);
					SetGPIOBit(GPIO3_Beeper, State_GPIO3_Beeper);
					SetGPIOBit(GPIO4_Kill_OnOff, State_GPIO4_Kill_OnOff);
					SetGPIOBit(GPIO5_ResetUSB, State_GPIO5_ResetUSB);

					// Replaces the timer created by the field initializer and attaches the handler
					// to the new instance.
					TimerRead = new DispatcherTimer();
					TimerRead.Tick += TimerRead_Tick;
					TimerRead.Interval = new TimeSpan(0, 0, 0, 0, 20);
					StartTimerRead();
				}
			}
			else
			{
				WPFMessageBox.MessageBox.Show(Tools.Translate.ButtonContents, "ERROR BMC: NOT CONNECTED", WPFMessageBox.MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.None);
			}

			return Connected;
		}

		public static void StartTimerRead()
		{
			// Sets the reference point that makes the tick handler ignore the port for its first
			// 5000 ms.
			TimerReadStartTick = Environment.TickCount;
			TimerRead.Start();
		}
		public static void StopTimerRead()
		{
			TimerRead.Stop();
		}
		private static int TimerReadStartTick = 0;
		private static void TimerRead_Tick(object sender, EventArgs e)
		{
			byte[] port = new byte[1];

			if(Environment.TickCount > TimerReadStartTick + 5000)
			{
				ucRetVal = ReadGPIOPort(port);

				if (ucRetVal == GPIO_RetVal.GPIO_SUCCESS)
				{
					bool newState = (port[0] & Bit_GPIO0_Int_OnOff) > 0;

					if (newState != State_GPIO0_Int_OnOff)
					{
						D.PostMessage(App.AppWindowHandle, BMC.WM_BMC_GPIO_0, Convert.ToInt32(newState), 0);

						State_GPIO0_Int_OnOff = newState;

						// A low level counts as a press and starts the hold timer; going high
						// again cancels it.
						if (State_GPIO0_Int_OnOff == false)
						{
							OnOffStartTick = Environment.TickCount;
							OnOffPushed = true;
						}
						else
						{
							OnOffPushed = false;
						}
					}
					State_GPIO4_Kill_OnOff = (port[0] & Bit_GPIO4_Kill_OnOff) > 0;

					// For example, a press at tick 10000 triggers on the first tick after 13000,
					// so the hold must exceed 3 s, checked at 20 ms granularity.
					if (OnOffPushed && Environment.TickCount > OnOffStartTick + 3000)
					{
						OnOffPushed = false;
						if (D.NoShutDown == false)
						{
							// Sends a UART command and waits for it before shutting down, unless
							// D.NoShutDown is set.
							FT260.AddNextParamUartCmdAndWait(78, 0);
							D.WindowsShutDown();
						}
					}
				}
			}
		}

		public static void Beep(int Times, int DurationOn_ms, int DurationOff_ms)
		{
			if(D.Signalton)	BeepAsync(Times, DurationOn_ms, DurationOff_ms);
		}
		/// <summary>
		/// Because this is async void, callers cannot await it. Clearing pin 3 sounds the beeper,
		/// and the pause after the last beep is skipped.
		/// </summary>
		public async static void BeepAsync(int Times, int DurationOn_ms, int DurationOff_ms)
		{
			if(Connected)
			{
				for (int t = 0; t < Times; t++)
				{
					SetGPIOBit(GPIO3_Beeper, false);
					await Task.Delay(DurationOn_ms);
					SetGPIOBit(GPIO3_Beeper, true);
					if (t < Times - 1)
					{
						await Task.Delay(DurationOff_ms);
					}
				}
			}
			else
			{
				// Console.Beep blocks for the tone length, so the pause is shortened by 200 ms and
				// skipped when it is 200 ms or less; for example, a 500 ms pause waits 300 ms.
				for (int t = 0; t < Times; t++)
				{
					Console.Beep(800, DurationOn_ms);
					if (t < Times - 1)
					{
						if (DurationOff_ms > 200)
						{
							await Task.Delay(DurationOff_ms - 200);
						}
					}
				}
			}
		}

		public static void SetGPIOBit(GPIO_Bit Bit, bool Value)
		{
			if (Value == true)
				FSCBMCAPI.SetGPIOBit(Bit);
			else
				FSCBMCAPI.ClearGPIOBit(Bit);

			// Only pins 2 to 5 are mirrored into state fields; writes to pin 1 or any other pin
			// leave no record.
			switch (Bit)
			{
				case GPIO_Bit.GPIO_2:
					State_GPIO2_Pillar_OnOff = Value;
				break;
				case GPIO_Bit.GPIO_3:
					State_GPIO3_Beeper = Value;
				break;
				case GPIO_Bit.GPIO_4:
					State_GPIO4_Kill_OnOff = Value;
				break;
				case GPIO_Bit.GPIO_5:
					State_GPIO5_ResetUSB = Value;
				break;
			}
		}
	}
}
