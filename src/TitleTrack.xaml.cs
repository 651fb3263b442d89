/*
 * Code-behind for the TitleTrack user control; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace Timeline
{
    /// <summary>
    /// TitleTrack.xaml 的交互逻辑
    /// </summary>
    public partial class TitleTrack : UserControl
    {
        public TitleTrack()
        {
            InitializeComponent();
        }
    }
}
