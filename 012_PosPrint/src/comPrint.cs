using System.IO.Ports;

namespace PosPrint
{
    /// <summary>
    /// 串口打印: sends command bytes to a printer or cash drawer on a serial port.
    /// </summary>
    public class comPrint
    {
        private SerialPort serialPort;

        public comPrint(string port, int baud)
        {
            serialPort = new SerialPort(port, baud);
            serialPort.Open();
        }

        public void Write(byte[] data)
        {
            serialPort.Write(data, 0, data.Length);
        }

        public void Write(byte[] data, int len)
        {
            serialPort.Write(data, 0, len);
        }

        public void ClosePort()
        {
            serialPort.Close();
        }
    }
}
