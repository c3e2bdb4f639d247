/*
 * Checks Comms over a socat pair. Text and bytes sent from either end must arrive intact and in
 * order. Port and Baudrate must follow OpenPort, SetPCBaudRate and ClosePort, and a port that
 * can't be opened must give false.
 */
using System.Linq;
using System.Text;
using Xunit;

public class SerialPortTests
{
    [Fact]
    public void CommsOnBothEndsOfACableSendAndReceiveIntact()
    {
        using (SocatPair cable = new SocatPair())
        using (Recorder a = new Recorder())
        using (Recorder b = new Recorder())
        {
            Assert.True(a.OpenPort(cable.A, 115200));
            Assert.True(b.OpenPort(cable.B, 115200));
            Assert.Equal(cable.A, a.Port);
            Assert.Equal(115200, a.Baudrate);

            // Sends all 256 byte values, so the path may not alter or drop any byte, including
            // 0x00, CR and LF.
            byte[] all = new byte[256];
            for (int i = 0; i < all.Length; i++)
                all[i] = (byte)i;
            a.SendCommand("$PRDID,1.00,2.00,3.00\r\n");
            a.SendCommand(all);
            b.SendCommand("back");

            // 23 is the length of the PRDID line, which is followed by the 256 byte values 0 to
            // 255.
            byte[] atB = b.WaitFor(23 + 256);
            Assert.Equal("$PRDID,1.00,2.00,3.00\r\n", Encoding.ASCII.GetString(atB, 0, 23));
            Assert.Equal(all, atB.Skip(23));
            Assert.Equal("back", Encoding.ASCII.GetString(a.WaitFor(4)));

            a.SetPCBaudRate(57600);
            Assert.Equal(57600, a.Baudrate);

            a.ClosePort();
            Assert.Equal("Not Set", a.Port);
        }
    }

    [Theory]
    [InlineData("")]
    [InlineData("/tmp/no-such-port")]
    public void OpenPortOnAPortThatCannotBeOpenedGivesFalse(string sPort)
    {
        using (Recorder comms = new Recorder())
            Assert.False(comms.OpenPort(sPort, 9600));
    }
}
