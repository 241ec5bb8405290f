using System.Windows.Controls;

namespace Dragon
{
    /// <summary>
    /// The empty page MainWindow shows while no network adapter is present.
    /// </summary>
    public partial class BlankPage : UserControl
    {
        public BlankPage()
        {
            InitializeComponent();
        }
    }
}
