/*
 * Tests the NorreTra classes on their own. MTObj must cut a mixed, fragmented serial stream into
 * one event per telegram. The MtiMessages command frames must be well formed, MTiMsgBuffer must
 * wait for incomplete telegrams, and Scenario must read a fixed-size record. The stream test runs
 * over a socat pair with a Recorder as the sending device; the other tests call the classes
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using NorreTra;
using Xunit;

public class NorreTraTests
{
    [Fact]
    public void MTObjRaisesOneEventPerTelegramWithItsExactBytes()
    {
        byte[] em1000 = { 0x00, 0x90, 0x38, 0xFF, 0x64, 0x00, 0x0A, 0x00, 0xB8, 0x88 };
        byte[] ack = { 0xFA, 0xFF, 0x31, 0x00, 0xD0 };
        string[] text = { "$HCHDM,123.45,M\r\n", "$HCHDG,123.45,,,,\r\n", ":12345  0010F-0250  0100F\r\n",
                          "$PHTRO,1.00,M,2.50,B\r\n", "$PRDID,1.00,-2.50,123.45\r\n", "$PSONCMS,1,2,3\r\n" };
        // Stream order is a stray "x", HCHDM, HCHDG, the five ack bytes, TSS2, PHTRO, the EM1000
        // frame, PRDID and PSONCMS; neither the "x" nor the ack bytes may raise an event. text[0]
        // is 17 bytes and text[1] is 19, so the cuts fall at 19 (just after the $ of HCHDG) and at
        // 36 (before HCHDG's LF). The last cut falls 4 bytes before the end of the EM1000 frame,
        // so 6 of its 10 bytes are sent first.
        byte[] stream = Encoding.ASCII.GetBytes("x" + text[0] + text[1]).Concat(ack).Concat(Encoding.ASCII.GetBytes(text[2] + text[3]))
            .Concat(em1000).Concat(Encoding.ASCII.GetBytes(text[4] + text[5])).ToArray();
        // Cut inside a $ prefix, between CR and LF, and inside the EM1000 frame.
        int[] cuts = { 1 + text[0].Length + 1, 1 + text[0].Length + text[1].Length - 1, stream.Length - text[4].Length - text[5].Length - 4 };

        List<string> received = new List<string>();
        using (SocatPair cable = new SocatPair())
        using (MTObj tracker = new MTObj())
        using (Recorder device = new Recorder())
        {
            // Each handler tags the bytes with its type. The lock is needed because the events
            // come on the tracker's receive thread while the test thread reads received.Count.
            MTObj.SendMessageDelegate Record(string sType) => (ref byte[] Msg) => { lock (received) received.Add(sType + ":" + BitConverter.ToString(Msg)); };
            tracker.OnSendMsgHCHDM += Record("HCHDM");
            tracker.OnSendMsgHCHDG += Record("HCHDG");
            tracker.OnSendMsgTSS2 += Record("TSS2");
            tracker.OnSendMsgPHTRO += Record("PHTRO");
            tracker.OnSendMsgEM1000 += Record("EM1000");
            tracker.OnSendMsgPRDID += Record("PRDID");
            tracker.OnSendMsgPSONCMS += Record("PSONCMS");
            Assert.True(tracker.OpenPort(cable.A, 115200));
            Assert.True(device.OpenPort(cable.B, 115200));

            int from = 0;
            foreach (int cut in cuts.Concat(new[] { stream.Length }))
            {
                // Each piece goes out as its own write, 100 ms apart, so the tracker gets the
                // stream in parts.
                device.SendCommand(stream.Skip(from).Take(cut - from).ToArray());
                from = cut;
                Thread.Sleep(100);
            }
            // Waits up to about 2 s for all seven events before the ports are closed.
            for (int i = 0; i < 100 && received.Count < 7; i++)
                Thread.Sleep(20);
        }

        string Hex(string s) => BitConverter.ToString(Encoding.ASCII.GetBytes(s));
        Assert.Equal(new[] { "HCHDM:" + Hex(text[0]), "HCHDG:" + Hex(text[1]), "TSS2:" + Hex(text[2]), "PHTRO:" + Hex(text[3]),
                             "EM1000:" + BitConverter.ToString(em1000), "PRDID:" + Hex(text[4]), "PSONCMS:" + Hex(text[5]) }, received);
    }

    [Fact]
    public void EveryCommandFramePassesItsChecksumAndSetFramesCarryTheirPayload()
    {
        foreach (MethodInfo construct in typeof(MtiMessages).GetMethods().Where(m => m.Name.StartsWith("Construct")))
        {
            byte[] msg = (byte[])construct.Invoke(null, construct.GetParameters().Select(p => (object)(byte)0x5A).ToArray());
            Assert.True(MtiMessages.CheckCheckSum(msg), construct.Name);
            Assert.Equal(new byte[] { 0xFA, 0xFF }, msg.Take(2));
            // The fourth byte counts the payload: a frame is four header bytes, the payload and
            // one checksum byte. For example, the 7-byte report-type frame below has 2 there.
            Assert.Equal(msg.Length - 5, msg[3]);
        }

        Assert.Equal(new byte[] { 0xFA, 0xFF, 0x8E, 2, 0, 0x2A, 0x47 }, MtiMessages.ConstructSetStringReportTypeMsg(0x2A));
        // Two-byte arguments appear in order as the first payload bytes, at indexes 4 and 5.
        Assert.Equal(new byte[] { 0x12, 0x34 }, MtiMessages.ConstructSetOutputModeMsg(0x12, 0x34).Skip(4).Take(2));
        Assert.Equal(new byte[] { 0x12, 0x34 }, MtiMessages.ConstructSetPeriodMsg(0x12, 0x34).Skip(4).Take(2));
        Assert.Equal(new byte[] { 0x12, 0x34 }, MtiMessages.ConstructSetOutputSkipFactorMsg(0x12, 0x34).Skip(4).Take(2));
        Assert.Equal(new byte[] { 0x12, 0x34 }, MtiMessages.ConstructSetCurrentScenarioMsg(0x12, 0x34).Skip(4).Take(2));
        Assert.Equal(0x12, MtiMessages.ConstructSetBaudRateMsg(0x12)[4]);
        Assert.Equal(0x12, MtiMessages.ConstructReqFilterParametersMsg(0x12)[4]);
    }

    [Fact]
    public void MsgBufferWaitsForWhatIsNotCompleteYet()
    {
        MTiMsgBuffer buffer = new MTiMsgBuffer();
        byte[] msg = null;

        buffer.Append(Encoding.ASCII.GetBytes("ab$"));
        Assert.Equal(-1, buffer.FindTelegramStartByte());
        buffer.Append(Encoding.ASCII.GetBytes("PRDID,1\r"));
        Assert.Equal(2, buffer.FindTelegramStartByte());
        buffer.RemoveLeadingBytes(2);
        // A result of 2 with msg still null means the line's LF has not arrived. The bytes stay in
        // the buffer until the next Append completes the line.
        Assert.Equal(2, buffer.RemoveASCIITelegramFromBuffer(ref msg));
        Assert.Null(msg);
        buffer.Append(new byte[] { 0x0A, 0x00, 0x90, 1, 2, 3 });
        Assert.Equal(0, buffer.RemoveASCIITelegramFromBuffer(ref msg));
        Assert.Equal("$PRDID,1\r\n", Encoding.ASCII.GetString(msg));

        // After the ASCII line, 00 90 01 02 03 remain, which is 5 of the 10 bytes an EM1000 frame
        // needs, so nothing is cut and the length stays 5.
        buffer.RemoveEM1000TelegramFromBuffer(ref msg);
        Assert.Null(msg);
        Assert.Equal(5, buffer.GetLength());
        buffer.Append(new byte[] { 4, 5, 6, 7, 8 });
        buffer.RemoveEM1000TelegramFromBuffer(ref msg);
        Assert.Equal(new byte[] { 0x00, 0x90, 1, 2, 3, 4, 5, 6, 7, 8 }, msg);
        Assert.Equal(0, buffer.GetLength());
    }

    [Fact]
    public void ScenarioReadsTypeVersionAndLabel()
    {
        byte[] record = new byte[22];
        // Byte 0 is the type, byte 1 the version, and bytes 2 to 21 the 20-byte label. The label
        // keeps its 14 trailing NULs after the 6 letters of "Marine".
        record[0] = 3;
        record[1] = 1;
        Encoding.ASCII.GetBytes("Marine").CopyTo(record, 2);

        Scenario scenario = new Scenario(record);

        Assert.Equal(3, scenario.GetTypeID());
        Assert.Equal(1, scenario.GetVersion());
        Assert.Equal("Marine" + new string('\0', 14), scenario.GetLable());
        Assert.Equal("3,1: Marine" + new string('\0', 14), scenario.ToString());
    }
}
