// Stand-in for the vendor's RtUICtrlLib WPF control library, which no package registry serves.
// Plain WPF controls with only the members that Dragon uses; it does not copy the vendor's look.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RtUICtrlLib
{
    /// <summary>
    /// A button that shows in bold while it is the selected one, such as the current tab.
    /// </summary>
    public class ImgSelectTxtBtn : Button
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(ImgSelectTxtBtn), new PropertyMetadata(false, OnIsSelectedChanged));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImgSelectTxtBtn)d).FontWeight = (bool)e.NewValue ? FontWeights.Bold : FontWeights.Normal;
        }
    }

    public class ImageTextButton : Button
    {
    }

    public enum PageTransitionType
    {
        SlideAndFade,
    }

    /// <summary>
    /// Shows one page at a time. The stand-in switches pages at once, whatever TransitionType says.
    /// </summary>
    public class PageTransition : ContentControl
    {
        public PageTransitionType TransitionType { get; set; }

        /// <summary>
        /// The page becomes the content; null clears it and uncovers what lies beneath.
        /// </summary>
        public void ShowPage(UserControl page)
        {
            Content = page;
        }
    }

    /// <summary>
    /// A row of up to four radio buttons, one per network adapter column.
    /// </summary>
    public class RtRadioButton : UserControl
    {
        public enum RBSelection { ONE = 0, TWO, THREE, FOUR, UNDEFINE }
        public enum RBQuantity { ONE = 1, TWO, THREE, FOUR, UNDEFINE }

        private RadioButton[] buttons = new RadioButton[4];
        private RBQuantity quantity;

        public RtRadioButton()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = new RadioButton { Content = (i + 1).ToString(), Margin = new Thickness(4, 2, 4, 2) };
                panel.Children.Add(buttons[i]);
            }
            Content = panel;
            rtRBQuantity = RBQuantity.UNDEFINE;
        }

        /// <summary>
        /// How many choices show; UNDEFINE shows none.
        /// </summary>
        public RBQuantity rtRBQuantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].Visibility = (value != RBQuantity.UNDEFINE && i < (int)value) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The checked choice, or UNDEFINE when none is checked.
        /// </summary>
        public RBSelection rtRBSelection
        {
            get
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].IsChecked == true)
                    {
                        return (RBSelection)i;
                    }
                }
                return RBSelection.UNDEFINE;
            }
            set
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].IsChecked = (i == (int)value);
                }
            }
        }

        public void EnableSelection(RBSelection selection, bool isEnable)
        {
            buttons[(int)selection].IsEnabled = isEnable;
        }
    }

    public class PieSegment
    {
        public Color Color { get; set; }
        public double Value { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Shows the segments plainly: one coloured bar per segment, its length the segment's share of
    /// the total, with the segment's name beside it.
    /// </summary>
    public class PieControl : UserControl
    {
        private const double BarMaxWidth = 120;
        private ObservableCollection<PieSegment> data;

        public ObservableCollection<PieSegment> Data
        {
            get { return data; }
            set
            {
                data = value;
                StackPanel panel = new StackPanel();
                double total = data.Sum(segment => segment.Value);
                foreach (PieSegment segment in data)
                {
                    StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 1, 0, 1) };
                    row.Children.Add(new Border
                    {
                        Background = new SolidColorBrush(segment.Color),
                        Width = total > 0 ? BarMaxWidth * segment.Value / total : 0,
                        Height = 12
                    });
                    row.Children.Add(new TextBlock { Text = segment.Name, Margin = new Thickness(4, 0, 0, 0) });
                    panel.Children.Add(row);
                }
                Content = panel;
            }
        }
    }
}
