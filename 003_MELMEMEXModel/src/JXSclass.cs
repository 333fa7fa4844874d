/*
 * Holds a user's name and mobile number.
 */
namespace MELMEMEX.Model
{
    public class JXSclass
    {
        public string UserName

        {
            get;
            set;
        }

        public string UserMobile
        {
            get;
            set;
        }
    }
}
