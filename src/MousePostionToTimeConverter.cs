/*
 * Multi-binding converter that turns the current mouse position over a Border into a timeline
 * time, using the visible start time, the visible span and the control width.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;


namespace Timeline
{
    public class MousePostionToTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values,Type targetType,object parameter ,System.Globalization.CultureInfo culture)
        {
            // Expects the Border followed by four doubles: start time, span, panel width and
            // control width. Any other input shape yields 0.
            if (values == null || values.Length != 5 ||
                !(values[0] is Border) ||
                !(values[1] is double) ||
                !(values[2] is double) ||
                !(values[3] is double) ||
                !(values[4] is double))
                return 0;

            Border border = (Border)values[0] ;
            // The position is read at conversion time and is not bound, so the result refreshes
            // only when one of the bound values changes.
            var position = Mouse.GetPosition(border);
            double time = (double)values[1];
            double timeSpan = (double)values[2];
            double panelWidth = (double)values[3];
            double actualWidth = (double)values[4];


            // 时间 = 可视区域起始时间 + 鼠标位置 * 可视区域时间范围 / 控件的长度
            double margin = position.X;
            // Example: start 10, span 5, width 500 and mouse x 100 give time 11. A width of 0,
            // before layout, gives 0.
            double result = time + margin * timeSpan / actualWidth;
            if (double.IsFinite(result))
                return result;
            else
                return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
