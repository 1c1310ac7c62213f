/*
 * A borderless, dimmed window laid exactly over a parent window that shows one control, used for
 * the superposition, morphing and comparison choosers and for the Cargando overlay. ShowPopup takes
 * the parent's size, position and state (or the copies Cargando read on the parent's own thread)
 * and shows the control modally, or modelessly when dialog is false. HideAndClose may be called
 * from any thread; it runs on the window's own dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public class PopupWindow : Window
    {
        public PopupWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.Manual;
        }

        /// <summary>
        /// Shows the content modally over parentWindow, taking its icon, title and geometry.
        /// </summary>
        public void ShowPopup(UIElement content, Window parentWindow)
        {
            if (parentWindow == null)
            {
                Content = content;
                ShowDialog();
                return;
            }
            ShowPopup(content, parentWindow, parentWindow.Icon, parentWindow.Title, parentWindow.Width, parentWindow.Height,
                parentWindow.Top, parentWindow.Left, parentWindow.WindowState, parentWindow.MaxHeight, true);
        }

        /// <summary>
        /// Shows the content with the given geometry. The parent becomes the owner only when it
        /// belongs to this thread (the Cargando overlay runs on a thread of its own).
        /// </summary>
        public void ShowPopup(UIElement content, Window parentWindow, ImageSource icon, string title, double width,
            double height, double top, double left, WindowState windowState, double maxHeight, bool dialog)
        {
            if (icon != null) Icon = icon;
            Title = title ?? string.Empty;
            Width = width;
            Height = height;
            MaxHeight = maxHeight;
            Top = top;
            Left = left;
            if (parentWindow != null && parentWindow.CheckAccess())
            {
                try
                {
                    Owner = parentWindow;
                }
                catch (InvalidOperationException)
                {
                }
            }
            WindowState = windowState;
            Content = content;
            if (dialog)
                ShowDialog();
            else
                Show();
        }

        /// <summary>
        /// Hides and closes the popup; a second call does nothing.
        /// </summary>
        public void HideAndClose()
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(HideAndClose));
                return;
            }
            if (_closed) return;
            _closed = true;
            Hide();
            Close();
        }

        private bool _closed;
    }
}
