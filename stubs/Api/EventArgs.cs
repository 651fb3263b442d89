// Stand-in for the host editor's event arguments (namespace Api) exchanged with its plug-ins.
using System;
using System.Collections.Generic;

namespace Api
{
    public class Title3DTitleChangedEventArgs : EventArgs
    {
        public Title3DTitleChangedEventArgs(Title3DTitleChangedAction action, object changedItem)
        {
            Action = action;
            ChangedItem = changedItem;
        }

        public Title3DTitleChangedAction Action { get; private set; }

        public object ChangedItem { get; private set; }
    }

    public class TitleAttributeChangedEventArgs : EventArgs
    {
        public TitleAttributeChangedEventArgs(TitleAttributeType titleAttribute, object changedValue, bool isChangeStyle)
        {
            TitleAttribute = titleAttribute;
            ChangedValue = changedValue;
            IsChangeStyle = isChangeStyle;
        }

        public TitleAttributeType TitleAttribute { get; private set; }

        public object ChangedValue { get; private set; }

        public bool IsChangeStyle { get; private set; }
    }

    /// <summary>
    /// A bevel plugin change, reported as a change of the bevel row at a time.
    /// </summary>
    public class TitleBevelPluginChangedEventArgs : TitleAttributeChangedEventArgs
    {
        public TitleBevelPluginChangedEventArgs(TitleAttributeType titleAttribute, double position, TitlePluginChangedEventArgs pluginChangedEventArgs)
            : base(titleAttribute, position, false)
        {
            PluginChangedEventArgs = pluginChangedEventArgs;
        }

        public TitlePluginChangedEventArgs PluginChangedEventArgs { get; private set; }
    }

    public class PreviewPlayerStatusChangedEventArgs : EventArgs
    {
        public PreviewPlayerStatusChangedEventArgs(bool isPlay, double position)
        {
            IsPlay = isPlay;
            Position = position;
        }

        public bool IsPlay { get; private set; }

        public double Position { get; private set; }
    }

    /// <summary>
    /// A drag in the preview; the values are raw pointer or wheel deltas.
    /// </summary>
    public class PreviewPlayerDragEventArgs : EventArgs
    {
        public DragMouseType DragMouseType { get; set; }

        public double XValue { get; set; }

        public double YValue { get; set; }

        public double ZValue { get; set; }
    }

    public class TitleColorFaceTypeChangedEventArgs : EventArgs
    {
        public TitleColorFaceTypeChangedEventArgs(TitleAttributeType titleAttribute, List<ColorFaceType> selectedFaces, ColorFaceType currentFace)
        {
            TitleAttribute = titleAttribute;
            SelectedFaces = selectedFaces;
            CurrentFace = currentFace;
        }

        public TitleAttributeType TitleAttribute { get; private set; }

        public List<ColorFaceType> SelectedFaces { get; private set; }

        public ColorFaceType CurrentFace { get; private set; }
    }

    public class TitlePluginChangedEventArgs : EventArgs
    {
        public TitlePluginTypeChangedAction Action { get; set; }

        public TitlePluginType PluginType { get; set; }

        public object ChangedValue { get; set; }
    }

    public class TimelineDragTypeArgs : EventArgs
    {
        public TimelineDragTypeArgs(DragType dragType)
        {
            DragType = dragType;
        }

        public DragType DragType { get; private set; }
    }
}
