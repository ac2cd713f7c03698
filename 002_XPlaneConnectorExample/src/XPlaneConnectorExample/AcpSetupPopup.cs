/*
 * Builds a fixed-size window in code, with a heading, a block of step-by-step instructions, a
 * "Don't show this again" check box and an OK button. The OK button's click handler is the only
 * logic. When the box is ticked, it stores a dismissal flag in the application's user settings and
 * saves it. In every case it then closes the form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace XPlaneConnectorExample
{
    /// <summary>
    /// One-time dialog shown on first launch when ACP hardware is detected.
    /// Explains all required setup steps so the user doesn't have to hunt for documentation.
    /// </summary>
    public class AcpSetupPopup : Form
    {
        public AcpSetupPopup()
        {
            // All controls are created here at construction, so the form is complete before it is
            // shown.
            BuildUI();
        }

        private void BuildUI()
        {
            this.Text = "ACP Setup — First Run";
            this.Size = new Size(540, 420);
            // The fixed border and the missing maximize and minimize boxes keep the absolute
            // control positions below valid. CenterParent places the form over its owner when it
            // is shown as a dialog.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.BackColor = Color.WhiteSmoke;

            Label lblTitle = new Label
            {
                Text = "Audio Control Panel (ACP) detected",
                Location = new Point(16, 14),
                Size = new Size(500, 28),
                Font = new Font("Segoe UI", 13F, FontStyle.Bold),
                ForeColor = Color.SteelBlue
            };
            this.Controls.Add(lblTitle);

            // AutoSize is off, so the instructions must fit the 500x270 area or they are clipped.
            Label lblBody = new Label
            {
                Text =
                    "To connect your ACP panel, follow these steps:\r\n\r\n" +
                    "1.  Open Device Manager  (Win+X → Device Manager)\r\n" +
                    "2.  Expand  \"Ports (COM & LPT)\"\r\n" +
                    "3.  Plug the ACP USB cable - note the new COM port that appears\r\n" +
                    "4.  In this application open  Hardware → ACP Settings...\r\n" +
                    "     Enable ACP, select the port, click  Test connection\r\n" +
                    "5.  Click Save and restart the application\r\n" +
                    "     The ACP will connect automatically on next start\r\n\r\n" +
                    "Important: always use the same physical USB slot for the ACP cable.\r\n" +
                    "If you move it to a different port, open ACP Settings and re-select.",
                Location = new Point(16, 50),
                Size = new Size(500, 270),
                Font = new Font("Segoe UI", 9.5F)
            };
            this.Controls.Add(lblBody);

            CheckBox chkDismiss = new CheckBox
            {
                Text = "Don't show this again",
                Location = new Point(16, 330),
                AutoSize = true,
                Font = new Font("Segoe UI", 9F)
            };
            this.Controls.Add(chkDismiss);

            Button btnOk = new Button
            {
                Text = "OK",
                Location = new Point(434, 325),
                Width = 80,
                Height = 30,
                Font = new Font("Segoe UI", 9F),
                DialogResult = DialogResult.OK
            };
            btnOk.Click += (s, e) =>
            {
                // An unticked box leaves the stored setting unchanged.
                if (chkDismiss.Checked)
                {
                    RalleRel.Properties.Settings.Default.AcpSetupPromptDismissed = true;
                    // Save persists the flag; without it the change would be lost when the
                    // application exits.
                    RalleRel.Properties.Settings.Default.Save();
                }
                Close();
            };
            this.Controls.Add(btnOk);
            // Pressing Enter clicks this button, so it runs the same save-and-close handler.
            this.AcceptButton = btnOk;
        }
    }
}
