/*
 * Base class for the window tests: each instance makes a new temporary model folder holding a copy
 * of model.txt, points TEKLA_MODEL_PATH at it and resets MainDialog's static state, and Dispose
 * removes the folder. All UI work goes through one lazily started STA background thread fed by a
 * blocking queue. OnWindow runs on that thread: it creates and shows MainDialog and waits for the
 * window's timer before running the test body. Answer answers modal dialogs by polling open forms
 * on a WinForms timer while the opening handler sits in its own modal loop. Call and Field reach
 * private members through reflection, and Call rethrows inner exceptions with their original
 * stack.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CS_GARVEFEN_Export_GALSANEX;
using Xunit;

namespace Tests
{
    // Runs MainDialog on one STA thread on a temp copy of the sample model and answers its modal dialogs.
    public abstract class WindowTestBase : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's model folder apart from every other.
        /// </summary>
        protected readonly string modelFolder = Path.Combine(Path.GetTempPath(), "garvefen-window-" + Guid.NewGuid());
        protected MainDialog dialog;

        protected WindowTestBase()
        {
            // Goes four directory levels up from the test output folder to find the sample model.
            string sampleModel = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "SampleModel");
            Directory.CreateDirectory(modelFolder);
            File.Copy(Path.Combine(sampleModel, "model.txt"), Path.Combine(modelFolder, "model.txt"));
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", modelFolder);
            // the window keeps these in static fields
            MainDialog.listBoxItems = "";
            MainDialog.allNCFolders.Clear();
            MainDialog.profileFolder = "";
            MainDialog.plateFolder = "";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", null);
            // The recursive delete also removes the folders and files that the tests made.
            Directory.Delete(modelFolder, true);
        }

        // All windows of these tests live on one STA thread (mono's WindowsFormsSynchronizationContext posts
        // to the thread that made the first window of the process).
        private static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();
        private static Thread uiThread;

        /// <summary>
        /// The lock makes sure that only one UI thread is ever started, however many tests call
        /// this at once.
        /// </summary>
        protected static void OnUiThread(Action body)
        {
            lock (uiWork)
            {
                if (uiThread == null)
                {
                    uiThread = new Thread(() =>
                    {
                        // GetConsumingEnumerable blocks until work arrives and runs the items in
                        // queue order; the collection is never completed, so the loop never ends,
                        // and the thread is a background thread so the process can still exit.
                        foreach (Action work in uiWork.GetConsumingEnumerable())
                            work();
                    });
                    uiThread.IsBackground = true;
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Start();
                }
            }
            // An exception is kept, and done is set afterwards, so the caller is released and sees
            // the failure rethrown with its original stack.
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                uiWork.Add(() =>
                {
                    try
                    {
                        body();
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    done.Set();
                });
                done.WaitOne();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        // Opens a new window, shows it and runs the body with it; closes it afterwards.
        protected void OnWindow(Action body)
        {
            OnUiThread(() =>
            {
                // The dialog field is replaced for each window, so the helpers always work on the
                // current one.
                dialog = new MainDialog();
                bool shown = false;
                dialog.Shown += (sender, e) => shown = true;
                try
                {
                    dialog.Show();
                    // Waits up to 1000 pumps of about 10 ms each, roughly ten seconds, for the
                    // Shown event.
                    for (int i = 0; i < 1000 && !shown; i++)
                        Pump(0.01);
                    WaitForTimer();
                    body();
                }
                finally
                {
                    // A window the test has already closed is disposed, so it is not closed again.
                    if (!dialog.IsDisposed)
                        dialog.Close();
                }
            });
        }

        // Pumps until the window's timer has read the seam-name list (started when shown or loaded).
        protected void WaitForTimer()
        {
            System.Windows.Forms.Timer timer = Field<System.Windows.Forms.Timer>(dialog, "timer");
            // Same limit as for Shown: about ten seconds of pumping while the timer is still
            // enabled.
            for (int i = 0; i < 1000 && timer.Enabled; i++)
                Pump(0.01);
        }

        protected static void Pump(double seconds)
        {
            // Runs queued messages in 10 ms steps until the time has passed.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // Runs open (a handler that shows a modal form, on this or another thread) and answers the first
        // shown modal form that match accepts with answer, which fills it and closes it.
        protected static void Answer(Action open, Func<Form, bool> match, Action<Form> answer)
        {
            Exception error = null;
            bool answered = false;
            // A WinForms timer ticks inside the modal dialog's message loop, so it still fires
            // while open() is blocked in that dialog.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(candidate => candidate.Modal && candidate.Visible && match(candidate));
                // The flag stops a tick that was already queued from answering a second form.
                if (form == null || answered)
                    return;
                answered = true;
                timer.Stop();
                try
                {
                    answer(form);
                }
                catch (Exception exception)
                {
                    error = exception;
                    // On failure the form is cancelled, so its modal loop ends and open() can
                    // return before the error is rethrown.
                    form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            open();
            // When the dialog runs without blocking open(), pumping continues for up to about 20
            // seconds until it has been answered.
            for (int i = 0; i < 2000 && !answered; i++)
                Pump(0.01);
            timer.Dispose();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            Assert.True(answered, "no dialog came up");
        }

        // Clicks a folder button of the window and chooses the folder in its folder dialog.
        protected void ChooseFolder(string button, string folderBrowser, string folder)
        {
            Answer(() => Click(button), IsFolderBrowser, form =>
            {
                // The path is set on the window's own FolderBrowserDialog field, and the form is
                // closed with OK so the window reads that path.
                Field<FolderBrowserDialog>(dialog, folderBrowser).SelectedPath = folder;
                form.DialogResult = DialogResult.OK;
            });
        }

        protected static bool IsMessageBox(Form form)
        {
            // Message boxes are recognised by the name of their form type.
            return form.GetType().Name == "MessageBoxForm";
        }

        protected static bool IsFolderBrowser(Form form)
        {
            // A folder browser form is a type nested in CommonDialog.
            return form.GetType().DeclaringType == typeof(CommonDialog);
        }

        protected T Get<T>(string name) where T : Control
        {
            // Searches all nested controls and takes the first control with that name.
            return (T)dialog.Controls.Find(name, true)[0];
        }

        // Clicks a button of the window, on its tab page.
        protected void Click(string name)
        {
            Button button = Get<Button>(name);
            // Selects the button's tab page first, so the click happens on the visible page.
            if (button.Parent is TabPage)
                Get<TabControl>("tabControl").SelectedTab = (TabPage)button.Parent;
            button.PerformClick();
        }

        protected static string[] Items(ListBox listBox)
        {
            return listBox.Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        protected static void Ok(Form form)
        {
            ((Button)form.Controls.Find(form is FileNameForm ? "DialogOKButton" : "btnOK", true)[0]).PerformClick();
        }

        protected static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        // Drops a dragged part panel at a point of the target as FileNameForm's DragDrop handler gets it.
        protected static void Drop(Form form, Control target, Panel dragged, Point point)
        {
            Point screen = target.PointToScreen(point);
            // The drop is built as a move with no keys held, at the screen point, and carries the
            // dragged panel as its data.
            DragEventArgs drop = new DragEventArgs(new DataObject(dragged), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move);
            Call(form, "FileNameForm_DragDrop", target, drop);
        }

        protected static string[] Tags(FlowLayoutPanel preview)
        {
            // Each preview panel is identified by the Tag of its first child control.
            return preview.Controls.Cast<Control>().Select(panel => panel.Controls[0].Tag.ToString()).ToArray();
        }

        protected static object Call(object target, string method, params object[] arguments)
        {
            // A Type as target means a static method, which is invoked with no instance.
            Type type = target as Type ?? target.GetType();
            // Finds the method by name at any visibility.
            MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            try
            {
                return info.Invoke(target is Type ? null : target, arguments);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                // Throw never returns; this return only gives the method a value to return on that
                // path.
                return null;
            }
        }

        protected static T Field<T>(object target, string name)
        {
            // Only instance fields that are not public are looked up.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
