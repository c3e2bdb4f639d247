/*
 * Tests the RadianTool side: the main window end to end over a socat pair, CTelegramDecoder on
 * each telegram type, CTelegramOutput's type filter, the ReportsSelector apply button and the
 * Quaternions helpers. Receive feeds bytes straight into MTObj.ProcessIncomingData on the test
 * thread. Decoder and output events therefore fire before it returns, and those tests need no
 * waiting. The window tests run the form on a UiThread and touch its controls only through Do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Fusion.Utilities;
using NorreTra;
using RadianTool;
using Xunit;

public class RadianToolTests
{
    /// <summary>
    /// Wraps the bytes in a DataBuffer the way a port read would deliver them; no serial port is
    /// involved.
    /// </summary>
    private static void Receive(MTObj Tracker, byte[] Data)
    {
        DataBuffer buffer = new DataBuffer(Data, Data.Length, 0.0, 0.0, 0);
        Tracker.ProcessIncomingData(ref buffer);
    }

    private static void Receive(MTObj Tracker, string sText)
    {
        Receive(Tracker, Encoding.ASCII.GetBytes(sText));
    }

    [Fact]
    public void MainWindowShowsTheTrackersAttitudeAndAppliesTheChosenTelegrams()
    {
        using (SocatPair cable = new SocatPair())
        using (Recorder device = new Recorder())
        using (UiThread<MainForm> ui = new UiThread<MainForm>(() => new MainForm()))
        {
            Assert.True(device.OpenPort(cable.B, 9600));
            ReportsSelector selector = Private.Field<ReportsSelector>(ui.Form, "reportsSelector");
            ui.Do(() => Private.Field<ComboBox>(ui.Form, "comboBoxTrackerPort").Text = cable.A);
            ui.Do(() => { Private.Field<Button>(ui.Form, "btnConnect").PerformClick(); return 0; });

            // Sent from the device end of the cable. The expected labels below show that PRDID
            // carries pitch, roll and heading in that order.
            device.SendCommand("$PRDID,-1.50,2.25,45.00\r\n");
            Label heading = Private.Field<Label>(ui.Form, "labelHeading");
            // Polls for up to about 3 s, because the label changes only after the receive thread's
            // BeginInvoke has run.
            for (int i = 0; i < 150 && ui.Do(() => heading.Text) == "Heading: 0.00"; i++)
                Thread.Sleep(20);
            Assert.Equal("Heading: 45.00", ui.Do(() => heading.Text));
            Assert.Equal("Pitch: -1.50", ui.Do(() => Private.Field<Label>(ui.Form, "labelPitch").Text));
            Assert.Equal("Roll: 2.25", ui.Do(() => Private.Field<Label>(ui.Form, "labelRoll").Text));

            // HCHDG is bit 2 and PHTRO is bit 8, so Apply should send report type 10 to the
            // tracker.
            ui.Do(() => Private.Field<CheckBox>(selector, "checkBoxHCHDG").Checked = true);
            ui.Do(() => Private.Field<CheckBox>(selector, "checkBoxPHTRO").Checked = true);
            ui.Do(() => { Private.Field<Button>(selector, "btnApplyReports").PerformClick(); return 0; });

            byte[] expected = MtiMessages.ConstructGoToConfigMsg().Concat(MtiMessages.ConstructSetStringReportTypeMsg(2 | 8))
                .Concat(MtiMessages.ConstructGoToMeasurementMsg()).ToArray();
            Assert.Equal(expected, device.WaitFor(expected.Length));
        }
    }

    /// <summary>
    /// The PHTRO rows show that the letter after each angle sets its sign: P and B give -2.5 and
    /// -1.25, while M and T give 2.5 and 1.25. HCHDM and HCHDG carry only a heading, so pitch and
    /// roll stay 0.
    /// </summary>
    [Theory]
    [InlineData("$HCHDM,123.45,M\r\n", 123.45f, 0f, 0f)]
    [InlineData("$HCHDG,200.50,,,,\r\n", 200.5f, 0f, 0f)]
    [InlineData(":12345  0010F-0250  0100F\r\n", 123.45f, 1f, -2.5f)]
    [InlineData("$PHTRO,2.50,P,1.25,B\r\n", 0f, -2.5f, -1.25f)]
    [InlineData("$PHTRO,2.50,M,1.25,T\r\n", 0f, 2.5f, 1.25f)]
    [InlineData("$PRDID,-1.50,2.25,45.00\r\n", 45f, -1.5f, 2.25f)]
    [InlineData("EM1000", 350f, 1f, -2f)]
    public void DecoderGivesHeadingPitchAndRollOfEachTelegram(string sTelegram, float fHeading, float fPitch, float fRoll)
    {
        List<float[]> updates = new List<float[]>();
        using (MTObj tracker = new MTObj())
        using (CTelegramDecoder decoder = new CTelegramDecoder(tracker))
        {
            decoder.OnHeadingPitchRollUpdate += (h, p, r) => updates.Add(new[] { h, p, r });
            // "EM1000" stands for the binary frame, which cannot be given as text.
            if (sTelegram == "EM1000")
                Receive(tracker, new byte[] { 0x00, 0x90, 0x38, 0xFF, 0x64, 0x00, 0x0A, 0x00, 0xB8, 0x88 });
            else
                Receive(tracker, sTelegram);
            // A telegram its pattern rejects gives the previous values again.
            Receive(tracker, "$PRDID,1.0,2.0\r\n");
        }

        // Exactly two updates, one per Receive, shows that the decoder raises an update even for a
        // telegram its pattern rejects.
        Assert.Equal(2, updates.Count);
        Assert.Equal(new[] { fHeading, fPitch, fRoll }, updates[0]);
        Assert.Equal(updates[0], updates[1]);
    }

    [Fact]
    public void OutputWritesOnlyTheSelectedTelegramsOnce()
    {
        const string hdm = "$HCHDM,1.00,M\r\n", hdg = "$HCHDG,1.00,,,,\r\n", rdid = "$PRDID,1.00,2.00,3.00\r\n";
        using (SocatPair cable = new SocatPair())
        using (Recorder far = new Recorder())
        using (MTObj tracker = new MTObj())
        using (CTelegramOutput output = new CTelegramOutput(tracker))
        {
            Assert.True(far.OpenPort(cable.B, 9600));
            output.Port = cable.A;
            Assert.True(output.Open());

            // HCHDM | PRDID is 1 | 16 = 17, so of the first three telegrams only hdm and rdid go
            // out.
            output.SetTelegramTypes((byte)(MTObj.TELEGRAM_TYPE.HCHDM | MTObj.TELEGRAM_TYPE.PRDID));
            Receive(tracker, hdm + hdg + rdid);
            // SetTelegramTypes replaces the selection with PRDID alone. Adding PRDID again must
            // not make it go out twice, so the second batch writes rdid once.
            output.SetTelegramTypes((byte)MTObj.TELEGRAM_TYPE.PRDID);
            output.AddTelegramTypes((byte)MTObj.TELEGRAM_TYPE.PRDID);
            Receive(tracker, hdm + hdg + rdid);

            string expected = hdm + rdid + rdid;
            // This first wait returns as soon as the expected count has arrived; the sleep and the
            // second read then catch any extra bytes.
            far.WaitFor(expected.Length);
            // Anything written twice would arrive by now.
            Thread.Sleep(200);
            Assert.Equal(expected, Encoding.ASCII.GetString(far.WaitFor(expected.Length)));
        }
    }

    [Fact]
    public void ReportsSelectorAppliesTheTickedBitsOnceUntilABoxChanges()
    {
        List<byte> applied = new List<byte>();
        using (UiThread<Form> ui = new UiThread<Form>(() => { Form form = new Form(); form.Controls.Add(new ReportsSelector()); return form; }))
        {
            ReportsSelector selector = (ReportsSelector)ui.Do(() => ui.Form.Controls[0]);
            Button apply = Private.Field<Button>(selector, "btnApplyReports");
            ui.Do(() => { selector.OnReportsApply += applied.Add; selector.Enable(true); return 0; });

            ui.Do(() => Private.Field<CheckBox>(selector, "checkBoxTSS2").Checked = true);
            ui.Do(() => Private.Field<CheckBox>(selector, "checkBoxEM1000").Checked = true);
            // TSS2 is bit 4 and EM1000 is bit 32, so SelectedReports is 36.
            Assert.Equal(4 | 32, ui.Do(() => selector.SelectedReports));
            // Two clicks give only one apply, because the button turns off after applying and
            // stays off until a box changes. Unticking TSS2 re-enables it, and the next apply
            // gives 32.
            ui.Do(() => { apply.PerformClick(); apply.PerformClick(); return 0; });
            Assert.False(ui.Do(() => apply.Enabled));

            ui.Do(() => Private.Field<CheckBox>(selector, "checkBoxTSS2").Checked = false);
            ui.Do(() => { apply.PerformClick(); return 0; });
        }

        Assert.Equal(new byte[] { 4 | 32, 32 }, applied);
    }

    [Fact]
    public void QuaternionsGiveTiltAnglesAndRotationMatrix()
    {
        Assert.Equal(new[] { 0.0, 0.0, 0.0 }, Quaternions.MakeTiltAngles(1, 0, 0, 0));
        Assert.Equal(new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }, Quaternions.QuaternionsToRotMatrix(1, 0, 0, 0));

        // A quarter turn about the vertical axis: heading atan2(-2 q0 q3, q0^2 - q3^2) is -90, shown as 270.
        float c = (float)Math.Sqrt(0.5);
        // MakeTiltAngles returns roll, pitch and heading at indexes 0, 1 and 2, as the asserts
        // read them.
        double[] rpy = Quaternions.MakeTiltAngles(c, 0, 0, c);
        Assert.Equal(270.0, rpy[2], 3);
        Assert.Equal(0.0, rpy[0], 3);
        Assert.Equal(0.0, rpy[1], 3);
        // A quarter turn about the x axis: roll asin(2 (q2 q3 + q0 q1)) is 90.
        Assert.Equal(90.0, Quaternions.MakeTiltAngles(c, c, 0, 0)[0], 3);
    }
}
