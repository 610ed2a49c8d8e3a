/*
 * Base dialog for Afterpay input that shows the amount in dollars, a prompt and one text box. Only
 * subclasses can create it, through the protected constructor, and read the trimmed InputText.
 */
using System.Drawing;
using System.Windows.Forms;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.UI
{
    /// <summary>
    /// A plain dialog that shows the amount and takes one value. It is shown modeless, so OK and
    /// Cancel set DialogResult and close it themselves; it has no close box.
    /// </summary>
    public class AfterpayForm : Form
    {
        private readonly TextBox _txtInput = new TextBox();

        protected AfterpayForm(string title, long amount, string prompt)
        {
            Text = title;
            ClientSize = new Size(300, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            // TopMost keeps the dialog above other windows while it waits for input.
            TopMost = true;

            Label lblAmount = new Label { Text = "Amount: " + amount.ToDollars(), Location = new Point(12, 12), AutoSize = true };
            Label lblPrompt = new Label { Text = prompt, Location = new Point(12, 44), AutoSize = true };
            _txtInput.SetBounds(12, 64, 276, 20);
            Button btnOK = new Button { Text = "OK", Location = new Point(132, 100) };
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(213, 100) };
            btnOK.Click += delegate { CloseWith(DialogResult.OK); };
            btnCancel.Click += delegate { CloseWith(DialogResult.Cancel); };
            // Enter clicks OK and Escape clicks Cancel, so both keys go through CloseWith.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblAmount, lblPrompt, _txtInput, btnOK, btnCancel });
        }

        protected string InputText
        {
            // Surrounding spaces are dropped, so "  A1 " reads as "A1" and a blank box as an empty
            // string.
            get { return _txtInput.Text.Trim(); }
        }

        private void CloseWith(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
            Close();
        }
    }
}
