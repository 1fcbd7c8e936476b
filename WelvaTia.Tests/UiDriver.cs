using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace WelvaTia.Tests
{
    /// <summary>
    /// Answers the program's modal windows the way an operator would: a timer on the test's UI
    /// thread looks at the open forms and hands each visible modal one to the first waiting answer
    /// that takes it. Message boxes that no answer takes are recorded and answered with their
    /// first button.
    /// </summary>
    public sealed class UiDriver : IDisposable
    {
        readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 100 };
        readonly List<Func<Form, bool>> _answers = new List<Func<Form, bool>>();
        Exception _failure;

        /// <summary>The text of every message box shown, in order.</summary>
        public List<string> Messages { get; } = new List<string>();

        public UiDriver()
        {
            _timer.Tick += Tick;
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        /// <summary>Answers the next message box whose text holds the given words.</summary>
        public void OnMessage(string words, DialogResult result)
        {
            Answer(f => IsMessageBox(f) && MessageText(f).Contains(words) && Close(f, result));
        }

        /// <summary>Picks the folder in the next folder browser.</summary>
        public void OnFolder(string path)
        {
            Answer(f =>
            {
                FolderBrowserDialog dialog = Field(f, "owner") as FolderBrowserDialog;
                if (dialog == null)
                {
                    return false;
                }
                dialog.SelectedPath = path;
                return Close(f, DialogResult.OK);
            });
        }

        /// <summary>Hands the next modal form that the answer takes to it, once.</summary>
        public void Answer(Func<Form, bool> answer)
        {
            _answers.Add(answer);
        }

        /// <summary>
        /// Runs the operator's steps on a window after the driver's tick, so that the windows
        /// they open are answered too; a failure is kept for ThrowIfFailed.
        /// </summary>
        public bool Run(Form form, Action steps)
        {
            form.BeginInvoke((Action)(() =>
            {
                try
                {
                    steps();
                }
                catch (Exception e)
                {
                    _failure = e;
                    form.Dispose();
                }
            }));
            return true;
        }

        public void ThrowIfFailed()
        {
            if (_failure != null)
            {
                throw new Exception("the operator's steps failed; messages: " + string.Join(" | ", Messages), _failure);
            }
        }

        /// <summary>Raises a control's event as the user's input would (OnClick, OnCellClick, ...).</summary>
        public static void Raise(Control control, string onEvent, EventArgs args)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
        }

        /// <summary>The form's one control of that name, at any depth.</summary>
        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>The parent's controls at every depth.</summary>
        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>Runs the UI thread's messages until the condition holds.</summary>
        public static void RunUntil(Func<bool> condition, int seconds = 120, UiDriver seen = null)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                seen?.ThrowIfFailed();
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("the screen did not get there in " + seconds + " s; messages: " + string.Join(" | ", seen?.Messages ?? new List<string>())
                        + "; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(x => x.GetType().Name + (x.Modal ? "(modal)" : ""))));
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        void Tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal).ToList())
            {
                Func<Form, bool> answer = _answers.FirstOrDefault(x => x(form));
                if (answer != null)
                {
                    _answers.Remove(answer);
                }
                else if (IsMessageBox(form))
                {
                    Messages.Add(MessageText(form));
                    ((Button[])Field(form, "buttons")).First(x => x != null).PerformClick();
                }
            }
        }

        static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        public static string MessageText(Form form)
        {
            return (string)Field(form, "msgbox_text");
        }

        bool Close(Form form, DialogResult result)
        {
            if (IsMessageBox(form))
            {
                Messages.Add(MessageText(form));
            }
            form.DialogResult = result;
            return true;
        }

        internal static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            return null;
        }
    }
}
