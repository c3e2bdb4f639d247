/*
 * A control that shows six telegram checkboxes and turns their checked states into one byte mask.
 * Any checkbox change, whether from the user or from the SelectedReports setter, goes through
 * CheckedChanged, which re-enables Apply and raises OnReportsChanged with the current mask.
 * Clicking Apply raises OnReportsApply with the mask and then disables the button. The whole group
 * starts disabled until Enable(true) is called, and EnableSelectedReports greys out single boxes
 * by mask.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RadianTool
{
	public class ReportsSelector : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Both events pass the mask built by SelectedReports, using the bit layout described
		/// there.
		/// </summary>
		public delegate void ReportsUpdate(byte val);
		/// <summary>
		/// Raised only by a click on the Apply button.
		/// </summary>
		public event ReportsUpdate OnReportsApply;
		/// <summary>
		/// Raised once for every box whose state changes, each time carrying the mask as it is at
		/// that moment. For example, setting SelectedReports from 0 to 3 fires this twice: first
		/// with 1 after HCHDM is set, then with 3 after HCHDG is set.
		/// </summary>
		public event ReportsUpdate OnReportsChanged;
	
		#region Properties
		/// <summary>
		/// This property has a setter only. While the button is hidden, no click in this control
		/// can raise OnReportsApply.
		/// </summary>
		public bool ApplyBtnVisible
		{
			set
			{
				btnApplyReports.Visible = value;
			}
		}
		public byte SelectedReports
		{
			get
			{
				// Bit layout: 1 HCHDM, 2 HCHDG, 4 TSS2, 8 PHTRO, 16 PRDID, 32 EM1000; bits 64 and
				// 128 are never set. Example: HCHDG and PHTRO ticked gives 2|8 = 10.
				byte reports=0;
				
				if(checkBoxHCHDM.Checked ==true)	reports|= 1;
				if(checkBoxHCHDG.Checked ==true)	reports|= 2;
                if(checkBoxTSS2.Checked == true) reports |= 4;
				if(checkBoxPHTRO.Checked ==true)	reports|= 8;
				if(checkBoxPRDID.Checked ==true)	reports|= 16;
                if (checkBoxEM1000.Checked == true) reports |= 32;
								
				return reports;
			}
			// Setting Checked fires CheckedChanged for each box that changes, so this raises
			// OnReportsChanged and re-enables Apply; bits 64 and 128 are ignored.
			set
			{
				checkBoxHCHDM.Checked = (((value & 1) != 0) ? true:false);
				checkBoxHCHDG.Checked = (((value & 2) != 0) ? true:false);
                checkBoxTSS2.Checked = (((value & 4) != 0) ? true : false);
				checkBoxPHTRO.Checked = (((value & 8) != 0) ? true:false);
				checkBoxPRDID.Checked = (((value & 16) != 0) ? true:false);
                checkBoxEM1000.Checked = (((value & 32) != 0) ? true : false);
			}
		}
		#endregion
		public ReportsSelector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Uses the same bit layout as SelectedReports but only enables or disables boxes; a
		/// disabled box keeps its checked state and still counts in SelectedReports.
		/// </summary>
		public void EnableSelectedReports(byte SelectedReports)
		{
			checkBoxHCHDM.Enabled = (((SelectedReports & 1) != 0) ? true:false);
			checkBoxHCHDG.Enabled  = (((SelectedReports & 2) != 0) ? true:false);
			checkBoxTSS2.Enabled = (((SelectedReports & 4) != 0) ? true:false);
			checkBoxPHTRO.Enabled  = (((SelectedReports & 8) != 0) ? true:false);
			checkBoxPRDID.Enabled  = (((SelectedReports & 16) != 0) ? true:false);
            checkBoxEM1000.Enabled  = (((SelectedReports & 32) != 0) ? true:false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is false, only the base class cleanup runs and the contained
			// components are left alone.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBoxTelegrams = new System.Windows.Forms.GroupBox();
            this.btnApplyReports = new System.Windows.Forms.Button();
            this.checkBoxEM1000 = new System.Windows.Forms.CheckBox();
            this.checkBoxPRDID = new System.Windows.Forms.CheckBox();
            this.checkBoxPHTRO = new System.Windows.Forms.CheckBox();
            this.checkBoxTSS2 = new System.Windows.Forms.CheckBox();
            this.checkBoxHCHDG = new System.Windows.Forms.CheckBox();
            this.checkBoxHCHDM = new System.Windows.Forms.CheckBox();
            this.groupBoxTelegrams.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTelegrams
            // 
            this.groupBoxTelegrams.Controls.Add(this.btnApplyReports);
            this.groupBoxTelegrams.Controls.Add(this.checkBoxEM1000);
            this.groupBoxTelegrams.Controls.Add(this.checkBoxPRDID);
            this.groupBoxTelegrams.Controls.Add(this.checkBoxPHTRO);
            this.groupBoxTelegrams.Controls.Add(this.checkBoxTSS2);
            this.groupBoxTelegrams.Controls.Add(this.checkBoxHCHDG);
            this.groupBoxTelegrams.Controls.Add(this.checkBoxHCHDM);
            this.groupBoxTelegrams.Enabled = false;
            this.groupBoxTelegrams.Location = new System.Drawing.Point(0, 2);
            this.groupBoxTelegrams.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxTelegrams.Name = "groupBoxTelegrams";
            this.groupBoxTelegrams.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxTelegrams.Size = new System.Drawing.Size(341, 178);
            this.groupBoxTelegrams.TabIndex = 3;
            this.groupBoxTelegrams.TabStop = false;
            this.groupBoxTelegrams.Text = "Telegrams";
            // 
            // btnApplyReports
            // 
            this.btnApplyReports.Location = new System.Drawing.Point(267, 18);
            this.btnApplyReports.Margin = new System.Windows.Forms.Padding(4);
            this.btnApplyReports.Name = "btnApplyReports";
            this.btnApplyReports.Size = new System.Drawing.Size(56, 27);
            this.btnApplyReports.TabIndex = 6;
            this.btnApplyReports.Text = "Apply";
            this.btnApplyReports.UseVisualStyleBackColor = true;
            this.btnApplyReports.Click += new System.EventHandler(this.btnApplyReports_Click);
            // 
            // checkBoxEM1000
            // 
            this.checkBoxEM1000.AutoSize = true;
            this.checkBoxEM1000.Location = new System.Drawing.Point(19, 148);
            this.checkBoxEM1000.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxEM1000.Name = "checkBoxEM1000";
            this.checkBoxEM1000.Size = new System.Drawing.Size(287, 21);
            this.checkBoxEM1000.TabIndex = 5;
            this.checkBoxEM1000.Text = "EM1000: Roll, Pitch, Heave and Heading";
            this.checkBoxEM1000.UseVisualStyleBackColor = true;
            this.checkBoxEM1000.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // checkBoxPRDID
            // 
            this.checkBoxPRDID.AutoSize = true;
            this.checkBoxPRDID.Location = new System.Drawing.Point(19, 123);
            this.checkBoxPRDID.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxPRDID.Name = "checkBoxPRDID";
            this.checkBoxPRDID.Size = new System.Drawing.Size(277, 21);
            this.checkBoxPRDID.TabIndex = 4;
            this.checkBoxPRDID.Text = "PRDID (NMEA): Heading Pitch and Roll";
            this.checkBoxPRDID.UseVisualStyleBackColor = true;
            this.checkBoxPRDID.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // checkBoxPHTRO
            // 
            this.checkBoxPHTRO.AutoSize = true;
            this.checkBoxPHTRO.Location = new System.Drawing.Point(19, 98);
            this.checkBoxPHTRO.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxPHTRO.Name = "checkBoxPHTRO";
            this.checkBoxPHTRO.Size = new System.Drawing.Size(227, 21);
            this.checkBoxPHTRO.TabIndex = 3;
            this.checkBoxPHTRO.Text = "PHTRO (NMEA): Pitch and Roll";
            this.checkBoxPHTRO.UseVisualStyleBackColor = true;
            this.checkBoxPHTRO.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // checkBoxTSS2
            // 
            this.checkBoxTSS2.AutoSize = true;
            this.checkBoxTSS2.Location = new System.Drawing.Point(19, 74);
            this.checkBoxTSS2.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxTSS2.Name = "checkBoxTSS2";
            this.checkBoxTSS2.Size = new System.Drawing.Size(221, 21);
            this.checkBoxTSS2.TabIndex = 2;
            this.checkBoxTSS2.Text = "TSS2: Heading, Pitch and Roll";
            this.checkBoxTSS2.UseVisualStyleBackColor = true;
            this.checkBoxTSS2.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // checkBoxHCHDG
            // 
            this.checkBoxHCHDG.AutoSize = true;
            this.checkBoxHCHDG.Location = new System.Drawing.Point(19, 49);
            this.checkBoxHCHDG.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxHCHDG.Name = "checkBoxHCHDG";
            this.checkBoxHCHDG.Size = new System.Drawing.Size(227, 21);
            this.checkBoxHCHDG.TabIndex = 1;
            this.checkBoxHCHDG.Text = "HCHDG (NMEA): Heading Only";
            this.checkBoxHCHDG.UseVisualStyleBackColor = true;
            this.checkBoxHCHDG.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // checkBoxHCHDM
            // 
            this.checkBoxHCHDM.AutoSize = true;
            this.checkBoxHCHDM.Location = new System.Drawing.Point(19, 25);
            this.checkBoxHCHDM.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxHCHDM.Name = "checkBoxHCHDM";
            this.checkBoxHCHDM.Size = new System.Drawing.Size(227, 21);
            this.checkBoxHCHDM.TabIndex = 0;
            this.checkBoxHCHDM.Text = "HCHDM (NMEA): Heading Only";
            this.checkBoxHCHDM.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxHCHDM.UseVisualStyleBackColor = true;
            this.checkBoxHCHDM.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // ReportsSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTelegrams);
            this.Name = "ReportsSelector";
            this.Size = new System.Drawing.Size(341, 186);
            this.groupBoxTelegrams.ResumeLayout(false);
            this.groupBoxTelegrams.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion
        private System.Windows.Forms.GroupBox groupBoxTelegrams;
        private System.Windows.Forms.Button btnApplyReports;
        private System.Windows.Forms.CheckBox checkBoxEM1000;
        private System.Windows.Forms.CheckBox checkBoxPRDID;
        private System.Windows.Forms.CheckBox checkBoxPHTRO;
        private System.Windows.Forms.CheckBox checkBoxTSS2;
        private System.Windows.Forms.CheckBox checkBoxHCHDG;
        private System.Windows.Forms.CheckBox checkBoxHCHDM;
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Apply stays disabled after sending until a checkbox changes again, so the same set is
		/// not applied twice in a row.
		/// </summary>
		private void btnApplyReports_Click(object sender, System.EventArgs e)
		{
			// Copies the event to a local so a handler removed between the null test and the call
			// cannot cause a null call.
			ReportsUpdate handler = OnReportsApply;
			if(handler != null)	handler(SelectedReports);
			btnApplyReports.Enabled = false;
		}

		/// <summary>
		/// The group starts disabled, so the panel is inert until Enable(true) is called.
		/// </summary>
		public void Enable(bool bEnable)
		{
			groupBoxTelegrams.Enabled = bEnable;
		}

		/// <summary>
		/// One shared handler serves all six checkboxes. It ignores the sender and reports the
		/// whole mask rather than the single box that changed.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
				btnApplyReports.Enabled=true;
				ReportsUpdate handler = OnReportsChanged;
				if(handler != null)	handler(SelectedReports);
		}
	}
}
