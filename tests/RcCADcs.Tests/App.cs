using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RcCADcs;
using RcCADcs.Modules;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestCollectionOrderer("RcCADcs.Tests.QuitLast", "RcCADcs.Tests")]

namespace RcCADcs.Tests
{
    /// <summary>
    /// Runs the collection "Quit", which ends the program, after every other.
    /// </summary>
    public class QuitLast : Xunit.ITestCollectionOrderer
    {
        public IEnumerable<Xunit.Abstractions.ITestCollection> OrderTestCollections(IEnumerable<Xunit.Abstractions.ITestCollection> collections)
        {
            List<Xunit.Abstractions.ITestCollection> ordered = new List<Xunit.Abstractions.ITestCollection>(collections);
            ordered.Sort((a, b) => (a.DisplayName == "Quit").CompareTo(b.DisplayName == "Quit"));
            return ordered;
        }
    }

    /// <summary>
    /// Starts the program once, through Program.Main on a UI thread of its own, with its
    /// preferences in a folder of the tests. A timer on that thread answers every message box
    /// (Answer) and records its caption and text, hands other modal dialogs to Dialog until it
    /// returns true, and closes the activation dialog with its Ok; tests run code on the UI
    /// thread with Ui.
    /// </summary>
    internal static class App
    {
        public static RC_CAD Main;
        public static readonly List<string> Boxes = new List<string>();
        public static string[] StartBoxes;
        public static DialogResult Answer = DialogResult.Yes;
        public static Func<Form, bool> Dialog;
        public static readonly string ConfigDir = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "config");
        public static string Prefs { get { return Path.Combine(ConfigDir, "RcCad", "prefs.txt"); } }

