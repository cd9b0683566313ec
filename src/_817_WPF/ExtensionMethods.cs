/*
 * Adds Refresh, which synchronously invokes an empty delegate at Render priority so pending layout
 * and rendering run first.
 */
using System;
using System.Windows;

namespace _817_WPF
{
    public static class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate () { };
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
