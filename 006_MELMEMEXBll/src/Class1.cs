/*
 * An empty public class; its only member is an empty constructor.
 */
namespace MELMEMEX.Bll
{
    public class Class1
    {
        public Class1() { 
        }  
    }
}
