/*
 * Wraps Windows Forms for a console program: a tray icon with a shared context menu, OK/Cancel and
 * plain message boxes, and a show flag. Menu items must be added through CreatMenuItem before
 * StartListen, because that call attaches the menu and then blocks in the message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PBB.ConsoleHelp
{
    public static class ConsoleHelp
    {
        /// <summary>
        /// Flipped by each double-click on the tray icon and never read here.
        /// </summary>
        public static bool show = true;
        static ContextMenu menu = new ContextMenu();

        public static void DisableCloseButton()
        {
            // Cancels Ctrl+C and Ctrl+Break so those keys do not end the process.
            Console.CancelKeyPress += delegate(object o, ConsoleCancelEventArgs e) { e.Cancel = true; };
        }
        public static MenuItem CreatMenuItem(string text, params string[] children)
        {
            MenuItem mi = menu.MenuItems.Add(text);
            foreach (string child in children) mi.MenuItems.Add(child);
            return mi;
        }
        public static bool IsOK(string question)
        {
            return MessageBox.Show(question, "BeginServer", MessageBoxButtons.OKCancel) == DialogResult.OK;
        }
        public static void ShowMessage(string text)
        {
            MessageBox.Show(text, "BeginServer");
        }
        public static void StartListen()
        {
            NotifyIcon icon = new NotifyIcon();
            icon.Icon = SystemIcons.Application;
            icon.Text = "BeginServer";
            icon.ContextMenu = menu;
            icon.DoubleClick += delegate(object o, EventArgs e) { show = !show; };
            icon.Visible = true;
            // Runs a message loop with no form, blocking this thread; the icon's double-click and
            // menu events are handled on it.
            Application.Run();
        }
    }
}
