// Stand-in for the host editor's plug-in API (namespace Api): the document contract, the
// registration base class, the notifying base class, the command class and the shared enums.
using System;
using System.ComponentModel;
using System.Windows.Input;
using Title3DAdapter;

namespace Api
{
    /// <summary>
    /// Raised when the document has been reloaded.
    /// </summary>
    public delegate void DocumentChangedEventHandler();

    /// <summary>
    /// The document a plug-in works on.
    /// </summary>
    public interface IDocument
    {
        event DocumentChangedEventHandler DocumentChangedEvent;

        WorkSpace WorkSpace { get; }

        bool Is3DObjectEnable { get; }

        double DocumentLength { get; set; }

        void PrepareDoAction();
    }

    /// <summary>
    /// Base class of every plug-in's registration; the editor calls Init once the plug-in is loaded.
    /// </summary>
    public abstract class ExtenderRegistration
    {
        public enum Error
        {
            Ok
        }

        public abstract Error Init();
    }

    /// <summary>
    /// INotifyPropertyChanged base with a Notify helper.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// ICommand over the given execute and can-execute methods. CanExecuteChanged follows
    /// CommandManager.RequerySuggested.
    /// </summary>
    public class ModelCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public ModelCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>
    /// The timeline rows in the order a caption's rows are built, then the other attribute
    /// changes the editor reports.
    /// </summary>
    public enum TitleAttributeType
    {
        Position = 0,
        Orientation = 1,
        Zoom = 2,
        Color,
        Texture,
        Transparency,
        Bevel,
        ShowHide,
        TitleNameLineSpace,
        TitleNameCharacterSpace,
        Lights,
        Camera,
        TitleText,
        Style_Gallery_Import,
        Material_Gallery_Import,
        Transition_Gallery_Import,
        Effect_Gallery_Import,
        Animation_Gallery_Import
    }

    /// <summary>
    /// Shares its values with TitleAttributeType Position, Orientation and Zoom.
    /// </summary>
    public enum DragType
    {
        Move = 0,
        Rotate = 1,
        Resize = 2
    }

    public enum DragMouseType
    {
        MouseMove,
        MouseWheel
    }

    /// <summary>
    /// A face of an object, numbered from 0.
    /// </summary>
    public enum ColorFaceType
    {
    }

    public enum Title3DTitleChangedAction
    {
        SelectChanged,
        AddDocument,
        AddTitle,
        DeleteTitle
    }

    public enum TitlePluginType
    {
        Distort,
        Frame,
        Explosion,
        MotionPath,
        Twist,
        Bevel
    }

    public enum TitlePluginTypeChangedAction
    {
        PluginAdded,
        PluginEdited,
        PluginRemove
    }

    #region Contracts the timeline view model implements for the editor
    public interface ITimelineViewModel { }
    public interface IPreviewPlayerDrag { }
    public interface IPreviewPlayerDragEvent { }
    public interface IPreviewPlayerStatusChangedEvent { }
    public interface IPreviewPlayerStatusChanged { }
    public interface ITitle3DTitleChangedEvent { }
    public interface ITitle3DTitleChanged { }
    public interface ITitleAttributeChangedEvent { }
    public interface ITitleAttributeChanged { }
    public interface ITitlePluginChangedEvent { }
    public interface ITitlePluginChanged { }
    public interface ITitleColorFaceTypeChangedEvent { }
    public interface IDelete3DTitleChanged { }
    public interface ITimelineDragTypeChangeEvent { }
    #endregion
}
