// A small stand-in for the toolkit's colour canvas (its package is not served here): three
// sliders pick the red, green and blue parts of a colour, and a swatch above them shows it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Picks a colour from its red, green and blue parts (0 to 255 each).
    /// </summary>
    public class ColorCanvas : UserControl
    {
        public static readonly DependencyProperty RProperty = RegisterPart("R");
        public static readonly DependencyProperty GProperty = RegisterPart("G");
        public static readonly DependencyProperty BProperty = RegisterPart("B");

        private readonly Border swatch = new Border { Height = 40, Margin = new Thickness(4), Background = Brushes.Black };

        #region Constructor
        public ColorCanvas()
        {
            StackPanel panel = new StackPanel { MinWidth = 220 };
            panel.Children.Add(swatch);
            foreach (DependencyProperty part in new[] { RProperty, GProperty, BProperty })
            {
                DockPanel row = new DockPanel { Margin = new Thickness(4) };
                row.Children.Add(new TextBlock { Text = part.Name, Width = 16, VerticalAlignment = VerticalAlignment.Center });
                Slider slider = new Slider { Maximum = 255, SmallChange = 1, LargeChange = 16, IsSnapToTickEnabled = true, TickFrequency = 1, AutoToolTipPlacement = AutoToolTipPlacement.TopLeft };
                slider.SetBinding(RangeBase.ValueProperty, new Binding(part.Name) { Source = this, Mode = BindingMode.TwoWay });
                row.Children.Add(slider);
                panel.Children.Add(row);
            }
            Content = panel;
        }
        #endregion

        #region Properties
        public byte R
        {
            get { return (byte)GetValue(RProperty); }
            set { SetValue(RProperty, value); }
        }

        public byte G
        {
            get { return (byte)GetValue(GProperty); }
            set { SetValue(GProperty, value); }
        }

        public byte B
        {
            get { return (byte)GetValue(BProperty); }
            set { SetValue(BProperty, value); }
        }
        #endregion

        /// <summary>
        /// Each part repaints the swatch when it changes, whether set by code or by its slider.
        /// </summary>
        private static DependencyProperty RegisterPart(string name)
        {
            return DependencyProperty.Register(name, typeof(byte), typeof(ColorCanvas),
                new PropertyMetadata((byte)0, (d, e) => { ColorCanvas canvas = (ColorCanvas)d; canvas.swatch.Background = new SolidColorBrush(Color.FromRgb(canvas.R, canvas.G, canvas.B)); }));
        }
    }
}