        public static RC_CAD Start()
        {
            if (Main != null)
                return Main;
            // The program is quit as a user quits it before the process ends, whatever ran.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Quit();
            Directory.CreateDirectory(Path.Combine(ConfigDir, "RcCad"));
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "prefs.txt"), Prefs, true);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigDir);
            RC_CAD shown = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
                answer.Interval = 50;
                answer.Tick += (s, e) =>
                {
                    List<Form> forms = new List<Form>();
                    foreach (Form f in Application.OpenForms)
                        forms.Add(f);
                    // A form under an open message box cannot be clicked until the box is answered.
                    bool boxOpen = forms.Exists(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    foreach (Form f in forms)
                    {
                        if (f.GetType().Name == "MessageBoxForm" && f.Visible)
                        {
                            Boxes.Add(f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                            f.DialogResult = Answer;
                        }
                        else if (f.Modal && f.Visible && Dialog != null)
                        {
                            // Run after this tick, so that a box the dialog opens is answered.
                            Func<Form, bool> dialog = Dialog;
                            Dialog = null;
                            Form form = f;
                            f.BeginInvoke((Action)(() => { if (!dialog(form)) Dialog = dialog; }));
                        }
                        else if (f is DemoMessage && f.Modal && f.Visible && !okClicked && !boxOpen)
                        {
                            // Clicked on its own Ok after this tick, so that the boxes it opens are
                            // answered. One that cannot be clicked is closed from outside, so that
                            // the test goes on and fails.
                            Button ok = ((DemoMessage)f).OkCommand;
                            if (ok.CanSelect)
                            {
                                Boxes.Add("DemoMessage");
                                okClicked = true;
                                f.BeginInvoke((Action)(() => { ok.PerformClick(); okClicked = false; }));
                            }
                            else
                            {
                                Boxes.Add("DemoMessage that cannot be clicked");
                                f.DialogResult = DialogResult.Cancel;
                            }
                        }
                    }
                    if (shown != Plane.Main && Plane.Main != null)
                    {
                        shown = Plane.Main;
                        shown.Shown += (o, a) => { Main = (RC_CAD)o; StartBoxes = Boxes.ToArray(); ready.Set(); };
                    }
                };
                answer.Start();
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            });
            UiThread = ui;
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!ready.WaitOne(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("the main window did not come up");
            return Main;
        }

        static Thread UiThread;
        static bool okClicked;

        /// <summary>
        /// Whether the main window takes input: a control of it can be clicked.
        /// </summary>
        public static bool Answers()
        {
            return Ui(() => Main.Enabled && Main.Parameters.CanSelect);
        }

        /// <summary>
        /// Closes the main window, answering Yes to the question, and waits for the program to end.
        /// </summary>
        public static void Quit()
        {
            if (Main == null || !UiThread.IsAlive)
                return;
            Answer = DialogResult.Yes;
            Main.BeginInvoke((Action)Main.Close);
            UiThread.Join(TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Runs a handler of the main window, as its control would, on the UI thread.
        /// </summary>
        public static object Call(string handler, params object[] args)
        {
            return Ui(() => typeof(RC_CAD).GetMethod(handler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, args));
        }

        /// <summary>
        /// Types text into a box of the main window and releases the key, as a user edits a value.
        /// </summary>
        public static void Type(string box, string text)
        {
            Ui(() => ((Control)typeof(RC_CAD).GetField(box).GetValue(Main)).Text = text);
            Call(box + "_KeyUp", null, new KeyEventArgs(Keys.Enter));
        }

        /// <summary>
        /// The toolbar's New, answered Yes: the default plane in millimetres, in the top view, with
        /// every fuselage shown.
        /// </summary>
        public static void NewProject()
        {
            Start();
            Answer = DialogResult.Yes;
            Ui(() => { Main.prefs().InchesOption.Checked = false; Main.prefs().MillimetersOption.Checked = true; });
            Call("New_Click", null, EventArgs.Empty);
            // New keeps the manager's hidden fuselages hidden.
            Ui(() => Plane.objectListGetSet.showAll());
        }

        public static Prefs prefs(this RC_CAD main)
        {
            return (Prefs)typeof(RC_CAD).GetField("prefs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
        }

        /// <summary>
        /// A 64 x 32 red bitmap, red.bmp, in a folder of its own: a texture image.
        /// </summary>
        public static string RedImage()
        {
            string file = TempDir() + "red.bmp";
            using (System.Drawing.Bitmap red = new System.Drawing.Bitmap(64, 32))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(red))
                    g.Clear(System.Drawing.Color.Red);
                red.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            return file;
        }

        /// <summary>
        /// A pixel of a red texture as the 3D preview shows it, shaded.
        /// </summary>
        public static bool IsRed(System.Drawing.Color c)
        {
            return c.R > 40 && c.R > 2 * c.G && c.R > 2 * c.B;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(ConfigDir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Counts the pixels of a control, as the screen shows it, that match; every second pixel
        /// of every second row.
        /// </summary>
        public static int Pixels(Control control, Func<System.Drawing.Color, bool> counts)
        {
            return Ui(() =>
            {
                System.Drawing.Rectangle r = System.Drawing.Rectangle.Intersect(control.RectangleToScreen(control.ClientRectangle), Screen.PrimaryScreen.Bounds);
                int n = 0;
                using (System.Drawing.Bitmap shot = new System.Drawing.Bitmap(r.Width, r.Height))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(shot))
                        g.CopyFromScreen(r.Location, System.Drawing.Point.Empty, r.Size);
                    for (int y = 0; y < r.Height; y += 2)
                        for (int x = 0; x < r.Width; x += 2)
                            if (counts(shot.GetPixel(x, y)))
                                n++;
                }
                return n;
            });
        }

        /// <summary>
        /// Runs code on the UI thread under a culture, such as "de-DE", which writes decimals with
        /// a comma, then puts the thread's culture back.
        /// </summary>
        public static void InCulture(string culture, Action a)
        {
            Ui(() =>
            {
                System.Globalization.CultureInfo was = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
                try { a(); }
                finally { Thread.CurrentThread.CurrentCulture = was; }
            });
        }

        public static T Ui<T>(Func<T> f)
        {
            return (T)Start().Invoke(f);
        }

        public static void Ui(Action a)
        {
            Start().Invoke(a);
        }
    }
}
