/*
 * Multi-binding converter that turns a keyframe time into a pixel offset within the visible time
 * window, moved left by half the marker width so that the marker centres on that time.
 */
using System;
using System.Windows.Data;

namespace Timeline
{
    public class DurationToWidthConvertor : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects five doubles in order: keyframe time, visible start, visible span, marker
            // width and control width. Any other input yields 0.
            if (value == null || value.Length != 5 ||
                !(value[0] is double) ||
                !(value[1] is double) ||
                !(value[2] is double) ||
                !(value[3] is double) ||
                !(value[4] is double))
                return 0;

            double keyframeTime = (double)value[0];
            double visiableTimeStart = (double)value[1];
            double visiableTimeSpan = (double)value[2];
            double keyframeWidth = (double)value[3];
            double actualWidth = (double)value[4];


            // 关键帧的位置 = 关键帧时间值 - 可视区域起始时间 / 可是区域时间范围 （得到一个比例） * 控件的长度
            double margin = 0;
            if (visiableTimeSpan > 0)
            {
                // Example: time 12, start 10, span 5, width 500 and marker 10 give an offset of
                // 200 and a result of 195. A span of 0 or less keeps the offset at 0.
                margin = (keyframeTime - visiableTimeStart) / visiableTimeSpan * actualWidth;
            }

            // 起点时间 = （ （起点值 - 可视区域起始时间 / 可是区域时间范围 （得到一个比例） * 控件的长度）- （关键帧宽度/2））
            if (!double.IsInfinity(margin))
                return margin - keyframeWidth / 2;
            else
                return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
