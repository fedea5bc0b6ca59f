/*
 * Holds the serial link to the bootloader, loads a hex-text firmware file into a byte list and
 * streams it as 260-byte frames on a background thread. WczytajPlik fills Bufor, OpenPort opens
 * the link, and Program starts ProgramThread. ProgramThread sends "<" and then, for each frame,
 * waits in PortWrite2 for the '#' that portReceiver records in stan. The fields stan, rx and
 * stopPrograming are shared between threads. Status, progress and completion go out through
 * events, and each return from ProgramThread closes the port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace BTProg
{
    class CBtPort
    {
        /// <summary>
        /// Frame layout: byte 0 is the last-frame flag, byte 1 is zero, byte 2 is the page number,
        /// bytes 3 to 258 hold 256 data bytes and byte 259 is the '@' terminator.
        /// </summary>
        private const int rozmiar = 260;
        public delegate void InfoHandler(string msg1,string msg2,string msg3);
        public delegate void StatusHandler(string msg);
        public delegate void ProgressHandler();
        public delegate void ProgrammingFinishedHandler(bool error);

        /// <summary>
        /// Next write index into dane; it starts at 3, just past the header, and goes back to 3
        /// after each frame.
        /// </summary>
        int LiczbaSlow = 3;
        SerialPort BtCom;
        /// <summary>
        /// Last character read by portReceiver; PortWrite2 sets it back to 3 before each frame.
        /// </summary>
        static int rx = 3;
        /// <summary>
        /// Single frame buffer refilled with 255 after each frame, so unused data bytes in the
        /// final frame are sent as 255.
        /// </summary>
        static byte[] dane = new byte[rozmiar];
        /// <summary>
        /// Handshake state: portReceiver on the serial thread sets 1 after '#' and 2 after '!', and
        /// PortWrite2 waits on it and resets it to 0 after each frame; Program resets it before each
        /// run.
        /// </summary>
        byte stan;
        /// <summary>
        /// Page number of the next frame; it is stored in one byte through Convert.ToByte, which
        /// accepts only 0 to 255, and it is reset to 0 before and after a run.
        /// </summary>
        int strona;
        string linia = "0";
        string lsb;
        string msb;
        public bool bProgramowac = false;
        /// <summary>
        /// Firmware bytes in send order, two per file line, low byte first.
        /// </summary>
        List<byte> Bufor= new List<byte>();
        /// <summary>
        /// Set from the UI thread and polled by ProgramThread between steps; once the thread sees
        /// it set, it reports an error finish and closes the port.
        /// </summary>
        private bool stopPrograming = false;
        /// <summary>
        /// Pause in milliseconds before each frame is written.
        /// </summary>
        int programDelay = 600;

        public bool StopPrograming
        {
            set { stopPrograming = value; }
        }

        public int Delay
        {
            get {return programDelay;}
            set { programDelay = value; }
        }

        public CBtPort()
        {            
        }

        /// <summary>
        /// Closes the port if it is still open when the object is finalized.
        /// </summary>
        ~CBtPort() //destruktor
        {
            if (BtCom != null && BtCom.IsOpen == true)
            {
                ClosePort();
            }
        }

        public event StatusHandler StatusEvent;

        public event InfoHandler InfoEvent;

        public event ProgressHandler ProgressEvent;

        public event ProgrammingFinishedHandler ProgrammingFinishedEvent;

        /// <summary>
        /// Number of loaded bytes; zero means no file is loaded yet.
        /// </summary>
        public int GetBufor
        {
            get {return Bufor.Count;}
        }

        /// <summary>
        /// Opens at 115200 baud, 8 data bits, no parity and one stop bit, with 7-second read and
        /// write timeouts. It returns true on success; on failure it shows the exception message
        /// and returns false. The receive handler is attached only after Open succeeds.
        /// </summary>
        public bool OpenPort(string nrport)
        {
            BtCom = new SerialPort(nrport, 115200, Parity.None, 8, StopBits.One);
            try
            {
                BtCom.Open();
                BtCom.DataReceived += new SerialDataReceivedEventHandler(portReceiver);
                // Mono never raises DataReceived, so there a background thread polls the port.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    new Thread(MonoReader) { IsBackground = true }.Start(BtCom);
                }
                BtCom.WriteTimeout = 7000;
                BtCom.ReadTimeout = 7000;
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Port error: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

        /// <summary>
        /// Used on Mono only: calls portReceiver while bytes are waiting on the given port, and
        /// ends once that port is closed or BtCom no longer holds it.
        /// </summary>
        private void MonoReader(object otwarty)
        {
            SerialPort com = (SerialPort)otwarty;
            try
            {
                while (BtCom == com && com.IsOpen)
                {
                    if (com.BytesToRead > 0)
                    {
                        portReceiver(com, null);
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 1 after writing and -1 if the write fails, e.g. passes the WriteTimeout or finds
        /// the port already closed by the other thread.
        /// </summary>
        public int PortWrite(string d)
        {
            try
            {
                BtCom.Write(d);
            }
            catch (Exception)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Busy-waits until portReceiver sets stan to 1. It returns -1 if stan becomes 2, or once
        /// the Seconds part of the elapsed time passes 15; the clock is read only once in every 21
        /// passes of the loop.
        /// </summary>
        public int PortWrite2(byte[] d)
        {
            DateTime dataInitial = DateTime.UtcNow;
            int timeout = 0;
            DateTime dataLast;
            while (stan != 1) //stan 2 - nie ma sie z czym polaczyc
            {

                if (stan == 2)
                {
                    return -1;
                }
                timeout++;
                if (timeout > 20)
                {
                    timeout = 0;
                    dataLast = DateTime.UtcNow;
                    if ((dataLast - dataInitial).Seconds > 15)
                    {
                        return -1;
                    }
                }
            }

            // An empty array is not written but still returns 1, leaving stan and rx unchanged.
            if (d.Length != 0)
            {
                rx = 3;
                // Cleared before the write, so a '#' sent in reply to this frame is not
                // overwritten afterwards.
                stan = 0;
                try
                {
                    BtCom.Write(d, 0, d.Length);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
            return 1;
        }

        /// <summary>
        /// Runs on its own thread. A frame is sent when 256 data bytes are collected or the last
        /// byte is reached; e.g. 600 bytes give pages 0 and 1 with 256 bytes each, then page 2 with
        /// 88 bytes, flag 1 and 168 bytes of 255.
        /// </summary>
        public void ProgramThread()
        {
            int error;
            bool prog_error = false;
            // The first frame goes out only after portReceiver sees '#' following this "<".
            error = PortWrite("<");
            if (error < 0)
            {
                MessageBox.Show("Programming Initialization Error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                StatusEvent("Error");
                strona = 0;
                ClosePort();
                ProgrammingFinishedEvent(true); //error - podaj informacje ze blad wystapil
                return;
            }

            if (stopPrograming==true)
            {                
                ProgrammingFinishedEvent(true);
                ClosePort();
                return;
            }

            // One-second pause after "<" before the first frame; the stop flag is checked on both
            // sides of it.
            Thread.Sleep(1000);
            if (stopPrograming == true)
            {
                ProgrammingFinishedEvent(true);
                ClosePort();
                return;
            }

            for (int z = 0; z < rozmiar; z++)
            {
                dane[z] = 255;
            }
            bool firstRun = true;

            for (int i = 0; i < Bufor.Count; i++)
            {
                dane[LiczbaSlow] = Bufor[i]; 
                LiczbaSlow++;
                // The index reaches 259 once dane[258], the 256th data byte, is filled.
                if (LiczbaSlow == 259 || (i==Bufor.Count-1))
                {                  
                    LiczbaSlow = 3;
                    dane[0] = 0;
                    dane[1] = 0;

                    if (i == Bufor.Count - 1)
                    {
                        dane[0] = 1; //last frame detection in main program                        
                    }                   

                    dane[2] = Convert.ToByte(strona);
                    dane[259] = Convert.ToByte('@');
                    strona++;
                    Thread.Sleep(programDelay); //for slower Bootload programs - bigger delay                    

                    if (stopPrograming == true)
                    {
                        ProgrammingFinishedEvent(true);
                        ClosePort();
                        return;
                    }

                    // Blocks until the device signals it is ready for this frame, or fails.
                    error = PortWrite2(dane);
                    if (error < 0)
                    {
                        // A failure on the very first frame gets a hint about bootloader mode.
                        if (firstRun)
                        {
                            MessageBox.Show("Programming Error! \n Check if the device is in Bootloader Mode.","Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            MessageBox.Show("Programming Error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }                        
                        StatusEvent("Error !");
                        prog_error=true;
                        // Leaves the loop with prog_error set, so the code after it still resets
                        // the counters, closes the port and reports an error finish.
                        break;
                    }
                    for (int z = 0; z < rozmiar; z++)
                    {
                        dane[z] = 255;
                    }
                    firstRun = false;
                    ProgressEvent(); //progressbar +1
                }
                if (stopPrograming == true)
                {                    
                    ProgrammingFinishedEvent(true);
                    ClosePort();
                    return;
                }
            }

            // Resets the counters so the next run starts at page 0 and index 3.
            LiczbaSlow = 3;
            strona = 0;
            ClosePort();
            ProgrammingFinishedEvent(prog_error);
        }
        
        /// <summary>
        /// Called on the UI thread. It returns right after starting ProgramThread; when the port is
        /// not open, it instead shows a message, sets the status and closes the port without
        /// starting the thread.
        /// </summary>
        public void Program()
        {
            if (BtCom.IsOpen == false)
            {
                MessageBox.Show("Virtual Port Error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                StatusEvent("Error!");
                LiczbaSlow = 3;
                strona = 0;
                ClosePort();
            }                
            else
            {
                LiczbaSlow = 3;
                strona = 0;
                stan = 0;
                StatusEvent("Programing...");
                Thread Watek1 = new Thread(new ThreadStart(ProgramThread));
                Watek1.Start();
            }                                  
        }

        /// <summary>
        /// Clears Form1's connected flag, detaches the receive handler and closes the port,
        /// ignoring any exception; BtCom is then set to null, so a second call does nothing.
        /// </summary>
        public void ClosePort()
        {
            if (BtCom!=null)
            {
                try
                {
                    Form1.blStanPortu = false;
                    BtCom.DataReceived -= new SerialDataReceivedEventHandler(portReceiver);
                    BtCom.Close();
                }
                catch (Exception)
                {
                }
                BtCom = null;
            } 
        }

        /// <summary>
        /// Runs on the serial port's receive thread and reads one character per event, pausing 100
        /// ms before acting on it. '#' marks the device ready. '!' makes a waiting PortWrite2
        /// return -1 and resets the form. '&gt;' reports success, answers "&lt;" and closes the
        /// port. Other characters are ignored.
        /// </summary>
        private void portReceiver(object sender, SerialDataReceivedEventArgs e)
        {
            rx = BtCom.ReadChar();
            Thread.Sleep(100);
            switch (rx)
            {
                case '#':
                    stan = 1;
                    break;
                case '!':
                    stan = 2;
                    MessageBox.Show("Error. Please restart program and EL12", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    StatusEvent("Port error");
                    ClosePort();
                    break;   
                case '>':
                    StatusEvent("Success");
                    try
                    {
                        PortWrite("<");
                    }
                    catch (TimeoutException)
                    {                        
                        
                    }                    
                    ClosePort();
                    break;
                case '\"':
                    break;
            }
        }

        /// <summary>
        /// For each line of at least 11 characters, the hex pair at index 7-8 becomes the high byte
        /// and the pair at 9-10 the low byte, added low first; e.g. "12AB" at those positions adds
        /// 0xAB, then 0x12.
        /// </summary>
        public void WczytajPlik(string lokalizacja)
        {
            // Cleared first, so loading replaces any earlier file. On an exception the message is
            // shown, Bufor is emptied so no partial image can be programmed, and neither
            // StatusEvent nor InfoEvent is raised.
            Bufor.Clear();
            try
            {
                using (StreamReader sr = new StreamReader(lokalizacja))
                {
                    while ((linia = sr.ReadLine()) != null)
                    {
                        if (linia.Length >= 11)
                        {
                            msb = linia.Substring(7, 2);
                            lsb = linia.Substring(9, 2);
                            Bufor.Add(Convert.ToByte(lsb, 16));
                            Bufor.Add(Convert.ToByte(msb, 16));
                        }
                    }
                }
                StatusEvent("File Loaded");                
                // The page count shown is the number of frames, 256 data bytes each, rounded up,
                // e.g. 600 bytes gives 3.
                int strony = (Bufor.Count + 255) / 256;                
                InfoEvent(lokalizacja, Bufor.Count.ToString(), strony.ToString());
            }

            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                Bufor.Clear();
            }
        }
    }
}
