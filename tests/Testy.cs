/*
 * Tests for BtProg, one for each thing the program does plus the error paths those rest on. They
 * run under mono in Xvfb and drive Form1 as a user does, against the EL12 stand-in from stubs/ on
 * a pseudo-terminal made by socat; private members are reached by reflection. A timer closes every
 * window other than the form under test, MessageBoxes included, and records its text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace BTProg.Tests
{
    /// <summary>
    /// Runs a console harness that drives Form1 through each of its features and error paths, then
    /// prints the pass and fail counts and returns 1 if any test failed. Each test goes through
    /// Test, which clears the shared logs Okna, Statusy, kroki and zakonczony, and afterwards
    /// resets and closes the form and kills the socat process. The device side is a pseudo-terminal
    /// that socat links at Link, with the el12 program under stubs on its other end writing what it
    /// receives to Wyjscie. A WinForms timer calls ZamknijOkna every 100 ms to record and dismiss
    /// extra windows, so modal dialogs the form opens don't block the test thread. Private fields,
    /// methods and events of Form1 and its port object are reached by name through reflection, so
    /// renaming them breaks these tests only at run time.
    /// </summary>
    static class Testy
    {
        /// <summary>
        /// Covers public and non-public, instance and static members, so this one flag set lets
        /// Pole, Wywolaj and Zdarzenie find any member by name.
        /// </summary>
        const BindingFlags Wszystkie = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        const string Link = "/dev/ttyUSB_EL12";
        /// <summary>
        /// Four directories up from the test assembly; stubs/el12 is resolved against it, so moving
        /// the build output changes where the stub is looked for.
        /// </summary>
        static readonly string Korzen = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        static readonly string Katalog = Path.Combine(Path.GetTempPath(), "btprog-testy");
        /// <summary>
        /// Deleted before each stub starts, so the content and length checks only see what the
        /// current run sent.
        /// </summary>
        static readonly string Wyjscie = Path.Combine(Katalog, "el12.bin");
        /// <summary>
        /// Text of each window ZamknijOkna dismissed, in the order seen; tests compare it with
        /// SequenceEqual, so order and count both matter.
        /// </summary>
        static readonly List<string> Okna = new List<string>();
        static readonly List<string> Statusy = new List<string>();
        /// <summary>
        /// Add returns false for a form already handled, so a form whose close is still pending on
        /// a later tick is neither recorded nor closed twice.
        /// </summary>
        static readonly HashSet<Form> Zamkniete = new HashSet<Form>();
        /// <summary>
        /// True only while Start runs Program.Main; the guard then closes Form1 so Application.Run
        /// returns, and at all other times it leaves Form1 open.
        /// </summary>
        static bool zamykajForm1;
        static Form1 forma;
        static Process urzadzenie;
        /// <summary>
        /// kroki counts ProgressEvent raises through Krok, which increments it with Interlocked.
        /// </summary>
        static int kroki, passed, failed;
        /// <summary>
        /// Null until ProgrammingFinishedEvent fires, then the error flag it passed; a clean run
        /// leaves false, while a stopped, refused or silent run leaves true.
        /// </summary>
        static bool? zakonczony;

        /// <summary>
        /// WinForms controls and common dialogs expect a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main()
        {
            Directory.CreateDirectory(Katalog);
            // Ticks run on this thread's message loop, so they fire only while messages are
            // pumped: Application.DoEvents in Czekaj and NowaForma, a modal dialog's loop, or
            // Application.Run in Program.Main.
            System.Windows.Forms.Timer straznik = new System.Windows.Forms.Timer();
            straznik.Interval = 100;
            straznik.Tick += (s, e) => ZamknijOkna();
            straznik.Start();

            // Start is first because it is the only test that runs Program.Main and relies on no
            // earlier Form1 existing.
            Test("Program.Main shows Form1 with its title and icon", Start);
            Test("port list keeps device paths whole, at start and on click", ListaPortow);
            Test("Connect, Disconnect and a port that can't be opened", Polaczenie);
            Test("Open and load a .rom file; a bad hex pair shows its error", WczytajPlik);
            Test("the Delay track bar sets the box and CBtPort.Delay", Opoznienie);
            Test("Program sends every frame and completes", Programowanie);
            Test("Program with no file loaded", BezPliku);
            Test("'!' from the device resets the form", BladUrzadzenia);
            Test("a silent device times out with the bootloader hint", CicheUrzadzenie);
            Test("a run after a stopped one waits for '#' and starts at page 0", Wznowienie);
            Test("closing the window stops a run and closes the port", Zamkniecie);
            Test("Help opens the help window as a dialog", Pomoc);

            Console.WriteLine(passed + " passed, " + failed + " failed");
            return failed == 0 ? 0 : 1;
        }

        static void Start()
        {
            zamykajForm1 = true;
            // Application.Run inside Main blocks until the guard closes Form1, which zamykajForm1
            // allows for this call only.
            typeof(Form1).Assembly.GetType("BTProg.Program").GetMethod("Main", Wszystkie).Invoke(null, null);
            zamykajForm1 = false;
            // The expected text has the shape ZamknijOkna builds for Form1: title, visibility,
            // then icon width.
            Sprawdz(Okna.SequenceEqual(new[] { "BtProg v1.5(beta) visible, icon 16" }), string.Join("|", Okna));
        }

        static void ListaPortow()
        {
            Urzadzenie(65536);
            NowaForma();
            ComboBox combo = Pole<ComboBox>(forma, "CommComboBox");
            Sprawdz(combo.Items.Contains(Link), "at start: " + string.Join(",", combo.Items.Cast<string>()));
            // Killing the stub also deletes Link, so the following click must rescan the ports to
            // drop it; this shows the list is rebuilt on click and not only at start.
            Zatrzymaj();
            // ComboBox has no PerformClick, so its protected OnClick is raised by reflection.
            Wywolaj(combo, "OnClick", EventArgs.Empty);
            Sprawdz(!combo.Items.Contains(Link), "the click did not refresh the list");
            Urzadzenie(65536);
            Wywolaj(combo, "OnClick", EventArgs.Empty);
            Sprawdz(combo.Items.Contains(Link), "after click: " + string.Join(",", combo.Items.Cast<string>()));
        }

        static void Polaczenie()
        {
            Urzadzenie(65536);
            NowaForma();
            Polacz();
            Sprawdz(Pole<Button>(forma, "OpenFileButton").Enabled && Pole<Button>(forma, "ProgramButton").Enabled && Form1.blStanPortu, "not connected");
            // After Polacz the same button reads Disconnect, so this click disconnects and shows
            // one message box.
            Pole<Button>(forma, "ConnectButton").PerformClick();
            Sprawdz(Okna.SequenceEqual(new[] { "Port disconnected." }), string.Join("|", Okna));
            SprawdzReset();
            Zatrzymaj();
            Okna.Clear();
            // With the stub killed and Link gone, opening the port fails, which must show one
            // "Port error: " box and reset the form.
            Pole<Button>(forma, "ConnectButton").PerformClick();
            Sprawdz(Okna.Count == 1 && Okna[0].StartsWith("Port error: "), string.Join("|", Okna));
            SprawdzReset();
        }

        static void WczytajPlik()
        {
            Urzadzenie(65536);
            NowaForma();
            Polacz();
            Pole<Button>(forma, "OpenFileButton").PerformClick();
            OpenFileDialog dialog = Pole<OpenFileDialog>(forma, "openFileDialog1");
            // The single window is the file dialog that Open showed and the guard dismissed.
            Sprawdz(Okna.Count == 1 && dialog.Filter == "Rom File|*.rom" && dialog.FileName == "EL12", "dialog: " + dialog.Filter + " " + dialog.FileName);
            string plik;
            // 300 words give 600 bytes; with 256-byte pages, as 768 bytes for three pages implies,
            // that is PageCount 3.
            byte[] dane = Rom(300, out plik);
            Wczytaj(plik);
            Sprawdz(Statusy.Last() == "Status: File Loaded", "status " + Statusy.LastOrDefault());
            Sprawdz(Pole<TextBox>(forma, "openedFile").Text == plik, "path");
            Sprawdz(Pole<Label>(forma, "ByteCountLabel").Text == "ByteCount: 600", Pole<Label>(forma, "ByteCountLabel").Text);
            Sprawdz(Pole<Label>(forma, "LiczbaStronLabel").Text == "PageCount: 3", Pole<Label>(forma, "LiczbaStronLabel").Text);
            Sprawdz(Pole<ProgressBar>(forma, "ProgresBar").Maximum == 3, "progress bar maximum");
            // Bufor must hold each line's low byte then its high byte, the same order Rom builds
            // its return value in.
            Sprawdz(Pole<List<byte>>(Port, "Bufor").SequenceEqual(dane), "bytes not low first, line by line");

            File.WriteAllText(plik, "000000:12AB\n000001:12ZZ\n");
            string blad = "";
            // The expected message comes from Convert.ToByte itself, so the check doesn't depend
            // on the runtime's wording.
            try { Convert.ToByte("ZZ", 16); } catch (Exception e) { blad = e.Message; }
            Okna.Clear();
            Statusy.Clear();
            Wczytaj(plik);
            Pole<Button>(forma, "ProgramButton").PerformClick();
            // A failed load must leave no file loaded: Program then reports "First load the file."
            // and the status text never changes.
            Sprawdz(Okna.SequenceEqual(new[] { blad, "First load the file." }) && Statusy.Count == 0, string.Join("|", Okna) + " / " + string.Join("|", Statusy));
        }

        static void Opoznienie()
        {
            NowaForma();
            // No stub is started, since this test never connects.
            UstawOpoznienie(100);
            Sprawdz(Pole<TextBox>(forma, "textBox1").Text == "100", "box " + Pole<TextBox>(forma, "textBox1").Text);
            Sprawdz((int)Port.GetType().GetProperty("Delay").GetValue(Port) == 100, "CBtPort.Delay");
        }

        static void Programowanie()
        {
            byte[] dane = Uruchom(65536, false, 300);
            Czekaj(() => Statusy.Contains("Status: Programming Complete"), 20000, "Programming Complete");
            // Example: 600 file bytes plus 168 bytes of 255 fill three 256-byte pages, 768 bytes
            // in all.
            byte[] oczekiwane = dane.Concat(Enumerable.Repeat((byte)255, 768 - 600)).ToArray();
            // Polled, since the stub can still be writing after the form reports completion.
            Czekaj(() => File.ReadAllBytes(Wyjscie).SequenceEqual(oczekiwane), 3000, "the stand-in's data to equal the file");
            // Three steps, one per page, and a false error flag for a clean finish.
            Sprawdz(kroki == 3 && zakonczony == false, "steps " + kroki + ", finished " + zakonczony);
            Sprawdz(Okna.Count == 0, string.Join("|", Okna));
            SprawdzReset();
        }

        static void BezPliku()
        {
            Urzadzenie(65536);
            NowaForma();
            Polacz();
            Pole<Button>(forma, "ProgramButton").PerformClick();
            Sprawdz(Okna.SequenceEqual(new[] { "First load the file." }), string.Join("|", Okna));
            Sprawdz(Pole<Button>(forma, "ConnectButton").Enabled, "controls disabled without a run");
        }

        static void BladUrzadzenia()
        {
            // Memory 256 with 600 bytes to send; the run is expected to end on the device's '!',
            // with both message boxes and both status texts checked after.
            Uruchom(256, false, 300);
            Czekaj(() => zakonczony != null, 20000, "the run to end");
            Czekaj(() => Okna.Count == 2, 3000, "two messages");
            Sprawdz(Okna.Contains("Error. Please restart program and EL12") && Okna.Contains("Programming Error!"), string.Join("|", Okna));
            Czekaj(() => Statusy.Contains("Status: Port error") && Statusy.Contains("Status: Error!"), 3000, "Status: Port error and Status: Error!");
            Sprawdz(zakonczony == true, "finished without error");
            SprawdzReset();
        }

        static void CicheUrzadzenie()
        {
            // The -s stub never answers and 10 words fill one page, so the run can only end by
            // timing out with no step counted.
            Uruchom(65536, true, 10);
            Czekaj(() => zakonczony != null, 25000, "the run to end");
            Czekaj(() => Statusy.Contains("Status: Error!"), 3000, "Status: Error!");
            Sprawdz(Okna.SequenceEqual(new[] { "Programming Error! \n Check if the device is in Bootloader Mode." }), string.Join("|", Okna));
            Sprawdz(zakonczony == true && kroki == 0, "finished " + zakonczony + ", steps " + kroki);
            SprawdzReset();
        }

        static void Wznowienie()
        {
            // 1280 words make 2560 bytes, ten pages, long enough to stop the run partway.
            byte[] dane = Uruchom(65536, false, 1280);
            Przerwij();
            // A run on the same form after a stopped one must still write the whole file.
            Ponownie(false);
            Czekaj(() => Statusy.Contains("Status: Programming Complete"), 20000, "Programming Complete");
            Czekaj(() => File.ReadAllBytes(Wyjscie).SequenceEqual(dane), 3000, "the stand-in's data to equal the file");
            Ponownie(false);
            Przerwij();
            // The silent stub never sends '#', so a counted step or any other message would show a
            // frame went out without waiting for it.
            Ponownie(true);
            Czekaj(() => zakonczony != null, 25000, "the run to end");
            Sprawdz(Okna.SequenceEqual(new[] { "Programming Error! \n Check if the device is in Bootloader Mode." }) && kroki == 0, "a frame went out before '#': " + string.Join("|", Okna));
        }

        // Sets the stop flag, as closing the window does, once the device has answered a frame.
        static void Przerwij()
        {
            Czekaj(() => kroki > 0, 10000, "a first frame");
            // Lets the run get past its first frame before the stop flag is set.
            Thread.Sleep(300);
            // StopPrograming is set by reflection, the same flag the form's closing sets.
            Port.GetType().GetProperty("StopPrograming").SetValue(Port, true);
            Czekaj(() => zakonczony == true, 5000, "the run to stop");
            SprawdzReset();
        }

        // Starts the stand-in again, connects and presses Program for another run of the loaded file.
        static void Ponownie(bool cichy)
        {
            // Both stubs use the same Link, so the old one is killed and the link deleted first.
            Zatrzymaj();
            Urzadzenie(65536, cichy);
            Polacz();
            Okna.Clear();
            Statusy.Clear();
            // Test resets these only once per test, so each extra run clears them itself.
            kroki = 0;
            zakonczony = null;
            Pole<Button>(forma, "ProgramButton").PerformClick();
        }

        static void Zamkniecie()
        {
            Uruchom(65536, false, 1280);
            Czekaj(() => kroki > 0, 10000, "a first frame");
            // Kept so BtCom can still be read from this port object once the form has closed.
            object port = Port;
            forma.Close();
            Czekaj(() => zakonczony != null, 5000, "the run to end");
            // Extra time so a frame sent after the run ended would still reach Wyjscie and show in
            // its length.
            Thread.Sleep(500);
            Sprawdz(zakonczony == true && Pole<object>(port, "BtCom") == null && !Form1.blStanPortu, "finished " + zakonczony + ", port still open");
            // 2560 bytes is the whole 1280-word file; anything less means the run stopped early.
            Sprawdz(new FileInfo(Wyjscie).Length < 2560, "the run went on after the window closed");
        }

        static void Pomoc()
        {
            NowaForma();
            Pole<Button>(forma, "helpButton").PerformClick();
            // The "modal" prefix shows the help window was opened with ShowDialog.
            Sprawdz(Okna.Count == 1 && Okna[0].StartsWith("Help modal: 1. Put the EL12 into bootloader mode."), string.Join("|", Okna));
            Sprawdz(forma.Visible && Application.OpenForms.Count == 1, "the help window stayed open");
        }

        // Connects to a stand-in of the given memory, loads a .rom of that many words, sets the
        // shortest delay and presses Program; returns the loaded bytes.
        static byte[] Uruchom(int pamiec, bool cichy, int slowa)
        {
            Urzadzenie(pamiec, cichy);
            NowaForma();
            UstawOpoznienie(100);
            Polacz();
            string plik;
            byte[] dane = Rom(slowa, out plik);
            Wczytaj(plik);
            // Handlers go on the port object the form holds now, after connecting; Krok and Koniec
            // must match the event delegate types or CreateDelegate throws.
            Zdarzenie("ProgressEvent", "Krok");
            Zdarzenie("ProgrammingFinishedEvent", "Koniec");
            Pole<Button>(forma, "ProgramButton").PerformClick();
            // A disabled Program button is the sign that a run started.
            Sprawdz(!Pole<Button>(forma, "ProgramButton").Enabled, "Program did not start");
            return dane;
        }

        static void Krok() { Interlocked.Increment(ref kroki); }

        static void Koniec(bool error) { zakonczony = error; }

        static void Zdarzenie(string nazwa, string metoda)
        {
            EventInfo zdarzenie = Port.GetType().GetEvent(nazwa);
            zdarzenie.AddEventHandler(Port, Delegate.CreateDelegate(zdarzenie.EventHandlerType, typeof(Testy).GetMethod(metoda, Wszystkie)));
        }

        static byte[] Rom(int slowa, out string plik)
        {
            plik = Path.Combine(Katalog, "test.rom");
            // Three malformed lines come first; ByteCount 600 for 300 words means the loader must
            // skip them.
            List<string> linie = new List<string> { "short", "", "000000:12A" };
            List<byte> dane = new List<byte>();
            for (int i = 0; i < slowa; i++)
            {
                // Example: i = 1 gives msb 7 and lsb 14, the line "000001:070E" and bytes 0x0E
                // then 0x07.
                int msb = (i * 7) & 255, lsb = (i * 13 + 1) & 255;
                linie.Add(string.Format("{0:X6}:{1:X2}{2:X2}", i, msb, lsb));
                dane.Add((byte)lsb);
                dane.Add((byte)msb);
            }
            File.WriteAllLines(plik, linie);
            return dane.ToArray();
        }

        static void Wczytaj(string plik)
        {
            OpenFileDialog dialog = Pole<OpenFileDialog>(forma, "openFileDialog1");
            dialog.FileName = plik;
            // Raises FileOk without showing the dialog, so the form's handler reads plik as if the
            // user picked it.
            Wywolaj(dialog, "OnFileOk", new CancelEventArgs());
        }

        static void UstawOpoznienie(int ms)
        {
            TrackBar suwak = Pole<TrackBar>(forma, "trackBar1");
            suwak.Value = ms;
            // Setting Value raises no Scroll event, so OnScroll is raised by hand.
            Wywolaj(suwak, "OnScroll", EventArgs.Empty);
        }

        static void Polacz()
        {
            ComboBox combo = Pole<ComboBox>(forma, "CommComboBox");
            // SelectedItem takes Link only if the port list already contains it.
            combo.SelectedItem = Link;
            Pole<Button>(forma, "ConnectButton").PerformClick();
            Sprawdz(Pole<Button>(forma, "ConnectButton").Text == "Disconnect", "Connect failed: " + string.Join("|", Okna));
        }

        static void SprawdzReset()
        {
            // Polled with message pumping so a reset that runs after a run's end has time to
            // happen.
            Czekaj(() => Pole<Button>(forma, "ConnectButton").Text == "Connect", 3000, "the form to reset");
            Sprawdz(!Pole<Button>(forma, "OpenFileButton").Enabled && !Pole<Button>(forma, "ProgramButton").Enabled, "Open and Program still enabled");
            Sprawdz(Pole<object>(Port, "BtCom") == null && !Form1.blStanPortu, "port still open");
        }

        static void NowaForma()
        {
            forma = new Form1();
            Pole<ToolStripStatusLabel>(forma, "StatusStrip").TextChanged += (s, e) => Statusy.Add(((ToolStripItem)s).Text);
            forma.Show();
            // Pumps messages so the form's Load and Shown handlers run before the test goes on.
            Application.DoEvents();
        }

        static object Port { get { return Pole<object>(forma, "port"); } }

        static void Urzadzenie(int pamiec, bool cichy = false)
        {
            File.Delete(Wyjscie);
            // socat makes a pseudo-terminal linked at Link; rawer turns off line processing and
            // echo, and wait-slave delays starting the stub until the form opens the port.
            ProcessStartInfo start = new ProcessStartInfo("socat", "PTY,link=" + Link + ",rawer,wait-slave EXEC:\"" + Korzen + "/stubs/el12 " + Wyjscie + " " + pamiec + (cichy ? " -s" : "") + "\"");
            start.UseShellExecute = false;
            // Keeps a preloaded library in the test's environment out of socat and the stub.
            start.EnvironmentVariables.Remove("LD_PRELOAD");
            urzadzenie = Process.Start(start);
            // The link appears only once socat has made the pseudo-terminal.
            Czekaj(() => File.Exists(Link), 5000, Link);
        }

        static void Zatrzymaj()
        {
            if (urzadzenie != null && !urzadzenie.HasExited)
            {
                urzadzenie.Kill();
                urzadzenie.WaitForExit();
            }
            urzadzenie = null;
            // Deleting the link lets the next Urzadzenie's File.Exists wait see the new one.
            File.Delete(Link);
        }

        static void ZamknijOkna()
        {
            // Copied first, because closing a form changes Application.OpenForms during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if ((f is Form1 && !zamykajForm1) || !Zamkniete.Add(f))
                    continue;
                // A form with a msgbox_text field is taken as a message box, and its text is
                // recorded.
                FieldInfo tekst = f.GetType().GetField("msgbox_text", Wszystkie);
                if (tekst != null)
                    lock (Okna) Okna.Add((string)tekst.GetValue(f));
                else if (f is HelpWindow)
                    Okna.Add("Help " + (f.Modal ? "modal: " : "modeless: ") + Pole<TextBox>(f, "helpTextBox").Text);
                else if (f is Form1)
                    Okna.Add(f.Text + (f.Visible ? " visible" : " hidden") + ", icon " + f.Icon.Width);
                else
                    Okna.Add(f.GetType().Name);
                // A modal form is ended through DialogResult so its ShowDialog returns; a modeless
                // one is closed.
                Action zamknij = () => { if (f.Modal) f.DialogResult = DialogResult.OK; else f.Close(); };
                // A form made on another thread is closed on its own thread through BeginInvoke.
                if (f.InvokeRequired)
                    f.BeginInvoke(zamknij);
                else
                    zamknij();
            }
        }

        static void Test(string nazwa, Action test)
        {
            Okna.Clear();
            Statusy.Clear();
            kroki = 0;
            zakonczony = null;
            try
            {
                test();
                passed++;
                Console.WriteLine("PASS " + nazwa);
            }
            catch (Exception e)
            {
                failed++;
                // Members called through reflection throw TargetInvocationException, so the inner
                // message is the useful one.
                Console.WriteLine("FAIL " + nazwa + ": " + (e.InnerException ?? e).Message);
            }
            // One Form1 a process in the program itself, so the port and blStanPortu are reset
            // before the next test makes another.
            if (forma != null && !forma.IsDisposed)
            {
                // Resets the port and blStanPortu while the form still exists, before closing it.
                Wywolaj(forma, "ResetProgram");
                forma.Close();
            }
            forma = null;
            Zatrzymaj();
            try
            {
                // A window still open after cleanup is counted as another failure under the same
                // test name.
                Czekaj(() => Application.OpenForms.Count == 0, 5000, "all windows to close");
            }
            catch (Exception e)
            {
                failed++;
                Console.WriteLine("FAIL " + nazwa + ": " + e.Message);
            }
        }

        static void Czekaj(Func<bool> warunek, int ms, string co)
        {
            Stopwatch zegar = Stopwatch.StartNew();
            // Each wait pumps messages, so the guard timer and form events keep running; on
            // timeout the exception text becomes the failure reason.
            while (!warunek())
            {
                if (zegar.ElapsedMilliseconds > ms)
                    throw new Exception("timed out waiting for " + co);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static void Sprawdz(bool warunek, string co)
        {
            if (!warunek)
                throw new Exception(co);
        }

        static T Pole<T>(object o, string nazwa)
        {
            return (T)o.GetType().GetField(nazwa, Wszystkie).GetValue(o);
        }

        static object Wywolaj(object o, string nazwa, params object[] argumenty)
        {
            return o.GetType().GetMethod(nazwa, Wszystkie).Invoke(o, argumenty);
        }
    }
}
