/*
 * Builds a small modal dialog in code, with one text box prefilled from the caller's string and OK
 * and Cancel buttons. After the dialog closes, the text box content is written back through the
 * ref parameter whichever button closed it, so callers must check the returned DialogResult before
 * using the text.
 */
using System.Windows.Forms;
using System.Drawing;

namespace GPSLogger
{
    public static class InputBox
    {
        public static DialogResult ShowInputDialog(ref string input)
        {
            Size size = new Size(200, 70);
            Form inputBox = new Form();

            inputBox.FormBorderStyle = FormBorderStyle.FixedDialog;
            inputBox.ClientSize = size;
            inputBox.Text = "Edit value";
            inputBox.MaximizeBox = false;
            inputBox.MinimizeBox = false;
            inputBox.StartPosition = FormStartPosition.CenterParent;

            System.Windows.Forms.TextBox textBox = new TextBox();
            textBox.Size = new System.Drawing.Size(size.Width - 10, 23);
            textBox.Location = new System.Drawing.Point(5, 5);
            textBox.Text = input;
            inputBox.Controls.Add(textBox);

            Button okButton = new Button();
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.Text = "&OK";
            // Buttons are placed from the right edge: with a width of 200, OK starts at x=40 and
            // Cancel at x=120, each 75 wide, leaving a 5 px gap between and after them.
            okButton.Location = new System.Drawing.Point(size.Width - 80 - 80, 39);
            inputBox.Controls.Add(okButton);

            Button cancelButton = new Button();
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.Text = "&Cancel";
            cancelButton.Location = new System.Drawing.Point(size.Width - 80, 39);
            inputBox.Controls.Add(cancelButton);

            // Enter triggers OK and Escape triggers Cancel.
            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            DialogResult result = inputBox.ShowDialog();
            // The text is read before Dispose, while the control still exists.
            input = textBox.Text;
            inputBox.Dispose();
            return result;
        } 
    }
}
