// Stand-in for MaterialDesignThemes' PackIcon: shows a plain glyph for its Kind.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        ContentCopy
    }

    /// <summary>
    /// A text glyph here, where the library's PackIcon draws the icon from vector path data.
    /// </summary>
    public class PackIcon : TextBlock
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            "Kind", typeof(PackIconKind), typeof(PackIcon),
            new PropertyMetadata(PackIconKind.ContentCopy, (d, e) => ((PackIcon)d).Show()));

        public PackIcon()
        {
            Show();
        }

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        private void Show()
        {
            Text = Kind == PackIconKind.ContentCopy ? "\u2398" : "";
        }
    }
}
