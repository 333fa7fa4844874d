using Xunit;
using Xunit.Abstractions;
namespace Tests
{
    [Collection("Till")]
    public class ZzTkDebug
    {
        private readonly TillFixture till; private readonly ITestOutputHelper o;
        public ZzTkDebug(TillFixture till, ITestOutputHelper o) { this.till = till; this.o = o; }
        [Fact]
        public void Dbg()
        {
            System.IO.File.WriteAllText("/tmp/tk/dbg.txt", till.BindReply + "\n" + till.LoginReply + "\n" + till.Call("posinfo.getPosSetting()") + "\n" + till.Call("takeout.dyGeneralClass(\"prepare\", \"DY0001\")") + "\nsec=" + MELMEMEX.Common.Utility.CacheUser.securityId);
        }
    }
}
