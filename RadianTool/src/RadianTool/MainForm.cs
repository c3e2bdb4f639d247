/*
 * The main window's constructor lists the serial ports and baud rates and builds one MTObj with a
 * CTelegramDecoder and a CTelegramOutput on it, so a read from the tracker feeds both the attitude
 * labels and the output port. Connect opens the tracker port and only then enables the telegram
 * choice. Apply sends that choice to the tracker as three commands and also sets it as the
 * output's filter. Decoder updates come on the receive thread and are marshalled to the UI thread
 * before any label changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NorreTra;

namespace RadianTool
{
	/// <summary>
	/// Connects the tracker, shows its heading, pitch and roll, applies the telegram choice and
	/// forwards the chosen telegrams to the output port.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private MTObj m_MTObj;
		private CTelegramDecoder m_TelegramDecoder;
		private CTelegramOutput m_TelegramOutput;

		public MainForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			string[] Ports = Comms.GetAvailablePorts();
			comboBoxTrackerPort.Items.AddRange(Ports);
			comboBoxTrackerBaud.Items.AddRange(Comms.BAUDRATES);
			// The baud lists are DropDownList, so the selection must be one of the BAUDRATES
			// strings. The click handlers later turn it back into a number with int.Parse.
			comboBoxTrackerBaud.SelectedItem = Comms.DEFAULT_BAUDRATE.ToString();
			comboBoxOutputPort.Items.AddRange(Ports);
			comboBoxOutputBaud.Items.AddRange(Comms.BAUDRATES);
			comboBoxOutputBaud.SelectedItem = Comms.DEFAULT_BAUDRATE.ToString();

			m_MTObj = new MTObj();
			m_TelegramDecoder = new CTelegramDecoder(m_MTObj);
			m_TelegramDecoder.OnHeadingPitchRollUpdate += new CTelegramDecoder.HeadingPitchRollUpdate(TelegramDecoder_OnHeadingPitchRollUpdate);
			m_TelegramOutput = new CTelegramOutput(m_MTObj);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBoxTracker = new System.Windows.Forms.GroupBox();
            this.comboBoxTrackerPort = new System.Windows.Forms.ComboBox();
            this.comboBoxTrackerBaud = new System.Windows.Forms.ComboBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.groupBoxAttitude = new System.Windows.Forms.GroupBox();
            this.labelHeading = new System.Windows.Forms.Label();
            this.labelPitch = new System.Windows.Forms.Label();
            this.labelRoll = new System.Windows.Forms.Label();
            this.reportsSelector = new RadianTool.ReportsSelector();
            this.groupBoxOutput = new System.Windows.Forms.GroupBox();
            this.comboBoxOutputPort = new System.Windows.Forms.ComboBox();
            this.comboBoxOutputBaud = new System.Windows.Forms.ComboBox();
            this.btnOpenOutput = new System.Windows.Forms.Button();
            this.groupBoxTracker.SuspendLayout();
            this.groupBoxAttitude.SuspendLayout();
            this.groupBoxOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTracker
            // 
            this.groupBoxTracker.Controls.Add(this.comboBoxTrackerPort);
            this.groupBoxTracker.Controls.Add(this.comboBoxTrackerBaud);
            this.groupBoxTracker.Controls.Add(this.btnConnect);
            this.groupBoxTracker.Location = new System.Drawing.Point(12, 12);
            this.groupBoxTracker.Name = "groupBoxTracker";
            this.groupBoxTracker.Size = new System.Drawing.Size(341, 60);
            this.groupBoxTracker.TabIndex = 0;
            this.groupBoxTracker.TabStop = false;
            this.groupBoxTracker.Text = "Tracker";
            // 
            // comboBoxTrackerPort
            // 
            this.comboBoxTrackerPort.Location = new System.Drawing.Point(10, 24);
            this.comboBoxTrackerPort.Name = "comboBoxTrackerPort";
            this.comboBoxTrackerPort.Size = new System.Drawing.Size(150, 24);
            this.comboBoxTrackerPort.TabIndex = 0;
            // 
            // comboBoxTrackerBaud
            // 
            this.comboBoxTrackerBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTrackerBaud.Location = new System.Drawing.Point(166, 24);
            this.comboBoxTrackerBaud.Name = "comboBoxTrackerBaud";
            this.comboBoxTrackerBaud.Size = new System.Drawing.Size(80, 24);
            this.comboBoxTrackerBaud.TabIndex = 1;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(252, 22);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(80, 27);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // groupBoxAttitude
            // 
            this.groupBoxAttitude.Controls.Add(this.labelHeading);
            this.groupBoxAttitude.Controls.Add(this.labelPitch);
            this.groupBoxAttitude.Controls.Add(this.labelRoll);
            this.groupBoxAttitude.Location = new System.Drawing.Point(12, 78);
            this.groupBoxAttitude.Name = "groupBoxAttitude";
            this.groupBoxAttitude.Size = new System.Drawing.Size(341, 50);
            this.groupBoxAttitude.TabIndex = 1;
            this.groupBoxAttitude.TabStop = false;
            this.groupBoxAttitude.Text = "Attitude";
            // 
            // labelHeading
            // 
            this.labelHeading.Location = new System.Drawing.Point(10, 22);
            this.labelHeading.Name = "labelHeading";
            this.labelHeading.Size = new System.Drawing.Size(120, 20);
            this.labelHeading.Text = "Heading: 0.00";
            // 
            // labelPitch
            // 
            this.labelPitch.Location = new System.Drawing.Point(130, 22);
            this.labelPitch.Name = "labelPitch";
            this.labelPitch.Size = new System.Drawing.Size(100, 20);
            this.labelPitch.Text = "Pitch: 0.00";
            // 
            // labelRoll
            // 
            this.labelRoll.Location = new System.Drawing.Point(230, 22);
            this.labelRoll.Name = "labelRoll";
            this.labelRoll.Size = new System.Drawing.Size(100, 20);
            this.labelRoll.Text = "Roll: 0.00";
            // 
            // reportsSelector
            // 
            this.reportsSelector.Location = new System.Drawing.Point(12, 134);
            this.reportsSelector.Name = "reportsSelector";
            this.reportsSelector.Size = new System.Drawing.Size(341, 186);
            this.reportsSelector.TabIndex = 2;
            this.reportsSelector.OnReportsApply += new RadianTool.ReportsSelector.ReportsUpdate(this.reportsSelector_OnReportsApply);
            // 
            // groupBoxOutput
            // 
            this.groupBoxOutput.Controls.Add(this.comboBoxOutputPort);
            this.groupBoxOutput.Controls.Add(this.comboBoxOutputBaud);
            this.groupBoxOutput.Controls.Add(this.btnOpenOutput);
            this.groupBoxOutput.Location = new System.Drawing.Point(12, 326);
            this.groupBoxOutput.Name = "groupBoxOutput";
            this.groupBoxOutput.Size = new System.Drawing.Size(341, 60);
            this.groupBoxOutput.TabIndex = 3;
            this.groupBoxOutput.TabStop = false;
            this.groupBoxOutput.Text = "Output";
            // 
            // comboBoxOutputPort
            // 
            this.comboBoxOutputPort.Location = new System.Drawing.Point(10, 24);
            this.comboBoxOutputPort.Name = "comboBoxOutputPort";
            this.comboBoxOutputPort.Size = new System.Drawing.Size(150, 24);
            this.comboBoxOutputPort.TabIndex = 0;
            // 
            // comboBoxOutputBaud
            // 
            this.comboBoxOutputBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOutputBaud.Location = new System.Drawing.Point(166, 24);
            this.comboBoxOutputBaud.Name = "comboBoxOutputBaud";
            this.comboBoxOutputBaud.Size = new System.Drawing.Size(80, 24);
            this.comboBoxOutputBaud.TabIndex = 1;
            // 
            // btnOpenOutput
            // 
            this.btnOpenOutput.Location = new System.Drawing.Point(252, 22);
            this.btnOpenOutput.Name = "btnOpenOutput";
            this.btnOpenOutput.Size = new System.Drawing.Size(80, 27);
            this.btnOpenOutput.TabIndex = 2;
            this.btnOpenOutput.Text = "Open";
            this.btnOpenOutput.UseVisualStyleBackColor = true;
            this.btnOpenOutput.Click += new System.EventHandler(this.btnOpenOutput_Click);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(365, 398);
            this.Controls.Add(this.groupBoxTracker);
            this.Controls.Add(this.groupBoxAttitude);
            this.Controls.Add(this.reportsSelector);
            this.Controls.Add(this.groupBoxOutput);
            this.Name = "MainForm";
            this.Text = "RadianTool";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.groupBoxTracker.ResumeLayout(false);
            this.groupBoxAttitude.ResumeLayout(false);
            this.groupBoxOutput.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
        private System.Windows.Forms.GroupBox groupBoxTracker;
        private System.Windows.Forms.ComboBox comboBoxTrackerPort;
        private System.Windows.Forms.ComboBox comboBoxTrackerBaud;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.GroupBox groupBoxAttitude;
        private System.Windows.Forms.Label labelHeading;
        private System.Windows.Forms.Label labelPitch;
        private System.Windows.Forms.Label labelRoll;
        private RadianTool.ReportsSelector reportsSelector;
        private System.Windows.Forms.GroupBox groupBoxOutput;
        private System.Windows.Forms.ComboBox comboBoxOutputPort;
        private System.Windows.Forms.ComboBox comboBoxOutputBaud;
        private System.Windows.Forms.Button btnOpenOutput;

		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			// The port box is free text, so any device path typed in can be opened; the window
			// test uses a pseudo-terminal path this way.
			if(m_MTObj.OpenPort(comboBoxTrackerPort.Text, int.Parse((string)comboBoxTrackerBaud.SelectedItem)))
				reportsSelector.Enable(true);
			else
				MessageBox.Show(this, string.Format("Cannot open the tracker port \"{0}\".", comboBoxTrackerPort.Text), Text);
		}

		private void btnOpenOutput_Click(object sender, System.EventArgs e)
		{
			// Port and Baudrate are assigned before Open is called, the same order the output test
			// uses.
			m_TelegramOutput.Port = comboBoxOutputPort.Text;
			m_TelegramOutput.Baudrate = int.Parse((string)comboBoxOutputBaud.SelectedItem);
			if(!m_TelegramOutput.Open())
				MessageBox.Show(this, string.Format("Cannot open the output port \"{0}\".", comboBoxOutputPort.Text), Text);
		}

		/// <summary>
		/// Sets the choice on the tracker and on the output alike.
		/// </summary>
		private void reportsSelector_OnReportsApply(byte val)
		{
			// The window test expects exactly these three frames on the tracker port, in this
			// order, with val as the report type. For HCHDG and PHTRO ticked, val is 2 | 8 = 10.
			m_MTObj.SendCommand(MtiMessages.ConstructGoToConfigMsg());
			m_MTObj.SendCommand(MtiMessages.ConstructSetStringReportTypeMsg(val));
			m_MTObj.SendCommand(MtiMessages.ConstructGoToMeasurementMsg());
			// The output gets the same bits that go to the tracker, so it forwards only the
			// telegram types chosen here.
			m_TelegramOutput.SetTelegramTypes(val);
		}

		/// <summary>
		/// Raised on the receive thread, so the labels are set on the UI thread.
		/// </summary>
		private void TelegramDecoder_OnHeadingPitchRollUpdate(float fHeadingDegs, float fPitchDegs, float fRollDegs)
		{
			// BeginInvoke queues the update and returns at once, so the receive thread does not
			// wait for the UI.
			BeginInvoke(new CTelegramDecoder.HeadingPitchRollUpdate(ShowHeadingPitchRoll), new object[] { fHeadingDegs, fPitchDegs, fRollDegs });
		}

		private void ShowHeadingPitchRoll(float fHeadingDegs, float fPitchDegs, float fRollDegs)
		{
			// F2 gives two decimals: 45 shows as "Heading: 45.00" and -1.5 as "Pitch: -1.50".
			labelHeading.Text = string.Format("Heading: {0:F2}", fHeadingDegs);
			labelPitch.Text = string.Format("Pitch: {0:F2}", fPitchDegs);
			labelRoll.Text = string.Format("Roll: {0:F2}", fRollDegs);
		}

		/// <summary>
		/// Ends the receive threads, so the process can exit.
		/// </summary>
		private void MainForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			m_TelegramDecoder.Dispose();
			m_TelegramOutput.Dispose();
			m_MTObj.Dispose();
		}
	}
}
