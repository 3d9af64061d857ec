using System.Windows.Forms;

namespace DortaRia
{
    /// <summary>
    /// A page hosted inside MainForm. MainForm shows and hides it through ShowTab and HideTab,
    /// which keep TabIsVisible in step and tell the page.
    /// </summary>
    public abstract class TabForm : Form
    {
        public bool TabIsVisible { get; private set; }

        protected abstract void OnTabShow();
        protected abstract void OnTabHide();

        public void ShowTab()
        {
            TabIsVisible = true;
            Show();
            OnTabShow();
        }

        public void HideTab()
        {
            TabIsVisible = false;
            Hide();
            OnTabHide();
        }
    }
}
