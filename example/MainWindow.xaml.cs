/*
 * Hosts a TimelineViewModel in a window and connects the window's controls and keys to it. The
 * constructor fills the shape picker, binds Ctrl+key shortcuts to the view model's routed
 * commands, and subscribes to keyframe drags bubbling up from the timeline and to the view model's
 * title-change event. Each title change rebuilds the object list from the document's workspace,
 * and picking an item writes its index back to TitleSelectedIndex. While a keyframe is dragged,
 * its time follows the pointer, clamped to the document; when the drag ends, its row is told to
 * update its keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Api;
using Api.AttributesData;
using GraphEditor;
using Timeline;
using Timeline.ViewModel;
using Title3DAdapter;

namespace Example
{
    /// <summary>
    /// The editor's window around the timeline: its object list, its shortcuts, and keyframe drags.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly TimelineViewModel _viewModel;

        public MainWindow(TimelineViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // XAML bindings in this window resolve against the view model from here on.
            DataContext = viewModel;

            ShapeBox.ItemsSource = Enum.GetValues(typeof(Shapetype));
            // The first shape starts selected, so AddGeometric_Click has an item to cast when the
            // button is pressed before any choice is made.
            ShapeBox.SelectedIndex = 0;

            Bind(viewModel.MoveCommand, viewModel.MoveExecuteRoutedEventHandler, viewModel.KeyCanExecuteRoutedEventHandler, Key.D1);
            Bind(viewModel.RotateCommand, viewModel.RotateExecuteRoutedEventHandler, viewModel.KeyCanExecuteRoutedEventHandler, Key.D2);
            Bind(viewModel.ResizeCommand, viewModel.ResizeExecuteRoutedEventHandler, viewModel.KeyCanExecuteRoutedEventHandler, Key.D3);
            // Reset checks the window's own can-execute rule, not the shared key rule the other
            // shortcuts use.
            Bind(viewModel.ResetCommand, viewModel.ResetExecuteRoutedEventHandler, ResetCanExecute, Key.D0);
            Bind(viewModel.CopyKeyframeRoutedCommand, viewModel.CopyExecuteRoutedEventHandler, viewModel.KeyCanExecuteRoutedEventHandler, Key.C);
            Bind(viewModel.PasteKeyframeRoutedCommand, viewModel.PasteExecuteRoutedEventHandler, viewModel.PasteCanExecuteRoutedEventHandler, Key.V);

            // Keyframe thumbs raise this event and it bubbles up to the window; all three drag
            // steps arrive here.
            AddHandler(TimelineKeyframe.KeyframeDragEvent, new RoutedEventHandler(OnKeyframeDrag));
            viewModel.Title3DTitleChangedEvent += OnTitle3DTitleChanged;
        }

        /// <summary>
        /// Ctrl+0 follows the Reset button's rule, so it does nothing without transform rows.
        /// </summary>
        private void ResetCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _viewModel.ResetTransformCommand.CanExecute(null);
            e.Handled = true;
        }

        /// <summary>
        /// Like the editor's scene list: one item per object, and the workspace selection shown.
        /// </summary>
        private void OnTitle3DTitleChanged(object sender, Title3DTitleChangedEventArgs e)
        {
            WorkSpace workSpace = _viewModel.Document.WorkSpace;
            // Clearing drops the current selection, which can send -1 through
            // ObjectBox_SelectionChanged before the workspace's selection is set again below.
            ObjectBox.Items.Clear();
            for (uint i = 0; i < workSpace.GetObjectCount(); i++)
                ObjectBox.Items.Add(i + " " + workSpace.GetObject<Title3DRenderTarget>(i).GetObjectType());
            ObjectBox.SelectedIndex = workSpace.GetSelectIndex();
        }

        private void ObjectBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and that value is passed on unchanged.
            _viewModel.TitleSelectedIndex = ObjectBox.SelectedIndex;
        }

        /// <summary>
        /// Binds a view model command with its handlers to Ctrl + the key.
        /// </summary>
        private void Bind(RoutedCommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute, Key key)
        {
            CommandBindings.Add(new CommandBinding(command, executed, canExecute));
            InputBindings.Add(new KeyBinding(command, key, ModifierKeys.Control));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
                e.Handled = _viewModel.HotkeyExecuteDeleteKeyFrameCommand();
            base.OnKeyDown(e);
        }

        private void AddGeometric_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.AddGeometric((Shapetype)ShapeBox.SelectedItem);
        }

        /// <summary>
        /// A dragged keyframe follows the pointer within the document; once dropped, its row
        /// puts its keys back in time order.
        /// </summary>
        private void OnKeyframeDrag(object sender, RoutedEventArgs e)
        {
            // The cast assumes every KeyframeDragEvent carries KeyframeDragEventArgs.
            KeyframeDragEventArgs args = (KeyframeDragEventArgs)e;
            Thumb thumb = e.OriginalSource as Thumb;
            KeyFrameValue keyframe = thumb == null ? null : thumb.DataContext as KeyFrameValue;
            TimeRangeListBox row = thumb == null ? null : thumb.Tag as TimeRangeListBox;
            // A drag is ignored unless it comes from a thumb whose DataContext is a keyframe and
            // whose Tag is its row; DragStart also falls through with no effect.
            if (keyframe == null || row == null)
                return;

            if (args.DragType == KeyframeDragEventArgs.DragTypeEnum.DragMove)
            {
                // The row turns the pointer's x, measured from the row's own left edge, into a
                // document time.
                double time = row.GetTimeFromX(Mouse.GetPosition(row).X);
                // Clamped to [0, DocumentLength]: with a length of 10, a pointer time of -0.5
                // becomes 0 and 12 becomes 10.
                keyframe.Time = Math.Max(0, Math.Min(_viewModel.DocumentLength, time));
            }
            else if (args.DragType == KeyframeDragEventArgs.DragTypeEnum.DragComplete)
            {
                ((ITitle3DTitleKeyFrameAttribute)row.DataContext).UpdateKeyframe(_viewModel.DocumentLength);
            }
        }
    }
}
