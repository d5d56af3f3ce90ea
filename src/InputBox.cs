/*
 * Shows a modal prompt with one text box and OK and Cancel buttons, and returns what was typed.
 * Show builds the private form, runs it with ShowDialog and reads the text box only when the
 * result is OK. It disposes the form through using. Any other result, including closing the
 * window, yields "".
 */
using System.Windows.Forms;

namespace RcCADcs
{
    /// <summary>
    /// What the user typed in an InputBox; "" when it was cancelled.
    /// </summary>
    public class InputBoxResult
    {
        /// <summary>
        /// Set by Show in every case. An OK with an empty box also gives "", the same as Cancel.
        /// </summary>
        public string Text;
    }

    /// <summary>
    /// A small modal dialog asking for one value.
    /// </summary>
    public class InputBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label PromptLabel;
        private System.Windows.Forms.TextBox ValueText;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelCommand;

        /// <summary>
        /// The constructor is private, so the form is only made through Show. Controls sit at fixed
        /// pixel positions in a 284 x 101 client area, with the buttons right-aligned under the
        /// 260-wide box: 197 + 75 = 272 = 12 + 260.
        /// </summary>
        private InputBox(string prompt, string title, string defaultResponse)
        {
            this.PromptLabel = new System.Windows.Forms.Label();
            this.ValueText = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelCommand = new System.Windows.Forms.Button();
            this.PromptLabel.Location = new System.Drawing.Point(12, 12);
            this.PromptLabel.Size = new System.Drawing.Size(260, 20);
            this.PromptLabel.Text = prompt;
            this.ValueText.Location = new System.Drawing.Point(12, 36);
            this.ValueText.Size = new System.Drawing.Size(260, 20);
            // Pre-filled, so OK without editing returns defaultResponse unchanged.
            this.ValueText.Text = defaultResponse;
            this.OKButton.Location = new System.Drawing.Point(116, 66);
            this.OKButton.Size = new System.Drawing.Size(75, 25);
            this.OKButton.Text = "OK";
            // With DialogResult set on the button, a click ends the modal dialog with OK without
            // any click handler.
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.CancelCommand.Location = new System.Drawing.Point(197, 66);
            this.CancelCommand.Size = new System.Drawing.Size(75, 25);
            this.CancelCommand.Text = "Cancel";
            this.CancelCommand.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Enter presses OKButton and Escape presses CancelCommand, ending the dialog with
            // their DialogResults.
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelCommand;
            this.ClientSize = new System.Drawing.Size(284, 101);
            this.Controls.Add(this.PromptLabel);
            this.Controls.Add(this.ValueText);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelCommand);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = title;
        }

        public static InputBoxResult Show(string prompt, string title, string defaultResponse)
        {
            InputBoxResult result = new InputBoxResult();
            using (InputBox box = new InputBox(prompt, title, defaultResponse))
            {
                // ShowDialog returns after hiding the form but before disposal, so the text box is
                // still readable here; the read must stay inside the using block.
                result.Text = box.ShowDialog() == System.Windows.Forms.DialogResult.OK ? box.ValueText.Text : "";
            }
            return result;
        }
    }
}
