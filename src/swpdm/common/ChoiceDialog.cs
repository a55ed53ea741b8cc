using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace swpdm.common
{
    // Modal dialog: a title, a list to pick from or to type in, OK and Cancel
    public static class ChoiceDialog
    {
        // Returns the chosen or typed text, null on Cancel
        public static string Ask(string title, IEnumerable<string> items, string text)
        {
            using (var form = new Form { Text = title, ClientSize = new System.Drawing.Size(380, 190), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen })
            {
                var list = new ComboBox { DropDownStyle = ComboBoxStyle.Simple, Left = 10, Top = 10, Width = 360, Height = 140 };
                list.Items.AddRange(items.Cast<object>().ToArray());
                list.Text = text;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 210, Top = 158 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 295, Top = 158 };
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? list.Text : null;
            }
        }
    }
}
