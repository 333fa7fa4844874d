// Stand-in for GuestShowed.WeightReader, the serial scale reader: reads a line the scale sends
// and keeps the first number in it as the weight, whatever the scale type.
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;
using GuestShowed.model;

namespace GuestShowed
{
    public class WeightReader : IDisposable
    {
        private SerialPort port;

        public bool InitCom(string portName, int baudRate, int timeout)
        {
            try
            {
                port = new SerialPort(portName, baudRate) { ReadTimeout = timeout };
                port.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public WeightInformation ReadInfo(string devType, string portName, int baudRate)
        {
            WeightInformation info = new WeightInformation();
            try
            {
                if (port == null || !port.IsOpen)
                    InitCom(portName, baudRate, 300);
                // The first line after the buffer is cleared may be cut, so the next one is used.
                port.DiscardInBuffer();
                port.ReadLine();
                Match m = Regex.Match(port.ReadLine(), @"-?\d+(\.\d+)?");
                if (m.Success)
                    info.WData = m.Value;
            }
            catch (Exception)
            {
            }
            return info;
        }

        /// <summary>
        /// A frame of hex bytes separated by spaces is valid when its last byte is the low byte of
        /// the sum of the others.
        /// </summary>
        public static bool checkSum(string frame)
        {
            string[] parts = frame.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                return false;
            int sum = 0;
            for (int i = 0; i < parts.Length - 1; i++)
                sum += Convert.ToInt32(parts[i], 16);
            return (sum & 0xFF) == Convert.ToInt32(parts[parts.Length - 1], 16);
        }

        public void Dispose()
        {
            if (port != null)
                port.Close();
        }
    }
}
