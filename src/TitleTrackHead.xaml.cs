/*
 * Code-behind for the TitleTrackHead user control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Timeline
{
    /// <summary>
    /// TitleTrackHead.xaml 的交互逻辑
    /// </summary>
    public partial class TitleTrackHead : UserControl
    {
        public TitleTrackHead()
        {
            InitializeComponent();
        }
    }
}
