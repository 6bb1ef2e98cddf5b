/*
 * Builds a small fixed-size window in code, centred on screen: title, wrapped text, version line
 * and an OK button.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace evdaro.Wpf
{
    /// <summary>
    /// The about window: the program's title, a text and the program's version. Built in code.
    /// </summary>
    public class AboutDialogAlge : Window
    {
        public AboutDialogAlge(string title, string text)
        {
            // The button is both default and cancel, so Enter and Escape both close the window.
            var close = new Button() { Content = "OK", IsDefault = true, IsCancel = true, Width = 80, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (sender, e) => Close();

            var panel = new StackPanel() { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock() { Text = title, FontSize = 16, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock() { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) });
            // The version is that of the started program, not of this library.
            panel.Children.Add(new TextBlock() { Text = "Version " + Assembly.GetEntryAssembly().GetName().Version, Margin = new Thickness(0, 8, 0, 0) });
            panel.Children.Add(close);

            Title = title;
            Content = panel;
            // With NoResize, the window keeps the size its content gives it.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
