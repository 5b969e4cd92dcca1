/*
 * Sends a buffer to an attached USB HID key and reads the key's reply back through the same array.
 * The key is chosen by a manufacturer and product string, and the outcome comes back as a bool
 * plus a localized message. CryptAutorizationData maps the key type to those strings and holds a
 * lock around CryptAutorizationDataUsb, because both methods share one HID object. The inner
 * method runs Init, serial-number lookup, Open of the first listed serial, write, read, then Close
 * and UnInit. It succeeds only when the read reports success.
 */
using System;
using CommonNamespace;

namespace CommonNamespace
{
	internal class Autorization
	{
		/// <summary>
		/// Size_AutorizationUsb equals the number of the three key types before it; like any other
		/// unlisted value, it falls to the default branch and selects the access-key strings.
		/// </summary>
		public enum tType
		{
			Access_AutorizationUsb = 0,
			Server_AutorizationUsb,
			TechAccess_AutorizationUsb,
			Size_AutorizationUsb
		};

		/// <summary>
		/// Every call reuses this one HID object, so overlapping calls are serialized through sync.
		/// </summary>
		private USBHid.HIDDevice hid;
		private object sync;

		//#################################################################

		public Autorization()
		{
			hid = new USBHid.HIDDevice();
			sync = new object();
		}

		//#################################################################

		internal bool CryptAutorizationData(byte[] buf, byte keylength, tType type, ref string strerror)
		{
			bool ret = false;
			string manufacturer = "";
			string product = "";

			lock (sync)
			{
				switch (type)
				{
					case tType.Access_AutorizationUsb:
						manufacturer = "RAP";
						product = "Access key";
						break;

					case tType.Server_AutorizationUsb:
						manufacturer = "RAP";
						product = "Server key";
						break;

					case tType.TechAccess_AutorizationUsb:
						manufacturer = "RAP";
						product = "Tech access key";
						break;

					default:
						manufacturer = "RAP";
						product = "Access key";
						break;
				}

				// An exception that escapes the inner handler is turned into its message, and the
				// result stays false.
				try
				{
					if (CryptAutorizationDataUsb(buf, keylength, manufacturer, product, ref strerror) == true)
					{
						ret = true;
					}
				}
				catch (Exception e)
				{
					strerror = e.Message;
				}
			}

			return ret;
		}

		//#################################################################

		private bool CryptAutorizationDataUsb(byte[] buf, int keylength, string manufacturer, string product, ref string strerror)
		{
			int rlength = 0;
			bool is_quit = false;

			USBHid.TrackSerialNumbers.HidStatus status = USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_UNKNOWN_ERROR;

			try
			{
				hid.Init();

				// A count of zero or less means no matching device was listed.
				if (hid.GetSerNums(0x2047, 0x0301, manufacturer, product) <= 0)
				{
					// Messages are written only when the caller passed a non-null strerror; a null
					// reference stays null.
					if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_NotFound");
					return false;
				}

				// When several matching keys are attached, only the first listed serial number is
				// opened.
				if (hid.Open(0x2047, 0x0301, hid.SerialNumListAr.SerialNumList[0]) != USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS)
				{
					if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_FailToOpenUSBConnection");
					return false;
				}

                // keylength bytes of buf are written, and the same buf and length are then handed
                // to ReadData, so the reply lands in the request's array.
                if (hid.WriteData(buf, keylength, ref is_quit) != USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS)
				{
					if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_FailToWrite");
					return false;
				}
                status = hid.ReadData(buf, keylength, ref rlength, 1000, ref is_quit);
				switch (status)
				{
					case USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS:
						if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_FoundSuccessfully");
						break;
					case USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_USER_INTERRUPT:
						if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_ReadInterrupted");
						break;
					case USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_TRANSFER_TIMEOUT:
						if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_ReadTimeout");
						break;
					default:
						if (strerror != null) strerror = StringProvider.GetString("UsbAccessKey_ReadError");
						break;
				}

				hid.Close();
				hid.UnInit();
			}
			catch(Exception e)
			{
				if (strerror != null) strerror = e.Message;
			}
			// status starts as an unknown error, so an exception thrown before the read leaves it
			// there and yields false.
			return (status == USBHid.TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS);
		}

		//#################################################################
	}
}
