using System;
using System.Windows.Forms;

namespace DortaRia
{
    /// <summary>
    /// Numeric entry box with the spin arrows hidden; value handling is inherited unchanged.
    /// </summary>
    public class ArrowlessNumericControl : NumericUpDown
    {

        public ArrowlessNumericControl()
        {
            // Controls[0] is the up/down button pair of NumericUpDown; hiding it leaves only the
            // text area.
            Controls[0].Hide();

        }

        protected override void OnTextBoxResize(object source, EventArgs e)
        {
            Controls[1].Width = Width - 4;
            //NOTE: That -4 is an absolute hack to render window borders
            //consistently across windows scaling settings
        }
    }
}
