/*
 * Defines a base whose six virtual operations do no work: each one sets its out strings to empty
 * and returns false, so calling the base itself always reports failure. A derived backend
 * overrides the operations it supports, and any operation it leaves alone keeps returning false
 * with an empty message.
 */
namespace TALVITOR.Hardware.AI
{
    public class AIBase
    {
        public virtual bool initPre(string modelPath, string strstoreno, string scaleNo, string pwd, out string msg)
        {
            msg = string.Empty;
            return false;
        }
        public virtual bool gallery(string strstoreno, string imgb64, string label, int labelcount, string pxy, string token, out string msg)
        {
            msg = string.Empty;
            return false;
        }
        public virtual bool query(string strstoreno, string label, out string data, out string msg)
        {
            msg = string.Empty;
            data = string.Empty;
            return false;
        }
        public virtual bool delete_img(string strstoreno, string uniqueid, out string msg)
        {
            msg = string.Empty;
            return false;
        }
        public virtual bool delete_label(string strstoreno, string label, out string msg)
        {
            msg = string.Empty;
            return false;
        }
        public virtual bool delete_all(string strstoreno, out string msg)
        {
            msg = string.Empty;
            return false;
        }
    }
}
