using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SELNOTO;

[DesignerGenerated()]
public class frmUSB : Form
{
    public frmUSB()
    {
        Load += new EventHandler(frmUSB_Load);
        FormClosed += new FormClosedEventHandler(frmUSB_FormClosed);

        INVIATO[0, 0] = 15;
        INVIATO[0, 1] = 2;
        INVIATO[0, 2] = 0;
        INVIATO[0, 3] = 0;
        INVIATO[0, 4] = 0;
        INVIATO[0, 5] = 0;
        INVIATO[0, 6] = 0;
        INVIATO[0, 7] = 0;
        INVIATO[1, 0] = 15;
        INVIATO[1, 1] = 3;
        INVIATO[1, 2] = 0;
        INVIATO[1, 3] = 0;
        INVIATO[1, 4] = 0;
        INVIATO[1, 5] = 0;
        INVIATO[1, 6] = 0;
        INVIATO[1, 7] = 0;
        INVIATO[2, 0] = 15;
        INVIATO[2, 1] = 1;
        INVIATO[2, 2] = 0;
        INVIATO[2, 3] = 0;
        INVIATO[2, 4] = 0;
        INVIATO[2, 5] = 0;
        INVIATO[2, 6] = 0;
        INVIATO[2, 7] = 0;
        INVIATO[3, 0] = 15;
        INVIATO[3, 1] = 21;
        INVIATO[3, 3] = 0;
        INVIATO[3, 4] = 0;
        INVIATO[3, 5] = 0;
        INVIATO[3, 6] = 0;
        INVIATO[3, 7] = 0;
        INVIATO[4, 0] = 15;
        INVIATO[4, 1] = 11;
        INVIATO[4, 3] = 0;
        INVIATO[4, 4] = 0;
        INVIATO[4, 5] = 0;
        INVIATO[4, 6] = 0;
        INVIATO[4, 7] = 0;
        INVIATO[5, 0] = 15;
        INVIATO[5, 1] = 21;
        INVIATO[5, 3] = 0;
        INVIATO[5, 4] = 0;
        INVIATO[5, 5] = 0;
        INVIATO[5, 6] = 1;
        INVIATO[5, 7] = 0;
        INVIATO[6, 0] = 15;
        INVIATO[6, 1] = 11;
        INVIATO[6, 3] = 0;
        INVIATO[6, 4] = 0;
        INVIATO[6, 5] = 0;
        INVIATO[6, 6] = 64;
        INVIATO[6, 7] = 0;
        INVIATO[7, 0] = 15;
        INVIATO[7, 1] = 4;
        INVIATO[7, 2] = 0;
        INVIATO[7, 3] = 0;
        INVIATO[7, 4] = 0;
        INVIATO[7, 5] = 0;
        INVIATO[7, 6] = 0;
        INVIATO[7, 7] = 0;
        InitializeComponent();
    }

    private List<int> USBHandles = new List<int>();

    [AccessedThroughProperty("StatusStrip1")]
    private StatusStrip _StatusStrip1;

    private const int VendorID = 1240;
    private int ProductID = 59199;
    private const int BufferInSize = 64;
    private const int BufferOutSize = 64;
    private byte[] BufferIn = new byte[65];
    private byte[] BufferOut = new byte[65];
    private int N_RIGHE;

    [AccessedThroughProperty("Panel1")]
    private Panel _Panel1;
    private bool CONNESSO;

    [AccessedThroughProperty("Timer1")]
    private Timer _Timer1;
    private byte[,] INVIATO = new byte[8, 8];
    private List<uint> DATI = new List<uint>();
    private int CONTATORE = 0;
    private int INDEX = 0;
    private int INDICE = 0;
    private bool FILE_LOADED = false;
    private int N_BLOCCHI;
    private long INDIRIZZO;
    private long INDIRIZZO2;
    private int N_BYTES;
    private int BL_START_ADDRESS;
    private int BL_START_ADDR_LOW;
    private int BL_START_ADDR_HI;
    private int FW_START_ADDRESS;
    private int FW_START_ADDR_LOW;
    private int FW_START_ADDR_HI;
    private long MEMORY_CAP;
    private bool PROGRAMMED = false;
    private int ERRORE = 0;
    private string ERRORE_TXT = "";
    private bool CONNECTED = false;

    [AccessedThroughProperty("ToolStripStatusLabel1")]
    private ToolStripStatusLabel _ToolStripStatusLabel1;

    [AccessedThroughProperty("ToolStripStatusLabel2")]
    private ToolStripStatusLabel _ToolStripStatusLabel2;

    [AccessedThroughProperty("UPPER_BTN")]
    private Button _UPPER_BTN;

    [AccessedThroughProperty("Timer3")]
    private Timer _Timer3;

    [AccessedThroughProperty("TS_LBL")]
    private ToolStripStatusLabel _TS_LBL;
    private int DEVICE_ID;
    private int PRODUCT_CODE;
    private double HW_VERSION;
    private double FW_VERSION;
    private string DEVICE_NAME;
    private string[] DEVICES = new string[65536];
    private string[] PRODUCTS = new string[256];

