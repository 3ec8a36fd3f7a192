/*
 * Tests UIHelper and DynmaicProgressForm with no one at the screen. Each UI test runs its body on
 * a fresh STA thread through Dialogs, whose timer answers every modal dialog and records its title
 * and text. FromWorker supplies a form that lives on that UI thread while the code under test runs
 * on a pool thread, which shows whether UIHelper moves its work back onto the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Com.Aldevia.Framework.Plugin;
using Com.Aldevia.Framework.Plugin.Model;
using Com.Aldevia.Framework.Plugin.UI;
using Com.Aldevia.Framework.Plugin.Util;
using Xunit;

namespace Tests
{
    public class UIHelperTests
    {
        public UIHelperTests()
        {
            // xUnit builds a new instance for each test, so every test starts with the software
            // name "Test", which the expected titles contain.
            PluginFactory.SOFT_INFO = new SoftInfo { Name = "Test" };
        }

        // Runs body on a new STA thread, whose timer answers each dialog that opens there as a
        // person would; returns "title: text" of each, marked when it was off that thread.
        private static List<string> Dialogs(Action<Form> answer, Action body)
        {
            List<string> seen = new List<string>();
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                // A Windows Forms timer ticks only while a message loop runs on this thread, so
                // ticks come while body waits inside a modal dialog or ShowDialog.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    // The progress form is left out because it closes itself. ToArray copies the
                    // list first, because answering a dialog closes forms and changes OpenForms.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !(f is DynmaicProgressForm)).ToArray())
                    {
                        // The message text is read from a private msgbox_text field; forms without
                        // that field, such as the file dialogs, record an empty text.
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        seen.Add(f.Text + ": " + (text == null ? "" : text.GetValue(f)) + (f.InvokeRequired ? " (off the UI thread)" : ""));
                        answer(f);
                    }
                };
                timer.Start();
                // Exceptions, failed asserts included, are caught here and rethrown on the test
                // thread, where xUnit reports them, rather than escaping this thread.
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    error = e;
                }
                timer.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (error != null)
            {
                throw new Exception("On the UI thread", error);
            }
            return seen;
        }

        private static Action<Form> Press(DialogResult result)
        {
            return f =>
            {
                f.DialogResult = result;
                f.Close();
            };
        }

        // Types the names into a file dialog and presses Open or Save.
        private static Action<Form> Choose(string names)
        {
            return f =>
            {
                // The file name box is the plain ComboBox whose style is DropDown; quoted names
                // separated by spaces select several files.
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = names;
                f.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
        }

        // Shows a progress form, and runs work off its UI thread with it.
        private static void FromWorker(Action<Form> work)
        {
            // The callback runs on a pool thread with the progress form, which is made on the
            // calling thread. ShowDialog returns once the callback has finished and the form has
            // closed.
            new DynmaicProgressForm((f, arg) => work(f), null).ShowDialog();
        }

        [Fact]
        public void ProgressFormRunsTheCallbackOffTheUIThreadAndCloses()
        {
            var calls = new List<Tuple<DynmaicProgressForm, object, int>>();
            object arg = new object();
            DynmaicProgressForm form = null;
            int ui = 0;
            Dialogs(Press(DialogResult.OK), () =>
            {
                ui = Thread.CurrentThread.ManagedThreadId;
                form = new DynmaicProgressForm((f, a) => calls.Add(Tuple.Create(f, a, Thread.CurrentThread.ManagedThreadId)), arg);
                form.ShowDialog();
            });
            // The callback ran once, with this form and arg, on a thread other than the UI thread;
            // the form took its title from SOFT_INFO and is hidden after closing.
            Assert.Single(calls);
            Assert.Same(form, calls[0].Item1);
            Assert.Same(arg, calls[0].Item2);
            Assert.NotEqual(ui, calls[0].Item3);
            Assert.Equal("Test", form.Text);
            Assert.False(form.Visible);
        }

        [Fact]
        public void MessageBoxesShowTheTextUnderTheSoftwaresName()
        {
            List<string> seen = Dialogs(Press(DialogResult.OK), () =>
            {
                UIHelper.ShowMessage("info");
                UIHelper.ShowWaringMessage("warning");
                UIHelper.ShowErrorMessage("error");
                FromWorker(f =>
                {
                    UIHelper.ShowMessage("info on form", f);
                    UIHelper.ShowWaringMessage("warning on form", f);
                    UIHelper.ShowErrorMessage("error on form", f);
                });
            });
            // Dialogs shown with no form, and dialogs whose form lives on the UI thread but are
            // called from a worker, all appear with the software name as title.
            Assert.Equal(new[] { "Test: info", "Test: warning", "Test: error", "Test: info on form", "Test: warning on form", "Test: error on form" }, seen);
        }

        [Fact]
        public void ConfirmIsTrueForOkOnly()
        {
            var answers = new List<bool>();
            foreach (DialogResult result in new[] { DialogResult.OK, DialogResult.Cancel })
            {
                List<string> seen = Dialogs(Press(result), () =>
                {
                    answers.Add(UIHelper.ShowConfirmDlg("sure?"));
                    FromWorker(f => answers.Add(UIHelper.ShowConfirmDlg("sure on form?", f)));
                });
                // Without a form, the confirm title puts a prefix before " - Test"; with a form,
                // it is just the software name.
                Assert.Equal(new[] { "确认 - Test: sure?", "Test: sure on form?" }, seen);
            }
            Assert.Equal(new[] { true, true, false, false }, answers);
        }

        [Fact]
        public void FileDialogsGiveThePathsOrNullWhenCancelled()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.txt");
            Directory.CreateDirectory(dir);
            File.WriteAllText(a, "a");
            File.WriteAllText(b, "b");
            var paths = new List<string>();
            List<string> seen = Dialogs(Press(DialogResult.Cancel), () =>
            {
                paths.Add(UIHelper.OpenFileDialog("Open"));
                paths.Add(UIHelper.OpenFileSaveDialog("Save"));
            });
            // A cancelled dialog gives null, and the title passed in comes before the software
            // name.
            Assert.Equal(new[] { "Open - Test: ", "Save - Test: " }, seen);
            Dialogs(Choose("\"" + a + "\" \"" + b + "\""), () => paths.Add(UIHelper.OpenFileDialog("Open", null, true)));
            Dialogs(Choose(a), () => FromWorker(f =>
            {
                paths.Add(UIHelper.OpenFileDialog("Open", null, false, false, f));
                paths.Add(UIHelper.OpenFileSaveDialog("Save", null, false, false, f));
            }));
            Directory.Delete(dir, true);
            // Two chosen files come back joined by "|||". One file comes back as its path, from
            // both the open dialog and the save dialog when they are called from a worker.
            Assert.Equal(new[] { null, null, a + "|||" + b, a, a }, paths);
        }

        [Fact]
        public void UpdateUIRunsTheMethodOnTheFormsThread()
        {
            var ran = new List<string>();
            object value = null;
            Dialogs(Press(DialogResult.OK), () =>
            {
                int ui = Thread.CurrentThread.ManagedThreadId;
                UIUpdateMethod note = args => ran.Add(args[0] + (Thread.CurrentThread.ManagedThreadId == ui ? " on the UI thread" : ""));
                FromWorker(f =>
                {
                    UIHelper.UpdateUI(f, note, new object[] { "at once" });
                    // The asynchronous form returns a result that EndInvoke waits on, so the note
                    // has run before the next call.
                    f.EndInvoke(UIHelper.UpdateUI(f, note, new object[] { "async" }, true));
                    UIHelper.UpdateUI(f, args => UIHelper.UpdateUI(f, note, new object[] { "async from the UI thread" }, true));
                    value = UIHelper.UpdateUIWithReturn(f, args => (int)args[0] + 1, new object[] { 41 });
                });
            });
            // All three notes ran on the UI thread in the order they were called, including the
            // one queued from the UI thread itself; the returning form hands back the method's
            // value, 41 + 1 = 42.
            Assert.Equal(new[] { "at once on the UI thread", "async on the UI thread", "async from the UI thread on the UI thread" }, ran);
            Assert.Equal(42, value);
        }

        [Fact]
        public void ADisposedFormRunsNothing()
        {
            Form form = new Form();
            form.Dispose();
            bool ran = false;
            List<string> seen = Dialogs(Press(DialogResult.OK), () =>
            {
                // A disposed form makes both update calls return null without running the method;
                // the dialogs tied to it show nothing, and confirm answers false.
                Assert.Null(UIHelper.UpdateUI(form, args => ran = true));
                Assert.Null(UIHelper.UpdateUIWithReturn(form, args => ran = true));
                UIHelper.ShowMessage("never", form);
                Assert.False(UIHelper.ShowConfirmDlg("never", form));
            });
            Assert.False(ran);
            Assert.Empty(seen);
        }

        [Fact]
        public void CallExteralAppStartsTheProgramOrSaysWhyNot()
        {
            // Needs /bin/sh. The returned Process is already started, and its exit code 3 comes
            // from the shell.
            Process process = UIHelper.CallExteralApp("/bin/sh", "-c \"exit 3\"");
            process.WaitForExit();
            Assert.Equal(3, process.ExitCode);
            Process missing = null;
            // A program that cannot be started gives null and one dialog, which the timer finds,
            // instead of an exception.
            List<string> seen = Dialogs(Press(DialogResult.OK), () => missing = UIHelper.CallExteralApp("/no/such/program"));
            Assert.Null(missing);
            Assert.Single(seen);
        }

        private class Finalized
        {
            public static List<string> Names = new List<string>();
            private string name;

            public Finalized(string name)
            {
                this.name = name;
            }

            ~Finalized()
            {
                lock (Names)
                {
                    Names.Add(name);
                }
            }
        }

        [Fact]
        public void ForceGCFinalizesWhatNothingHoldsOnceTheCallReturns()
        {
            // Made on a thread that has ended, so that no stack holds them.
            Thread maker = new Thread(() =>
            {
                // One object is passed to ForceGC and the other is only made and dropped. After
                // the thread ends, the ForceGC and WaitForPendingFinalizers below leave both
                // finalized.
                UIHelper.ForceGC(new Finalized("kept"));
                new Finalized("plain").ToString();
            });
            maker.Start();
            maker.Join();
            UIHelper.ForceGC();
            GC.WaitForPendingFinalizers();
            // Finalizers run in no set order, so the names are sorted before comparing.
            Assert.Equal(new[] { "kept", "plain" }, Finalized.Names.OrderBy(n => n));
        }

        [Fact]
        public void CopyTextToClipboardPutsTheTextThere()
        {
            string text = null;
            Dialogs(Press(DialogResult.OK), () =>
            {
                UIHelper.CopyTextToClipboard("复制 text");
                text = Clipboard.GetText();
            });
            Assert.Equal("复制 text", text);
        }
    }
}
