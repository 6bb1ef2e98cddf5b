using System.Drawing;
using System.Windows.Forms;

namespace evdaro.UserInterface
{
    /// <summary>
    /// A dialog that shows settings in a PropertyGrid. What is changed there goes straight into
    /// the settings.
    /// </summary>
    public class EditSettings : Form
    {
        internal PropertyGrid propertyGrid;

        public EditSettings(object settings)
        {
            propertyGrid = new PropertyGrid() { Dock = DockStyle.Fill, SelectedObject = settings };
            Controls.Add(propertyGrid);
            Text = settings.GetType().Name;
            Size = new Size(480, 600);
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
