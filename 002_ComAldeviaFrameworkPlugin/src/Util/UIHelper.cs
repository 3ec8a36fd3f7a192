/*
 * Static WinForms helpers for message boxes, file dialogs, cross-thread calls, starting processes,
 * memory trimming and the clipboard. Each dialog helper takes an optional Form. Without one, it
 * shows the dialog on the calling thread. With one, it packs its parameters into an object array
 * and routes a private worker through UpdateUI or UpdateUIWithReturn, which use Form.Invoke when
 * called off the form's thread. The workers read that array by position, so the order each public
 * method builds must match.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Com.Aldevia.Framework.Plugin.Util
{
    public delegate void UIUpdateMethod(object[] args);

    public delegate object UIUpdateMethodWithReturn(object[] args);

    public delegate void UIMethod(object[] args);

    public delegate void OnAppExitCallback();

    


    public class UIHelper
    {


        /// <summary>
        /// Passing -1 for both sizes asks Windows to trim the process working set as far as it can.
        /// </summary>
        [DllImportAttribute("kernel32.dll")]
        private static extern int SetProcessWorkingSetSize(IntPtr process, int minimumWorkingSetSize, int maximumWorkingSetSize);

        /// <summary>
        /// Read on every access, so each dialog caption shows the name set at that moment.
        /// </summary>
        public static string Title { get { return PluginFactory.SOFT_INFO.Name; } }

        public static void ShowMessage(string message, Form form = null, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information)
        {
            // Order must match the indices _ShowMessage reads: message, buttons, icon.
            object[] args = { message, buttons, icon };
            if (form == null)
            {
                _ShowMessage(args);
                return;
            }
            // The box is shown synchronously on the form's thread; for a disposed form UpdateUI
            // returns without showing anything.
            UIHelper.UpdateUI(form, _ShowMessage, args);
        }

        private static void _ShowMessage(object[] args)
        {
            string msg = args[0] as string;
            // The enum unboxings throw InvalidCastException if the array was built in a different
            // order.
            MessageBoxButtons buttons = (MessageBoxButtons)args[1];
            MessageBoxIcon icon = (MessageBoxIcon)args[2];
            MessageBox.Show(msg, Title, buttons, icon);
        }

        public static void ShowWaringMessage(string message, Form form = null)
        {
            ShowMessage(message, form, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static void ShowErrorMessage(string message, Form form = null)
        {
            // MessageBoxIcon.Hand has the same value as MessageBoxIcon.Error.
            ShowMessage(message, form, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static bool ShowConfirmDlg(string message, Form form = null)
        {
            if (form == null)
            {
                // Only this path prefixes the caption with a fixed label; the form path uses plain
                // Title.
                DialogResult ret = MessageBox.Show(message, "确认 - " + Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                return ret == DialogResult.OK;
            }
            // A disposed form shows no box, which counts as not confirmed.
            return (bool?)UpdateUIWithReturn(form, _ShowConfirmDlg, new object[] { message }) ?? false;
        }

        private static object _ShowConfirmDlg(object[] args)
        {
            string message = args[0] as string;
            DialogResult ret2 = MessageBox.Show(message, Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            // Returned as a boxed bool, which ShowConfirmDlg casts back through bool?.
            return ret2 == DialogResult.OK;
        }

        /// <summary>
        /// Returns null when the user cancels. With multiselect it returns the result of
        /// StringHelper.Join over FileNames with "|||", so callers must split on that token.
        /// </summary>
        public static string OpenFileDialog(string title, string filter = null, bool multiselect = false, bool restoreDir = false, Form f = null)
        {
            if (f == null)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = filter;
                openFileDialog.Multiselect = multiselect;
                openFileDialog.Title = title + " - " + Title;
                openFileDialog.RestoreDirectory = restoreDir;
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                if (multiselect)
                {
                    return StringHelper.Join(openFileDialog.FileNames, "|||");
                }

                return openFileDialog.FileName;
            }
            // Re-enters this method on the form's thread with f null, so the branch above does the
            // work there; a disposed form yields null, the same as a cancel.
            return (string)UpdateUIWithReturn(f, _OpenFileDialog, new object[] { title, filter, multiselect, restoreDir });
        }

        private static string _OpenFileDialog(object[] args)
        {
            // Passing null as the form ends the re-entry.
            return OpenFileDialog(args[0] as string, args[1] as string, (bool)args[2],(bool)args[3], null);
        }

        public static string OpenFileSaveDialog(string title, string filter = null, bool overwritePrompt = true, bool restoreDir = false, Form f = null)
        {
            if (f == null)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = filter;
                saveFileDialog.OverwritePrompt = overwritePrompt;
                saveFileDialog.Title = title + " - " + Title;
                saveFileDialog.RestoreDirectory = restoreDir;
                // Makes the dialog append the filter's default extension when the typed name has
                // none.
                saveFileDialog.AddExtension = true;
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                return saveFileDialog.FileName;
            }
            // Runs the branch above on the form's thread; a disposed form yields null, the same as
            // a cancel.
            return (string)UpdateUIWithReturn(f, _OpenFileSaveDialog, new object[] { title, filter, overwritePrompt, restoreDir });

        }

        private static string _OpenFileSaveDialog(object[] args)
        {
            return OpenFileSaveDialog(args[0] as string, args[1] as string,(bool)args[2] ,(bool)args[3],null);
        }

        /// <summary>
        /// Runs method on the form's UI thread. Synchronous mode calls Invoke off that thread,
        /// calls the method directly on it, and returns null. Asynchronous mode returns
        /// BeginInvoke's IAsyncResult. A disposed form makes it a no-op that returns null.
        /// </summary>
        public static IAsyncResult UpdateUI(Form form, UIUpdateMethod method, object[] args = null, bool asyn = false)
        {
            if (form.IsDisposed)
            {
                return null;
            }
            try
            {
                if (!asyn)
                {
                    if (form.InvokeRequired)
                    {
                        // args is wrapped in a one-element array because Invoke treats its array
                        // as the argument list. For example, {msg, buttons, icon} would be matched
                        // against three parameters and fail, while the wrapper passes it as the
                        // delegate's single parameter.
                        form.Invoke(method, new object[] { args });
                    }
                    else
                    {
                        method(args);
                    }
                    return null;
                }
                else
                {
                    // Queued on the form's thread; from that thread itself it runs after this call
                    // returns.
                    return form.BeginInvoke(method, new object[] { args });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Always synchronous; returns the method's result, or null for a disposed form, which
        /// callers must treat as no result.
        /// </summary>
        public static object UpdateUIWithReturn(Form form, UIUpdateMethodWithReturn method, object[] args = null)
        {
            if (form.IsDisposed)
            {
                return null;
            }
            try
            {
                if (form.InvokeRequired)
                {
                    return form.Invoke(method, new object[] { args });
                }
                else
                {
                    return method(args);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Starts path with optional arguments; on failure it returns null instead of throwing.
        /// </summary>
        public static Process CallExteralApp(string path, string args = null)
        {
            try
            {
                // Process.Start can itself return null when it starts no new process, so null does
                // not always mean failure.
                return Process.Start(path, args);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A Win32Exception shows its message only for this one ErrorCode; any other Win32
                // failure returns null silently.
                if (ex.ErrorCode == -2147467259)
                {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs a full collection, then on Windows NT trims the working set. KeepAlive keeps
        /// notGCObj reachable until this call.
        /// </summary>
        public static void ForceGC(object notGCObj = null)
        {
            GC.Collect();
            if (notGCObj != null)
                GC.KeepAlive(notGCObj);

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

        public static void CopyTextToClipboard(string txt)
        {
            // Clipboard calls need an STA thread such as the WinForms UI thread; with this
            // overload the text is removed from the clipboard when the application exits.
            Clipboard.SetDataObject(txt);
        }

    }

}