    [AccessedThroughProperty("RECONNECT_BTN")]
    private Button _RECONNECT_BTN;

    [AccessedThroughProperty("ProgressBar1")]
    private ProgressBar _ProgressBar1;

    [AccessedThroughProperty("DgV1")]
    private DataGridView _DgV1;

    [AccessedThroughProperty("NAMES")]
    private DataGridViewTextBoxColumn _NAMES;

    [AccessedThroughProperty("DEVICE_COL")]
    private DataGridViewTextBoxColumn _DEVICE_COL;

    [AccessedThroughProperty("FW_INFO_COL")]
    private DataGridViewTextBoxColumn _FW_INFO_COL;

    [AccessedThroughProperty("START_TMR")]
    private Timer _START_TMR;

    [AccessedThroughProperty("ToolStripStatusLabel3")]
    private ToolStripStatusLabel _ToolStripStatusLabel3;

    [AccessedThroughProperty("message_lbl")]
    private Label _message_lbl;

    [AccessedThroughProperty("LinkLabel1")]
    private LinkLabel _LinkLabel1;

    private void frmUSB_Load(object sender, EventArgs e)
    {
        Form frm = this;
        HIDDLLInterface.ConnectToHID(ref frm);
        PRODUCTS[1] = "G1000";
        PRODUCTS[2] = "GNS530";
        PRODUCTS[3] = "STEAM GAUGES";
        PRODUCTS[4] = "AUDIO PANEL";
        PRODUCTS[5] = "FLIGHT SIM DECK";
        PRODUCTS[255] = "NEW DEVICE";
        DEVICES[0x60] = "PIC 18F4620";
        DEVICES[0x61] = "PIC 18F4610";
        DEVICES[0x62] = "PIC 18F4525";
        DEVICES[0x63] = "PIC 18F4515";
        DEVICES[0x64] = "PIC 18F2620";
        DEVICES[0x65] = "PIC 18F2610";
        DEVICES[0x66] = "PIC 18F2525";
        DEVICES[0x67] = "PIC 18F2515";
        DEVICES[0x74] = "PIC 18F4680";
        DEVICES[0x75] = "PIC 18F4585";
        DEVICES[0x76] = "PIC 18F2680";
        DEVICES[0x77] = "PIC 18F2585";
        DEVICES[0x84] = "PIC 18F4520";
        DEVICES[0x84] = "PIC 18F4523";
        DEVICES[0x85] = "PIC 18F4510";
        DEVICES[0x86] = "PIC 18F4420";
        DEVICES[0x86] = "PIC 18F4423";
        DEVICES[0x87] = "PIC 18F4410";
        DEVICES[0x88] = "PIC 18F2520";
        DEVICES[0x88] = "PIC 18F2523";
        DEVICES[0x89] = "PIC 18F2510";
        DEVICES[0x8A] = "PIC 18F2420";
        DEVICES[0x8A] = "PIC 18F2423";
        DEVICES[0x8B] = "PIC 18F2410";
        DEVICES[0x90] = "PIC 18F4550";
        DEVICES[0x91] = "PIC 18F4455";
        DEVICES[0x92] = "PIC 18F2550";
        DEVICES[0x93] = "PIC 18F2455";
        DEVICES[0xD4] = "PIC 18F4580";
        DEVICES[0xD5] = "PIC 18F4480";
        DEVICES[0xD6] = "PIC 18F2580";
        DEVICES[0xD7] = "PIC 18F2480";
        DEVICES[0x108] = "PIC 18F4321";
        DEVICES[0x109] = "PIC 18F2321";
        DEVICES[0x10A] = "PIC 18F4221";
        DEVICES[0x10B] = "PIC 18F2221";
        DEVICES[0x120] = "PIC 18F4450";
        DEVICES[0x121] = "PIC 18F2450";
        DEVICES[0x138] = "PIC 18F2682";
        DEVICES[0x139] = "PIC 18F2685";
        DEVICES[0x13A] = "PIC 18F4682";
        DEVICES[0x13B] = "PIC 18F4685";
        DEVICES[0x150] = "PIC 18F4553";
        DEVICES[0x151] = "PIC 18F4458";
        DEVICES[0x152] = "PIC 18F2553";
        DEVICES[0x153] = "PIC 18F2458";
        DgV1.Rows.Add("DEVICE uC");
        DgV1.Rows.Add("PRODUCT");
        DgV1.Rows.Add("HW VERSION");
        DgV1.Rows.Add("FW VERSION");
        DgV1.Rows.Add("DEVICE NAME");
        DgV1.ClearSelection();
    }

    private void frmUSB_FormClosed(object sender, FormClosedEventArgs e)
    {
        HIDDLLInterface.DisconnectFromHID();
    }

