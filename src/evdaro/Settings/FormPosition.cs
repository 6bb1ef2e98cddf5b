/*
 * Restores a form's saved bounds and maximized state when the form is created, and writes them
 * back into the same settings object as it closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace evdaro.Settings
{
    /// <summary>
    /// Puts the form where it was when it closed the last time, and stores where it is when it
    /// closes.
    /// </summary>
    public class FormPosition
    {
        readonly FormPositionSettings settings;
        readonly Form form;

        public FormPosition(FormPositionSettings settings, Form form)
        {
            this.settings = settings;
            this.form = form;

            // A zero width or height means nothing was saved, so the form keeps its default place.
            if (settings.Width > 0 && settings.Height > 0)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new Rectangle(settings.Left, settings.Top, settings.Width, settings.Height);
                if (settings.Maximized)
                    form.WindowState = FormWindowState.Maximized;
            }
            form.FormClosing += Form_FormClosing;
        }

        void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the form is maximized or minimized, RestoreBounds holds its normal size, so
            // that is the size stored.
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            settings.Left = bounds.Left;
            settings.Top = bounds.Top;
            settings.Width = bounds.Width;
            settings.Height = bounds.Height;
            settings.Maximized = form.WindowState == FormWindowState.Maximized;
        }
    }
}
