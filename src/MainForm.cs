/*
 * Builds the main window from four page forms hosted as child controls in one panel that fills the
 * window, with a top row holding one button per page that calls Navigate. Before anything is
 * shown, the Connect page gets the other three pages as subscribers. Navigate hides the current
 * page before it shows the chosen one, and the window opens on Connect.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DortaRia
{
    /// <summary>
    /// Main window: a row of page buttons above the page being shown. The Connect page hands each
    /// new device to the other pages.
    /// </summary>
    public class MainForm : Form
    {
        private readonly Dictionary<NavTarget, TabForm> _tabs = new Dictionary<NavTarget, TabForm>();
        private readonly Panel _pagePanel = new Panel { Dock = DockStyle.Fill };
        private TabForm _currentTab;

        public MainForm()
        {
            var tabConnect = new TabConnect();
            var tabConfiguration = new TabConfiguration();
            var tabRealTime = new TabRealTime();
            var tabInfo = new TabInfo();
            tabConnect.SubscribeToConnections(tabConfiguration);
            tabConnect.SubscribeToConnections(tabRealTime);
            tabConnect.SubscribeToConnections(tabInfo);
            tabConfiguration.ShowSwitchProtocolButton();

            _tabs.Add(NavTarget.Connect, tabConnect);
            _tabs.Add(NavTarget.Configuration, tabConfiguration);
            _tabs.Add(NavTarget.Realtime, tabRealTime);
            _tabs.Add(NavTarget.Info, tabInfo);

            var navPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            foreach (var entry in _tabs)
            {
                var target = entry.Key;
                var tab = entry.Value;
                // A Form must stop being top-level before Windows Forms accepts it as a child
                // control, and with no border and fill docking it looks like part of the page
                // panel.
                tab.TopLevel = false;
                tab.FormBorderStyle = FormBorderStyle.None;
                tab.Dock = DockStyle.Fill;
                _pagePanel.Controls.Add(tab);

                var button = new Button { Text = tab.Text, AutoSize = true };
                button.Click += (sender, e) => Navigate(target);
                navPanel.Controls.Add(button);
            }

            // The fill panel is added before the button row because docking is laid out from the
            // last-added control back. That way the row claims its top strip first and the pages
            // fill only the space left below it.
            Controls.Add(_pagePanel);
            Controls.Add(navPanel);
            // With the row's height of 36, the client area is 1200 by 728, which leaves the pages
            // their own 692 pixels of height.
            ClientSize = new Size(1200, 692 + navPanel.Height);
            Text = "DortaRia";

            Navigate(NavTarget.Connect);
        }

        public void Navigate(NavTarget target)
        {
            // An unknown target, or the page already showing, leaves everything as it is, so
            // clicking the current page's button does not hide and re-show it.
            if (!_tabs.TryGetValue(target, out var tab) || tab == _currentTab)
            {
                return;
            }
            // On the first call, made from the constructor, no page is current yet, so there is
            // nothing to hide.
            _currentTab?.HideTab();
            _currentTab = tab;
            tab.ShowTab();
        }
    }
}
