using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EMLConverterWizard.Tests
{
    /// <summary>
    /// Starts the program through its own entry point on a UI thread, with the host stand-ins
    /// from stubs/ in place, and lets a test press the window's buttons and answer the dialogs
    /// it opens, as a user would.
    /// </summary>
    sealed class Wizard : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// One UI thread starts every window in turn: Mono's WinForms posts background work's
        /// completion to the first thread that ran a message loop, so that thread has to live on.
        /// </summary>
        static readonly BlockingCollection<Action> starts = new BlockingCollection<Action>();

        static Wizard()
        {
            ui = new Thread(() =>
            {
                foreach (Action start in starts.GetConsumingEnumerable())
                {
                    try { start(); }
                    catch (Exception e) { startFailure = e; }
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
        }

        static readonly Thread ui;
        static Wizard current;
        static Exception startFailure;

        public readonly MainWindow Window;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "wizard" + Guid.NewGuid().ToString("N"));
        public readonly string Opened;

        public Wizard()
        {
            Directory.CreateDirectory(Dir);
            Opened = Path.Combine(Dir, "opened.log");
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("STUB_LOG", Opened);
            Directory.CreateDirectory("C:/Windows/Fonts");
            Process.Start("ln", "-sf /usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf C:/Windows/Fonts/monofont.ttf").WaitForExit();

            starts.Add(() => typeof(MainWindow).Assembly.EntryPoint.Invoke(null, null));
            Window = Wait(() =>
            {
                if (startFailure != null) throw new InvalidOperationException("the program did not start", startFailure);
                return OpenForms().OfType<MainWindow>().FirstOrDefault(w => w.IsHandleCreated && w.Visible);
            });
            // The window is ready once its Load has run, which gives it its title.
            Wait(() => Call(() => Window.Text) != "" ? "" : null);
            current = this;
        }

        public T Field<T>(string name)
        {
            return (T)typeof(MainWindow).GetField(name, Any).GetValue(Window);
        }

        public void SetField(string name, object value)
        {
            typeof(MainWindow).GetField(name, Any).SetValue(Window, value);
        }

        public object Invoke(string method, params object[] args)
        {
            return typeof(MainWindow).GetMethod(name: method, bindingAttr: Any).Invoke(Window, args);
        }

        /// <summary>One of the program's plain resource strings.</summary>
        public static string Strings(string name)
        {
            return (string)typeof(MainWindow).Assembly.GetType("EMLConverterWizard.Strings").GetField(name).GetValue(null);
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public void Call(Action action)
        {
            Window.Invoke(action);
        }

        public T Call<T>(Func<T> func)
        {
            return (T)Window.Invoke(func);
        }

        /// <summary>Clicks a button of the window without waiting for what the click opens.</summary>
        public void Press(string button)
        {
            Window.BeginInvoke(new Action(() => Field<Button>(button).PerformClick()));
        }

        public string Step
        {
            get { return Call(() => Field<TabControl>("tabControlWizard").TabPages[0].Text); }
        }

        public string Text(string control)
        {
            return Call(() => Field<Control>(control).Text);
        }

        public bool Visible(string control)
        {
            return Call(() => Field<Control>(control).Visible);
        }

        /// <summary>Waits until the tree load that entering step 3 started has finished.</summary>
        public TreeNodeCollection LoadedTree()
        {
            Wait(() => Call(() => Field<GroupBox>("groupBoxLoading").Visible) ? null : "done");
            return Call(() => Field<TreeView>("treeViewFiles").Nodes);
        }

        /// <summary>Leads the wizard from step 1 to step 2 and picks the input folder in the folder dialog.</summary>
        public void ChooseFolder(string input)
        {
            Press("buttonNext");
            Press("buttonBrowseFolder");
            PickFolder(input);
            Wait(() => Text("textBoxInputFile") == input ? "" : null);
        }

        /// <summary>
        /// Leads the wizard from step 1 through the folder dialog and the tree to step 4, with
        /// the given folder nodes (by path) ticked.
        /// </summary>
        public void ToStepFour(string input, params string[] tick)
        {
            ChooseFolder(input);
            Press("buttonNext");
            LoadedTree();
            Call(() => Tick(Field<TreeView>("treeViewFiles").Nodes, tick));
            Press("buttonNext");
            Wait(() => Step == "Results" ? "" : null);
        }

        static void Tick(TreeNodeCollection nodes, string[] paths)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag != null && paths.Contains(node.Tag.ToString().TrimEnd('/')))
                    node.Checked = true;
                Tick(node.Nodes, paths);
            }
        }

        /// <summary>
        /// Starts the run into the output folder and answers its closing messages; returns them.
        /// </summary>
        public string[] Run(string output)
        {
            Call(() => Field<TextBox>("textBoxOutputFile").Text = output);
            Press("buttonNext");
            var messages = new[] { Answer("OK"), Answer("OK") };
            Assert.True(Call(() => Field<Thread>("processingThread")).Join(30000));
            return messages;
        }

        public void Dispose()
        {
            Call(() => Application.ExitThread());
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        public static IList<Form> OpenForms()
        {
            while (true)
            {
                try { return Application.OpenForms.Cast<Form>().ToList(); }
                catch (InvalidOperationException) { }
                catch (ArgumentException) { }
            }
        }

        public static T Wait<T>(Func<T> probe, int seconds = 60) where T : class
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                T value = probe();
                if (value != null) return value;
                Thread.Sleep(20);
            }
            throw new TimeoutException("nothing came up in time");
        }

        static object Get(object owner, Type type, string field)
        {
            return type.GetField(field, Any).GetValue(owner);
        }

        /// <summary>Waits for the next message box, presses the named button and returns its text.</summary>
        public static string Answer(string button)
        {
            Form box = Wait(() => OpenForms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"
                && f.IsHandleCreated && f.Visible));
            var buttons = (Button[])Get(box, box.GetType(), "buttons");
            box.BeginInvoke(new Action(() => buttons.First(b => b != null && b.Text.Replace("&", "") == button).PerformClick()));
            Closed(box);
            return (string)Get(box, box.GetType(), "msgbox_text");
        }

        /// <summary>
        /// Waits until the dialog is gone and, for a dialog of the window's thread, until that
        /// thread has left its modal loop, so that what the test does next runs after the handler
        /// that opened the dialog. A dialog of the run's thread is left alone.
        /// </summary>
        static void Closed(Form dialog)
        {
            Wait(() => OpenForms().Contains(dialog) ? null : dialog);
            if (Get(dialog, typeof(Control), "creator_thread") == ui)
                Wait(() => current.Call(() => new StackTrace().GetFrames().Any(f => f.GetMethod().Name == "ShowDialog")) ? null : dialog);
        }

        /// <summary>Waits for the open dialog of a common dialog of the given kind.</summary>
        static Form Dialog<T>(out T dialog) where T : CommonDialog
        {
            Form form = Wait(() => OpenForms().FirstOrDefault(f => f.IsHandleCreated && f.Visible
                && f.GetType().GetField("owner", Any) != null && Get(f, f.GetType(), "owner") is T));
            dialog = (T)Get(form, form.GetType(), "owner");
            return form;
        }

        /// <summary>Types the files' paths into the open file dialog and presses Open.</summary>
        public static void PickFiles(params string[] paths)
        {
            OpenFileDialog dialog;
            Form form = Dialog(out dialog);
            form.BeginInvoke(new Action(() =>
            {
                ((ComboBox)Get(dialog, typeof(FileDialog), "fileNameComboBox")).Text = string.Join(" ", paths.Select(p => "\"" + p + "\""));
                ((Button)Get(dialog, typeof(FileDialog), "openSaveButton")).PerformClick();
            }));
            Closed(form);
        }

        /// <summary>Walks the folder dialog's tree from My Computer down to the folder and presses OK.</summary>
        public static void PickFolder(string path)
        {
            FolderBrowserDialog dialog;
            Form form = Dialog(out dialog);
            form.BeginInvoke(new Action(() =>
            {
                var tree = (TreeView)Get(dialog, typeof(FolderBrowserDialog), "folderBrowserTreeView");
                TreeNode node = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "My Computer");
                node.Expand();
                node = node.Nodes[0];
                foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    node.Expand();
                    node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
                }
                tree.SelectedNode = node;
                ((Button)Get(dialog, typeof(FolderBrowserDialog), "okButton")).PerformClick();
            }));
            Closed(form);
        }
    }
}
