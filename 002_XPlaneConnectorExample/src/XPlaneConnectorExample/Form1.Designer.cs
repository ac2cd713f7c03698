using RalleRel;

namespace XPlaneConnectorExample
{
    partial class Form1
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls declared in Form1.cs. The log box TextChanged, the Hardware menu,
        /// the tooltip and Shown are wired in the constructor, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.serialPort0 = new System.IO.Ports.SerialPort(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.serialPort2 = new System.IO.Ports.SerialPort(this.components);
            this.serialPort3 = new System.IO.Ports.SerialPort(this.components);
            this.serialPort4 = new System.IO.Ports.SerialPort(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.btnDashboard = new System.Windows.Forms.Button();
            this.btnHardware = new System.Windows.Forms.Button();
            this.version = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pnlFormLoader = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.arduinoConnect = new System.Windows.Forms.Button();
            this.arduinoDisconnect = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.chkStartWithWindows = new System.Windows.Forms.CheckBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.polelogow = new System.Windows.Forms.RichTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.pnlFormLoader.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1 (title bar: drag surface, minimize and exit)
            //
            this.panel1.BackColor = System.Drawing.Color.FromArgb(24, 30, 54);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(820, 40);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlUser_MouseDown);
            //
            // lblTitle
            //
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.Gainsboro;
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Sim Gauges - Airbus - X-Plane connector";
            this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlUser_MouseDown);
            //
            // button2 (minimize)
            //
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.ForeColor = System.Drawing.Color.Gainsboro;
            this.button2.Location = new System.Drawing.Point(736, 6);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(36, 28);
            this.button2.Text = "_";
            this.button2.Click += new System.EventHandler(this.MinimizeForm);
            //
            // button1 (exit)
            //
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.ForeColor = System.Drawing.Color.Gainsboro;
            this.button1.Location = new System.Drawing.Point(776, 6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(36, 28);
            this.button1.Text = "X";
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            //
            // panel2 (side bar)
            //
            this.panel2.BackColor = System.Drawing.Color.FromArgb(37, 42, 64);
            this.panel2.Controls.Add(this.pictureBox2);
            this.panel2.Controls.Add(this.btnDashboard);
            this.panel2.Controls.Add(this.btnHardware);
            this.panel2.Controls.Add(this.version);
            this.panel2.Controls.Add(this.linkLabel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(180, 480);
            //
            // pictureBox2
            //
            this.pictureBox2.Image = global::RalleRel.Properties.Resources.logo_pionowe_1024_Szare;
            this.pictureBox2.Location = new System.Drawing.Point(30, 12);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(120, 120);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            //
            // btnDashboard
            //
            this.btnDashboard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDashboard.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnDashboard.Image = global::RalleRel.Properties.Resources.home2;
            this.btnDashboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDashboard.Location = new System.Drawing.Point(0, 150);
            this.btnDashboard.Name = "btnDashboard";
            this.btnDashboard.Size = new System.Drawing.Size(180, 42);
            this.btnDashboard.Text = "Dashboard";
            this.btnDashboard.Click += new System.EventHandler(this.changeProfile);
            //
            // btnHardware
            //
            this.btnHardware.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHardware.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnHardware.Image = global::RalleRel.Properties.Resources.icons8_settings_25;
            this.btnHardware.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnHardware.Location = new System.Drawing.Point(0, 194);
            this.btnHardware.Name = "btnHardware";
            this.btnHardware.Size = new System.Drawing.Size(180, 42);
            this.btnHardware.Text = "Hardware";
            //
            // version
            //
            this.version.AutoSize = true;
            this.version.ForeColor = System.Drawing.Color.Gainsboro;
            this.version.Location = new System.Drawing.Point(12, 428);
            this.version.Name = "version";
            this.version.Text = "version";
            //
            // linkLabel1
            //
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkColor = System.Drawing.Color.DeepSkyBlue;
            this.linkLabel1.Location = new System.Drawing.Point(12, 450);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "selvalin.com";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            //
            // pnlFormLoader (content)
            //
            this.pnlFormLoader.Controls.Add(this.panel4);
            this.pnlFormLoader.Controls.Add(this.panel3);
            this.pnlFormLoader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFormLoader.Name = "pnlFormLoader";
            //
            // panel3 (connection and panel options)
            //
            this.panel3.Controls.Add(this.arduinoConnect);
            this.panel3.Controls.Add(this.arduinoDisconnect);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.comboBox1);
            this.panel3.Controls.Add(this.comboBox2);
            this.panel3.Controls.Add(this.checkBox1);
            this.panel3.Controls.Add(this.trackBar1);
            this.panel3.Controls.Add(this.chkStartWithWindows);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(640, 150);
            //
            // arduinoConnect
            //
            this.arduinoConnect.Location = new System.Drawing.Point(16, 14);
            this.arduinoConnect.Name = "arduinoConnect";
            this.arduinoConnect.Size = new System.Drawing.Size(130, 34);
            this.arduinoConnect.Text = "Connect";
            this.arduinoConnect.Click += new System.EventHandler((s, e) => OneClickConnect());
            //
            // arduinoDisconnect
            //
            this.arduinoDisconnect.Enabled = false;
            this.arduinoDisconnect.Location = new System.Drawing.Point(156, 14);
            this.arduinoDisconnect.Name = "arduinoDisconnect";
            this.arduinoDisconnect.Size = new System.Drawing.Size(130, 34);
            this.arduinoDisconnect.Text = "Disconnect";
            this.arduinoDisconnect.Click += new System.EventHandler(this.CloseAllComPorts);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 62);
            this.label1.Name = "label1";
            this.label1.Text = "Black korry buttons (left / right):";
            //
            // comboBox1 (left black korry)
            //
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] { "Yellow Elec Pump", "Chrono", "Master Caution", "Master Warning" });
            this.comboBox1.Location = new System.Drawing.Point(16, 82);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(170, 24);
            this.comboBox1.Text = "Yellow Elec Pump";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.leftBlackKorryChanged);
            //
            // comboBox2 (right black korry)
            //
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.Items.AddRange(new object[] { "Yellow Elec Pump", "Chrono", "Master Caution", "Master Warning" });
            this.comboBox2.Location = new System.Drawing.Point(196, 82);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(170, 24);
            this.comboBox2.Text = "Yellow Elec Pump";
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.rightBlackKorryChanged);
            //
            // checkBox1 (manual backlight)
            //
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(400, 20);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Text = "Manual backlight";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            //
            // trackBar1 (backlight byte 0..255)
            //
            this.trackBar1.Enabled = false;
            this.trackBar1.Location = new System.Drawing.Point(400, 46);
            this.trackBar1.Maximum = 255;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(220, 45);
            this.trackBar1.TickFrequency = 16;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged_1);
            //
            // chkStartWithWindows
            //
            this.chkStartWithWindows.AutoSize = true;
            this.chkStartWithWindows.Location = new System.Drawing.Point(400, 100);
            this.chkStartWithWindows.Name = "chkStartWithWindows";
            this.chkStartWithWindows.Text = "Start with Windows";
            this.chkStartWithWindows.CheckedChanged += new System.EventHandler((s, e) =>
            {
                if (_updatingStartCheck) return;
                if (chkStartWithWindows.Checked) AutoStart.Enable(); else AutoStart.Disable();
            });
            //
            // panel4 (log)
            //
            this.panel4.Controls.Add(this.polelogow);
            this.panel4.Controls.Add(this.label2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(16, 0, 16, 16);
            //
            // label2
            //
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(608, 22);
            this.label2.Text = "Log";
            //
            // polelogow (log box)
            //
            this.polelogow.BackColor = System.Drawing.Color.White;
            this.polelogow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.polelogow.Name = "polelogow";
            this.polelogow.ReadOnly = true;
            this.polelogow.Text = "";
            //
            // Form1
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(820, 520);
            this.Controls.Add(this.pnlFormLoader);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sim Gauges";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.pnlFormLoader.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
