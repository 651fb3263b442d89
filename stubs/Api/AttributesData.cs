// Stand-in for the host editor's attribute data (namespace Api.AttributesData): an object's
// timeline rows and their keyframes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Title3DAdapter;

namespace Api.AttributesData
{
    public interface IKeyframeValue
    {
        double Time { get; }
    }

    /// <summary>
    /// A keyframe of a row; Time is document time.
    /// </summary>
    public class KeyFrameValue : ObservableObject, IKeyframeValue
    {
        private double _time;
        private object _value;
        private bool _isSelected;
        private bool _isVisible = true;

        public KeyFrameValue(double time, object value)
        {
            _time = time;
            _value = value;
        }

        public double Time
        {
            get { return _time; }
            set { _time = value; this.Notify("Time"); }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; this.Notify("Value"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; this.Notify("IsSelected"); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; this.Notify("IsVisible"); }
        }
    }

    /// <summary>
    /// X, Y and Z of a position, rotation, scale or colour.
    /// </summary>
    public struct DoubleThreeValue
    {
        public double value1;
        public double value2;
        public double value3;
    }

    public interface ITitle3DTitleKeyFrameAttribute
    {
        string AttributeName { get; }

        ObservableCollection<IKeyframeValue> KeyframeList { get; }

        /// <summary>
        /// 0 while the row is switched on and has a key at the playhead, else 1.
        /// </summary>
        int IsOnKeyframe { get; set; }

        bool IsEnableAllFrames { get; set; }

        void AddKeyframe(double time, object value, double documentLength);

        object Interpolate(double normalizedTime);

        void UpdateKeyframe(double documentLength);
    }

    public interface ITitle3DRenderTargetAttribute
    {
        ObservableCollection<ITitle3DTitleKeyFrameAttribute> KeyFrameAttributes { get; }

        Title3DRenderTarget Title3DRenderTarget { get; }
    }

    /// <summary>
    /// The timeline rows of one object.
    /// </summary>
    public class Title3DRenderTargetAttribute : ITitle3DRenderTargetAttribute
    {
        public Title3DRenderTargetAttribute(Title3DRenderTarget target)
        {
            Title3DRenderTarget = target;
            KeyFrameAttributes = new ObservableCollection<ITitle3DTitleKeyFrameAttribute>();
        }

        public ObservableCollection<ITitle3DTitleKeyFrameAttribute> KeyFrameAttributes { get; private set; }

        public Title3DRenderTarget Title3DRenderTarget { get; private set; }
    }

    public interface ITitle3DTitleTextModel
    {
        string Text { set; }
    }

    /// <summary>
    /// The text of a caption.
    /// </summary>
    public class Title3DTitleTextModel : ITitle3DTitleTextModel
    {
        private readonly Title3DTitle _title;

        public Title3DTitleTextModel(Title3DTitle title)
        {
            _title = title;
        }

        public string Text
        {
            set { _title.SetText(value); }
        }
    }

    public class ColorAttributeData
    {
        public List<ColorFaceType> SelectedColorFaces { get; set; }
    }

    public class TextureAttributeData
    {
        public List<ColorFaceType> SelectedColorFaces { get; set; }
    }

    /// <summary>
    /// A material from the gallery: colour, texture and transparency.
    /// </summary>
    public class MaterialGalleryAttributeData
    {
        public ColorAttributeData ColorAttributeData { get; set; }

        public TextureAttributeData TextureAttributeData { get; set; }

        public double TransparencyAttributeData { get; set; }
    }

    /// <summary>
    /// One timeline row: its keys in document time, kept in ascending time. Numbers are stored
    /// as DoubleValue and triples as Double3Value, and interpolated linearly; other values hold
    /// until the next key. A row with no keys answers from its target's animated value, if any.
    /// </summary>
    public class Title3DTitleKeyFrameAttribute : ObservableObject, ITitle3DTitleKeyFrameAttribute
    {
        private readonly Func<double, object> _targetValue;
        private double _length;
        private int _isOnKeyframe = 1;
        private bool _isEnableAllFrames;

        public Title3DTitleKeyFrameAttribute(string attributeName, double documentLength, Func<double, object> targetValue = null)
        {
            AttributeName = attributeName;
            KeyframeList = new ObservableCollection<IKeyframeValue>();
            _length = documentLength;
            _targetValue = targetValue;
        }

        public string AttributeName { get; private set; }

        public ObservableCollection<IKeyframeValue> KeyframeList { get; private set; }

        public int IsOnKeyframe
        {
            get { return _isOnKeyframe; }
            set
            {
                if (_isOnKeyframe != value)
                {
                    _isOnKeyframe = value;
                    this.Notify("IsOnKeyframe");
                }
            }
        }

        public bool IsEnableAllFrames
        {
            get { return _isEnableAllFrames; }
            set
            {
                if (_isEnableAllFrames != value)
                {
                    _isEnableAllFrames = value;
                    this.Notify("IsEnableAllFrames");
                }
            }
        }

        /// <summary>
        /// Sets the key at the time, adding it in time order if there is none. With no value,
        /// the key takes the row's current value at that time.
        /// </summary>
        public void AddKeyframe(double time, object value, double documentLength)
        {
            _length = documentLength;
            value = ToStored(value ?? Interpolate(time / documentLength));

            KeyFrameValue existing = Keys.FirstOrDefault(key => key.Time.Equals(time));
            if (existing != null)
            {
                existing.Value = value;
                return;
            }

            int index = 0;
            while (index < KeyframeList.Count && KeyframeList[index].Time <= time)
                index++;
            KeyframeList.Insert(index, new KeyFrameValue(time, value));
        }

