/*
 * Sends raw bytes to a parallel port by opening the port name as a write-only file stream. Open
 * must succeed before Write, since only Open sets the stream.
 */
using System;
using System.IO;

namespace PosPrint
{
    /// <summary>
    /// 并口打印: the parallel port (e.g. LPT1) is opened as a file and written to.
    /// </summary>
    public class LTPPrint
    {
        private string prtPort;
        private FileStream stream;

        public LTPPrint(string port)
        {
            prtPort = port;
        }

        public bool Open()
        {
            try
            {
                stream = new FileStream(prtPort, FileMode.Open, FileAccess.Write);
                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a missing or busy port, gives false instead of an
                // exception.
                return false;
            }
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public void Close()
        {
            // Close is harmless when Open never succeeded.
            if (stream != null)
            {
                stream.Close();
            }
        }
    }
}
