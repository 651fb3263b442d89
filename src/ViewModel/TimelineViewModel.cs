/*
 * Mirrors a 3D workspace for a timeline: each object (caption, graphics, lathe or geometry) gets a
 * Title3DRenderTargetAttribute with one keyframe row per animatable property, held in
 * workspace-index order, and captions also feed TitleList and a parallel list of text models.
 * Bindings, commands and interface handlers update these rows, move the workspace selection,
 * notify bindings and re-raise events, ignoring events sent by this instance. Position is document
 * time; workspace objects are keyed and read at Position / DocumentLength. Edits usually call
 * PausePlayer then PrepareDoAction first. The row index SceneListSelectIndex is also cast to
 * TitleAttributeType and DragType, so row order matters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Title3DAdapter;
using Api;
using GraphEditor;
using Document;
using Api.AttributesData;
using Api.AttributesData.PluginAttributeData;
using System.Windows.Data;
using System.Windows.Media.Media3D;

namespace Timeline.ViewModel
{
    /// <summary>
    /// 时间轴ViewModel
    /// </summary>
    public class TimelineViewModel : ObservableObject, ITimelineViewModel, IPreviewPlayerDrag, IPreviewPlayerDragEvent, IPreviewPlayerStatusChangedEvent, IPreviewPlayerStatusChanged, ITitle3DTitleChangedEvent, ITitle3DTitleChanged, ITitleAttributeChangedEvent, ITitleAttributeChanged, ITitlePluginChangedEvent, ITitlePluginChanged, ITitleColorFaceTypeChangedEvent, IDelete3DTitleChanged, ITimelineDragTypeChangeEvent
    {
        #region 构造函数与变量

        //圆弧的角度转换为NurbsCurve的长度，扇形长度与圆形短轴差值
        private const double CRICLE_TO_LINE_RATE = 1.7453292519943295;

        /// <summary>
        /// Holds only caption objects, in the order they were added. A caption's index here differs
        /// from its workspace index whenever other object kinds come before it, which is why the
        /// TitleText and DeleteTitle paths map between the two with IndexOf.
        /// </summary>
        private ObservableCollection<Title3DTitle> _titleList;//二维文本的SceneList选项

        /// <summary>
        /// One entry per workspace object of a handled kind, appended in workspace order, so a
        /// workspace selection index can index it directly; KeyFrameAttributes and
        /// CurrentTitle3DTitleAttribute both rely on that alignment.
        /// </summary>
        private ObservableCollection<ITitle3DRenderTargetAttribute> _title3DTitleAttributes;//二维文本和三维文本的属性集合

        /// <summary>
        /// Runs parallel to TitleList: InitTitleAttributeProperties adds a text model next to each
        /// caption, and DeleteTitle removes both at the same caption index.
        /// </summary>
        private ObservableCollection<ITitle3DTitleTextModel> _title3DTitleTextes;//三维文本的属性集合

        /// <summary>
        /// Mirrors the workspace select index and is -1 when nothing is selected, a value the
        /// TitleSelectedIndex setter itself never stores.
        /// </summary>
        private int _titleSelectedIndex;//二维文本被选择的序号

        /// <summary>
        /// Handlers below re-raise these with their original sender, and every incoming handler
        /// returns early when the sender is this instance, which keeps events passed between panes
        /// from looping back here.
        /// </summary>
        public event EventHandler<Title3DTitleChangedEventArgs> Title3DTitleChangedEvent;//文本/三维物体改变事件
        public event EventHandler<TitleAttributeChangedEventArgs> TitleAttributeChangedEvent;//属性改变事件
        public event EventHandler<PreviewPlayerStatusChangedEventArgs> PreviewPlayerStatusChangedEvent;//播放状态改变
        public event EventHandler<PreviewPlayerDragEventArgs> PreviewPlayerDragEvent;//拖拽改变
        public event EventHandler<TitleColorFaceTypeChangedEventArgs> TitleColorFaceTypeChangedEvent;//颜色改变事件
        public event EventHandler<TitlePluginChangedEventArgs> TitlePluginChangedEvent;//插件属性改变事件
        public event EventHandler<TimelineDragTypeArgs> TimelineDragTypeChangeEvent;//拖拽类型改变事件

        /// <summary>
        /// Together with the visible span this marks the stretch of timeline on screen; changing
        /// either calls UpdateKeyframes so the rows redraw their keys. Start 0 and span 20 show 0
        /// to 20.
        /// </summary>
        private double _visibleStartTime;//可见时间轴的起始时间
        private double _visibleTimeSpan;//可见时间轴的长度
        /// <summary>
        /// Defaults to 0.05 and is only exposed through FrameLength.
        /// </summary>
        private double _frameLenth;//帧的时间步长

        /// <summary>
        /// Defaults are 10 for the maximum and 30 for the bar duration; both are plain bound values
        /// with change notification only.
        /// </summary>
        private double _maxValue;//播放条最大时间(即总时间)
        private double _duration;//时间条时长
        private double _position;//时间条当前时间

        /// <summary>
        /// In and out points default to 0 and 20; their setters only store and notify.
        /// </summary>
        private double _rangeStart; //入点
        private double _rangeEnd; //出点

        /// <summary>
        /// Selected row in the attribute list of the current object. The same number is cast to
        /// TitleAttributeType when keys are written and to DragType when the drag mode is synced,
        /// so it names a property type only for rows whose position matches the enum.
        /// </summary>
        private int _sceneListSelectIndex;//TreeListView被你选择的序号
        private bool _isEnableAllAttributesFrames;//右侧所有属性是否关键帧全部启用
        /// <summary>
        /// Stored in internal units: in rotate mode the X, Y and Z properties multiply what the
        /// user sees by CRICLE_TO_LINE_RATE on the way in and divide on the way out, while move and
        /// resize modes store values exactly as shown.
        /// </summary>
        private double _xValue;//x方向的数值（全局）
        private double _yValue;//y方向的数值（全局）
        private double _zValue;//z方向的数值（全局）
        /// <summary>
        /// Updated only in PreviewPlayerStatusChanged. While true, Position changes skip the
        /// keyframe marker and X/Y/Z refresh, and PausePlayer raises a stop request.
        /// </summary>
        private bool _isPlay;//三维物体播放状态

        private TitleAttributeType _dragAttributeType;//拖拽残留到属性类型

        /// <summary>
        /// Faces currently chosen for color edits, re-sorted after each addition. AddKeyframe
        /// attaches it to color and texture values, and UpdateSelectColorFacesList resets it to
        /// every face of the selected object.
        /// </summary>
        private List<ColorFaceType> _selectedColorFaces;//选中颜色面列表(选中顺序)

        /// <summary>
        /// Drawing-board model sharing this document's workspace; objects it creates come back
        /// through OnAddRenderTarget.
        /// </summary>
        private GraphEditorModel _graphicsModel;

        /// <summary>
        /// Copy buffer filled by ExecuteCopyKeyframeCommand; paste is allowed only onto a row whose
        /// name matches this one, and both fields stay null until the first copy.
        /// </summary>
        private string _copyKeyframeAttributeName;//复制关键帧属性名称
        /// <summary>
        /// Keeps a reference to the copied key object itself, so a paste reads whatever that key's
        /// Value holds at paste time.
        /// </summary>
        private KeyFrameValue _copyKeyframeValue;//复制关键帧值

        #region ICommand

        ICommand _turnOnOffKeyframesCommand;
        ICommand _jumpToPreviousKeyframesCommand;
        ICommand _addDeleteKeyframesCommand;
        ICommand _jumpToNextKeyframesCommand;
        ICommand _dragTypeCommand;
        /// <summary>
        /// Current drag mode; the setter accepts only values from 0 up to DragType.Resize.
        /// </summary>
        private DragType _dragType;
        ICommand _addNew3DTitleCommand;
        ICommand _selectColorFaceTypeCommand;
        /// <summary>
        /// Becomes false when a face removal is refused because it would leave no selected face,
        /// and true after any other face command.
        /// </summary>
        private bool _isAutoState;

        ICommand _deleteKeyframeCommand;//删除关键帧
        ICommand _copyKeyframeCommand;//复制关键帧
        ICommand _pasteKeyframeCommand;//粘贴关键帧
        ICommand _resetTransformCommand;//重置位移/旋转/伸缩

        ICommand _delete3DTitleCommand;//删除三维文本/图形

        ICommand _addGraphicCommand;
        ICommand _addLatheCommand;

        ICommand _timelineRangeClickCommand;

        /// <summary>
        /// Named routed commands exposed for key bindings; their handlers are the public routed
        /// event handler methods near the end of the class.
        /// </summary>
        RoutedCommand _MoveCommand; // 位移
        RoutedCommand _RotateCommand; // 旋转
        RoutedCommand _ResizeCommand; // 伸缩
        RoutedCommand _ResetCommand; // 复位
        RoutedCommand _CopyKeyframeRoutedCommand; // 复制关键帧
        RoutedCommand _PasteKeyframeRoutedCommand; // 粘贴关键帧

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="document"></param>
        public TimelineViewModel(Api.IDocument document)
        {
            // Assigning through the property subscribes OnDocumentPropertyChanged, so
            // DocumentLength changes reach this view model from here on.
            this.Document = document;
            // Any document change rebuilds all rows from the workspace, unless _pauseUpdate is
            // set.
            this.Document.DocumentChangedEvent += new DocumentChangedEventHandler(Document_DocumentChangedEvent);


            // Start-up defaults: the visible timeline and range both cover 0 to 20, the playhead
            // is at 0 and playback is stopped.
            _rangeStart = 0;
            _rangeEnd = 20;

            _visibleStartTime = 0;
            _visibleTimeSpan = 20;
            _frameLenth = 0.05;

            _maxValue = 10;
            _duration = 30;
            _position = 0;
            _isPlay = false;

            _isAutoState = true;
            _selectedColorFaces = new List<ColorFaceType>();

            // Most CanExecute methods return true unconditionally; paste, delete and reset compute
            // real conditions.
            _turnOnOffKeyframesCommand = new ModelCommand(ExecuteTurnOnOffKeyframesCommand, CanExecuteTurnOnOffKeyframesCommand);
            _jumpToPreviousKeyframesCommand = new ModelCommand(ExecuteJumpToPreviousKeyframesCommand, CanExecuteJumpToPreviousKeyframesCommand);
            _addDeleteKeyframesCommand = new ModelCommand(ExecuteAddDeleteKeyframesCommand, CanExecuteAddDeleteKeyframesCommand);
            _deleteKeyframeCommand = new ModelCommand(ExecuteDeleteKeyframeCommand, CanExecuteDeleteKeyframeCommand);
            _copyKeyframeCommand = new ModelCommand(ExecuteCopyKeyframeCommand, CanExecuteCopyKeyframeCommand);
            _pasteKeyframeCommand = new ModelCommand(ExecutePasteKeyframeCommand, CanExecutePasteKeyframeCommand);
            _jumpToNextKeyframesCommand = new ModelCommand(ExecuteJumpToNextKeyframesCommand, CanExecuteJumpToNextKeyframesCommand);
            _dragTypeCommand = new ModelCommand(ExecuteDragTypeCommand, CanExecuteDragTypeCommand);
            _addNew3DTitleCommand = new ModelCommand(ExecuteAddNew3DTitleCommand, CanExecuteAddNew3DTitleCommand);

            _delete3DTitleCommand = new ModelCommand(ExecuteDelete3DTitleCommand, CanExecuteDelete3DTitleCommand);
            _addGraphicCommand = new ModelCommand(ExecuteAddGaphicCommand, CanExecuteAddGraphicCommand);
            _addLatheCommand = new ModelCommand(ExecuteAddLatheCommand, CanExecuteAddLatheCommand);
            _resetTransformCommand = new ModelCommand(ExecuteResetTransformCommand, CanExecuteResetTransformCommand);

            _timelineRangeClickCommand = new ModelCommand(ExecuteTimelineRangeClickCommand, CanExecuteTimelineRangeClickCommand);

            _selectColorFaceTypeCommand = new ModelCommand(ExecuteSelectColorFaceTypeCommand, CanExecuteSelectColorFaceTypeCommand);

            // Shares workspace and document with the drawing board so shapes drawn there land in
            // the same workspace this view model reads.
            _graphicsModel = new GraphEditorModel();
            _graphicsModel.Workspace = this.Document.WorkSpace;
            _graphicsModel.Document = this.Document;
            // New objects from the drawing board get default keys and are announced in
            // OnAddRenderTarget.
            _graphicsModel.AddRenderTargetEvent += OnAddRenderTarget;



            _MoveCommand = new RoutedCommand("Move", typeof(TimelineViewModel));
            _RotateCommand = new RoutedCommand("Rotate", typeof(TimelineViewModel));
            _ResizeCommand = new RoutedCommand("Resize", typeof(TimelineViewModel));
            _ResetCommand = new RoutedCommand("Reset", typeof(TimelineViewModel));
            _CopyKeyframeRoutedCommand = new RoutedCommand("Copy", typeof(TimelineViewModel));
            _PasteKeyframeRoutedCommand = new RoutedCommand("Paste", typeof(TimelineViewModel));

            // Nothing can be pasted until a key has been copied, because
            // CanExecutePasteKeyframeCommand requires both fields to be set.
            _copyKeyframeAttributeName = null;
            _copyKeyframeValue = null;
        }

        /// <summary>
        /// Rebuilds every collection from the workspace: clears the rows, walks objects by index so
        /// rows stay in workspace order, and creates rows per object kind; objects of any other
        /// kind get no row. Afterwards it selects the last object, announces that selection,
        /// notifies bindings and refreshes keyframe markers and X/Y/Z.
        /// </summary>
        void Document_DocumentChangedEvent()
        {
            // While this flag is set the rebuild is skipped entirely and the collections keep
            // their old contents.
            if (_pauseUpdate)
                return;

            Title3DTitleTextes.Clear();
            TitleList.Clear();
            Title3DTitleAttributes.Clear();
            uint count = Document.WorkSpace.GetObjectCount();

            for (uint i = 0; i < count; i++)
            {
                // Each object is read through its base type only to learn its kind, then fetched
                // again with the concrete type that the matching Init method needs.
                var target = ((global::Document.Document)Document).WorkSpace.GetObject<Title3DRenderTarget>(i);
                switch (target.GetObjectType())
                {
                    case ObjectType.Caption:
                        // Captions are the only kind that also go into TitleList and get a text
                        // model.
                        var title3DTitle = Document.WorkSpace.GetObject<Title3DTitle>(i);
                        TitleList.Add(title3DTitle);
                        InitTitleAttributeProperties(title3DTitle);
                        break;
                    case ObjectType.Graphics:
                        var title3DGraphics = Document.WorkSpace.GetObject<Title3DGraphics>(i);
                        InitGraphicsAttributeProeprtyies(title3DGraphics);
                        break;
                    case ObjectType.Lathe:
                        var title3DLathe = Document.WorkSpace.GetObject<Title3DLatheObject>(i);
                        InitLatheObjectAttributeProeprtyies(title3DLathe);
                        break;
                    case ObjectType.Geometry:
                        var title3DGeometric = Document.WorkSpace.GetObject<Title3DGeometric>(i);
                        InitGeometricAttributeProeprtyies(title3DGeometric);
                        break;
                    default:
                        break;
                }
            }

            int newTitleSelectedIndex = Document.WorkSpace.GetSelectIndex();
            // The last object's index, as AddTitle selects it, or -1 with none: three objects give 2.
            int defaultTitleSelectedIndex = (int)count - 1;
            // With three objects and the workspace already at 2, writing 2 again would not look
            // like a change to bindings, so -1 is notified first and 2 afterwards, forcing them to
            // refresh.
            if (newTitleSelectedIndex == defaultTitleSelectedIndex)//Select state cache problem
            {
                _titleSelectedIndex = -1;//change to another value
                this.Notify("TitleSelectedIndex");
            }
            // Always ends on the last object regardless of what was selected before; an empty
            // workspace gives -1, which is also passed on to the workspace.
            _titleSelectedIndex = defaultTitleSelectedIndex;            
            Document.WorkSpace.SetSelectIndex(_titleSelectedIndex);

            // A null selection is announced when the workspace is empty.
            var selectedTitle = defaultTitleSelectedIndex <= -1 ? null : ((global::Document.Document)Document).WorkSpace.GetObject<Title3DRenderTarget>((uint)_titleSelectedIndex);
            Title3DTitleChangedEvent?.Invoke(this, new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.SelectChanged, selectedTitle));

            this.Notify("TitleSelectedIndex");
            this.Notify("KeyFrameAttributes");
            this.Notify("CurrentTitle3DTitleAttribute");
            this.Notify("SceneListSelectIndex");

            // The setter only acts on a change, so the rows of the new selection are switched on
            // here only if the flag was false before.
            IsEnableAllAttributesFrames = true;

            // Keyframe markers and X/Y/Z are refreshed last, once the new selection and its rows
            // exist.
            CheckPositionOnKeyframe();
            LoadXYZValue();
        }

        /// <summary>
        /// Turns a click on the range bar into a playhead move. The argument must be a two-element
        /// array holding the bar element and its pixel width; anything else is ignored. Example:
        /// visible start 0, span 20, width 400 and mouse x 100 give 0 + 100 × 20 / 400 = 5.
        /// </summary>
        private void ExecuteTimelineRangeClickCommand(object obj)
        {
            if (!(obj is Array))
                return;

            Array array = obj as Array;
            if (array.Length != 2)
                return;

            if (!(array.GetValue(0) is IInputElement && array.GetValue(1) is double))
                return;
            
            Point pos = Mouse.GetPosition(array.GetValue(0) as IInputElement);
            double length = (double)array.GetValue(1);

            // An infinite x coordinate leaves the playhead where it is.
            if (Double.IsInfinity(pos.X))
                return;
            double newPosition = this.VisibleStartTime + pos.X * this.VisibleTimespan / length;

            // The flag is raised before Position changes so anything reacting to that change can
            // tell it came from the range bar; nothing in this class clears it again.
            this.IsRangeBorderClick = true;

            this.Position = newPosition;
        }

        private bool CanExecuteTimelineRangeClickCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 当前的Document
        /// </summary>
        public Api.IDocument Document
        {
            get { return _document; }
            // Moves the PropertyChanged subscription from the old document to the new one, so only
            // the current document can trigger DocumentLength handling; the cast requires the
            // document to implement INotifyPropertyChanged.
            private set
            {
                if (_document != null)
                    ((INotifyPropertyChanged)_document).PropertyChanged -= OnDocumentPropertyChanged;

                _document = value;

                if (_document != null)
                    ((INotifyPropertyChanged)_document).PropertyChanged += OnDocumentPropertyChanged;
            }
        }
        /// <summary>
        /// Reacts only to DocumentLength: every keyframe row of every object recomputes its keys
        /// for the new length, the property is re-notified, and the playhead is clamped into the
        /// document. Example: Position 12 with a new length of 10 moves the playhead to 10.
        /// </summary>
        private void OnDocumentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DocumentLength")
            {
                if (Title3DTitleAttributes.Count > 0)
                {
                    foreach (var titleAttribute in Title3DTitleAttributes)
                    {
                        foreach (var attribute in titleAttribute.KeyFrameAttributes)
                        {
                            attribute.UpdateKeyframe(DocumentLength);
                        }
                    }
                }

                this.Notify(e.PropertyName);
                Position = Math.Min(_position, DocumentLength);
                
            }
        }

        /// <summary>
        /// Rescales key times when the length changes from oldDuration to newDuration, then stores
        /// the new length. In every row of every object holding more than one key, each key after
        /// the first is multiplied by oldDuration / newDuration; a key at 6 with 10 → 20 moves to
        /// 3. The first key and single-key rows stay put.
        /// </summary>
        public void ReAnchorKeyframe(double oldDuration, double newDuration)
        {
            if (Title3DTitleAttributes.Count > 0)
            {
                foreach (var titleAttribute in Title3DTitleAttributes)
                {
                    foreach (var attribute in titleAttribute.KeyFrameAttributes)
                    {
                        if (attribute.KeyframeList.Count > 1)
                        {
                            // Keys are read through the default collection view, so "first" means
                            // first in that view's order.
                            ICollectionView view = CollectionViewSource.GetDefaultView(attribute.KeyframeList);
                            List<KeyFrameValue> keyframeList = view.OfType<KeyFrameValue>().ToList();

                            for (int i = 1; i < keyframeList.Count; i++)
                            {
                                KeyFrameValue keyframe = keyframeList[i];
                                keyframe.Time = keyframe.Time * oldDuration / newDuration;
                            }
                        }
                    }
                }
            }
            // The document length is written only after all keys have been moved.
            Document.DocumentLength = newDuration;
        }

        /// <summary>
        /// Only the rows of the selected object are refreshed, using the current document length.
        /// </summary>
        private void UpdateKeyframes()
        {
            foreach (var keyframe in KeyFrameAttributes)
            {
                keyframe.UpdateKeyframe(DocumentLength);
            }
        }

        /// <summary>
        /// 编辑Model（绘图板用）
        /// </summary>
        public GraphEditorModel GraphicsModel
        {
            get { return _graphicsModel; }
        }

        /// <summary>
        /// 三维文本模型
        /// </summary>
        public ObservableCollection<ITitle3DTitleTextModel> Title3DTitleTextes
        {
            // Created on first access, so the property never returns null.
            get
            {
                if (_title3DTitleTextes == null)
                {
                    _title3DTitleTextes = new ObservableCollection<ITitle3DTitleTextModel>();
                }
                return _title3DTitleTextes;
            }
        }

        /// <summary>
        /// 当前所选中文本的属性集合
        ///关键帧属性集合
        /// </summary>
        public ObservableCollection<ITitle3DTitleKeyFrameAttribute> KeyFrameAttributes
        {
            // Returns the selected object's row collection when the index is in range, otherwise a
            // new empty collection on every get, so anything added to that fallback is lost. It is
            // keyed by _titleSelectedIndex, not by the workspace selection that
            // CurrentTitle3DTitleAttribute uses.
            get {
                return (TitleSelectedIndex >= 0 && TitleSelectedIndex < Title3DTitleAttributes.Count)
                    ? Title3DTitleAttributes[TitleSelectedIndex].KeyFrameAttributes
                    : new ObservableCollection<ITitle3DTitleKeyFrameAttribute>();
            }
        }
        /// <summary>
        /// 当前所选中的字幕的属性集合
        ///当前编辑的属性
        /// </summary>
        public ITitle3DRenderTargetAttribute CurrentTitle3DTitleAttribute
        {
            // Reads the workspace selection directly; when it is out of range a new placeholder
            // wrapping null is returned, so the result itself is never null.
            get
            {
                int index = ((global::Document.Document)Document).WorkSpace.GetSelectIndex();
                return (index >= 0 && index < Title3DTitleAttributes.Count) ? Title3DTitleAttributes[index]
                    : new Title3DRenderTargetAttribute(null);
            }
        }
        /// <summary>
        /// 是否为空白文档
        /// </summary>
        public bool Is3DObjectEnalbe
        {
            // Reads the document flag on every get; nothing in this class raises a change
            // notification for it.
            get { return this.Document.Is3DObjectEnable; }
        }
        /// <summary>
        /// 是否为空白文档（包括二维字幕、三维字幕、线形和图形)
        /// </summary>
        public bool IsEmptyRenderTarget
        {
            // True when the workspace holds at least one object; the DragType and reset commands
            // use it as a guard.
            get { return this.Document.WorkSpace.GetObjectCount() != 0; }
        }

        /// <summary>
        /// 是否为空白字幕
        /// </summary>
        public bool IsEmptyTitle
        {
            // Counts caption objects by scanning the whole workspace on each read; true when there
            // is at least one.
            get
            {
                int nCount = 0;
                for (uint i = 0, c = this.Document.WorkSpace.GetObjectCount(); i < c; i++)
                {
                    var target = ((global::Document.Document)this.Document).WorkSpace.GetObject<Title3DRenderTarget>(i);
                    if (target.GetObjectType() == ObjectType.Caption)
                        nCount++;
                }
                return nCount != 0;
            }
        }
        /// <summary>
        /// 是否为空物体或者字幕
        /// </summary>
        public bool IsEmptyTitleOrGraphics
        {
            // False when nothing is selected; otherwise true only for a selected caption or
            // graphics object.
            get
            {
                int index = ((global::Document.Document)Document).WorkSpace.GetSelectIndex();
                if (index < 0)
                    return false;

                var target = ((global::Document.Document)Document).WorkSpace.GetObject<Title3DRenderTarget>((uint)index);
                var objType = target.GetObjectType();
                return  (objType == ObjectType.Caption) || (objType == ObjectType.Graphics);
            }
        }
        /// <summary>
        /// 是否为空线形
        /// </summary>
        public bool IsEmptyLatheObject
        {
            // True only when the selected object is a lathe object; false with no selection.
            get
            {
                int index = ((global::Document.Document)Document).WorkSpace.GetSelectIndex();
                if (index < 0)
                    return false;

                var target = ((global::Document.Document)Document).WorkSpace.GetObject<Title3DRenderTarget>((uint)index);
                var objType = target.GetObjectType();
                return objType == ObjectType.Lathe;
            }
        }
        /// <summary>
        /// Each shape flag compares the name of the selected geometry's first plugin with an enum
        /// member name; with no selection or a non-geometry object GetGeometricType returns null
        /// and every shape flag is false.
        /// </summary>
        public bool IsEmptyCube
        {
            get { return GetGeometricType() == Shapetype.Cube.ToString(); }
        }
        public bool IsEmptyCone
        {
            get
            {
                return GetGeometricType() == Shapetype.Cone.ToString();
            }
        }
        public bool IsEmptyCylinder
        {
            get
            {
                return GetGeometricType() == Shapetype.Cylinder.ToString();
            }
        }
        public bool IsEmptyFrustum
        {
            get
            {
                return GetGeometricType() == Shapetype.Frustum.ToString();
            }
        }
        /// <summary>
        /// Two shape names map to this one flag, so either variant sets it.
        /// </summary>
        public bool IsEmptyMeta
        {
            get
            {
                return GetGeometricType() == Shapetype.CubeNeg.ToString()
                    || GetGeometricType() == Shapetype.CubePos.ToString();
            }
        }
        public bool IsEmptyPyramid
        {
            get
            {
                return GetGeometricType() == Shapetype.Pymnd.ToString();
            }
        }
        public bool IsEmptySingleCone
        {
            get
            {
                return GetGeometricType() == Shapetype.SingleCone.ToString();
            }
        }
        public bool IsEmptySphere
        {
            get
            {
                return GetGeometricType() == Shapetype.Sphere.ToString();
            }
        }
        public bool IsEmptyTorus
        {
            get
            {
                return GetGeometricType() == Shapetype.Torus.ToString();
            }
        }

        /// <summary>
        /// A geometry object's shape is taken from its plugin at index 0, whose name is then
        /// compared as text by the shape flags.
        /// </summary>
        private string GetGeometricType()
        {
            int index = ((global::Document.Document)Document).WorkSpace.GetSelectIndex();
            if (index < 0)
                return null;

            var target = ((global::Document.Document)Document).WorkSpace.GetObject<Title3DRenderTarget>((uint)index);
            var objType = target.GetObjectType();
            if (objType == ObjectType.Geometry)
            {
                var shape = target.GetPlugin(0);
                return shape.GetName();
            }
            return null;
        }

        /// <summary>
        /// Called wherever the selection or object list changes, since these flags are computed on
        /// read and have no change notification of their own.
        /// </summary>
        private void NotifyAll3DObject()
        {
            this.Notify("IsEmptyTitleOrGraphics");
            this.Notify("IsEmptyLatheObject");
            this.Notify("IsEmptyCube");
            this.Notify("IsEmptyCone");
            this.Notify("IsEmptyCylinder");
            this.Notify("IsEmptyFrustum");
            this.Notify("IsEmptyMeta");
            this.Notify("IsEmptyPyramid");
            this.Notify("IsEmptySingleCone");
            this.Notify("IsEmptySphere");
            this.Notify("IsEmptyTorus");
        }

        /// <summary>
        /// 选定的序列号
        ///选中的文本/三维物体
        /// </summary>
        public int TitleSelectedIndex
        {
            get { return _titleSelectedIndex; }

            // Negative values are ignored, so a binding cannot clear the selection; clearing goes
            // through the workspace instead. A real change updates the workspace selection,
            // notifies the index and both row properties, announces the newly selected object and
            // reloads X/Y/Z for it.
            set
            {
                if (value < 0)
                    return;

                if (_titleSelectedIndex != value)
                {
                    _titleSelectedIndex = value;
                    this.Document.WorkSpace.SetSelectIndex(_titleSelectedIndex);
                    this.Notify("TitleSelectedIndex");
                    this.Notify("KeyFrameAttributes");
                    this.Notify("CurrentTitle3DTitleAttribute");
                    // The event carries the selected object.
                    Title3DTitleChangedEvent?.Invoke(this, new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.SelectChanged, this.Document.WorkSpace.GetObject<Title3DRenderTarget>((uint)_titleSelectedIndex)));
                    LoadXYZValue();
                }
            }
        }

        /// <summary>
        /// 拖拽类型
        /// </summary>
        public DragType DragType
        {
            get
            {
                return _dragType;
            }
            set
            {
                // Rejects repeats and values outside 0..DragType.Resize; an accepted change is
                // notified and announced through TimelineDragTypeChangeEvent.
                if (_dragType != value && value >= 0 && value <= DragType.Resize)
                {
                    _dragType = value;
                    this.Notify("DragType");
                    TimelineDragTypeChangeEvent?.Invoke(this, new TimelineDragTypeArgs(DragType));
                }
            }
        }

        /// <summary>
        /// 右侧所有属性是否关键帧全部启用
        /// </summary>
        public bool IsEnableAllAttributesFrames
        {
            get
            {
                return _isEnableAllAttributesFrames;
            }
            set
            {
                if (_isEnableAllAttributesFrames != value)
                {
                    _isEnableAllAttributesFrames = value;
                    this.Notify("IsEnableAllAttributesFrames");
                    // Pushes the flag into every row of the selected object, touching only rows
                    // whose own flag differs.
                    KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>()
                        .ToList()
                        .ForEach((ITitle3DTitleKeyFrameAttribute titleKeFrameAttribute) =>
                        {
                            if (titleKeFrameAttribute.IsEnableAllFrames != value)
                            {
                                titleKeFrameAttribute.IsEnableAllFrames = value;
                            }
                        });
                }
            }
        }

        /// <summary>
        /// TreeListView被你选择的序号
        /// </summary>
        public int SceneListSelectIndex
        {
            get { return _sceneListSelectIndex; }
            // Also tries to set DragType from the same number; rows numbered above DragType.Resize
            // are rejected by that setter, so picking such a row leaves the drag mode unchanged.
            // X/Y/Z are then reloaded, which only does something for position, orientation and
            // zoom rows.
            set
            {
                if (_sceneListSelectIndex != value)
                {
                    _sceneListSelectIndex = value;
                    this.Notify("SceneListSelectIndex");
                    DragType = (DragType)value;
                    LoadXYZValue();
                }
            }
        }

        /// <summary>
        /// 可见时间轴的起始时间
        /// </summary>
        public double VisibleStartTime
        {
            get { return _visibleStartTime; }
            // A change makes the selected object's rows recompute their keys for the new visible
            // window.
            set
            {
                if (_visibleStartTime != value)
                {
                    _visibleStartTime = value;
                    this.Notify("VisibleStartTime");
                    UpdateKeyframes();
                }
            }
        }

        /// <summary>
        /// 入点
        /// </summary>
        public double RangeStart
        {
            // Stored as given and notified; no other state in this class depends on it.
            get { return _rangeStart; }
            set
            {
                if (_rangeStart != value)
                {
                    _rangeStart = value;
                    this.Notify("RangeStart");
                }
            }
        }

        /// <summary>
        /// 出点
        /// </summary>
        public double RangeEnd
        {
            get { return _rangeEnd; }
            set
            {
                if (_rangeEnd != value)
                {
                    _rangeEnd = value;
                    this.Notify("RangeEnd");
                }
            }
        }

        /// <summary>
        /// 可见时间轴的长度
        /// </summary>
        public double VisibleTimespan
        {
            get { return _visibleTimeSpan; }
            // Same refresh as VisibleStartTime when the visible span changes.
            set
            {
                if (_visibleTimeSpan != value)
                {
                    _visibleTimeSpan = value;
                    this.Notify("VisibleTimespan");
                    UpdateKeyframes();
                }
            }
        }

        /// <summary>
        /// 帧的时间步长
        /// </summary>
        public double FrameLength
        {
            get { return _frameLenth; }
            set
            {
                if (_frameLenth != value)
                {
                    _frameLenth = value;
                    this.Notify("FrameLength");
                }
            }
        }

        /// <summary>
        /// 持续时间
        /// </summary>
        public double DocumentLength
        {
            // Getting reads the document; setting opens an undo step and lets ReAnchorKeyframe
            // move the keys before the new length is stored.
            get { return this.Document.DocumentLength; }
            set
            {
                Document.PrepareDoAction();
                // ReAnchorKeyframe receives the current length as the old duration, read before
                // the document is changed.
                ReAnchorKeyframe(DocumentLength, value);
            }
        }

        /// <summary>
        /// 播放条最大时间
        /// </summary>
        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    this.Notify("MaxValue");
                }
            }
        }

        /// <summary>
        /// 时间条时长
        /// </summary>
        public double Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    this.Notify("Duration");
                }
            }
        }

        /// <summary>
        /// 时间条当前时间
        /// </summary>
        public double Position
        {
            get { return _position; }
            // Negative positions become 0. A real change first tells the preview player the new
            // position along with the current play state, then notifies bindings; when stopped it
            // also refreshes keyframe markers and X/Y/Z. Example: setting -2 while at 0 stores 0,
            // finds no change and raises nothing.
            set
            {

                if (value < 0)
                {
                    value = 0;
                }
                if (_position != value)
                {
                    _position = value;
                    PreviewPlayerStatusChangedEvent?.Invoke(this, new PreviewPlayerStatusChangedEventArgs(_isPlay, _position));
                    this.Notify("Position");
                    if (!_isPlay)
                    {
                        CheckPositionOnKeyframe();
                        LoadXYZValue();
                    }
                }
            }
        }

        /// <summary>
        /// X方向的数值，这里存放的是实际显示的值，从2维绘图板获取到的值就是实际显示的值
        /// </summary>
        public double XValue
        {
            // In rotate mode the stored value is divided by CRICLE_TO_LINE_RATE for display, so a
            // stored 17.453292519943295 shows as 10. Other modes show the stored value unchanged.
            get
            {
                if (DragType.Rotate == DragType)
                    return _xValue / CRICLE_TO_LINE_RATE;
                else
                    return _xValue;
            }
            // Converts to internal units, notifies, stops playback, points the row at the drag
            // mode's row, opens an undo step unless a drag is being applied, and writes a key at
            // Position with all three current components.
            set
            {
                if (_xValue != value)
                {
                    if (DragType.Rotate == DragType)
                        _xValue = value * CRICLE_TO_LINE_RATE;
                    else
                        _xValue = value;
                    this.Notify("XValue");

                    PausePlayer();

                    // The key goes to the row numbered like DragType, so while rotating an X edit
                    // lands on the row at the Rotate number even if another row was selected.
                    if (_sceneListSelectIndex != (int)DragType)
                    {
                        _sceneListSelectIndex = (int)DragType;
                        this.Notify("SceneListSelectIndex");
                    }
                    PrepareDoAction();
                    // UpdateXYZValue first drops any key at exactly Position, so repeated edits at
                    // one time keep a single key.
                    UpdateXYZValue((TitleAttributeType)SceneListSelectIndex, _xValue, _yValue, _zValue);
                }
            }
        }

        /// <summary>
        /// Y方向的数值，这里存放的是实际显示的值，从2维绘图板获取到的值就是实际显示的值
        /// </summary>
        public double YValue
        {
            // Same conversion as XValue: divided by CRICLE_TO_LINE_RATE only in rotate mode.
            get
            {
                if (DragType.Rotate == DragType)
                    return _yValue / CRICLE_TO_LINE_RATE;
                else
                    return _yValue;
            }

            // Same flow as the XValue setter; the key written carries the current X and Z with the
            // new Y.
            set
            {
                if (_yValue != value)
                {
                    if (DragType.Rotate == DragType)
                        _yValue = value * CRICLE_TO_LINE_RATE;
                    else
                        _yValue = value;
                    this.Notify("YValue");

                    PausePlayer();

                    if (_sceneListSelectIndex != (int)DragType)
                    {
                        _sceneListSelectIndex = (int)DragType;
                        this.Notify("SceneListSelectIndex");
                    }
                    PrepareDoAction();
                    UpdateXYZValue((TitleAttributeType)SceneListSelectIndex, _xValue, _yValue, _zValue);
                }
            }
        }

        /// <summary>
        /// Z方向的数值，这里存放的是实际显示的值，从2维绘图板获取到的值就是实际显示的值
        /// </summary>
        public double ZValue
        {
            get
            {
                // Same rotate-mode conversion as X and Y.
                if (DragType.Rotate == DragType)
                    return _zValue / CRICLE_TO_LINE_RATE;
                else
                    return _zValue;
            }

            // Same flow as the other two setters, keyed with the current X and Y alongside the new
            // Z.
            set
            {
                if (_zValue != value)
                {
                    if (DragType.Rotate == DragType)
                        _zValue = value * CRICLE_TO_LINE_RATE;
                    else
                        _zValue = value;
                    this.Notify("ZValue");

                    PausePlayer();

                    if (_sceneListSelectIndex != (int)DragType)
                    {
                        _sceneListSelectIndex = (int)DragType;
                        this.Notify("SceneListSelectIndex");
                    }
                    PrepareDoAction();
                    UpdateXYZValue((TitleAttributeType)SceneListSelectIndex, _xValue, _yValue, _zValue);
                }
            }
        }

        /// <summary>
        /// 添加三维文本命令
        /// </summary>
        public ICommand AddNew3DTitleCommand
        {
            get { return _addNew3DTitleCommand; }
        }

        /// <summary>
        /// 拖拽类型命令
        /// </summary>
        public ICommand DragTypeCommand
        {
            get { return _dragTypeCommand; }
        }

        /// <summary>
        /// 开关关键帧命令
        /// </summary>
        public ICommand TurnOnOffKeyframesCommand
        {
            get { return _turnOnOffKeyframesCommand; }
        }

        /// <summary>
        /// 上一个关键帧命令
        /// </summary>
        public ICommand JumpToPreviousKeyframesCommand
        {
            get { return _jumpToPreviousKeyframesCommand; }
        }

        /// <summary>
        /// 添加删除关键帧命令
        /// </summary>
        public ICommand AddDeleteKeyframesCommand
        {
            get { return _addDeleteKeyframesCommand; }
        }

        /// <summary>
        /// 下一个关键帧命令
        /// </summary>
        public ICommand JumpToNextKeyframesCommand
        {
            get { return _jumpToNextKeyframesCommand; }
        }

        /// <summary>
        /// 添加三维文本命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteAddNew3DTitleCommand(object obj)
        {
            // Creates a caption with placeholder text and gives it starting keys at time 0:
            // position (0,0,0), rotation (0,0,0), scale (1,1,1), transparency 1, and for faces 0
            // to 4 a fixed base color, white specular color and luster 30. It is then announced
            // through Title3DTitleChanged, which builds its rows and selects it.
            PausePlayer();
            // Playback stops and an undo step opens before the workspace is changed.
            PrepareDoAction();

            //创建新的文本对象
            var newTitle = Document.WorkSpace.CreateObject<Title3DTitle>();
            Title3DRenderTarget newTarget = newTitle;

            newTitle.SetText("3D Text");

            // 初始化公共属性
            AnimateDouble3Value newPosition = newTarget.GetPosition();
            // CreateKeyframe takes a fraction of the document, so 0 is the start whatever the
            // length.
            newPosition.CreateKeyframe(0).SetDouble3(0, 0, 0);

            AnimateDouble3Value newRotation = newTarget.GetRotate();
            newRotation.CreateKeyframe(0).SetDouble3(0, 0, 0);

            AnimateDouble3Value newScale = newTarget.GetScale();
            newScale.CreateKeyframe(0).SetDouble3(1, 1, 1);

            AnimateDoubleValue newTransparency = newTarget.GetTransparency();
            newTransparency.CreateKeyframe(0).SetDouble(1);

            // 设置颜色属性
            for (int i = 0; i < 5; i++)
            {
                // 设置面固有色
                AnimateDouble3Value newColor = newTarget.GetColor(i);
                // The same fixed base color is written to every one of the five faces.
                newColor.CreateKeyframe(0).SetDouble3(1, 0.9137254901960784, 0.7647058823529411);

                // 设置高光颜色
                AnimateDouble3Value newSpecCollor = newTarget.GetSpecularColor(i);

                newSpecCollor.CreateKeyframe(0).SetDouble3(1, 1, 1);
            }

            // Luster is set in a second loop over the same five faces.
            for (int i = 0; i < 5; i++)
            {
                newTarget.GetLuster(i).CreateKeyframe(0).SetDouble(30);
            }

            Title3DTitleChangedEventArgs e = null;

            // A count of one means the workspace was empty before, so the whole document is
            // announced; otherwise only the new caption is. Passing a null sender keeps the
            // self-sender check in Title3DTitleChanged from dropping it.
            if (((global::Document.Document)this.Document).WorkSpace.GetObjectCount() == 1)
            {
                e = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddDocument, this.Document);
            }
            else
            {
                e = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddTitle, newTitle);
            }

            Title3DTitleChanged(null, e);
        }

        private bool CanExecuteAddNew3DTitleCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 拖拽类型命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteDragTypeCommand(object obj)
        {
            // Acts only when the workspace has objects and the argument is a DragType; the
            // selected row then follows the new mode.
            if (IsEmptyRenderTarget && obj is DragType)
            {
                DragType = (DragType)obj;

                SceneListSelectIndex = (int)DragType;
            }
        }

        private bool CanExecuteDragTypeCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 删除关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteDeleteKeyframeCommand(object obj)
        {
            // Expects a two-element array holding the key and its row, in that order; any other
            // argument is ignored.
            if (obj is Array)
            {
                Array array = obj as Array;
                if (array.Length == 2)
                {
                    if (array.GetValue(0) is KeyFrameValue && array.GetValue(1) is ITitle3DTitleKeyFrameAttribute)
                    {
                        KeyFrameValue keyframeValue = array.GetValue(0) as KeyFrameValue;
                        ITitle3DTitleKeyFrameAttribute keyframeAttribute = array.GetValue(1) as ITitle3DTitleKeyFrameAttribute;
                        RemoveKeyFrame(keyframeAttribute, keyframeValue);
                    }
                }
            }
        }

        private bool CanExecuteDeleteKeyframeCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 快捷键删除关键帧命令处理事件
        /// </summary>
        /// <returns></returns>
        public bool HotkeyExecuteDeleteKeyFrameCommand()
        {
            // Finds the first selected key across the selected object's rows, scanning rows and
            // then keys in order, and deletes it. The inner loop breaks with the match still held;
            // otherwise both temporaries are reset before moving on, so afterwards they are either
            // the matching pair or null. Returns false when no key is selected.
            ITitle3DTitleKeyFrameAttribute keyframeAttributeTmp = null;
            KeyFrameValue frameValueTmp = null;
            for (int i = 0; i < KeyFrameAttributes.Count; i++)
            {
                keyframeAttributeTmp = KeyFrameAttributes[i];
                if (keyframeAttributeTmp == null)
                    continue;

                for (int n = 0; n < keyframeAttributeTmp.KeyframeList.Count; n++)
                {
                    frameValueTmp = keyframeAttributeTmp.KeyframeList[n] as KeyFrameValue;
                    if (frameValueTmp == null)
                        continue;

                    if (frameValueTmp.IsSelected)
                        break;
                    frameValueTmp = null;
                }
                if (frameValueTmp != null)
                    break;
                keyframeAttributeTmp = null;
            }

            if (frameValueTmp == null || keyframeAttributeTmp == null)
                return false;

            return RemoveKeyFrame(keyframeAttributeTmp, frameValueTmp);
        }

        /// <summary>
        /// Hides the key, removes it from its row, marks the row as off-key (1 means not on a key,
        /// 0 on one), switches the row off once it has no keys, and reports the change when the row
        /// belongs to the selected object. Returns false only for null arguments.
        /// </summary>
        private bool RemoveKeyFrame(ITitle3DTitleKeyFrameAttribute keyFrameAttribute, KeyFrameValue keyFrameValue)
        {
            if (keyFrameAttribute == null || keyFrameValue == null)
                return false;

            //停止
            PausePlayer();
            // Hidden before removal so any view still holding the key stops drawing it.
            keyFrameValue.IsVisible = false;
            keyFrameAttribute.KeyframeList.Remove(keyFrameValue);
            keyFrameAttribute.IsOnKeyframe = 1;
            if (keyFrameAttribute.KeyframeList.Count == 0)
                keyFrameAttribute.IsEnableAllFrames = false;

            int keyframeAttributeIndex = KeyFrameAttributes.IndexOf(keyFrameAttribute);
            //检查当前位置的关键帧状态
            if (keyframeAttributeIndex != -1)
            {
                // The row's index is cast to TitleAttributeType, so the reported type matches only
                // where row order lines up with the enum.
                TitleAttributeChangedEvent?.Invoke(this, new TitleAttributeChangedEventArgs((TitleAttributeType)keyframeAttributeIndex, Position, false));
            }

            return true;
        }

        /// <summary>
        /// 复制关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteCopyKeyframeCommand(object obj)
        {
            // Stores the key and its row's name when the argument is a two-element array holding a
            // KeyFrameValue and a row; anything else leaves the buffer as it was.
            if (obj is Array)
            {
                Array array = obj as Array;
                if (array.Length == 2)
                {
                    KeyFrameValue keyframeValue = array.GetValue(0) as KeyFrameValue;
                    ITitle3DTitleKeyFrameAttribute keyframeAttribute = array.GetValue(1) as ITitle3DTitleKeyFrameAttribute;
                    if (keyframeValue != null && keyframeAttribute != null)
                    {
                        _copyKeyframeValue = keyframeValue;
                        _copyKeyframeAttributeName = keyframeAttribute.AttributeName;
                    }
                }
            }
        }

        private bool CanExecuteCopyKeyframeCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 粘贴关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecutePasteKeyframeCommand(object obj)
        {
            // Re-checks the paste conditions so the routed Paste path, whose CanExecute handler
            // always allows it, gets the same guard.
            if (!CanExecutePasteKeyframeCommand(null))
                return;
            ITitle3DTitleKeyFrameAttribute keyframeAttribute = GetCurrentEditKeyFrameAttribute();
            if (keyframeAttribute != null)
            {
                //获取当前关键帧位置
                ICollectionView view = CollectionViewSource.GetDefaultView(keyframeAttribute.KeyframeList);
                List<KeyFrameValue> keyframeList = view.OfType<KeyFrameValue>().ToList();

                // A key at exactly Position blocks the paste; the comparison is exact double
                // equality.
                if (!keyframeList.Any(keyframe => keyframe.Time.Equals(Position)))
                {


                    PausePlayer();
                    PrepareDoAction();

                    // The value is rebuilt by the selected row's type: vectors are read out of the
                    // copied Double3Value into a new DoubleThreeValue, color reuses the copied
                    // value object, and scalar types pass the double. Texture, bevel and show/hide
                    // add no key.
                    switch ((TitleAttributeType)SceneListSelectIndex)
                    {
                        case TitleAttributeType.Position:
                        case TitleAttributeType.Orientation:
                        case TitleAttributeType.Zoom:
                            {
                                // The cast assumes the copied key came from a vector row; the name
                                // check in CanExecutePasteKeyframeCommand ties copy and paste to
                                // the same row name.
                                Double3Value copyValue = _copyKeyframeValue.Value as Double3Value;
                                double x = 0, y = 0, z = 0;
                                copyValue.GetDouble3(ref x, ref y, ref z);
                                keyframeAttribute.AddKeyframe(Position, new DoubleThreeValue()
                                {
                                    value1 = x,
                                    value2 = y,
                                    value3 = z
                                }, DocumentLength);
                            }
                            break;
                        case TitleAttributeType.Color:
                            keyframeAttribute.AddKeyframe(Position, _copyKeyframeValue.Value, DocumentLength);
                            break;
                        case TitleAttributeType.Texture:
                            break;
                        case TitleAttributeType.Bevel:
                            break;
                        case TitleAttributeType.Transparency:
                        case TitleAttributeType.TitleNameLineSpace:
                        case TitleAttributeType.TitleNameCharacterSpace:
                            {
                                DoubleValue copyValue = _copyKeyframeValue.Value as DoubleValue;
                                keyframeAttribute.AddKeyframe(Position, copyValue.GetDouble(), DocumentLength);
                            }
                            break;
                        case TitleAttributeType.ShowHide:
                            break;
                    }

                    // The row is then marked on-key and enabled.
                    keyframeAttribute.IsOnKeyframe = 0;
                    keyframeAttribute.IsEnableAllFrames = true;
                }
            }
        }

        /// <summary>
        /// Allows paste when something has been copied, the selected row has the copied row's name,
        /// a current row exists and it has no key at Position. GetSceneListSelectIndexByName
        /// returns 0 for an unknown name, so a copied name missing from the current object only
        /// matches when row 0 is selected.
        /// </summary>
        private bool CanExecutePasteKeyframeCommand(object arg)
        {
            if (_copyKeyframeAttributeName == null || _copyKeyframeValue == null)
                return false;

            if (_sceneListSelectIndex != GetSceneListSelectIndexByName(_copyKeyframeAttributeName))
                return false;

            ITitle3DTitleKeyFrameAttribute keyframeAttribute = GetCurrentEditKeyFrameAttribute();
            if (keyframeAttribute == null)
                return false;

            //获取当前关键帧位置
            ICollectionView view = CollectionViewSource.GetDefaultView(keyframeAttribute.KeyframeList);
            List<KeyFrameValue> keyframeList = view.OfType<KeyFrameValue>().ToList();

            return !keyframeList.Any(keyframe => keyframe.Time.Equals(Position));
        }

        /// <summary>
        /// 改变颜色面命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteSelectColorFaceTypeCommand(object obj)
        {
            // Expects a two-element array of an int action and a face: action 1 removes the face,
            // any other value adds it and re-sorts. Removing the only selected face is refused,
            // with IsAutoState set false and nothing raised. After removal the event names the
            // first remaining face, after adding the added face. Example: faces 0 and 2, remove 0,
            // leaves 2 and names 2.
            if (obj is Array)
            {
                Array array = obj as Array;
                if (array.Length == 2)
                {
                    // These are direct unboxing casts, so an element of another type throws
                    // instead of being ignored.
                    int type = (int)array.GetValue(0);
                    ColorFaceType faceType = (ColorFaceType)array.GetValue(1);
                    if (type == 1)
                    {
                        if (_selectedColorFaces.Count == 1)
                        {
                            IsAutoState = false;
                            return;
                        }
                        _selectedColorFaces.Remove(faceType);
                        //监听内是多线程
                        TitleColorFaceTypeChangedEvent?.Invoke(this, new TitleColorFaceTypeChangedEventArgs(TitleAttributeType.Color, _selectedColorFaces, _selectedColorFaces[0]));
                    }
                    else
                    {
                        _selectedColorFaces.Add(faceType);
                        _selectedColorFaces.Sort();
                        //监听内是多线程
                        TitleColorFaceTypeChangedEvent?.Invoke(this, new TitleColorFaceTypeChangedEventArgs(TitleAttributeType.Color, _selectedColorFaces, faceType));
                    }
                }
            }
            // Reached also when the argument is not a two-element array, so IsAutoState ends true
            // for every call except the refused removal.
            IsAutoState = true;
        }

        private bool CanExecuteSelectColorFaceTypeCommand(object arg)
        {
            return true;
        }

        #endregion

        #region ITitle3DTitleChanged 成员

        /// <summary>
        /// 当前编辑（文本）更改了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Title3DTitleChanged(object sender, Title3DTitleChangedEventArgs e)
        {
            // Events raised by this instance are ignored; internal callers pass null as sender so
            // their calls still get through.
            if (sender == this)//Notification from self.
                return;

            switch (e.Action)
            {
                case Title3DTitleChangedAction.AddDocument:
                    // The changed item is taken to be the document. Rows for every workspace
                    // object are appended to the existing collections without clearing them first.
                    global::Document.Document document = (global::Document.Document)e.ChangedItem;
                    if (document != null)
                    {
                        for (uint i = 0, c = document.WorkSpace.GetObjectCount(); i < c; i++)
                        {
                            var target = ((global::Document.Document)this.Document).WorkSpace.GetObject<Title3DRenderTarget>(i);
                            switch (target.GetObjectType())
                            {
                                case ObjectType.Caption:
                                    var title3DTitle = Document.WorkSpace.GetObject<Title3DTitle>(i);
                                    TitleList.Add(title3DTitle);
                                    InitTitleAttributeProperties(title3DTitle);
                                    break;
                                case ObjectType.Graphics:
                                    var title3DGraphics = Document.WorkSpace.GetObject<Title3DGraphics>(i);
                                    InitGraphicsAttributeProeprtyies(title3DGraphics);
                                    break;
                                case ObjectType.Lathe:
                                    var title3DLathe = Document.WorkSpace.GetObject<Title3DLatheObject>(i);
                                    InitLatheObjectAttributeProeprtyies(title3DLathe);
                                    break;
                                case ObjectType.Geometry:
                                    var title3DGeometric = Document.WorkSpace.GetObject<Title3DGeometric>(i);
                                    InitGeometricAttributeProeprtyies(title3DGeometric);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // With objects present but no selection, the first object becomes
                        // selected.
                        if (document.WorkSpace.GetSelectIndex() < 0 && document.WorkSpace.GetObjectCount() != 0)
                        {
                            document.WorkSpace.SetSelectIndex(0);
                        }
                        
                        // The selection is then clamped to 0..count-1: three objects with
                        // selection 5 give 2, and an empty workspace gives 0.
                        _titleSelectedIndex = Math.Max(0, document.WorkSpace.GetSelectIndex());
                        uint tempCount = document.WorkSpace.GetObjectCount();
                        if (tempCount == uint.MaxValue || tempCount == 0)
                            _titleSelectedIndex = 0;
                        else
                            _titleSelectedIndex = Math.Min(Convert.ToInt32(tempCount - 1), _titleSelectedIndex);
                        document.WorkSpace.SetSelectIndex(_titleSelectedIndex);
                        this.Notify("TitleSelectedIndex");
                        this.Notify("IsEmptyTitle");
                        this.Notify("IsEmptyRenderTarget");
                        NotifyAll3DObject();
                        this.Notify("KeyFrameAttributes");
                        this.Notify("CurrentTitle3DTitleAttribute");
                        IsEnableAllAttributesFrames = true;
                        CheckPositionOnKeyframe();
                        LoadXYZValue();
                        UpdateSelectColorFacesList();

                        // Re-raised with the original sender and arguments once this view model is
                        // up to date.
                        Title3DTitleChangedEvent?.Invoke(sender, e);
                    }
                    break;
                case Title3DTitleChangedAction.AddTitle:
                    //Title Changed
                    Title3DRenderTarget founder = (Title3DRenderTarget)e.ChangedItem;
                    // A null item skips the cast and the switch sees 0 instead of an object kind.
                    switch (founder == null ? 0 : founder.GetObjectType())
                    {
                        case ObjectType.Caption:
                            // A caption already in TitleList is not added again, so repeated
                            // AddTitle events do not duplicate its rows; the other kinds get a new
                            // row entry on every event.
                            var title3DTitle = (Title3DTitle)founder;
                            //添加新的字幕
                            if (title3DTitle != null && !TitleList.Contains(title3DTitle))
                            {
                                TitleList.Add(title3DTitle);
                                InitTitleAttributeProperties(title3DTitle);
                            }
                            break;
                        case ObjectType.Graphics:
                            InitGraphicsAttributeProeprtyies((Title3DGraphics)founder);
                            break;
                        case ObjectType.Lathe:
                            InitLatheObjectAttributeProeprtyies((Title3DLatheObject)founder);
                            break;
                        case ObjectType.Geometry:
                            InitGeometricAttributeProeprtyies((Title3DGeometric)founder);
                            break;
                        default:
                            break;
                    }

                    // The workspace selection moves to the last object, where a newly added object
                    // is expected to be, and the selected index follows it.
                    this.Document.WorkSpace.SetSelectIndex((int)this.Document.WorkSpace.GetObjectCount() - 1);
                    _titleSelectedIndex = this.Document.WorkSpace.GetSelectIndex();
                    this.Notify("TitleSelectedIndex");
                    this.Notify("IsEmptyTitle");
                    NotifyAll3DObject();
                    this.Notify("IsEmptyRenderTarget");
                    this.Notify("KeyFrameAttributes");
                    this.Notify("CurrentTitle3DTitleAttribute");
                    IsEnableAllAttributesFrames = true;
                    CheckPositionOnKeyframe();
                    LoadXYZValue();
                    UpdateSelectColorFacesList();

                    Title3DTitleChangedEvent?.Invoke(sender, e);
                    break;
                case Title3DTitleChangedAction.DeleteTitle:
                    // Removes the selected object, read as a caption. Its caption index is found
                    // before removal so TitleList and the text models drop the same position, and
                    // TitleSelectedIndex still holds the old workspace index when the row entry is
                    // removed, because the field is reset only afterwards.
                    int titleSelectedIndex = TitleSelectedIndex;//cache value
                    Title3DTitle deletedTitle = this.Document.WorkSpace.GetObject<Title3DTitle>((uint)TitleSelectedIndex);
                    int captionIndex = TitleList.IndexOf(deletedTitle);
                    this.Document.WorkSpace.RemoveObject<Title3DTitle>(deletedTitle);
                    TitleList.RemoveAt(captionIndex);
                    Title3DTitleTextes.RemoveAt(captionIndex);
                    Title3DTitleAttributes.RemoveAt(TitleSelectedIndex);
                    //更新删除文本后的文本序列号
                    _titleSelectedIndex = 0;
                    // After a delete, the first object becomes selected.
                    this.Notify("TitleSelectedIndex");
                    if (this.Document.WorkSpace.GetObjectCount() != 0)
                    {
                        this.Document.WorkSpace.SetSelectIndex(_titleSelectedIndex);
                    }
                    else
                    {
                        this.Document.WorkSpace.SetSelectIndex(-1);
                    }
                    this.Notify("IsEmptyTitle");
                    NotifyAll3DObject();
                    this.Notify("IsEmptyRenderTarget");
                    this.Notify("KeyFrameAttributes");
                    this.Notify("CurrentTitle3DTitleAttribute");
                    IsEnableAllAttributesFrames = true;
                    CheckPositionOnKeyframe();
                    LoadXYZValue();
                    UpdateSelectColorFacesList();

                    // The object now selected is sent only while objects remain; otherwise null.
                    Title3DTitleChangedEvent?.Invoke(this, new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.DeleteTitle, new object[] {
                        titleSelectedIndex,
                        this.Document.WorkSpace.GetObjectCount() > 0 ? this.Document.WorkSpace.GetObject<Title3DRenderTarget>((uint)_titleSelectedIndex) : null
                    }));
                    break;
                case Title3DTitleChangedAction.SelectChanged:
                    // Adopts the workspace's selection as is, without range checks, and refreshes
                    // everything tied to the selected object.
                    _titleSelectedIndex = this.Document.WorkSpace.GetSelectIndex();
                    this.Notify("TitleSelectedIndex");
                    NotifyAll3DObject();
                    this.Notify("KeyFrameAttributes");
                    this.Notify("CurrentTitle3DTitleAttribute");
                    IsEnableAllAttributesFrames = true;
                    CheckPositionOnKeyframe();
                    LoadXYZValue();
                    UpdateSelectColorFacesList();

                    Title3DTitleChangedEvent?.Invoke(sender, e);
                    break;
            }
        }


        /// <summary>
        /// Copies a loaded style onto an existing caption: fixed settings (alignment, bevel, bold,
        /// extrude, font, italic, precision) are set directly, while animated ones get a key at the
        /// current fraction on the old object using the new object's value at time 0. Both targets
        /// are cast to Title3DTitle, so both must be captions. Example: Position 5 of 20 keys at
        /// 0.25.
        /// </summary>
        public void Title3DTitleStyleChanged(Title3DRenderTarget oldTarget, Title3DRenderTarget newTarget)
        {
            Title3DTitle title = (Title3DTitle)oldTarget;
            Title3DTitle newTitle = (Title3DTitle)newTarget;

            title.SetAlignement(newTitle.GetAligement());
            title.SetBevelDepth(newTitle.GetBevelDepth());
            title.SetBevelExpand(newTitle.GetBevelExpand());
            title.SetBevelMode(newTitle.GetBevelMode());
            title.SetBevelSize(newTitle.GetBevelSize());

            title.SetBold(newTitle.GetBold());
            title.SetExtrudeSize(newTitle.GetExtrudeSize());
            title.SetFont(newTitle.GetFont());

            title.SetFontSize(newTitle.GetFontSize());
            title.SetItalic(newTitle.GetItalic());
            title.SetPrecision(newTitle.GetPrecision());

            double xValue = 0, yValue = 0, zValue = 0;

            // Line and character spacing take the style's starting values.
            title.GetLineSpace().CreateKeyframe(Position / DocumentLength).SetDouble(newTitle.GetLineSpace().Interpolate(0).GetDouble());
            
            title.GetCharSpace().CreateKeyframe(Position / DocumentLength).SetDouble(newTitle.GetCharSpace().Interpolate(0).GetDouble());

            // The old object's own position at the current time is keyed in place, so the style's
            // position is not applied and the object stays where it is.
            AnimateDouble3Value t_t1 = oldTarget.GetPosition();
            t_t1.Interpolate(Position / DocumentLength).GetDouble3(ref xValue, ref yValue, ref zValue);
            t_t1.CreateKeyframe(Position / DocumentLength).SetDouble3(xValue, yValue, zValue);

            // Base colors, specular colors, luster and textures are copied for faces 0 to 4.
            for (int i = 0; i < 5; ++i)
            {
                AnimateDouble3Value t_c1 = oldTarget.GetColor(i);
                AnimateDouble3Value t_c2 = newTarget.GetColor(i);

                t_c2.Interpolate(0).GetDouble3(ref xValue, ref yValue, ref zValue);
                t_c1.CreateKeyframe(Position / DocumentLength).SetDouble3(xValue, yValue, zValue);
                
                AnimateDouble3Value t_s1 = oldTarget.GetSpecularColor(i);
                AnimateDouble3Value t_s2 = newTarget.GetSpecularColor(i);
                t_s2.Interpolate(0).GetDouble3(ref xValue, ref yValue, ref zValue);
                t_s1.CreateKeyframe(Position / DocumentLength).SetDouble3(xValue, yValue, zValue);

                AnimateDoubleValue t_l1 = oldTarget.GetLuster(i);
                AnimateDoubleValue t_l2 = newTarget.GetLuster(i);
                t_l1.CreateKeyframe(Position / DocumentLength).SetDouble(t_l2.Interpolate(0).GetDouble());

                Title3DTexture t_t_1 = oldTarget.GetTexture(i);
                Title3DTexture t_t_2 = newTarget.GetTexture(i);
                t_t_1.SetTexture(t_t_2);
            }
            // Rows are refreshed from the new keys, markers updated, and the result announced as a
            // position change at the current time.
            UpdateKeyframes();

            CheckPositionOnKeyframe();

            TitleAttributeChangedEvent?.Invoke(this, new TitleAttributeChangedEventArgs(TitleAttributeType.Position, Position, false));
        }

        #endregion

        #region ITitleAttributeChanged 成员

        /// <summary>
        /// 当前编辑（属性）更改了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TitleAttributeChanged(object sender, TitleAttributeChangedEventArgs e)
        {
            // Applies an attribute edit from another pane at the current Position. Position,
            // orientation and zoom are ignored here because those travel through X/Y/Z and drags.
            // Most other types first select the matching row so the list follows the edit, then
            // replace or add a key and re-raise a narrowed event; the import types load files into
            // the workspace.
            if (sender == this)
                return;

            switch (e.TitleAttribute)
            {
                case TitleAttributeType.Position:
                    break;
                case TitleAttributeType.Orientation:
                    break;
                case TitleAttributeType.Zoom:
                    break;
                case TitleAttributeType.Color:
                    // The row is selected before the key is replaced.
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    TitleColorAttributeChanged(sender, e);
                    break;
                case TitleAttributeType.TitleNameLineSpace:
                    TitleNameSpaceAttributeChanged(sender, e);
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    break;
                case TitleAttributeType.TitleNameCharacterSpace:
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    TitleNameSpaceAttributeChanged(sender, e);
                    break;
                case TitleAttributeType.Texture:
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    TitleTextureAttributeChanged(sender, e);
                    break;
                case TitleAttributeType.Bevel:
                    //3D文本（斜角）
                    //设置当前关键帧列表命令被选择的下标
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    // The bevel key goes to the found row; AddKeyframe adds nothing for a null
                    // value, but the change is still reported.
                    var titleAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];
                    AddKeyframe(Position, titleAttribute, e.TitleAttribute, e.ChangedValue);
                    TitleAttributeChangedEvent?.Invoke(sender, new TitleAttributeChangedEventArgs((TitleAttributeType)SceneListSelectIndex, Position, false));
                    break;
                case TitleAttributeType.Transparency:
                    //不透明度
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    TitleTransparencyAttributeChanged(sender, e);
                    break;

                case TitleAttributeType.ShowHide:
                    break;
                case TitleAttributeType.Lights:
                case TitleAttributeType.Camera:
                    {
                        // The string marker "DontChangeSelectIndex" as the changed value keeps the
                        // current row selected; the key is still written to the lights or camera
                        // row.
                        int index = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                        if (!((e.ChangedValue is string) && (e.ChangedValue as string).Equals("DontChangeSelectIndex")))
                            SceneListSelectIndex = index;

                        var keyframeAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[index];
                        AddKeyframe(Position, keyframeAttribute, e.TitleAttribute, e.ChangedValue);
                        TitleAttributeChangedEvent?.Invoke(sender, new TitleAttributeChangedEventArgs((TitleAttributeType)index, Position, false));
                    }
                    break;
                case TitleAttributeType.TitleText:
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);
                    // The selected workspace index is mapped to the caption's index through
                    // TitleList, since text models are indexed by caption.
                    string newText = (string)e.ChangedValue;
                    this.Title3DTitleTextes[TitleList.IndexOf(this.Document.WorkSpace.GetObject<Title3DTitle>((uint)this.TitleSelectedIndex))].Text = newText;
                    break;
                case TitleAttributeType.Style_Gallery_Import:
                    // Loads a style file. A new caption is created first only for a style change
                    // when nothing, or a non-caption, is selected. The file is then loaded into
                    // the workspace; a plain import is announced like a new object, while a style
                    // change copies the loaded object's style onto the selected caption and
                    // removes the loaded copy when more than one object exists.
                    if ((e.ChangedValue != null) && (e.ChangedValue is string) && File.Exists(e.ChangedValue as string))
                    {
                        PausePlayer();
                        bool isCreateNew = false;
                        if (this.Document.WorkSpace.GetSelectIndex() == -1)
                        {
                            isCreateNew = true;
                        }
                        else
                        {
                            var curTitle = this.Document.WorkSpace.GetObject<Title3DRenderTarget>((uint)this.Document.WorkSpace.GetSelectIndex());
                            switch (curTitle.GetObjectType())
                            {
                                case ObjectType.Caption:
                                    break;
                                case ObjectType.Graphics:
                                case ObjectType.Lathe:
                                case ObjectType.Geometry:
                                    isCreateNew = true;
                                    break;
                                default:
                                    break;
                            }
                        }

                        if (isCreateNew && ((bool)e.IsChangeStyle))
                        {
                            this.AddNew3DTitleCommand.Execute(null);
                            // The new caption is selected so the style lands on it.
                            this.Document.WorkSpace.SetSelectIndex(Convert.ToInt32(this.Document.WorkSpace.GetObjectCount() - 1));
                        }
                        // The loaded content is appended to the workspace, and the code below
                        // treats the last object as the loaded one.
                        this.Document.WorkSpace.LoadFromMemoryFile(e.ChangedValue as string, true);

                        if (!((bool)e.IsChangeStyle))
                        {
                            Title3DTitleChangedEventArgs t_newe = null;
                            if (this.Document.WorkSpace.GetObjectCount() == 1)
                            {
                                t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddDocument, this.Document);
                            }
                            else
                            {
                                t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddTitle, this.Document.WorkSpace.GetObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObjectCount() - 1));
                            }
                            Title3DTitleChanged(null, t_newe);
                        }
                        else
                        {
                            Title3DRenderTarget oldTarget = this.Document.WorkSpace.GetObject<Title3DRenderTarget>((uint)this.Document.WorkSpace.GetSelectIndex());
                            Title3DRenderTarget newTarget = this.Document.WorkSpace.GetObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObjectCount() - 1);
                            Title3DTitleStyleChanged(oldTarget, newTarget);
                            if (this.Document.WorkSpace.GetObjectCount() > 1)
                                this.Document.WorkSpace.RemoveObject<Title3DRenderTarget>(newTarget);
                        }
                    }
                    break;

                case TitleAttributeType.Material_Gallery_Import:
                    // A material bundles three edits; each is applied as its own keyed change at
                    // Position and raises its own event.
                    if ((e.ChangedValue != null) && (e.ChangedValue is MaterialGalleryAttributeData))
                    {
                        MaterialGalleryAttributeData galleryAttributeData = e.ChangedValue as MaterialGalleryAttributeData;
                        TitleColorAttributeChanged(sender, new TitleAttributeChangedEventArgs(TitleAttributeType.Color, galleryAttributeData.ColorAttributeData, false));
                        TitleTextureAttributeChanged(sender, new TitleAttributeChangedEventArgs(TitleAttributeType.Texture, galleryAttributeData.TextureAttributeData, false));
                        TitleTransparencyAttributeChanged(sender, new TitleAttributeChangedEventArgs(TitleAttributeType.Transparency, galleryAttributeData.TransparencyAttributeData, false));
                    }
                    break;
                case TitleAttributeType.Transition_Gallery_Import:
                    // Loads the file, then announces the whole document when it now holds one
                    // object and otherwise the last object as added; the effect and animation
                    // imports repeat this pattern.
                    if ((e.ChangedValue != null) && (e.ChangedValue is string) && File.Exists(e.ChangedValue as string))
                    {
                        PausePlayer();
                        this.Document.WorkSpace.LoadFromMemoryFile(e.ChangedValue as string, true);
                        Title3DTitleChangedEventArgs t_newe = null;
                        if (this.Document.WorkSpace.GetObjectCount() == 1)
                        {
                            t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddDocument, this.Document);
                        }
                        else
                        {
                            t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddTitle, this.Document.WorkSpace.GetObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObjectCount() - 1));
                        }
                        Title3DTitleChanged(null, t_newe);
                    }
                    break;

                case TitleAttributeType.Effect_Gallery_Import:
                    if ((e.ChangedValue != null) && (e.ChangedValue is string) && File.Exists(e.ChangedValue as string))
                    {
                        PausePlayer();
                        this.Document.WorkSpace.LoadFromMemoryFile(e.ChangedValue as string, true);
                        Title3DTitleChangedEventArgs t_newe = null;
                        if (this.Document.WorkSpace.GetObjectCount() == 1)
                        {
                            t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddDocument, this.Document);
                        }
                        else
                        {
                            t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddTitle, this.Document.WorkSpace.GetObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObjectCount() - 1));
                        }
                        Title3DTitleChanged(null, t_newe);
                    }
                    break;

                case TitleAttributeType.Animation_Gallery_Import:
                    if ((e.ChangedValue != null) && (e.ChangedValue is string) && File.Exists(e.ChangedValue as string))
                    {
                        PausePlayer();
                        this.Document.WorkSpace.LoadFromMemoryFile(e.ChangedValue as string, true);
                        Title3DTitleChangedEventArgs t_newe = null;
                        if (this.Document.WorkSpace.GetObjectCount() == 1)
                        {
                            t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddDocument, this.Document);
                        }
                        else
                        {
                            t_newe = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddTitle, this.Document.WorkSpace.GetObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObjectCount() - 1));
                        }
                        Title3DTitleChanged(null, t_newe);
                    }
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Returns null when no row of that type exists.
        /// </summary>
        private ITitle3DTitleKeyFrameAttribute FindAttribute(ObservableCollection<ITitle3DTitleKeyFrameAttribute> attributes, TitleAttributeType type)
        {
            int index = FindAttributeIndex(attributes, type);
            return index == -1 ? null : attributes[index];
        }

        /// <summary>
        /// Matches rows by their concrete class for the requested type and returns the first
        /// match's index. Returns -1 for a null or empty collection, when no row matches, and for
        /// types without a case such as the imports or TitleText.
        /// </summary>
        private int FindAttributeIndex(ObservableCollection<ITitle3DTitleKeyFrameAttribute> attributes, TitleAttributeType type)
        {
            if (attributes == null || attributes.Count == 0)
                return -1;
            foreach (var attribute in attributes)
            {
                switch (type)
                {
                    case TitleAttributeType.Position:
                        if (attribute is Title3DTitlePositionKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Orientation:
                        if (attribute is Title3DTitleOrientationKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Zoom:
                        if (attribute is Title3DTitleScaleKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Color:
                        if (attribute is Title3DTitleColorKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.TitleNameLineSpace:
                        if (attribute is TitleNameLineSpaceAttributeData)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.TitleNameCharacterSpace:
                        if (attribute is TitleNameCharacterSpaceAttributeData)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Texture:
                        if (attribute is Title3DTitleTextureKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Bevel:
                        //3D文本（斜角）
                        if (attribute is Title3DTitleBevelKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Transparency:
                        //不透明度
                        if (attribute is Title3DTitleTransparencyKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.ShowHide:
                        if (attribute is ShowHideAttributeData)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Lights:
                        if (attribute is LightsKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    case TitleAttributeType.Camera:
                        if (attribute is CameraAttributeKeyFrameAttribute)
                            return attributes.IndexOf(attribute);
                        break;
                    default:
                        break;
                }
            }
            return -1;
        }

        #endregion

        #region ITitlePluginChanged 成员

        //编辑区域插件改变事件
        public void TitlePluginChanged(object sender, TitlePluginChangedEventArgs e)
        {
            // Playback stops for every plugin event from another sender; added and edited plugins
            // share one path.
            if (sender == this)
                return;

            PausePlayer();
            switch (e.Action)
            {
                case TitlePluginTypeChangedAction.PluginAdded:
                case TitlePluginTypeChangedAction.PluginEdited:
                    AddPluginKeyframe(sender, e);
                    break;
                case TitlePluginTypeChangedAction.PluginRemove:
                    RemovePluginKeyframe(sender, e);
                    break;
            }
        }

        /// <summary>
        /// For each plugin kind, finds that kind's row on the selected object, appends a new row
        /// when none exists, selects it and keys the plugin value at Position, then re-raises the
        /// plugin event. A caption starts with 12 rows, indices 0 to 11, so its first plugin row
        /// lands at 12 and becomes the selected row.
        /// </summary>
        private void AddPluginKeyframe(object sender, TitlePluginChangedEventArgs e)
        {
            switch (e.PluginType)
            {
                case TitlePluginType.Distort:
                    {
                        // The row is located by class, so at most one row per plugin kind is kept
                        // on an object.
                        int distortOffset = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is DistortPluginAttributeData);

                        DistortPluginAttributeData attribute = null;
                        if (distortOffset == -1)
                        {
                            attribute = new DistortPluginAttributeData(CurrentTitle3DTitleAttribute.Title3DRenderTarget, DocumentLength);
                            CurrentTitle3DTitleAttribute.KeyFrameAttributes.Add(attribute);
                            SceneListSelectIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count - 1;
                        }
                        else
                        {
                            attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[distortOffset] as DistortPluginAttributeData;
                            SceneListSelectIndex = distortOffset;
                        }
                        var keyframeAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];

                        // The key is added through the typed row found or created above.
                        attribute.AddKeyframe(Position, e.ChangedValue, DocumentLength);

                        TitlePluginChangedEvent?.Invoke(sender, e);
                        break;
                    }
                // Same find-or-append flow as Distort, for the frame plugin row.
                case TitlePluginType.Frame:
                    {
                        int frameOffset = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is FramePluginAttributeData);

                        FramePluginAttributeData attribute = null;
                        if (frameOffset == -1)
                        {
                            attribute = new FramePluginAttributeData(CurrentTitle3DTitleAttribute.Title3DRenderTarget, DocumentLength);
                            CurrentTitle3DTitleAttribute.KeyFrameAttributes.Add(attribute);
                            SceneListSelectIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count - 1;
                        }
                        else
                        {
                            attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[frameOffset] as FramePluginAttributeData;
                            SceneListSelectIndex = frameOffset;
                        }
                        var keyframeAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];

                        attribute.AddKeyframe(Position, e.ChangedValue, DocumentLength);

                        TitlePluginChangedEvent?.Invoke(sender, e);
                        break;
                    }
                // Same find-or-append flow, for the explosion plugin row.
                case TitlePluginType.Explosion:
                    {
                        int explosionOffset = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is ExplosionPluginAttributeData);

                        ExplosionPluginAttributeData attribute = null;
                        if (explosionOffset == -1)
                        {
                            attribute = new ExplosionPluginAttributeData(CurrentTitle3DTitleAttribute.Title3DRenderTarget, DocumentLength);
                            CurrentTitle3DTitleAttribute.KeyFrameAttributes.Add(attribute);
                            SceneListSelectIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count - 1;
                        }
                        else
                        {
                            attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[explosionOffset] as ExplosionPluginAttributeData;
                            SceneListSelectIndex = explosionOffset;
                        }
                        var keyframeAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];

                        attribute.AddKeyframe(Position, e.ChangedValue, DocumentLength);

                        TitlePluginChangedEvent?.Invoke(sender, e);
                        break;
                    }
                // Same find-or-append flow, for the motion path plugin row.
                case TitlePluginType.MotionPath:
                    {
                        int motionPathOffset = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is MotionPathPluginAttributeData);

                        MotionPathPluginAttributeData attribute = null;
                        if (motionPathOffset == -1)
                        {
                            attribute = new MotionPathPluginAttributeData(CurrentTitle3DTitleAttribute.Title3DRenderTarget, DocumentLength);
                            CurrentTitle3DTitleAttribute.KeyFrameAttributes.Add(attribute);
                            SceneListSelectIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count - 1;
                        }
                        else
                        {
                            attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[motionPathOffset] as MotionPathPluginAttributeData;
                            SceneListSelectIndex = motionPathOffset;
                        }
                        var keyframeAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];

                        attribute.AddKeyframe(Position, e.ChangedValue, DocumentLength);

                        TitlePluginChangedEvent?.Invoke(sender, e);
                        break;
                    }
                // Same find-or-append flow, for the twist plugin row.
                case TitlePluginType.Twist:
                    {
                        int twistOffset = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is TwistPluginAttributeData);

                        TwistPluginAttributeData attribute = null;
                        if (twistOffset == -1)
                        {
                            attribute = new TwistPluginAttributeData(CurrentTitle3DTitleAttribute.Title3DRenderTarget, DocumentLength);
                            CurrentTitle3DTitleAttribute.KeyFrameAttributes.Add(attribute);
                            SceneListSelectIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count - 1;
                        }
                        else
                        {
                            attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[twistOffset] as TwistPluginAttributeData;
                            SceneListSelectIndex = twistOffset;
                        }
                        var keyframeAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];

                        attribute.AddKeyframe(Position, e.ChangedValue, DocumentLength);

                        TitlePluginChangedEvent?.Invoke(sender, e);
                        break;
                    }
                // Bevel is not a plugin row: the key goes to the existing bevel row, and the
                // change is reported as an attribute event that carries the plugin arguments.
                case TitlePluginType.Bevel:
                    SceneListSelectIndex = FindAttributeIndex(CurrentTitle3DTitleAttribute.KeyFrameAttributes, TitleAttributeType.Bevel);
                    var titleAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];
                    AddKeyframe(Position, titleAttribute, TitleAttributeType.Bevel, e.ChangedValue);
                    TitleAttributeChangedEvent?.Invoke(sender, new TitleBevelPluginChangedEventArgs((TitleAttributeType)SceneListSelectIndex, Position, e));
                    break;
            }
        }

        /// <summary>
        /// Removes the whole row for the plugin kind, keys included, and resets the selected row to
        /// the drag mode's row. Bevel and unknown kinds find nothing and change nothing.
        /// </summary>
        private void RemovePluginKeyframe(object sender, TitlePluginChangedEventArgs e)
        {
            int offsetIndex = -1;
            switch (e.PluginType)
            {
                case TitlePluginType.Distort:
                    offsetIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is DistortPluginAttributeData);
                    break;
                case TitlePluginType.Frame:
                    offsetIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is FramePluginAttributeData);
                    break;
                case TitlePluginType.Explosion:
                    offsetIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is ExplosionPluginAttributeData);
                    break;
                case TitlePluginType.MotionPath:
                    offsetIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is MotionPathPluginAttributeData);
                    break;
                case TitlePluginType.Twist:
                    offsetIndex = CurrentTitle3DTitleAttribute.KeyFrameAttributes.OfType<ITitle3DTitleKeyFrameAttribute>().ToList().
                            FindIndex(plugin => plugin is TwistPluginAttributeData);
                    break;
            }

            if (offsetIndex != -1)
            {
                CurrentTitle3DTitleAttribute.KeyFrameAttributes.RemoveAt(offsetIndex);
                SceneListSelectIndex = (int)DragType;
            }
        }
        #endregion

        /// <summary>
        /// Private and lazily created like the other collections, so it is never null.
        /// </summary>
        ObservableCollection<Title3DTitle> TitleList
        {
            get
            {
                if (_titleList == null)
                {
                    _titleList = new ObservableCollection<Title3DTitle>();
                }
                return _titleList;
            }
        }

        ObservableCollection<ITitle3DRenderTargetAttribute> Title3DTitleAttributes
        {
            get
            {
                if (_title3DTitleAttributes == null)
                {
                    _title3DTitleAttributes = new ObservableCollection<ITitle3DRenderTargetAttribute>();
                }
                return _title3DTitleAttributes;
            }
        }

        public ICommand SelectColorFaceTypeCommand
        {
            get { return _selectColorFaceTypeCommand; }
        }

        /// <summary>
        /// Bound flag set by the face command; notifies only on an actual change.
        /// </summary>
        public bool IsAutoState
        {
            get { return _isAutoState; }
            set
            {
                if (this._isAutoState != value)
                {
                    this._isAutoState = value;
                    this.Notify("IsAutoState");
                }
            }
        }

        /// <summary>
        /// 删除关键帧命令
        /// </summary>
        public ICommand DeleteKeyframeCommand
        {
            get { return _deleteKeyframeCommand; }
        }

        /// <summary>
        /// 复制关键帧命令
        /// </summary>
        public ICommand CopyKeyframeCommand
        {
            get { return _copyKeyframeCommand; }
        }

        /// <summary>
        /// 粘贴关键帧命令
        /// </summary>
        public ICommand PasteKeyframeCommand
        {
            get { return _pasteKeyframeCommand; }
        }

        /// <summary>
        /// 重置变换命令
        /// </summary>
        public ICommand ResetTransformCommand
        {
            get { return _resetTransformCommand; }
        }

        /// <summary>
        /// 删除3D文本命令
        /// </summary>
        public ICommand Delete3DTitleCommand
        {
            get { return _delete3DTitleCommand; }
        }

        /// <summary>
        /// 添加几何封闭图命令
        /// </summary>
        public ICommand AddGraphicCommand
        {
            get { return _addGraphicCommand; }
        }

        /// <summary>
        /// 添加线形命令
        /// </summary>
        public ICommand AddLatheCommand
        {
            get { return _addLatheCommand; }
        }



        /// <summary>
        /// 时间轴入点出点点击事件
        /// </summary>
        public ICommand TimelineRangeClickCommand
        {
            get { return _timelineRangeClickCommand; }
        }

        /// <summary>
        /// 时间轴入点出点点击事件标记
        /// </summary>
        public bool IsRangeBorderClick { get; set; }




        #region Private methods

        /// <summary>
        /// 初始化几何体Gemetric属性关键帧
        /// </summary>
        /// <param name="title3DGeometric"></param>
        private void InitGeometricAttributeProeprtyies(Title3DGeometric title3DGeometric)
        {
            // Builds the nine rows of a geometry object in this order: position, orientation,
            // scale, color, texture, transparency, show/hide, lights, camera. The reset and X/Y/Z
            // code read rows 0 to 2 as position, rotation and scale, so those three must stay
            // first.
            Title3DRenderTargetAttribute renderTargetAttribute = new Title3DRenderTargetAttribute(title3DGeometric);

            //位置属性关键帧列表
            Title3DTitlePositionKeyFrameAttribute title3DTitlePositionAttribute = new Title3DTitlePositionKeyFrameAttribute(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitlePositionAttribute);

            //方向属性关键帧列表
            Title3DTitleOrientationKeyFrameAttribute title3DTitleRotateAttribute = new Title3DTitleOrientationKeyFrameAttribute(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleRotateAttribute);

            //缩放属性关键帧
            Title3DTitleScaleKeyFrameAttribute title3DTitleScaleAttribute = new Title3DTitleScaleKeyFrameAttribute(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleScaleAttribute);

            //颜色属性关键帧
            Title3DTitleColorKeyFrameAttribute title3DTitleColorAttribute = new Title3DTitleColorKeyFrameAttribute(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleColorAttribute);

            //纹理属性关键帧
            Title3DTitleTextureKeyFrameAttribute title3DTitleTextureAttribute = new Title3DTitleTextureKeyFrameAttribute(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTextureAttribute);

            //透明度关键帧
            Title3DTitleTransparencyKeyFrameAttribute title3DTitleTransparencyAttribute = new Title3DTitleTransparencyKeyFrameAttribute(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTransparencyAttribute);

            //显示隐藏
            ShowHideAttributeData showHideAttributeData = new ShowHideAttributeData(title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(showHideAttributeData);

            //灯光
            LightsKeyFrameAttribute lightKeyFrameAttribute = new LightsKeyFrameAttribute(this.Document.WorkSpace, title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(lightKeyFrameAttribute);

            //摄像机
            CameraAttributeKeyFrameAttribute cameraAttribute = new CameraAttributeKeyFrameAttribute(this.Document.WorkSpace.GetCamera(), title3DGeometric, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(cameraAttribute);


            // Appended last, which keeps row entries in workspace order because callers visit
            // objects by increasing index or add the newest object.
            Title3DTitleAttributes.Add(renderTargetAttribute);
        }

        /// <summary>
        /// 初始化线形Lathe属性关键帧
        /// </summary>
        /// <param name="title3DLathe"></param>
        private void InitLatheObjectAttributeProeprtyies(Title3DLatheObject title3DLathe)
        {
            // Same nine rows as geometry objects, in the same order.
            Title3DRenderTargetAttribute renderTargetAttribute = new Title3DRenderTargetAttribute(title3DLathe);

            //位置属性关键帧列表
            Title3DTitlePositionKeyFrameAttribute title3DTitlePositionAttribute = new Title3DTitlePositionKeyFrameAttribute(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitlePositionAttribute);

            //方向属性关键帧列表
            Title3DTitleOrientationKeyFrameAttribute title3DTitleRotateAttribute = new Title3DTitleOrientationKeyFrameAttribute(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleRotateAttribute);

            //缩放属性关键帧
            Title3DTitleScaleKeyFrameAttribute title3DTitleScaleAttribute = new Title3DTitleScaleKeyFrameAttribute(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleScaleAttribute);

            //颜色属性关键帧
            Title3DTitleColorKeyFrameAttribute title3DTitleColorAttribute = new Title3DTitleColorKeyFrameAttribute(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleColorAttribute);

            //纹理属性关键帧
            Title3DTitleTextureKeyFrameAttribute title3DTitleTextureAttribute = new Title3DTitleTextureKeyFrameAttribute(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTextureAttribute);

            //透明度关键帧
            Title3DTitleTransparencyKeyFrameAttribute title3DTitleTransparencyAttribute = new Title3DTitleTransparencyKeyFrameAttribute(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTransparencyAttribute);

            //显示隐藏
            ShowHideAttributeData showHideAttributeData = new ShowHideAttributeData(title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(showHideAttributeData);

            //光源
            LightsKeyFrameAttribute lightKeyFrameAttribute = new LightsKeyFrameAttribute(this.Document.WorkSpace, title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(lightKeyFrameAttribute);

            //摄像机
            CameraAttributeKeyFrameAttribute cameraAttribute = new CameraAttributeKeyFrameAttribute(this.Document.WorkSpace.GetCamera(), title3DLathe, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(cameraAttribute);

            Title3DTitleAttributes.Add(renderTargetAttribute);
        }

        /// <summary>
        /// 初始化图画Graphics属性关键帧
        /// </summary>
        /// <param name="title3DGraphics"></param>
        private void InitGraphicsAttributeProeprtyies(Title3DGraphics title3DGraphics)
        {
            // Graphics objects get ten rows: the geometry set plus bevel, placed after
            // transparency, so show/hide, lights and camera sit one index later than on geometry
            // objects.
            Title3DRenderTargetAttribute renderTargetAttribute = new Title3DRenderTargetAttribute(title3DGraphics);

            //位置属性关键帧列表
            Title3DTitlePositionKeyFrameAttribute title3DTitlePositionAttribute = new Title3DTitlePositionKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitlePositionAttribute);

            //方向属性关键帧列表
            Title3DTitleOrientationKeyFrameAttribute title3DTitleRotateAttribute = new Title3DTitleOrientationKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleRotateAttribute);

            //缩放属性关键帧
            Title3DTitleScaleKeyFrameAttribute title3DTitleScaleAttribute = new Title3DTitleScaleKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleScaleAttribute);

            //颜色属性关键帧
            Title3DTitleColorKeyFrameAttribute title3DTitleColorAttribute = new Title3DTitleColorKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleColorAttribute);

            //纹理属性关键帧
            Title3DTitleTextureKeyFrameAttribute title3DTitleTextureAttribute = new Title3DTitleTextureKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTextureAttribute);

            //透明度关键帧
            Title3DTitleTransparencyKeyFrameAttribute title3DTitleTransparencyAttribute = new Title3DTitleTransparencyKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTransparencyAttribute);

            //斜角
            Title3DTitleBevelKeyFrameAttribute title3DTitleBevelAttribute = new Title3DTitleBevelKeyFrameAttribute(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleBevelAttribute);

            //显示隐藏
            ShowHideAttributeData showHideAttributeData = new ShowHideAttributeData(title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(showHideAttributeData);

            //灯光
            LightsKeyFrameAttribute lightKeyFrameAttribute = new LightsKeyFrameAttribute(this.Document.WorkSpace, title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(lightKeyFrameAttribute);

            //摄像机
            CameraAttributeKeyFrameAttribute cameraAttribute = new CameraAttributeKeyFrameAttribute(this.Document.WorkSpace.GetCamera(), title3DGraphics, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(cameraAttribute);

            Title3DTitleAttributes.Add(renderTargetAttribute);
        }

        /// <summary>
        /// 初始化字幕（无论二维还是三维）属性关键帧
        /// </summary>
        /// <param name="title3DTitle"></param>
        private void InitTitleAttributeProperties(Title3DTitle title3DTitle)
        {
            //初始化文本
            Title3DTitleTextModel textModel = new Title3DTitleTextModel(title3DTitle);
            // Captions get a text model first, keeping Title3DTitleTextes parallel to TitleList,
            // then twelve rows: the graphics set plus line and character spacing placed after
            // show/hide and before lights.
            Title3DTitleTextes.Add(textModel);

            Title3DRenderTargetAttribute renderTargetAttribute = new Title3DRenderTargetAttribute(title3DTitle);

            //位置属性关键帧列表
            Title3DTitlePositionKeyFrameAttribute title3DTitlePositionAttribute = new Title3DTitlePositionKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitlePositionAttribute);

            //方向属性关键帧列表
            Title3DTitleOrientationKeyFrameAttribute title3DTitleRotateAttribute = new Title3DTitleOrientationKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleRotateAttribute);

            //缩放属性关键帧
            Title3DTitleScaleKeyFrameAttribute title3DTitleScaleAttribute = new Title3DTitleScaleKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleScaleAttribute);

            //颜色属性关键帧
            Title3DTitleColorKeyFrameAttribute title3DTitleColorAttribute = new Title3DTitleColorKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleColorAttribute);

            //纹理属性关键帧
            Title3DTitleTextureKeyFrameAttribute title3DTitleTextureAttribute = new Title3DTitleTextureKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTextureAttribute);

            //透明度关键帧
            Title3DTitleTransparencyKeyFrameAttribute title3DTitleTransparencyAttribute = new Title3DTitleTransparencyKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleTransparencyAttribute);

            //斜角
            Title3DTitleBevelKeyFrameAttribute title3DTitleBevelAttribute = new Title3DTitleBevelKeyFrameAttribute(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(title3DTitleBevelAttribute);

            //显示隐藏
            ShowHideAttributeData showHideAttributeData = new ShowHideAttributeData(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(showHideAttributeData);

            //行间距
            TitleNameLineSpaceAttributeData titleNameLineSpaceAttributeData = new TitleNameLineSpaceAttributeData(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(titleNameLineSpaceAttributeData);

            //字间距
            TitleNameCharacterSpaceAttributeData titleNameCharacterSpaceAttributeData = new TitleNameCharacterSpaceAttributeData(title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(titleNameCharacterSpaceAttributeData);

            //灯光
            LightsKeyFrameAttribute lightKeyFrameAttribute = new LightsKeyFrameAttribute(Document.WorkSpace, title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(lightKeyFrameAttribute);

            //摄像机
            CameraAttributeKeyFrameAttribute cameraAttribute = new CameraAttributeKeyFrameAttribute(this.Document.WorkSpace.GetCamera(), title3DTitle, DocumentLength);
            renderTargetAttribute.KeyFrameAttributes.Add(cameraAttribute);

            Title3DTitleAttributes.Add(renderTargetAttribute);
        }

        /// <summary>
        /// 加载XYZ的值，并发出命令请求标尺更新
        /// </summary>
        private void LoadXYZValue()
        {
            // Only position, orientation and zoom rows carry X/Y/Z. The defaults are 1 for zoom
            // and 0 otherwise, used when the workspace is empty, the row is missing or
            // interpolation yields null. Example: Position 5 with length 20 interpolates the row
            // at 0.25.
            if (SceneListSelectIndex == (int)Api.TitleAttributeType.Position ||
                SceneListSelectIndex == (int)Api.TitleAttributeType.Orientation ||
                SceneListSelectIndex == (int)Api.TitleAttributeType.Zoom)
            {
                double defaultValue = SceneListSelectIndex == (int)Api.TitleAttributeType.Zoom ? 1 : 0;
                DoubleThreeValue xyzValue = new DoubleThreeValue
                {
                    value1 = defaultValue,
                    value2 = defaultValue,
                    value3 = defaultValue
                };


                //3个属性X/Y/Z的属性关键帧列表
                if (this.Document.WorkSpace.GetObjectCount() > 0 &&
                    CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count() > SceneListSelectIndex)
                {
                    ITitle3DTitleKeyFrameAttribute titleKeFrameAttribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[SceneListSelectIndex];

                    //位移属性/旋转属性/缩放
                    var value = titleKeFrameAttribute.Interpolate(Position / DocumentLength);
                    if (value != null)
                    {
                        // The cast expects these rows to interpolate to a DoubleThreeValue.
                        xyzValue = (DoubleThreeValue)value;
                    }
                }

                // Fields are written directly instead of through the setters, so loading values
                // never writes a key or opens an undo step.
                _xValue = xyzValue.value1;
                this.Notify("XValue");
                _yValue = xyzValue.value2;
                this.Notify("YValue");
                _zValue = xyzValue.value3;
                this.Notify("ZValue");
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        private void PausePlayer()
        {
            // Only asks the player to stop at the current position; _isPlay changes in
            // PreviewPlayerStatusChanged, not here.
            if (_isPlay)
            {
                PreviewPlayerStatusChangedEvent?.Invoke(this, new PreviewPlayerStatusChangedEventArgs(false, Position));
            }
        }

        /// <summary>
        /// 更新X/Y/Z方向的数值
        /// </summary>
        /// <param name="titleAttributeType">属性类型</param>
        /// <param name="xValue">X方向的数值</param>
        /// <param name="yValue">Y方向的数值</param>
        /// <param name="zValue">Z方向的数值</param>
        private void UpdateXYZValue(TitleAttributeType titleAttributeType, double xValue, double yValue, double zValue)
        {
            // Replaces the key at exactly Position: the first key with that time is removed
            // whatever the type, and for position, orientation and zoom a new key with the given
            // three values is added and the row marked on-key. Other types add nothing after the
            // removal.
            ITitle3DTitleKeyFrameAttribute titleKeFrameAttribute = FindAttribute(CurrentTitle3DTitleAttribute.KeyFrameAttributes, titleAttributeType);

            if (titleKeFrameAttribute.KeyframeList.Any(keyframe => keyframe.Time.Equals(Position)))
            {
                IKeyframeValue removeKeyframe = titleKeFrameAttribute.KeyframeList.First(keyframe => keyframe.Time.Equals(Position));
                titleKeFrameAttribute.KeyframeList.Remove(removeKeyframe);
            }

            switch (titleAttributeType)
            {
                case TitleAttributeType.Position:
                case TitleAttributeType.Orientation:
                case TitleAttributeType.Zoom:
                    titleKeFrameAttribute.AddKeyframe(Position, new DoubleThreeValue
                    {
                        value1 = xValue,
                        value2 = yValue,
                        value3 = zValue
                    }, DocumentLength);

                    titleKeFrameAttribute.IsOnKeyframe = 0;
                    break;
                case TitleAttributeType.Color:
                    break;
                case TitleAttributeType.Texture:
                    break;
                case TitleAttributeType.Bevel:
                    break;
                case TitleAttributeType.Transparency:
                    break;
                case TitleAttributeType.ShowHide:
                    break;
                case TitleAttributeType.Lights:
                    break;
                case TitleAttributeType.Camera:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the cached selection and row fields and checks both indexes, so it returns null
        /// instead of throwing when either is out of range.
        /// </summary>
        private ITitle3DTitleKeyFrameAttribute GetCurrentEditKeyFrameAttribute()
        {
            if (_titleSelectedIndex < 0 || _titleSelectedIndex >= Title3DTitleAttributes.Count)
                return null;
            ITitle3DRenderTargetAttribute renderTargetAttribute = Title3DTitleAttributes[_titleSelectedIndex];
            if (renderTargetAttribute == null || renderTargetAttribute.KeyFrameAttributes == null)
                return null;
            if (_sceneListSelectIndex < 0 || _sceneListSelectIndex >= renderTargetAttribute.KeyFrameAttributes.Count)
                return null;
            return renderTargetAttribute.KeyFrameAttributes[_sceneListSelectIndex];
        }

        #endregion

        #region IPreviewPlayerStatusChanged 成员

        //播放状态改变事件
        public void PreviewPlayerStatusChanged(object sender, PreviewPlayerStatusChangedEventArgs e)
        {
            // The play flag is taken from every event, including this instance's own, before the
            // sender filter; only other senders move the playhead. A NaN position means no
            // position, and negatives become 0. When stopped, markers and X/Y/Z are refreshed even
            // if Position did not change.
            _isPlay = e.IsPlay;

            if (sender == this)
                return;

            if (!double.IsNaN(e.Position))
            {
                Position = e.Position < 0 ? 0 : e.Position;
            }

            if (!_isPlay)
            {
                CheckPositionOnKeyframe();
                LoadXYZValue();
            }
        }

        /// <summary>
        /// Applies a drag from the preview: the row is first switched to the drag mode's row, then
        /// a wheel adjusts Z and other drags adjust X and Y. _pausePrepare is held during the
        /// adjustment so the setters do not open an undo step per drag step.
        /// </summary>
        public void PreviewPlayerDrag(object sender, PreviewPlayerDragEventArgs e)
        {
            if (sender == this)
                return;

            if (SceneListSelectIndex != (int)DragType)
            {
                SceneListSelectIndex = (int)DragType;
            }

            _pausePrepare = true;
            if (e.DragMouseType == DragMouseType.MouseWheel)
            {
                AdjustZValue(e);
            }
            else
            {
                AdjsutXYValues(e);
            }
            _pausePrepare = false;
        }

        /// <summary>
        /// Wheel deltas are divided by 100, so 120 moves by 1.2 display units. Move adds, rotate
        /// subtracts, and resize adds and clamps at 0.
        /// </summary>
        private void AdjustZValue(PreviewPlayerDragEventArgs e)
        {
            switch (DragType)
            {
                case DragType.Move:
                    ZValue += e.ZValue / 100;
                    break;
                case DragType.Rotate: //Normal
                    ZValue -= e.ZValue / 100;
                    break;
                case DragType.Resize: //Zoom
                    double valueTmp = ZValue;
                    valueTmp += e.ZValue / 100;
                    valueTmp = Math.Max(0, valueTmp);
                    ZValue = valueTmp;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Deltas are divided by 100. Move adds X and subtracts Y; rotate feeds the vertical delta
        /// to X and the horizontal one to Y, both subtracted; resize adds both and clamps each at
        /// 0. X and Y are set one after the other, so the Y write replaces the key the X write made
        /// at the same Position.
        /// </summary>
        private void AdjsutXYValues(PreviewPlayerDragEventArgs e)
        {
            switch (DragType)
            {
                case DragType.Move:
                    XValue += e.XValue / 100;
                    YValue -= e.YValue / 100;
                    break;
                case DragType.Rotate: //Normal
                    XValue -= e.YValue / 100;
                    YValue -= e.XValue / 100;
                    break;
                case DragType.Resize: //Zoom
                    double valueX = XValue;
                    double valueY = YValue;
                    valueX += e.XValue / 100;
                    valueX = Math.Max(0, valueX);
                    valueY += e.YValue / 100;
                    valueY = Math.Max(0, valueY);
                    XValue = valueX;
                    YValue = valueY;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 快捷键命令处理事件

        /// <summary>
        /// 推关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteJumpToNextKeyframesCommand(object obj)
        {
            // Jumps to the first key, in the row's default view order, whose time is after
            // Position; nothing happens for a disabled row or when no key lies ahead.
            ITitle3DTitleKeyFrameAttribute keyframeAttribute = obj as ITitle3DTitleKeyFrameAttribute;
            if (keyframeAttribute != null && keyframeAttribute.IsEnableAllFrames)
            {
                //获取关键帧位置，将KeyframeList类型转为List<Timeline.Api.AttributesData.KeyFrameValue>便于使用LINQ查询
                ICollectionView view = CollectionViewSource.GetDefaultView(keyframeAttribute.KeyframeList);
                List<KeyFrameValue> keyframeList = view.OfType<KeyFrameValue>().ToList();
                //停止
                PausePlayer();

                if (keyframeList.Any(keyframe => keyframe.Time.CompareTo(Position) > 0))
                {
                    KeyFrameValue keyframe = keyframeList.First(keyframe1 => keyframe1.Time.CompareTo(Position) > 0);
                    int index = keyframeList.IndexOf(keyframe);
                    if (index < keyframeList.Count)
                    {
                        Position = keyframeList[index].Time;
                    }
                }
            }
        }

        private bool CanExecuteJumpToNextKeyframesCommand(object arg)
        {
            return true;
        }



        /// <summary>
        /// 添加删除关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteAddDeleteKeyframesCommand(object obj)
        {
            // Toggles a key at Position on the given row after selecting that row by name. A key
            // at exactly Position is hidden, removed and reported; otherwise a key is added with a
            // value that depends on the row type.
            ITitle3DTitleKeyFrameAttribute keyframeAttribute = obj as ITitle3DTitleKeyFrameAttribute;

            //设置当前关键帧列表命令被选择的下标
            SceneListSelectIndex = GetSceneListSelectIndexByName(keyframeAttribute.AttributeName);

            if (keyframeAttribute != null)
            {
                //获取当前关键帧位置
                ICollectionView view = CollectionViewSource.GetDefaultView(keyframeAttribute.KeyframeList);
                List<KeyFrameValue> keyframeList = view.OfType<KeyFrameValue>().ToList();


                //判断当前位置是否有关键帧
                bool isOnKeyFrame = keyframeList.Any(keyframe => keyframe.Time.Equals(Position));

                //停止
                PausePlayer();

                //删除该位置d的关键帧
                if (isOnKeyFrame)
                {
                    KeyFrameValue keyframe = keyframeList.First(keyframe1 => keyframe1.Time.Equals(Position));
                    int keyframeAttributeIndex = KeyFrameAttributes.IndexOf(keyframeAttribute);
                    // The undo point is opened before the key is removed, and only when the row
                    // belongs to the selected object.
                    if (keyframeAttributeIndex != -1)
                        PrepareDoAction();

                    keyframe.IsVisible = false;
                    keyframeAttribute.KeyframeList.Remove(keyframe);

                    //将keyframeAttribute#IsOnKeyframe 置为1，表示不在关键帧上，将会显示 微微添加关键帧图标
                    keyframeAttribute.IsOnKeyframe = 1;
                    if (keyframeAttribute.KeyframeList.Count == 0)
                        keyframeAttribute.IsEnableAllFrames = false;

                    //检查当前位置的关键帧状态
                    if (keyframeAttributeIndex != -1)
                    {
                        TitleAttributeChangedEvent?.Invoke(this, new TitleAttributeChangedEventArgs((TitleAttributeType)keyframeAttributeIndex, Position, false));
                    }
                }
                else
                {
                    //添加关键帧
                    object value = null;
                    // Color and transparency rows key their current interpolated value, so adding
                    // a key keeps the look; other types pass null and AddKeyframe takes X/Y/Z,
                    // interpolates spacing or adds nothing.
                    if (SceneListSelectIndex == (int)TitleAttributeType.Color || SceneListSelectIndex == (int)TitleAttributeType.Transparency)
                    {
                        value = keyframeAttribute.Interpolate(Position / DocumentLength);
                    }
                    // Position is clamped at 0 by its setter, so this holds for any stored
                    // playhead.
                    if (Position >= 0)
                    {
                        PrepareDoAction();
                        AddKeyframe(Position, keyframeAttribute, (TitleAttributeType)SceneListSelectIndex, value);
                    }

                    // The row is then marked on-key and enabled.
                    keyframeAttribute.IsOnKeyframe = 0;
                    keyframeAttribute.IsEnableAllFrames = true;
                }
            }
        }

        private bool CanExecuteAddDeleteKeyframesCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 拉关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteJumpToPreviousKeyframesCommand(object obj)
        {
            // Mirror of the next-key jump: moves to the last key, in view order, whose time is
            // before Position.
            ITitle3DTitleKeyFrameAttribute keyframeAttribute = obj as ITitle3DTitleKeyFrameAttribute;
            if (keyframeAttribute != null && keyframeAttribute.IsEnableAllFrames)
            {
                //获取关键帧位置，将KeyframeList类型转为List<Timeline.Api.AttributesData.KeyFrameValue>便于使用LINQ查询
                ICollectionView view = CollectionViewSource.GetDefaultView(keyframeAttribute.KeyframeList);
                List<KeyFrameValue> keyframeList = view.OfType<KeyFrameValue>().ToList();

                //停止
                PausePlayer();

                if (keyframeList.Any(keyframe => keyframe.Time.CompareTo(Position) < 0))
                {
                    KeyFrameValue keyframe = keyframeList.Last(keyframe1 => keyframe1.Time.CompareTo(Position) < 0);
                    int index = keyframeList.IndexOf(keyframe);
                    if (index >= 0)
                        Position = keyframeList[index].Time;
                }
            }
        }

        private bool CanExecuteJumpToPreviousKeyframesCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// 是否开启关键帧命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteTurnOnOffKeyframesCommand(object obj)
        {
            // A row with no keys is switched on by keying time 0 and, when the playhead is
            // elsewhere, Position too; the key type comes from the selected row number, not from
            // the row passed in. A row with keys refreshes markers when enabled or loses all keys
            // when disabled; remaining keys are shown or hidden to match and the change is
            // reported.
            ITitle3DTitleKeyFrameAttribute keyframeAttribute = obj as ITitle3DTitleKeyFrameAttribute;

            //将数据转为单数类型
            if (keyframeAttribute != null)
            {
                //停止
                PausePlayer();

                //关键帧是否开启(打开由“关闭”变成“开启”，或者反之)
                if (keyframeAttribute.KeyframeList.Count == 0)
                {
                    AddKeyframe(0, keyframeAttribute, (TitleAttributeType)SceneListSelectIndex);

                    if (!Position.Equals(0))
                    {
                        AddKeyframe(Position, keyframeAttribute, (TitleAttributeType)SceneListSelectIndex);
                    }
                    keyframeAttribute.IsOnKeyframe = 0;
                }
                else
                {//inverse
                    if (keyframeAttribute.IsEnableAllFrames)
                    {
                        CheckPositionOnKeyframe();
                    }
                    else
                    {
                        keyframeAttribute.KeyframeList.Clear();
                        keyframeAttribute.IsOnKeyframe = 1;
                    }
                    keyframeAttribute.KeyframeList.OfType<KeyFrameValue>().ToList().ForEach((keyframe) => keyframe.IsVisible = keyframeAttribute.IsEnableAllFrames);

                    TitleAttributeChangedEvent?.Invoke(this, new TitleAttributeChangedEventArgs((TitleAttributeType)SceneListSelectIndex, Position, false));
                }
            }
        }

        private bool CanExecuteTurnOnOffKeyframesCommand(object arg)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Looks the row up by name on the selected object and falls back to 0 when no row matches.
        /// </summary>
        private int GetSceneListSelectIndexByName(string attributeName)
        {
            for (int i = 0; i < CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count(); i++)
            {
                ITitle3DTitleKeyFrameAttribute attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[i];
                if (attribute.AttributeName.Equals(attributeName))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Enabled when the workspace has objects and position, rotation or scale at the current
        /// time differs from its default of 0, 0 or 1. Example: scale (1,1,2) enables reset, while
        /// all three at their defaults disable it.
        /// </summary>
        private bool CanExecuteResetTransformCommand(object arg)
        {
            if (!IsEmptyRenderTarget)
            {
                return false;
            }
            for (int i = 0; i < 3 && i < CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count(); i++)
            {
                ITitle3DTitleKeyFrameAttribute attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[i];
                DoubleThreeValue value = (DoubleThreeValue)attribute.Interpolate(Position / DocumentLength);
                double defaultValue = 0;
                if (i == 2)
                {
                    defaultValue = 1;
                }
                if (value.value1 != defaultValue || value.value2 != defaultValue || value.value3 != defaultValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When true, document change notifications leave the rows untouched.
        /// </summary>
        private bool _pauseUpdate = false;

        private IDocument _document = null;
        /// <summary>
        /// Set while a preview drag is applied; PrepareDoAction skips the document call while it is
        /// true.
        /// </summary>
        private bool _pausePrepare = false;

        /// <summary>
        /// Adds one key at the given time with a value chosen by type. Vector types ignore value
        /// and use the stored X/Y/Z fields, in internal units. Spacing types interpolate a missing
        /// value at the current Position. Color and texture values get the selected face list
        /// attached. Texture, bevel, lights and camera add nothing for null, and show/hide never
        /// adds.
        /// </summary>
        private void AddKeyframe(double positon, ITitle3DTitleKeyFrameAttribute keyframeAttribute, TitleAttributeType titleType, object value = null)
        {
            switch (titleType)
            {
                case TitleAttributeType.Position:
                case TitleAttributeType.Orientation:
                case TitleAttributeType.Zoom:
                    keyframeAttribute.AddKeyframe(positon, new DoubleThreeValue
                    {
                        value1 = _xValue,
                        value2 = _yValue,
                        value3 = _zValue
                    }, DocumentLength);
                    break;
                case TitleAttributeType.TitleNameLineSpace:
                case TitleAttributeType.TitleNameCharacterSpace:
                    {
                        if (value == null)
                        {
                            value = keyframeAttribute.Interpolate(Position / DocumentLength);
                        }
                        keyframeAttribute.AddKeyframe(positon, value, DocumentLength);
                        break;
                    }
                case TitleAttributeType.Color:
                    {
                        if (value is ColorAttributeData)
                        {
                            (value as ColorAttributeData).SelectedColorFaces = this._selectedColorFaces;
                        }
                        keyframeAttribute.AddKeyframe(positon, value, DocumentLength);
                        break;
                    }
                case TitleAttributeType.Transparency:
                    {
                        keyframeAttribute.AddKeyframe(positon, value, DocumentLength);
                        break;
                    }
                case TitleAttributeType.Texture:
                    {
                        if (value == null)
                        {
                            break;
                        }
                        if (value is TextureAttributeData)
                        {
                            (value as TextureAttributeData).SelectedColorFaces = this._selectedColorFaces;
                        }
                        keyframeAttribute.AddKeyframe(positon, value, DocumentLength);
                        break;
                    }
                case TitleAttributeType.Bevel:
                    {
                        if (value == null)
                        {
                            break;
                        }
                        keyframeAttribute.AddKeyframe(positon, value, DocumentLength);
                        break;
                    }
                case TitleAttributeType.ShowHide:
                    {

                        //属性中有该关键帧属性
                        break;
                    }
                case TitleAttributeType.Lights:
                case TitleAttributeType.Camera:
                    {
                        if (value == null)
                        {
                            break;
                        }
                        keyframeAttribute.AddKeyframe(positon, value, DocumentLength);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets each row of the selected object to 0 when it is enabled and has a key at exactly
        /// Position, otherwise to 1. Because &amp; binds tighter than ?:, a disabled row with a key
        /// there still gets 1.
        /// </summary>
        private void CheckPositionOnKeyframe()
        {
            foreach (ITitle3DTitleKeyFrameAttribute keyframeAttribute in CurrentTitle3DTitleAttribute.KeyFrameAttributes)
            {
                bool isOnKeyframe = keyframeAttribute.KeyframeList.Any(keyframe => keyframe.Time.Equals(Position));
                keyframeAttribute.IsOnKeyframe = keyframeAttribute.IsEnableAllFrames & isOnKeyframe ? 0 : 1;
            }
        }

        /// <summary>
        /// Replaces any key at Position on the row matching the event type with one holding the new
        /// value, marks the row on-key and re-raises the change at Position.
        /// </summary>
        private void TitleColorAttributeChanged(object sender, TitleAttributeChangedEventArgs e)
        {
            ITitle3DTitleKeyFrameAttribute colorTitleKeyFrameAttribute = FindAttribute(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);

            //检查是否有当前位移关键帧，有则删除
            bool isExist = colorTitleKeyFrameAttribute.KeyframeList.Any(keyframe => keyframe.Time.Equals(Position));
            if (isExist)
            {
                IKeyframeValue removeKeyframe = colorTitleKeyFrameAttribute.KeyframeList.First(keyframe => keyframe.Time.Equals(Position));
                colorTitleKeyFrameAttribute.KeyframeList.Remove(removeKeyframe);
            }

            AddKeyframe(Position, colorTitleKeyFrameAttribute, e.TitleAttribute, e.ChangedValue);
            colorTitleKeyFrameAttribute.IsOnKeyframe = 0;

            TitleAttributeChangedEvent?.Invoke(sender, new TitleAttributeChangedEventArgs(e.TitleAttribute, Position, false));
        }

        /// <summary>
        /// Same replace-then-add flow as color, for line and character spacing rows.
        /// </summary>
        private void TitleNameSpaceAttributeChanged(object sender, TitleAttributeChangedEventArgs e)
        {
            ITitle3DTitleKeyFrameAttribute titleNameSpaceKeyFrameAttribute = FindAttribute(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);

            //检查是否有当前位移关键帧，有则删除
            bool isExist = titleNameSpaceKeyFrameAttribute.KeyframeList.Any(keyframe => keyframe.Time.Equals(Position));
            if (isExist)
            {
                IKeyframeValue removeKeyframe = titleNameSpaceKeyFrameAttribute.KeyframeList.First(keyframe => keyframe.Time.Equals(Position));
                titleNameSpaceKeyFrameAttribute.KeyframeList.Remove(removeKeyframe);
            }

            AddKeyframe(Position, titleNameSpaceKeyFrameAttribute, e.TitleAttribute, e.ChangedValue);
            titleNameSpaceKeyFrameAttribute.IsOnKeyframe = 0;

            TitleAttributeChangedEvent?.Invoke(sender, new TitleAttributeChangedEventArgs(e.TitleAttribute, Position, false));
        }

        /// <summary>
        /// Adds the texture key without removing one already at Position first, and leaves the
        /// row's on-key marker as it was.
        /// </summary>
        private void TitleTextureAttributeChanged(object sender, TitleAttributeChangedEventArgs e)
        {
            ITitle3DTitleKeyFrameAttribute colorTitleKeyFrameAttribute = FindAttribute(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);

            AddKeyframe(Position, colorTitleKeyFrameAttribute, e.TitleAttribute, e.ChangedValue);

            TitleAttributeChangedEvent?.Invoke(sender, new TitleAttributeChangedEventArgs(e.TitleAttribute, Position, false));
        }

        /// <summary>
        /// Same replace-then-add flow as color, for the transparency row.
        /// </summary>
        private void TitleTransparencyAttributeChanged(object sender, TitleAttributeChangedEventArgs e)
        {
            ITitle3DTitleKeyFrameAttribute adjustTitleKeyFrameAttribute = FindAttribute(CurrentTitle3DTitleAttribute.KeyFrameAttributes, e.TitleAttribute);

            //检查是否有当前位移关键帧，有则删除
            bool isExist = adjustTitleKeyFrameAttribute.KeyframeList.Any(keyframe => keyframe.Time.Equals(Position));
            if (isExist)
            {
                IKeyframeValue removeKeyframe = adjustTitleKeyFrameAttribute.KeyframeList.First(keyframe => keyframe.Time.Equals(Position));
                adjustTitleKeyFrameAttribute.KeyframeList.Remove(removeKeyframe);
            }

            AddKeyframe(Position, adjustTitleKeyFrameAttribute, e.TitleAttribute, e.ChangedValue);
            adjustTitleKeyFrameAttribute.IsOnKeyframe = 0;

            TitleAttributeChangedEvent?.Invoke(sender, new TitleAttributeChangedEventArgs(e.TitleAttribute, Position, false));
        }

        /// <summary>
        /// Deletes the selected object: with objects present, playback is stopped at 0, an undo
        /// step opens, the object is removed, a null selection is announced, the shape flags are
        /// notified and the rows are rebuilt from the workspace.
        /// </summary>
        public void Delete3DTitleChanged(object sender, EventArgs e)
        {
            if (sender == this)
                return;
            //Prepare for delete.
            if (this.Document.WorkSpace.GetObjectCount() != 0)
            {
                if (_isPlay)
                {
                    PreviewPlayerStatusChangedEvent?.Invoke(this, new PreviewPlayerStatusChangedEventArgs(false, 0));
                }

                PrepareDoAction();
                int index = this.Document.WorkSpace.GetSelectIndex();
                this.Document.WorkSpace.RemoveObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObject<Title3DRenderTarget>((uint)index));
                // The selection is cleared before the reload, which then selects the last object
                // or none.
                this.Document.WorkSpace.SetSelectIndex(-1);

                Title3DTitleChangedEvent?.Invoke(this, new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.SelectChanged, null));
                NotifyAll3DObject();
                // The rebuild then selects the last remaining object, or none when the workspace
                // is empty.
                Document_DocumentChangedEvent();
            }
        }


        /// <summary>
        /// 准备执行
        /// </summary>
        private void PrepareDoAction()
        {
            // Skipped while _pausePrepare is set, so a preview drag does not add an undo step per
            // drag step.
            if (!_pausePrepare)
                Document.PrepareDoAction();
        }

        /// <summary>
        /// Resets the face selection to every face of the selected object in order, so five faces
        /// give 0 to 4; with no selection the list stays empty. "SelectState" is raised through
        /// this class's own PropertyChanged event.
        /// </summary>
        private void UpdateSelectColorFacesList()
        {
            _selectedColorFaces.Clear();
            int titleSelectIndex = this.Document.WorkSpace.GetSelectIndex();

            if (titleSelectIndex == -1)
                return;

            int faceCount = this.Document.WorkSpace.GetObject<Title3DRenderTarget>((uint)titleSelectIndex).GetFaceCount();
            for (int i = 0; i < faceCount; i++)
            {
                _selectedColorFaces.Add((ColorFaceType)i);
            }
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectState"));
        }

        #region 快捷键相关

        /// <summary>
        /// 位移命令
        /// </summary> 
        public RoutedCommand MoveCommand
        {
            get { return _MoveCommand; }
        }

        /// <summary>
        /// 旋转命令
        /// </summary>
        public RoutedCommand RotateCommand
        {
            get { return _RotateCommand; }
        }

        /// <summary>
        /// 伸缩命令
        /// </summary>
        public RoutedCommand ResizeCommand
        {
            get { return _ResizeCommand; }
        }

        /// <summary>
        /// 复位
        /// </summary>
        public RoutedCommand ResetCommand
        {
            get { return _ResetCommand; }
        }

        public RoutedCommand CopyKeyframeRoutedCommand
        {
            get { return _CopyKeyframeRoutedCommand; }
        }

        public RoutedCommand PasteKeyframeRoutedCommand
        {
            get { return _PasteKeyframeRoutedCommand; }
        }

        /// <summary>
        /// 处理CanExecuteRoutedEventHA能否执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void KeyCanExecuteRoutedEventHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable and marked handled so routing stops here.
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// 处理位置ExecutedRoutedEventHandler具体执行事件
        /// </summary>
        public void MoveExecuteRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The drag mode is set first; the selected row then follows it.
            DragType = DragType.Move;
            SceneListSelectIndex = (int)DragType;

            e.Handled = true;
        }
        /// <summary>
        /// 处理旋转ExecutedRoutedEventHandler具体执行事件
        /// </summary>
        public void RotateExecuteRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            DragType = DragType.Rotate;
            SceneListSelectIndex = (int)DragType;
            e.Handled = true;
        }
        /// <summary>
        /// 处理伸缩ExecutedRoutedEventHandler具体执行事件
        /// </summary>
        public void ResizeExecuteRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            DragType = DragType.Resize;
            SceneListSelectIndex = (int)DragType;
            e.Handled = true;
        }

        /// <summary>
        /// 处理复位ExecutedRoutedEventHandler具体执行事件
        /// </summary>
        public void ResetExecuteRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Same reset as the reset command, marked handled afterwards.
            DoResetTransform();
            e.Handled = true;
        }

        /// <summary>
        /// 复制关键帧ExecutedRoutedEventHandler具体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CopyExecuteRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Copies the first selected key found on the selected object's rows and stops there;
            // nothing is copied when no key is selected.
            e.Handled = true;

            foreach (ITitle3DTitleKeyFrameAttribute titleKeyFrameAttribute in KeyFrameAttributes)
            {
                foreach (IKeyframeValue keyFrameValue in titleKeyFrameAttribute.KeyframeList)
                {
                    if (keyFrameValue is KeyFrameValue)
                    {
                        KeyFrameValue keyFrame = keyFrameValue as KeyFrameValue;
                        if (keyFrame.IsSelected)
                        {
                            ExecuteCopyKeyframeCommand(new object[] { keyFrame, titleKeyFrameAttribute });
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理粘贴CanExecuteRoutedEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PasteCanExecuteRoutedEventHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always reports executable; the paste method re-checks its own conditions.
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// 处理粘贴ExecutedRoutedEventHandler具体执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PasteExecuteRoutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes null because the paste works from the selected row and Position, not from its
            // argument.
            ExecutePasteKeyframeCommand(null);
            e.Handled = true;
        }

        #endregion


        /// <summary>
        /// Clears the selection mark on every key of the selected object's rows.
        /// </summary>
        public void ClearAllKeyframeSelected()
        {
            foreach (ITitle3DTitleKeyFrameAttribute titleKeyFrameAttribute in KeyFrameAttributes)
            {
                foreach (IKeyframeValue keyFrameValue in titleKeyFrameAttribute.KeyframeList)
                {
                    if (keyFrameValue is KeyFrameValue)
                    {
                        KeyFrameValue keyFrame = keyFrameValue as KeyFrameValue;
                        if (keyFrame.IsSelected)
                        {
                            keyFrame.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected object's position at the current time into the caller's value.
        /// Returns false when the position row is missing or interpolation gives null, leaving the
        /// caller's value unchanged.
        /// </summary>
        public bool GetCurrentPosValue(ref DoubleThreeValue currentPosValue)
        {
            if (CurrentTitle3DTitleAttribute == null || CurrentTitle3DTitleAttribute.KeyFrameAttributes == null)
                return false;

            ITitle3DTitleKeyFrameAttribute positionAttribute = FindAttribute(CurrentTitle3DTitleAttribute.KeyFrameAttributes, TitleAttributeType.Position);
            if (positionAttribute == null)
                return false;

            object obj = positionAttribute.Interpolate(Position / DocumentLength);
            if (obj == null)
                return false;

            DoubleThreeValue doubleThreeValue = (DoubleThreeValue)obj;


            currentPosValue.value1 = doubleThreeValue.value1;
            currentPosValue.value2 = doubleThreeValue.value2;
            currentPosValue.value3 = doubleThreeValue.value3;

            return true;
        }

        /// <summary>
        /// This class's own event, raised directly by UpdateSelectColorFacesList.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 删除3D文本命令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteDelete3DTitleCommand(object obj)
        {
            // A null sender keeps the self-sender filter in Delete3DTitleChanged from dropping the
            // request.
            Delete3DTitleChanged(null, new EventArgs());
        }

        private bool CanExecuteDelete3DTitleCommand(object arg)
        {
            // Enabled whenever the workspace holds any object.
            return this.Document.WorkSpace.GetObjectCount() != 0;
        }

        /// <summary>
        /// 打开绘图板添加图形
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteAddGaphicCommand(object obj)
        {
            // The same model opens in graphics mode here and in lathe mode from the lathe command;
            // drawn objects arrive through OnAddRenderTarget.
            _graphicsModel.IsGraphics = true;
            GraphEditorManager.ShowEditor(_graphicsModel);
        }

        /// <summary>
        /// 打开绘图板添加线形
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteAddLatheCommand(object obj)
        {
            _graphicsModel.IsGraphics = false;
            GraphEditorManager.ShowEditor(_graphicsModel);
        }

        /// <summary>
        /// 添加几何体
        /// </summary>
        /// <param name="shapetype"></param>
        public void AddGeometric(Shapetype shapetype)
        {
            // Draws a geometry object through the shared model, which also ends in
            // OnAddRenderTarget.
            GraphEditorManager.DrawGeometric(_graphicsModel, shapetype);
        }

        /// <summary>
        /// Seeds a newly drawn object with starting keys at time 0: position and rotation (0,0,0),
        /// scale (1,1,1), transparency 1, and for each of its own faces a fixed base color, white
        /// specular color and luster 30. It then announces the document when it is the only object,
        /// or else the last object as added, with a null sender.
        /// </summary>
        private void OnAddRenderTarget(Title3DRenderTarget target)
        {
            //初始化公共属性
            AnimateDouble3Value newPosition = target.GetPosition();
            newPosition.CreateKeyframe(0).SetDouble3(0, 0, 0);

            AnimateDouble3Value newRotation = target.GetRotate();
            newRotation.CreateKeyframe(0).SetDouble3(0, 0, 0);

            AnimateDouble3Value newScale = target.GetScale();
            newScale.CreateKeyframe(0).SetDouble3(1, 1, 1);

            AnimateDoubleValue newTransparency = target.GetTransparency();
            newTransparency.CreateKeyframe(0).SetDouble(1);

            //设置颜色属性
            for (int i = 0; i < target.GetFaceCount(); i++)
            {
                //设置面固有色
                AnimateDouble3Value newColor = target.GetColor(i);
                // The face loop uses the object's own face count, unlike the fixed five faces
                // given to new captions.
                newColor.CreateKeyframe(0).SetDouble3(0.803921568627451, 0.8196078431372549, 0.7607843137254902);

                //设置高光颜色
                AnimateDouble3Value newSpecCollor = target.GetSpecularColor(i);
                newSpecCollor.CreateKeyframe(0).SetDouble3(1, 1, 1);

                AnimateDoubleValue newLuster = target.GetLuster(i);
                newLuster.CreateKeyframe(0).SetDouble(30);
            }

            Title3DTitleChangedEventArgs e = null;

            if (this.Document.WorkSpace.GetObjectCount() == 1)
            {
                e = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddDocument, this.Document);
            }
            else
            {
                e = new Title3DTitleChangedEventArgs(Title3DTitleChangedAction.AddTitle, this.Document.WorkSpace.GetObject<Title3DRenderTarget>(this.Document.WorkSpace.GetObjectCount() - 1));
            }
            Title3DTitleChanged(null, e);
        }

        private bool CanExecuteAddGraphicCommand(object arg)
        {
            return true;
        }

        private bool CanExecuteAddLatheCommand(object arg)
        {
            return true;
        }

        private void ExecuteResetTransformCommand(object obj)
        {
            DoResetTransform();
        }

        /// <summary>
        /// For rows 0 to 2 (position, rotation, scale) whose value at the current time differs from
        /// 0, 0 or 1, writes a default key at Position; when that row is the selected one, the
        /// stored X/Y/Z are reset and notified too. Example: position (3,0,0) gets a (0,0,0) key,
        /// while a scale already at (1,1,1) is left alone.
        /// </summary>
        public void DoResetTransform()
        {
            for (int i = 0; i < 3 && i < CurrentTitle3DTitleAttribute.KeyFrameAttributes.Count(); i++)
            {
                ITitle3DTitleKeyFrameAttribute attribute = CurrentTitle3DTitleAttribute.KeyFrameAttributes[i];
                DoubleThreeValue value = (DoubleThreeValue)attribute.Interpolate(Position / DocumentLength);
                double defaultValue = 0;
                if (i == 2)
                {
                    defaultValue = 1;
                }
                if (value.value1 != defaultValue || value.value2 != defaultValue || value.value3 != defaultValue)
                {
                    if (i == SceneListSelectIndex)
                    {
                        _xValue = defaultValue;
                        _yValue = defaultValue;
                        _zValue = defaultValue;

                        this.Notify("XValue");
                        this.Notify("YValue");
                        this.Notify("ZValue");
                    }
                    PausePlayer();
                    // Each row that is reset opens its own undo step.
                    PrepareDoAction();
                    UpdateXYZValue((TitleAttributeType)i, defaultValue, defaultValue, defaultValue);
                }
            }
        }

    }
}