        public object Interpolate(double normalizedTime)
        {
            double time = normalizedTime * _length;
            KeyFrameValue before = null, after = null;
            foreach (KeyFrameValue key in Keys)
            {
                if (key.Time <= time)
                {
                    before = key;
                }
                else
                {
                    after = key;
                    break;
                }
            }

            if (before == null && after == null)
                return _targetValue == null ? null : ToAnswer(_targetValue(normalizedTime));
            if (before == null)
                return ToAnswer(after.Value);
            if (after == null)
                return ToAnswer(before.Value);

            double fraction = (time - before.Time) / (after.Time - before.Time);
            if (before.Value is Double3Value && after.Value is Double3Value)
                return ToAnswer(Double3Value.Lerp((Double3Value)before.Value, (Double3Value)after.Value, fraction));
            if (before.Value is DoubleValue && after.Value is DoubleValue)
                return ToAnswer(DoubleValue.Lerp((DoubleValue)before.Value, (DoubleValue)after.Value, fraction));
            return ToAnswer(before.Value);
        }

        /// <summary>
        /// Moves the key times from the length the row had to the new one, keeping time order.
        /// </summary>
        public void UpdateKeyframe(double documentLength)
        {
            if (_length > 0)
            {
                foreach (KeyFrameValue key in Keys)
                    key.Time = key.Time * documentLength / _length;
            }
            _length = documentLength;

            List<IKeyframeValue> sorted = KeyframeList.OrderBy(key => key.Time).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int oldIndex = KeyframeList.IndexOf(sorted[i]);
                if (oldIndex != i)
                    KeyframeList.Move(oldIndex, i);
            }
        }

        private IEnumerable<KeyFrameValue> Keys
        {
            get { return KeyframeList.OfType<KeyFrameValue>(); }
        }

        private static object ToStored(object value)
        {
            if (value is DoubleThreeValue)
            {
                DoubleThreeValue three = (DoubleThreeValue)value;
                Double3Value stored = new Double3Value();
                stored.SetDouble3(three.value1, three.value2, three.value3);
                return stored;
            }
            if (value is double)
            {
                DoubleValue stored = new DoubleValue();
                stored.SetDouble((double)value);
                return stored;
            }
            return value;
        }

        private static object ToAnswer(object value)
        {
            Double3Value three = value as Double3Value;
            if (three != null)
            {
                DoubleThreeValue answer = new DoubleThreeValue();
                three.GetDouble3(ref answer.value1, ref answer.value2, ref answer.value3);
                return answer;
            }
            DoubleValue single = value as DoubleValue;
            return single != null ? single.GetDouble() : value;
        }
    }

    public class Title3DTitlePositionKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitlePositionKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Position", documentLength, t => target.GetPosition().Interpolate(t))
        {
        }
    }

    public class Title3DTitleOrientationKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitleOrientationKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Orientation", documentLength, t => target.GetRotate().Interpolate(t))
        {
        }
    }

    public class Title3DTitleScaleKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitleScaleKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Scale", documentLength, t => target.GetScale().Interpolate(t))
        {
        }
    }

    public class Title3DTitleColorKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitleColorKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Color", documentLength, t => target.GetColor(0).Interpolate(t))
        {
        }
    }

    public class Title3DTitleTextureKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitleTextureKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Texture", documentLength)
        {
        }
    }

    public class Title3DTitleTransparencyKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitleTransparencyKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Transparency", documentLength, t => target.GetTransparency().Interpolate(t))
        {
        }
    }

    public class Title3DTitleBevelKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public Title3DTitleBevelKeyFrameAttribute(Title3DRenderTarget target, double documentLength)
            : base("Bevel", documentLength)
        {
        }
    }

    public class ShowHideAttributeData : Title3DTitleKeyFrameAttribute
    {
        public ShowHideAttributeData(Title3DRenderTarget target, double documentLength)
            : base("ShowHide", documentLength)
        {
        }
    }

    public class TitleNameLineSpaceAttributeData : Title3DTitleKeyFrameAttribute
    {
        public TitleNameLineSpaceAttributeData(Title3DTitle title, double documentLength)
            : base("LineSpace", documentLength, t => title.GetLineSpace().Interpolate(t))
        {
        }
    }

    public class TitleNameCharacterSpaceAttributeData : Title3DTitleKeyFrameAttribute
    {
        public TitleNameCharacterSpaceAttributeData(Title3DTitle title, double documentLength)
            : base("CharacterSpace", documentLength, t => title.GetCharSpace().Interpolate(t))
        {
        }
    }

    public class LightsKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public LightsKeyFrameAttribute(WorkSpace workSpace, Title3DRenderTarget target, double documentLength)
            : base("Lights", documentLength)
        {
        }
    }

    public class CameraAttributeKeyFrameAttribute : Title3DTitleKeyFrameAttribute
    {
        public CameraAttributeKeyFrameAttribute(Camera camera, Title3DRenderTarget target, double documentLength)
            : base("Camera", documentLength)
        {
        }
    }
}
