/*
 * ListBox for timeline rows. It selects the row under the pointer on any mouse-down, holds the
 * visible time window as dependency properties, and converts an x position to a time with the same
 * linear mapping that the converters use.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Api.AttributesData;

namespace Timeline
{
    public class TimeRangeListBox : ListBox
    {
        public TimeRangeListBox()
        {
            // PreviewMouseDown tunnels before child elements handle the press, so a press on a
            // keyframe thumb inside a row still selects that row.
            PreviewMouseDown += new MouseButtonEventHandler(PreviewMouseDownEventHandler);

        }
        private void PreviewMouseDownEventHandler(object sender, MouseButtonEventArgs e)
        {
            // 找到当前选项
            DependencyObject item = this.ContainerFromElement((Visual)e.OriginalSource);
        
            // 如果这个选项是单击区域，那么让它被选中
            if (item != null)
            {
                FrameworkElement fr = item as FrameworkElement;
                if (fr != null)
                {
                    ListBoxItem listBoxItem = fr as ListBoxItem;
                    int i;
                    // Compares the container's DataContext with Items by reference. The first
                    // match wins, and no match leaves the selection unchanged.
                    for (i = 0; i < Items.Count; i++)
                        if (listBoxItem.DataContext == Items[i]) break;

                    if (i < Items.Count)
                        this.SelectedIndex = i;
                }
            }
        }



        public static readonly DependencyProperty VisibleStartTimeProperty =
            DependencyProperty.Register("VisibleStartTime", typeof(double), typeof(TimeRangeListBox));

        public double VisibleStartTime
        {
            get { return (double)GetValue(VisibleStartTimeProperty); }
            set { SetValue(VisibleStartTimeProperty, value); }
        }

        public static readonly DependencyProperty VisibleTimespanProperty =
            DependencyProperty.Register("VisibleTimespan", typeof(double), typeof(TimeRangeListBox));

        public double VisibleTimespan
        {
            get { return (double)GetValue(VisibleTimespanProperty); }
            set { SetValue(VisibleTimespanProperty, value); }
        }

        public double GetTimeFromX(double x)
        {
            // Example: start 10, span 5, width 500 and x 250 give 12.5. Before layout, when the
            // width is 0, the result is 0.
            if (ActualWidth > 0)
                return VisibleStartTime + x * VisibleTimespan / ActualWidth;

            return 0;
        }
    }
}
