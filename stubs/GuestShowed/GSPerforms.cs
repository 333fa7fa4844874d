// Stand-in for GuestShowed.GSPerforms, the customer pole display driver: sends the amount to the
// display's serial port as ESC s n (lamp n from GSLedType) and ESC Q A text CR.
using System;
using System.IO.Ports;
using GuestShowed.model;

namespace GuestShowed
{
    public class GSPerforms
    {
        public void display(GSParma parma, string isOut)
        {
            if (string.IsNullOrEmpty(parma.GSLpt))
                return;
            try
            {
                using (SerialPort port = new SerialPort(parma.GSLpt, parma.GSRate))
                {
                    port.Open();
                    if (!string.IsNullOrEmpty(parma.GSLedType))
                        port.Write("\x1bs" + parma.GSLedType);
                    port.Write("\x1bQA" + parma.GSMsg + "\r");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
