/*
 * Main window that drives the firmware upload: the user picks a serial port, connects, loads a
 * .rom file and starts programming through a single CBtPort instance. CBtPort reports file
 * details, status text, per-frame progress and completion through events. Those raised from its
 * worker or serial threads are marshalled to the UI thread with BeginInvoke before controls are
 * touched. ResetProgram returns the form to the disconnected state and closes the port, and it
 * runs after each finished run, a refused connection, a disconnect and a "Port error" status.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;


namespace BTProg
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Created once in the constructor and reused for every connection; OpenPort builds a new
        /// SerialPort inside it each time.
        /// </summary>
        CBtPort port;
        /// <summary>
        /// True while connected; the Connect button uses it to choose between connecting and
        /// disconnecting, and CBtPort.ClosePort clears it too.
        /// </summary>
        public static bool blStanPortu = false;
        delegate void StringAction(string msg);
        /// <summary>
        /// Set while a programming run is active, so FormClosing knows to ask the worker thread to
        /// stop.
        /// </summary>
        bool programming = false;
        public Form1()
        {
            
            InitializeComponent();
            port = new CBtPort();
            // StatPanel is raised only from WczytajPlik during the FileOk handler, on the UI
            // thread; the other three events can come from the programming thread or the serial
            // receive thread, so their handlers check InvokeRequired.
            port.InfoEvent += new CBtPort.InfoHandler(StatPanel);
            port.ProgressEvent += new CBtPort.ProgressHandler(ProgresBarStep);
            port.StatusEvent += new CBtPort.StatusHandler(Status);
            port.ProgrammingFinishedEvent += new CBtPort.ProgrammingFinishedHandler(FinishPrograming);
            CommComboBox.DataSource = ListaPortow();
        }

        private void setStripText(string text)
        {
            StatusStrip.Text = text;
        }

        /// <summary>
        /// Prefixes the text with "Status: ". The exact message "Port error", raised by CBtPort
        /// when the device sends '!', also resets the form; off the UI thread both actions are
        /// queued with BeginInvoke in that order.
        /// </summary>
        public void Status(string msg)
        {
            string mesg = "Status: " + msg;
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringAction(this.setStripText), mesg);
                if(msg == "Port error")
                {
                    this.BeginInvoke(new Action(() => ResetProgram()));
                }
            }
            else
            {
                StatusStrip.Text = mesg;
                if (msg == "Port error")
                {
                    ResetProgram();
                }
            }
        }

        /// <summary>
        /// Fills the file panel from the path, byte count and page count strings passed by
        /// WczytajPlik.
        /// </summary>
        public void StatPanel(string msg1, string msg2, string msg3)
        {
            openedFile.Text = msg1;
            LiczbaStronLabel.Text = "PageCount: " + msg3;
            ByteCountLabel.Text = "ByteCount: " + msg2;
        }

        /// <summary>
        /// OpenPort returns true when the port opened; only then are Open and Program enabled.
        /// </summary>
        private void ConnectButton_Click(object sender, EventArgs e)
        {
            if (blStanPortu)
            {
                MessageBox.Show("Port disconnected.");
                ResetProgram();
            }
            else
            {
                bool connected = port.OpenPort((string)CommComboBox.SelectedItem);
                if(connected)
                {
                    OpenFileButton.Enabled = true;
                    ConnectButton.Text = "Disconnect";
                    ProgramButton.Enabled = true;
                    blStanPortu = true;
                }
                else
                {
                    ResetProgram();
                }
            }
        }

        private void OpenFileButton_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "Rom File|*.rom";
            openFileDialog1.FileName = "EL12";
            openFileDialog1.ShowDialog();
        }

        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            port.WczytajPlik(openFileDialog1.FileName);
            ProgresBar.Minimum = 0;
            ProgresBar.Step = 1;
            // Maximum is the number of frames, 256 data bytes each, rounded up, e.g. 1000 bytes
            // gives 4; the bar then moves one step per frame sent.
            ProgresBar.Maximum = (port.GetBufor + 255) / 256;
        }

        /// <summary>
        /// Runs on the UI thread. The buttons are re-enabled first, but ResetProgram at the end
        /// disables Open and Program again and closes the port, so another run needs a new Connect.
        /// </summary>
        private void FinishProgrammingAction(bool error)
        {
            programming = false;
            ConnectButton.Enabled = true;
            OpenFileButton.Enabled = true;
            ProgramButton.Enabled = true;
            helpButton.Enabled = true;

            if (error)
            {
                Status("Error!");
            }
            else
            {
                Status("Programming Complete");
            }
            ResetProgram();
        }

        private delegate void BoolAction(bool error);

        private void FinishPrograming(bool error)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new BoolAction(this.FinishProgrammingAction), error);
            }
            else
            {
                FinishProgrammingAction(error);
            }
        }

        /// <summary>
        /// A byte count of zero means no file is loaded. The controls stay disabled until
        /// FinishPrograming re-enables them, and Program returns at once because the transfer runs
        /// on its own thread.
        /// </summary>
        private void ProgramButton_Click(object sender, EventArgs e)
        {            
            ProgresBar.Value = 0;
            if (port.GetBufor > 0)
            {
                ConnectButton.Enabled = false;
                OpenFileButton.Enabled = false;
                ProgramButton.Enabled = false;
                helpButton.Enabled = false;
                // Clears a stop request left by an earlier run, since the worker thread ends as
                // soon as it sees the flag set.
                port.StopPrograming = false;
                programming = true;
                port.Program();
            }
            else
            {
                MessageBox.Show("First load the file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            
        }

        private void ProgresBarStep()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => ProgresBar.PerformStep()));
            }
            else
            {
               ProgresBar.PerformStep();
            }
        }

        /// <summary>
        /// COM names longer than five characters are cut to their first five, e.g. "COM123"
        /// becomes "COM12"; other names, such as /dev/ttyUSB0 under Mono, stay whole. The array
        /// becomes the combo box's data source.
        /// </summary>
        private string[] ListaPortow()
        {            
            string[] tableP = SerialPort.GetPortNames();            
            int licznik = 0;
            foreach (string nazwa in tableP)
            {
                if (nazwa.StartsWith("COM") && nazwa.Length > 5)
                {
                    tableP[licznik] = nazwa.Substring(0, 5);
                }
                licznik++;
            }
            return tableP;
        }

        private void ResetProgram()
        {           
            OpenFileButton.Enabled = false;
            ConnectButton.Text = "Connect";
            ProgramButton.Enabled = false;
            blStanPortu = false;
            helpButton.Enabled = true;
            port.ClosePort();            
        }

        /// <summary>
        /// Rebuilds the list on each click, so ports added after start-up appear.
        /// </summary>
        private void CommComboBox_Click(object sender, EventArgs e)
        {
            CommComboBox.DataSource = ListaPortow();
        }

        /// <summary>
        /// The track bar runs from 100 to 1000 in steps of 100 and starts at 600, matching
        /// CBtPort's default; the value is the pause in milliseconds before each frame.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            textBox1.Text = trackBar1.Value.ToString();
            port.Delay = trackBar1.Value;
        }

        /// <summary>
        /// Sets the stop flag and blocks the UI thread for one second, giving the worker thread
        /// time to notice it and close the port.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            //to przerwij programowanie i zamknij port przed zamknieciem programu!
            if (programming == true)
            {
                port.StopPrograming = true;
                Thread.Sleep(1000); //czekaj na rozlaczenie sie
            }
                                  
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            HelpWindow help = new HelpWindow();
            help.ShowDialog();
        }
    }
}
