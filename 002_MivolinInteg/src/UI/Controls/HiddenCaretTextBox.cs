using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mivolin.Integ.UI.Controls
{
    /// <summary>
    /// A text box that shows no caret: it is hidden again whenever focus or a mouse press could
    /// bring it back. Where user32 is missing (Mono) the caret is left as it is.
    /// </summary>
    public class HiddenCaretTextBox : TextBox
    {
        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            HideTheCaret();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            HideTheCaret();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            HideTheCaret();
        }

        private void HideTheCaret()
        {
            try
            {
                HideCaret(Handle);
            }
            catch (EntryPointNotFoundException)
            {
            }
            catch (DllNotFoundException)
            {
            }
        }
    }
}
