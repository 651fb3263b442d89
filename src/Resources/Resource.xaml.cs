/*
 * Code-behind for the timeline resource dictionary. Its handlers turn Thumb drag and mouse events
 * on keyframe markers into the timeline's routed keyframe events, and they change keyframe
 * selection through the TimelineViewModel. A drag captures the mouse when it starts, raises start,
 * move and complete events in turn, and releases the capture when it finishes. Right-clicking a
 * keyframe and starting a drag both select it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using Api.AttributesData;
using Api;
using System.Windows.Input;
using Timeline.ViewModel;

namespace Timeline
{
    /// <summary>
    /// Resource.xaml 的交互逻辑
    /// </summary>
    public partial class TimelineResources : ResourceDictionary
    {
        #region 关键帧拖拽行为
        /// <summary>
        /// Selection runs after the DragStart event is raised, so handlers of that event still see
        /// the previous selection.
        /// </summary>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb == null) return;

            // Capture sends mouse input to this thumb even while the pointer is off it.
            Mouse.Capture(thumb);   //Capture
            //关键帧 开始拖拽事件
            thumb.RaiseEvent(new KeyframeDragEventArgs(TimelineKeyframe.KeyframeDragEvent, thumb, KeyframeDragEventArgs.DragTypeEnum.DragStart));

            //选中关键帧
            SetKeyFrameSelected(thumb);

        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb == null) return;

            //关键帧 拖拽移动事件
            thumb.RaiseEvent(new KeyframeDragEventArgs(TimelineKeyframe.KeyframeDragEvent, thumb, KeyframeDragEventArgs.DragTypeEnum.DragMove));
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Capture is released before the sender check, so it is freed even when the sender is
            // not a Thumb.
            Mouse.Capture(null);//release capture

            Thumb thumb = sender as Thumb;
            if (thumb == null) return;

            //关键帧 拖拽完成事件
            thumb.RaiseEvent(new KeyframeDragEventArgs(TimelineKeyframe.KeyframeDragEvent, thumb, KeyframeDragEventArgs.DragTypeEnum.DragComplete));
        }
        #endregion

        #region 关键帧鼠标行为


        /// <summary>
        /// 鼠标双击事件
        /// </summary>
        private void Thumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb == null) return;

            //关键帧 鼠标双击事件
            thumb.RaiseEvent(new KeyframeMouseEventArgs(TimelineKeyframe.KeyframeMouseEvent, thumb, KeyframeMouseEventArgs.MouseTypeEnum.MouseDoubleClick));
        }
        #endregion
        private void Thumb_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            SetKeyFrameSelected(thumb);
        }
        /// <summary>
        /// 设置关键帧选中
        /// </summary>
        /// <param name="thumb"></param>
        private void SetKeyFrameSelected(Thumb thumb)
        {
            if (thumb == null || thumb.DataContext == null) return;

            KeyFrameValue keyframe = thumb.DataContext as KeyFrameValue;
            if (keyframe == null) return;
            // Requires thumb.Tag to be a TimeRangeListBox whose own Tag is the outer
            // TimeRangeListBox, with the TimelineViewModel as its DataContext.
            TimeRangeListBox trlb = thumb.Tag as TimeRangeListBox;
            TimeRangeListBox parentListBox = trlb.Tag as TimeRangeListBox;
            TimelineViewModel tvm = parentListBox.DataContext as TimelineViewModel;
            //清除所有当前树节点下关键帧的选中状态
            tvm.ClearAllKeyframeSelected();

            // The flag is toggled after the clear, so the outcome depends on whether
            // ClearAllKeyframeSelected reset this keyframe.
            keyframe.IsSelected = !keyframe.IsSelected;

            //可交互thumb获得焦点
            thumb.Focus();

        }



    }
}
