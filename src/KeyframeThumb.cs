/*
 * Draggable keyframe marker: a Thumb with a bindable IsSelected flag, so that templates and
 * bindings can show or drive its selected state.
 */
using System.Windows.Controls.Primitives;
using System.Windows;

namespace Timeline
{
    public class KeyframeThumb : Thumb
    {
        public KeyframeThumb()
        {
            Loaded += new RoutedEventHandler(KeyframeThumb_Loaded);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(KeyframeThumb_DataContextChanged);
        }

        void KeyframeThumb_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        void KeyframeThumb_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The property is registered without callbacks. A new thumb starts unselected because the
        /// metadata default is false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(KeyframeThumb), new PropertyMetadata(false));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value);}
        }
    }
}
