using System.Windows;

namespace Timeline
{
    /// <summary>
    /// The routed events a keyframe thumb raises; both bubble up to the host.
    /// </summary>
    public static class TimelineKeyframe
    {
        public static readonly RoutedEvent KeyframeDragEvent =
            EventManager.RegisterRoutedEvent("KeyframeDrag", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TimelineKeyframe));

        public static readonly RoutedEvent KeyframeMouseEvent =
            EventManager.RegisterRoutedEvent("KeyframeMouse", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TimelineKeyframe));
    }

    /// <summary>
    /// A keyframe drag step; the source is the thumb.
    /// </summary>
    public class KeyframeDragEventArgs : RoutedEventArgs
    {
        public enum DragTypeEnum
        {
            DragStart,
            DragMove,
            DragComplete
        }

        public KeyframeDragEventArgs(RoutedEvent routedEvent, object source, DragTypeEnum dragType)
            : base(routedEvent, source)
        {
            DragType = dragType;
        }

        public DragTypeEnum DragType { get; private set; }
    }

    /// <summary>
    /// A mouse action on a keyframe; the source is the thumb.
    /// </summary>
    public class KeyframeMouseEventArgs : RoutedEventArgs
    {
        public enum MouseTypeEnum
        {
            MouseDoubleClick
        }

        public KeyframeMouseEventArgs(RoutedEvent routedEvent, object source, MouseTypeEnum mouseType)
            : base(routedEvent, source)
        {
            MouseType = mouseType;
        }

        public MouseTypeEnum MouseType { get; private set; }
    }
}