    public void OnPlugged(int pHandle)
    {
        CONNECTED = true;
        if (! PROGRAMMED)
        {
            if (HIDDLLInterface.hidGetVendorID(pHandle) == VendorID & HIDDLLInterface.hidGetProductID(pHandle) == ProductID)
            {
                USBHandles.Add(pHandle);
                TS_LBL.Text = "SELNOTO BOOTLOADER Connected";
                Timer1.Start();
                UPPER_BTN.Text = "CHOOSE THE FIRMWARE TO LOAD";
                UPPER_BTN.Enabled = true;
                Panel1.Visible = true;
            }
        }
        else
        {
            PROGRAMMED = false;
        }

        UPPER_BTN.BackColor = SystemColors.Control;
    }

    public void OnUnplugged(int pHandle)
    {
        Panel1.Visible = false;
        CONNECTED = false;
        if (HIDDLLInterface.hidGetVendorID(pHandle) == VendorID)
        {
            HIDDLLInterface.hidSetReadNotify(HIDDLLInterface.hidGetHandle(VendorID, ProductID), false);
            USBHandles.Remove(pHandle);
            TS_LBL.Text = "No Device Connected";
            UPPER_BTN.Text = "CONNECT BOARD";
            UPPER_BTN.Enabled = false;
            RECONNECT_BTN.Enabled = false;
            N_BLOCCHI = CONTATORE;
            foreach (DataGridViewRow r in DgV1.Rows)
            {
                r.Cells[1].Value = "";
                r.Cells[2].Value = "";
                r.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            }

            UPPER_BTN.BackColor = SystemColors.Control;
        }
    }

    public void OnChanged()
    {
        foreach (int Handle in USBHandles)
            HIDDLLInterface.hidSetReadNotify(Handle, true);
    }

    public void OnRead(int pHandle)
    {
        if (HIDDLLInterface.hidRead(pHandle, ref BufferIn[0]))
        {
            if (BufferIn[1] == 43 & BufferIn[2] == 1 & BufferIn[4] == 8 & BufferIn[9] == 3 & BufferIn[12] == 4 & BufferIn[15] == 5 & BufferIn[18] == 6 & BufferIn[23] == 7)
            {
                if (INDEX == 0)
                {
                    MEMORY_CAP = BufferIn[8] * 16777216 + BufferIn[7] * 65536 + BufferIn[6] * 256 + BufferIn[5];
                    BL_START_ADDR_HI = BufferIn[20];
                    BL_START_ADDR_LOW = BufferIn[19];
                    BL_START_ADDRESS = (BL_START_ADDR_HI << 8) + BL_START_ADDR_LOW;
                    FW_START_ADDR_HI = BL_START_ADDRESS >> 1 >> 8;
                    FW_START_ADDR_LOW = (BL_START_ADDRESS >> 1) & 0xFF;
                    INDEX += 1;

                    DEVICE_ID = (BufferIn[24] * 256 + BufferIn[25]) >> 5;
                    PRODUCT_CODE = BufferIn[26];
                    HW_VERSION = BufferIn[27];
                    FW_VERSION = BufferIn[28] / 10d;
                    DEVICE_NAME = System.Text.Encoding.ASCII.GetString(BufferIn).Substring(33, 31);
                    DgV1.Rows[0].Cells[1].Value = DEVICES[DEVICE_ID];
                    DgV1.Rows[1].Cells[1].Value = PRODUCTS[PRODUCT_CODE];
                    DgV1.Rows[2].Cells[1].Value = HW_VERSION.ToString();
                    DgV1.Rows[3].Cells[1].Value = FW_VERSION.ToString("00.0");
                    DgV1.Rows[4].Cells[1].Value = DEVICE_NAME;
                    SCRIVI();
                }
            }

            if (BufferIn[1] == INVIATO[INDEX, 0] & BufferIn[2] == INVIATO[INDEX, 1])
            {
                if (INDEX == 1)
                {
                    INDEX += 1;
                }
                else if (INDEX == 2)
                {
                    INDEX += 1;
                    SCRIVI();
                }
                else if (INDEX == 3)
                {
                    INDEX += 1;
                    SCRIVI();
                }
                else if (INDEX == 4)
                {
                    if (CONTATORE - 1 != 0)
                    {
                        CONTATORE -= 1;
                        SCRIVI();
                    }
                    else
                    {
                        INDEX += 1;
                        CONTATORE = 2;
                        SCRIVI();
                    }
                }
                else if (INDEX == 5)
                {
                    INDEX += 1;
                    SCRIVI();
                }
                else if (INDEX == 6)
                {
                    if (CONTATORE - 1 != 0)
                    {
                        CONTATORE -= 2;
                        INDEX += 1;
                        SCRIVI();
                    }
                }
                else
                {
                    INDEX += 1;
                    SCRIVI();
                }
            }
        }
    }

