using System;
using System.Collections.Generic;
using System.IO;
using HidSharp;

// Stands in for the USBHid library through which CommonNamespace.Autorization talks to the USB
// access key. It is written over the HidSharp package: devices are really enumerated by vendor and
// product id and by their manufacturer and product strings, and the data go out and come back in
// HID reports. With no key plugged in none is found, so every key check fails.
namespace USBHid
{
    public class TrackSerialNumbers
    {
        public enum HidStatus
        {
            HID_DEVICE_SUCCESS = 0,
            HID_DEVICE_NOT_FOUND,
            HID_DEVICE_NOT_OPENED,
            HID_DEVICE_TRANSFER_FAILED,
            HID_DEVICE_TRANSFER_TIMEOUT,
            HID_DEVICE_USER_INTERRUPT,
            HID_DEVICE_UNKNOWN_ERROR
        }
    }

    public class HIDDevice
    {
        /// <summary>
        /// Every report starts with this report id and the number of data bytes it carries; the
        /// data follow.
        /// </summary>
        private const byte REPORT_ID = 0x3F;
        private const int REPORT_HEADER = 2;

        public class SerialNumListClass
        {
            public string[] SerialNumList = new string[0];
        }

        /// <summary>
        /// Serial numbers of the devices the last GetSerNums found, in the order of _devices.
        /// </summary>
        public SerialNumListClass SerialNumListAr = new SerialNumListClass();

        private List<HidDevice> _devices = new List<HidDevice>();
        private HidStream _stream;

        public void Init()
        {
            _devices.Clear();
            SerialNumListAr.SerialNumList = new string[0];
        }

        /// <summary>
        /// Returns the number of devices with this vendor and product id whose manufacturer and
        /// product strings match. A device whose strings cannot be read does not match.
        /// </summary>
        public int GetSerNums(int vid, int pid, string manufacturer, string product)
        {
            List<string> serials = new List<string>();
            _devices.Clear();
            foreach (HidDevice device in DeviceList.Local.GetHidDevices(vid, pid))
            {
                try
                {
                    if (device.GetManufacturer() == manufacturer && device.GetProductName() == product)
                    {
                        serials.Add(device.GetSerialNumber());
                        _devices.Add(device);
                    }
                }
                catch (IOException) { }
            }
            SerialNumListAr.SerialNumList = serials.ToArray();
            return serials.Count;
        }

        /// <summary>
        /// Opens one of the devices the last GetSerNums found.
        /// </summary>
        public TrackSerialNumbers.HidStatus Open(int vid, int pid, string serialNum)
        {
            Close();
            for (int i = 0; i < _devices.Count; i++)
            {
                if (_devices[i].VendorID == vid && _devices[i].ProductID == pid && SerialNumListAr.SerialNumList[i] == serialNum)
                {
                    return _devices[i].TryOpen(out _stream) ? TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS : TrackSerialNumbers.HidStatus.HID_DEVICE_NOT_OPENED;
                }
            }
            return TrackSerialNumbers.HidStatus.HID_DEVICE_NOT_FOUND;
        }

        /// <summary>
        /// Sends the first length bytes of buf in as many reports as they need.
        /// </summary>
        public TrackSerialNumbers.HidStatus WriteData(byte[] buf, int length, ref bool isQuit)
        {
            if (_stream == null) return TrackSerialNumbers.HidStatus.HID_DEVICE_NOT_OPENED;
            int reportLength = _stream.Device.GetMaxOutputReportLength();
            int sent = 0;
            try
            {
                while (sent < length)
                {
                    if (isQuit) return TrackSerialNumbers.HidStatus.HID_DEVICE_USER_INTERRUPT;
                    byte[] report = new byte[reportLength];
                    int n = Math.Min(length - sent, reportLength - REPORT_HEADER);
                    report[0] = REPORT_ID;
                    report[1] = (byte)n;
                    Array.Copy(buf, sent, report, REPORT_HEADER, n);
                    _stream.Write(report);
                    sent += n;
                }
            }
            catch (IOException)
            {
                return TrackSerialNumbers.HidStatus.HID_DEVICE_TRANSFER_FAILED;
            }
            return TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS;
        }

        /// <summary>
        /// Reads reports until length bytes are in buf; each report may take up to timeoutMs.
        /// </summary>
        public TrackSerialNumbers.HidStatus ReadData(byte[] buf, int length, ref int readLength, int timeoutMs, ref bool isQuit)
        {
            if (_stream == null) return TrackSerialNumbers.HidStatus.HID_DEVICE_NOT_OPENED;
            readLength = 0;
            _stream.ReadTimeout = timeoutMs;
            try
            {
                while (readLength < length)
                {
                    if (isQuit) return TrackSerialNumbers.HidStatus.HID_DEVICE_USER_INTERRUPT;
                    byte[] report = _stream.Read();
                    int n = Math.Min(Math.Min(report[1], report.Length - REPORT_HEADER), length - readLength);
                    Array.Copy(report, REPORT_HEADER, buf, readLength, n);
                    readLength += n;
                }
            }
            catch (TimeoutException)
            {
                return TrackSerialNumbers.HidStatus.HID_DEVICE_TRANSFER_TIMEOUT;
            }
            catch (IOException)
            {
                return TrackSerialNumbers.HidStatus.HID_DEVICE_TRANSFER_FAILED;
            }
            return TrackSerialNumbers.HidStatus.HID_DEVICE_SUCCESS;
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }

        public void UnInit()
        {
            Close();
            _devices.Clear();
        }
    }
}