    private void SCRIVI()
    {
        if (INDEX == 0)
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 1)
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 2)
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 3)
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 4)
        {
            if (CONTATORE == N_BLOCCHI)
            {
                for (INDICE = 0; INDICE <= 7; INDICE++)
                    BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
                HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
            }

            var j = N_BLOCCHI - CONTATORE;
            for (INDICE = 0; INDICE <= 63; INDICE++)
                BufferOut[INDICE + 1] = (byte)DATI[INDICE + 64 * j];

            if (j == 0)
            {
                BufferOut[1] = (byte)FW_START_ADDR_LOW;
                BufferOut[2] = 0xEF;
                BufferOut[3] = (byte)FW_START_ADDR_HI;
                BufferOut[4] = 0xF0;
            }

            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 5)
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 6)
        {
            if (CONTATORE == 2)
            {
                for (INDICE = 0; INDICE <= 7; INDICE++)
                    BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
                HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
            }

            for (INDICE = 1; INDICE <= 64; INDICE++)
                BufferOut[INDICE] = 255;
            BufferOut[61] = (byte)DATI[0];
            BufferOut[62] = (byte)DATI[1];
            BufferOut[63] = (byte)DATI[2];
            BufferOut[64] = (byte)DATI[3];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }
        else if (INDEX == 7)
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
            if (RECONNECT_BTN.Enabled != true) Timer3.Start();
        }
        else
        {
            for (INDICE = 0; INDICE <= 7; INDICE++)
                BufferOut[INDICE + 1] = INVIATO[INDEX, INDICE];
            HIDDLLInterface.hidWriteEx(VendorID, ProductID, ref BufferOut[0]);
        }

        ProgressBar1.Value = N_BLOCCHI - CONTATORE;
    }

    private void RECONNECT_BTN_Click(object sender, EventArgs e)
    {
        INDEX = 7;
        SCRIVI();
        FILE_LOADED = false;
    }

    private void UPPER_BTN_Click(object sender, EventArgs e)
    {
        ERRORE = 0;
        ERRORE_TXT = "";
        if (UPPER_BTN.Text == "CHOOSE THE FIRMWARE TO LOAD")
        {
            DATI.Clear();
            var f = new OpenFileDialog();
            f.Title = "Open File Dialog";
            f.InitialDirectory = Directory.GetCurrentDirectory();
            f.Filter = "Firmware files (*.SELNOTO)|*.SELNOTO|All files (*.*)|*.*";
            f.FilterIndex = 1;
            f.RestoreDirectory = true;


            if (f.ShowDialog() == DialogResult.OK)
            {
                FILE_LOADED = true;
                var filename = f.FileName;
                var lines = File.ReadAllLines(filename);
                if (lines.Length == 0 || lines[0].Split(';').Length < 5)
                {
                    ERRORE_TXT = "- Error in .SELNOTO FILE" + "\r\n";
                    ERRORE = 1;
                }
                else
                {
                    var Info = lines[0].Split(';');
                    DgV1.Rows[0].Cells[2].Value = Info[0];
                    DgV1.Rows[1].Cells[2].Value = Info[1];
                    DgV1.Rows[2].Cells[2].Value = Info[2];
                    DgV1.Rows[3].Cells[2].Value = Info[3];
                    DgV1.Rows[4].Cells[2].Value = Info[4];
                    if (DgV1.Rows[1].Cells[1].Value != null)
                    {
                        if (Operators.ConditionalCompareObjectNotEqual(DgV1.Rows[0].Cells[1].Value, DgV1.Rows[0].Cells[2].Value, false))
                        {
                            DgV1.Rows[0].DefaultCellStyle.BackColor = System.Drawing.Color.PaleVioletRed;
                            ERRORE_TXT += "- DEVICE MISMATCH: " + DgV1.Rows[0].Cells[1].Value + " <> " + DgV1.Rows[0].Cells[2].Value + "\r\n";
                            ERRORE = 1;
                        }
                        else
                            DgV1.Rows[0].DefaultCellStyle.BackColor = System.Drawing.Color.PaleGreen;

                        if (Operators.ConditionalCompareObjectNotEqual(DgV1.Rows[1].Cells[1].Value, "NEW DEVICE", false))
                        {

                            if (Operators.ConditionalCompareObjectNotEqual(DgV1.Rows[1].Cells[1].Value, DgV1.Rows[1].Cells[2].Value, false))
                            {
                                DgV1.Rows[1].DefaultCellStyle.BackColor = System.Drawing.Color.PaleVioletRed;
                                ERRORE_TXT += "- PRODUCT MISMATCH: " + DgV1.Rows[1].Cells[1].Value + " <> " + DgV1.Rows[1].Cells[2].Value + "\r\n";
                                ERRORE = 1;
                            }
                            else
                                DgV1.Rows[1].DefaultCellStyle.BackColor = System.Drawing.Color.PaleGreen;

                            if (Operators.ConditionalCompareObjectNotEqual(DgV1.Rows[2].Cells[1].Value, DgV1.Rows[2].Cells[2].Value, false))
                            {
                                DgV1.Rows[2].DefaultCellStyle.BackColor = System.Drawing.Color.PaleVioletRed;
                                ERRORE_TXT += "- HARDWARE MISMATCH: " + DgV1.Rows[2].Cells[1].Value + " <> " + DgV1.Rows[2].Cells[2].Value + "\r\n";
                                ERRORE = 1;
                            }
                            else
                                DgV1.Rows[2].DefaultCellStyle.BackColor = System.Drawing.Color.PaleGreen;

                            if (Operators.ConditionalCompareObjectGreater(DgV1.Rows[3].Cells[1].Value, DgV1.Rows[3].Cells[2].Value, false))
                                DgV1.Rows[3].DefaultCellStyle.BackColor = System.Drawing.Color.DarkOrange;
                            else if (Operators.ConditionalCompareObjectEqual(DgV1.Rows[3].Cells[1].Value, DgV1.Rows[3].Cells[2].Value, false))
                                DgV1.Rows[3].DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
                            else
                                DgV1.Rows[3].DefaultCellStyle.BackColor = System.Drawing.Color.PaleGreen;
                        }
                    }

                    if (ERRORE == 0)
                    {
                        foreach (var RIGA in lines)
                        {
                            if (RIGA.Length == 43)
                                CONVERTI(RIGA);
                        }

                        N_BLOCCHI = (int)Math.Ceiling(DATI.Count / 64d);
                        N_BYTES = DATI.Count;

                        if (N_BLOCCHI * 64 > DATI.Count)
                        {
                            for (var i = DATI.Count; i <= N_BLOCCHI * 64 - 1; i++)
                                DATI.Add(0xFF);
                        }

                        INDIRIZZO = (N_BLOCCHI - 1) * 64;
                        CONTATORE = N_BLOCCHI;
                        INVIATO[3, 2] = (byte)(INDIRIZZO & 0xFF);
                        INVIATO[3, 3] = (byte)((INDIRIZZO >> 8) & 0xFF);
                        INVIATO[3, 4] = (byte)((INDIRIZZO >> 16) & 0xFF);
                        INVIATO[3, 5] = (byte)((INDIRIZZO >> 24) & 0xFF);
                        INVIATO[3, 6] = (byte)(N_BLOCCHI & 0xFF);
                        INVIATO[3, 7] = (byte)((N_BLOCCHI >> 8) & 0xFF);

                        INVIATO[4, 6] = (byte)(N_BYTES & 0xFF);
                        INVIATO[4, 7] = (byte)((N_BYTES >> 8) & 0xFF);


                        INDIRIZZO2 = BL_START_ADDRESS - 64;
                        INVIATO[5, 2] = (byte)(INDIRIZZO2 & 0xFF);
                        INVIATO[5, 3] = (byte)((INDIRIZZO2 >> 8) & 0xFF);
                        INVIATO[5, 4] = (byte)((INDIRIZZO2 >> 16) & 0xFF);
                        INVIATO[5, 5] = (byte)((INDIRIZZO2 >> 24) & 0xFF);
                        INVIATO[6, 2] = (byte)(INDIRIZZO2 & 0xFF);
                        INVIATO[6, 3] = (byte)((INDIRIZZO2 >> 8) & 0xFF);
                        INVIATO[6, 4] = (byte)((INDIRIZZO2 >> 16) & 0xFF);
                        INVIATO[6, 5] = (byte)((INDIRIZZO2 >> 24) & 0xFF);

                        if (N_BLOCCHI * 64 > INDIRIZZO2)
                            Interaction.MsgBox("Firmware too big, LOADING ABORTED, Please try again with another firmware");
                        else
                        {
                            UPPER_BTN.Text = "PROGRAM BOARD";
                            ProgressBar1.Value = 0;
                            ProgressBar1.Maximum = N_BLOCCHI;
                            RECONNECT_BTN.Enabled = true;
                        }
                    }
                }
            }
        }
        else if (UPPER_BTN.Text == "PROGRAM BOARD")
        {
            var DumpDATA = true;
            if (UPPER_BTN.BackColor == System.Drawing.Color.DarkOrange)
            {
                var answer = MessageBox.Show("Are you sure you want to downgrade your device?", "SELNOTO - DEVICES UPDATE SW", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (answer == DialogResult.Yes)
                    DumpDATA = true;
                else
                    DumpDATA = false;
            }
            else if (UPPER_BTN.BackColor == System.Drawing.Color.LightCyan)
            {
                var answer = MessageBox.Show("Your device has this firmware version already installed. Do you want to reinstall?", "SELNOTO - DEVICES UPDATE SW", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (answer == DialogResult.Yes)
                    DumpDATA = true;
                else
                    DumpDATA = false;
            }

            if (DumpDATA)
            {
                RECONNECT_BTN.Enabled = false;
                UPPER_BTN.Enabled = false;
                FILE_LOADED = false;
                PROGRAMMED = true;
                CONTATORE = N_BLOCCHI;
                SCRIVI();
            }
        }

        if (ERRORE_TXT.Length != 0)
        {
            ERRORE_TXT += "\r\n" + "Please try again with another firmware";
            Interaction.MsgBox(ERRORE_TXT, MsgBoxStyle.OkOnly);
        }
        else
            UPPER_BTN.BackColor = DgV1.Rows[3].DefaultCellStyle.BackColor;
    }

    private void CONVERTI(string s)
    {
        for (var q = 0; q <= 15; q++)
            DATI.Add(Convert.ToByte(s.Substring(9 + q * 2, 2), 16));
    }

    private void Timer1_Tick(object sender, EventArgs e)
    {
        INDEX = 0;
        SCRIVI();
        Timer1.Stop();
    }

    private void Timer3_Tick(object sender, EventArgs e)
    {
        Timer3.Stop();
        ProgressBar1.Value = 0;
        Interaction.MsgBox("Firmware update successful!", MsgBoxStyle.OkOnly);
        Panel1.Visible = false;
    }


    private void START_TMR_Tick(object sender, EventArgs e)
    {
        START_TMR.Enabled = false;
        if (CONNECTED & DgV1.Rows[0].Cells[1].Value == null)
            UPPER_BTN.Enabled = false;
    }


    private void ToolStripStatusLabel2_Click(object sender, EventArgs e)
    {
        Process.Start(ToolStripStatusLabel2.Text);
    }


    private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        Process.Start(string.Format("mailto:{0}", "support@cockpitparts.example"));
    }


    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components is not null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    private IContainer components;

    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var DataGridViewCellStyle1 = new DataGridViewCellStyle();
        var DataGridViewCellStyle2 = new DataGridViewCellStyle();
        var DataGridViewCellStyle3 = new DataGridViewCellStyle();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUSB));
        RECONNECT_BTN = new Button();
        StatusStrip1 = new StatusStrip();
        TS_LBL = new ToolStripStatusLabel();
        ToolStripStatusLabel1 = new ToolStripStatusLabel();
        ToolStripStatusLabel3 = new ToolStripStatusLabel();
        ToolStripStatusLabel2 = new ToolStripStatusLabel();
        Panel1 = new Panel();
        DgV1 = new DataGridView();
        NAMES = new DataGridViewTextBoxColumn();
        DEVICE_COL = new DataGridViewTextBoxColumn();
        FW_INFO_COL = new DataGridViewTextBoxColumn();
        ProgressBar1 = new ProgressBar();
        UPPER_BTN = new Button();
        Timer1 = new Timer(components);
        Timer3 = new Timer(components);
        START_TMR = new Timer(components);
        message_lbl = new Label();
        LinkLabel1 = new LinkLabel();
        StatusStrip1.SuspendLayout();
        Panel1.SuspendLayout();
        ((ISupportInitialize)DgV1).BeginInit();
        SuspendLayout();
        // RECONNECT_BTN
        RECONNECT_BTN.Enabled = false;
        RECONNECT_BTN.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        RECONNECT_BTN.Location = new Point(323, 195);
        RECONNECT_BTN.Margin = new Padding(4);
        RECONNECT_BTN.Name = "RECONNECT_BTN";
        RECONNECT_BTN.Size = new Size(296, 134);
        RECONNECT_BTN.TabIndex = 0;
        RECONNECT_BTN.Text = "RECONNECT BOARD";
        RECONNECT_BTN.UseVisualStyleBackColor = true;
        // StatusStrip1
        StatusStrip1.ImageScalingSize = new Size(20, 20);
        StatusStrip1.Items.AddRange(new ToolStripItem[] { TS_LBL, ToolStripStatusLabel1, ToolStripStatusLabel3, ToolStripStatusLabel2 });
        StatusStrip1.Location = new Point(0, 368);
        StatusStrip1.Name = "StatusStrip1";
        StatusStrip1.Padding = new Padding(1, 0, 19, 0);
        StatusStrip1.Size = new Size(632, 25);
        StatusStrip1.SizingGrip = false;
        StatusStrip1.Stretch = false;
        StatusStrip1.TabIndex = 1;
        StatusStrip1.Text = "StatusStrip1";
        // TS_LBL
        TS_LBL.Name = "TS_LBL";
        TS_LBL.Size = new Size(153, 20);
        TS_LBL.Text = "No Device Connected";
        // ToolStripStatusLabel1
        ToolStripStatusLabel1.Name = "ToolStripStatusLabel1";
        ToolStripStatusLabel1.Size = new Size(122, 20);
        ToolStripStatusLabel1.Spring = true;
        // ToolStripStatusLabel3
        ToolStripStatusLabel3.Name = "ToolStripStatusLabel3";
        ToolStripStatusLabel3.Size = new Size(155, 20);
        ToolStripStatusLabel3.Text = "CHECK FOR UPDATES:";
        // ToolStripStatusLabel2
        ToolStripStatusLabel2.IsLink = true;
        ToolStripStatusLabel2.Name = "ToolStripStatusLabel2";
        ToolStripStatusLabel2.Size = new Size(182, 20);
        ToolStripStatusLabel2.Text = "www.cockpitparts.example";
        // Panel1
        Panel1.Controls.Add(DgV1);
        Panel1.Controls.Add(ProgressBar1);
        Panel1.Controls.Add(UPPER_BTN);
        Panel1.Controls.Add(RECONNECT_BTN);
        Panel1.Dock = DockStyle.Fill;
        Panel1.Location = new Point(0, 0);
        Panel1.Margin = new Padding(4);
        Panel1.Name = "Panel1";
        Panel1.Size = new Size(632, 368);
        Panel1.TabIndex = 6;
        Panel1.Visible = false;
        // DgV1
        DgV1.AllowUserToAddRows = false;
        DgV1.AllowUserToDeleteRows = false;
        DgV1.AllowUserToResizeColumns = false;
        DgV1.AllowUserToResizeRows = false;
        DataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DataGridViewCellStyle1.BackColor = SystemColors.Control;
        DataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
        DataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
        DataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
        DataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
        DataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
        DgV1.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
        DgV1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DgV1.Columns.AddRange(new DataGridViewColumn[] { NAMES, DEVICE_COL, FW_INFO_COL });
        DgV1.Enabled = false;
        DgV1.Location = new Point(13, 12);
        DgV1.MultiSelect = false;
        DgV1.Name = "DgV1";
        DgV1.ReadOnly = true;
        DgV1.RowHeadersVisible = false;
        DgV1.RowTemplate.Height = 24;
        DgV1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        DgV1.Size = new Size(606, 176);
        DgV1.TabIndex = 8;
        // NAMES
        NAMES.FillWeight = 106.599f;
        NAMES.HeaderText = "";
        NAMES.Name = "NAMES";
        NAMES.ReadOnly = true;
        NAMES.Resizable = DataGridViewTriState.True;
        NAMES.SortMode = DataGridViewColumnSortMode.NotSortable;
        NAMES.Width = 90;
        // DEVICE_COL
        DEVICE_COL.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        DataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DEVICE_COL.DefaultCellStyle = DataGridViewCellStyle2;
        DEVICE_COL.FillWeight = 96.70051f;
        DEVICE_COL.HeaderText = "DEVICE INFO";
        DEVICE_COL.Name = "DEVICE_COL";
        DEVICE_COL.ReadOnly = true;
        DEVICE_COL.Resizable = DataGridViewTriState.False;
        DEVICE_COL.SortMode = DataGridViewColumnSortMode.NotSortable;
        // FW_INFO_COL
        FW_INFO_COL.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        DataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
        FW_INFO_COL.DefaultCellStyle = DataGridViewCellStyle3;
        FW_INFO_COL.FillWeight = 96.70051f;
        FW_INFO_COL.HeaderText = "NEW FW INFO";
        FW_INFO_COL.Name = "FW_INFO_COL";
        FW_INFO_COL.ReadOnly = true;
        FW_INFO_COL.Resizable = DataGridViewTriState.False;
        FW_INFO_COL.SortMode = DataGridViewColumnSortMode.NotSortable;
        // ProgressBar1
        ProgressBar1.Location = new Point(13, 337);
        ProgressBar1.Name = "ProgressBar1";
        ProgressBar1.Size = new Size(606, 23);
        ProgressBar1.TabIndex = 2;
        // UPPER_BTN
        UPPER_BTN.Enabled = false;
        UPPER_BTN.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
        UPPER_BTN.Location = new Point(13, 195);
        UPPER_BTN.Margin = new Padding(4);
        UPPER_BTN.Name = "UPPER_BTN";
        UPPER_BTN.Size = new Size(296, 134);
        UPPER_BTN.TabIndex = 1;
        UPPER_BTN.Text = "CONNECT BOARD";
        UPPER_BTN.UseVisualStyleBackColor = true;
        // Timer1
        Timer1.Interval = 300;
        // Timer3
        Timer3.Interval = 500;
        // START_TMR
        START_TMR.Enabled = true;
        // message_lbl
        message_lbl.Font = new Font("Microsoft Sans Serif", 10.8f, FontStyle.Bold, GraphicsUnit.Point, 0);
        message_lbl.Location = new Point(0, 0);
        message_lbl.Name = "message_lbl";
        message_lbl.Size = new Size(632, 365);
        message_lbl.TabIndex = 7;
        message_lbl.Text = resources.GetString("message_lbl.Text");
        message_lbl.TextAlign = ContentAlignment.MiddleCenter;
        // LinkLabel1
        LinkLabel1.AutoSize = true;
        LinkLabel1.Font = new Font("Microsoft Sans Serif", 10.8f, FontStyle.Bold, GraphicsUnit.Point, 0);
        LinkLabel1.Location = new Point(160, 248);
        LinkLabel1.Name = "LinkLabel1";
        LinkLabel1.Size = new Size(287, 24);
        LinkLabel1.TabIndex = 8;
        LinkLabel1.TabStop = true;
        LinkLabel1.Text = "support@cockpitparts.example";
        // frmUSB
        AutoScaleDimensions = new SizeF(8f, 16f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(632, 393);
        Controls.Add(Panel1);
        Controls.Add(LinkLabel1);
        Controls.Add(StatusStrip1);
        Controls.Add(message_lbl);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon = (Icon)resources.GetObject("$this.Icon");
        Margin = new Padding(4);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "frmUSB";
        RightToLeft = RightToLeft.No;
        Text = "LanvaDex - DEVICES UPDATE SW Vers. 2.0.1";
        StatusStrip1.ResumeLayout(false);
        StatusStrip1.PerformLayout();
        Panel1.ResumeLayout(false);
        ((ISupportInitialize)DgV1).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    internal virtual StatusStrip StatusStrip1
    {
        get { return _StatusStrip1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _StatusStrip1 = value;
        }
    }

    internal virtual Panel Panel1
    {
        get { return _Panel1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _Panel1 = value;
        }
    }

    internal virtual Timer Timer1
    {
        get { return _Timer1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            EventHandler withEventClauseLocalVar = new EventHandler(Timer1_Tick);
            if (_Timer1 is not null)
                _Timer1.Tick -= withEventClauseLocalVar;
            _Timer1 = value;
            if (_Timer1 is not null)
                _Timer1.Tick += withEventClauseLocalVar;
        }
    }

    internal virtual ToolStripStatusLabel ToolStripStatusLabel1
    {
        get { return _ToolStripStatusLabel1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _ToolStripStatusLabel1 = value;
        }
    }

    internal virtual ToolStripStatusLabel ToolStripStatusLabel2
    {
        get { return _ToolStripStatusLabel2; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            EventHandler withEventClauseLocalVar = new EventHandler(ToolStripStatusLabel2_Click);
            if (_ToolStripStatusLabel2 is not null)
                _ToolStripStatusLabel2.Click -= withEventClauseLocalVar;
            _ToolStripStatusLabel2 = value;
            if (_ToolStripStatusLabel2 is not null)
                _ToolStripStatusLabel2.Click += withEventClauseLocalVar;
        }
    }

    internal virtual Button UPPER_BTN
    {
        get { return _UPPER_BTN; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            EventHandler withEventClauseLocalVar = new EventHandler(UPPER_BTN_Click);
            if (_UPPER_BTN is not null)
                _UPPER_BTN.Click -= withEventClauseLocalVar;
            _UPPER_BTN = value;
            if (_UPPER_BTN is not null)
                _UPPER_BTN.Click += withEventClauseLocalVar;
        }
    }


    internal virtual Timer Timer3
    {
        get { return _Timer3; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            EventHandler withEventClauseLocalVar = new EventHandler(Timer3_Tick);
            if (_Timer3 is not null)
                _Timer3.Tick -= withEventClauseLocalVar;
            _Timer3 = value;
            if (_Timer3 is not null)
                _Timer3.Tick += withEventClauseLocalVar;
        }
    }

    internal virtual ToolStripStatusLabel TS_LBL
    {
        get { return _TS_LBL; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _TS_LBL = value;
        }
    }

    internal virtual Button RECONNECT_BTN
    {
        get { return _RECONNECT_BTN; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            EventHandler withEventClauseLocalVar = new EventHandler(RECONNECT_BTN_Click);
            if (_RECONNECT_BTN is not null)
                _RECONNECT_BTN.Click -= withEventClauseLocalVar;
            _RECONNECT_BTN = value;
            if (_RECONNECT_BTN is not null)
                _RECONNECT_BTN.Click += withEventClauseLocalVar;
        }
    }

    internal virtual ProgressBar ProgressBar1
    {
        get { return _ProgressBar1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _ProgressBar1 = value;
        }
    }

    internal virtual DataGridView DgV1
    {
        get { return _DgV1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _DgV1 = value;
        }
    }

    internal virtual DataGridViewTextBoxColumn NAMES
    {
        get { return _NAMES; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _NAMES = value;
        }
    }

    internal virtual DataGridViewTextBoxColumn DEVICE_COL
    {
        get { return _DEVICE_COL; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _DEVICE_COL = value;
        }
    }

    internal virtual DataGridViewTextBoxColumn FW_INFO_COL
    {
        get { return _FW_INFO_COL; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _FW_INFO_COL = value;
        }
    }

    internal virtual Timer START_TMR
    {
        get { return _START_TMR; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            EventHandler withEventClauseLocalVar = new EventHandler(START_TMR_Tick);
            if (_START_TMR is not null)
                _START_TMR.Tick -= withEventClauseLocalVar;
            _START_TMR = value;
            if (_START_TMR is not null)
                _START_TMR.Tick += withEventClauseLocalVar;
        }
    }

    internal virtual ToolStripStatusLabel ToolStripStatusLabel3
    {
        get { return _ToolStripStatusLabel3; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _ToolStripStatusLabel3 = value;
        }
    }

    internal virtual Label message_lbl
    {
        get { return _message_lbl; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _message_lbl = value;
        }
    }

    internal virtual LinkLabel LinkLabel1
    {
        get { return _LinkLabel1; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            LinkLabelLinkClickedEventHandler withEventClauseLocalVar = new LinkLabelLinkClickedEventHandler(LinkLabel1_LinkClicked);
            if (_LinkLabel1 is not null)
                _LinkLabel1.LinkClicked -= withEventClauseLocalVar;
            _LinkLabel1 = value;
            if (_LinkLabel1 is not null)
                _LinkLabel1.LinkClicked += withEventClauseLocalVar;
        }
    }
}
