// Stand-in for the host editor's 3D renderer adapter (namespace Title3DAdapter). Nothing is
// rendered: the workspace keeps its objects in a list, and each object keeps its animated values
// as keys by normalised time, interpolated linearly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Title3DAdapter
{
    public enum ObjectType
    {
        Caption,
        Graphics,
        Lathe,
        Geometry
    }

    public class Double3Value
    {
        private double _x, _y, _z;

        public void GetDouble3(ref double x, ref double y, ref double z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public void SetDouble3(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public static Double3Value Lerp(Double3Value from, Double3Value to, double fraction)
        {
            Double3Value value = new Double3Value();
            value.SetDouble3(from._x + (to._x - from._x) * fraction, from._y + (to._y - from._y) * fraction, from._z + (to._z - from._z) * fraction);
            return value;
        }
    }

    public class DoubleValue
    {
        private double _value;

        public double GetDouble()
        {
            return _value;
        }

        public void SetDouble(double value)
        {
            _value = value;
        }

        public static DoubleValue Lerp(DoubleValue from, DoubleValue to, double fraction)
        {
            DoubleValue value = new DoubleValue();
            value.SetDouble(from._value + (to._value - from._value) * fraction);
            return value;
        }
    }

    /// <summary>
    /// An animated value: keys by normalised time, linear between neighbouring keys and held
    /// before the first and after the last.
    /// </summary>
    public class AnimateValue<T> where T : new()
    {
        private readonly SortedList<double, T> _keys = new SortedList<double, T>();
        private readonly Func<T, T, double, T> _lerp;

        protected AnimateValue(Func<T, T, double, T> lerp)
        {
            _lerp = lerp;
        }

        /// <summary>
        /// The key at the time, made if missing, for the caller to set.
        /// </summary>
        public T CreateKeyframe(double normalizedTime)
        {
            T key;
            if (!_keys.TryGetValue(normalizedTime, out key))
            {
                key = new T();
                _keys.Add(normalizedTime, key);
            }
            return key;
        }

        public T Interpolate(double normalizedTime)
        {
            if (_keys.Count == 0)
                return new T();

            int next = 0;
            while (next < _keys.Count && _keys.Keys[next] <= normalizedTime)
                next++;

            if (next == 0)
                return _keys.Values[0];
            if (next == _keys.Count)
                return _keys.Values[next - 1];

            double fraction = (normalizedTime - _keys.Keys[next - 1]) / (_keys.Keys[next] - _keys.Keys[next - 1]);
            return _lerp(_keys.Values[next - 1], _keys.Values[next], fraction);
        }
    }

    public class AnimateDouble3Value : AnimateValue<Double3Value>
    {
        public AnimateDouble3Value() : base(Double3Value.Lerp)
        {
        }
    }

    public class AnimateDoubleValue : AnimateValue<DoubleValue>
    {
        public AnimateDoubleValue() : base(DoubleValue.Lerp)
        {
        }
    }

    public class Title3DTexture
    {
        private string _imagePath;

        public void SetTexture(Title3DTexture source)
        {
            _imagePath = source._imagePath;
        }
    }

    public class Plugin
    {
        private readonly string _name;

        public Plugin(string name)
        {
            _name = name;
        }

        public string GetName()
        {
            return _name;
        }
    }

    public class Camera
    {
    }

    /// <summary>
    /// An object of the workspace with its animated values, per face where the face matters.
    /// </summary>
    public abstract class Title3DRenderTarget
    {
        private readonly AnimateDouble3Value _position = new AnimateDouble3Value();
        private readonly AnimateDouble3Value _rotate = new AnimateDouble3Value();
        private readonly AnimateDouble3Value _scale = new AnimateDouble3Value();
        private readonly AnimateDoubleValue _transparency = new AnimateDoubleValue();
        private readonly AnimateDouble3Value[] _colors;
        private readonly AnimateDouble3Value[] _specularColors;
        private readonly AnimateDoubleValue[] _lusters;
        private readonly Title3DTexture[] _textures;
        protected readonly List<Plugin> _plugins = new List<Plugin>();

        protected Title3DRenderTarget(int faceCount)
        {
            _colors = Enumerable.Range(0, faceCount).Select(i => new AnimateDouble3Value()).ToArray();
            _specularColors = Enumerable.Range(0, faceCount).Select(i => new AnimateDouble3Value()).ToArray();
            _lusters = Enumerable.Range(0, faceCount).Select(i => new AnimateDoubleValue()).ToArray();
            _textures = Enumerable.Range(0, faceCount).Select(i => new Title3DTexture()).ToArray();
        }

        public abstract ObjectType GetObjectType();

        public Plugin GetPlugin(int index) { return _plugins[index]; }

        public AnimateDouble3Value GetPosition() { return _position; }

        public AnimateDouble3Value GetRotate() { return _rotate; }

        public AnimateDouble3Value GetScale() { return _scale; }

        public AnimateDoubleValue GetTransparency() { return _transparency; }

        public AnimateDouble3Value GetColor(int face) { return _colors[face]; }

        public AnimateDouble3Value GetSpecularColor(int face) { return _specularColors[face]; }

        public AnimateDoubleValue GetLuster(int face) { return _lusters[face]; }

        public Title3DTexture GetTexture(int face) { return _textures[face]; }

        public int GetFaceCount() { return _colors.Length; }
    }

    /// <summary>
    /// A caption: its text, font and bevel settings, and animated line and character space.
    /// Five faces: front, back, side and the two bevels.
    /// </summary>
    public class Title3DTitle : Title3DRenderTarget
    {
        private readonly AnimateDoubleValue _lineSpace = new AnimateDoubleValue();
        private readonly AnimateDoubleValue _charSpace = new AnimateDoubleValue();
        private string _text;
        private int _alignment, _bevelMode, _precision;
        private double _bevelDepth, _bevelExpand, _bevelSize, _extrudeSize, _fontSize;
        private bool _bold, _italic;
        private string _font;

        public Title3DTitle() : base(5)
        {
        }

        public override ObjectType GetObjectType() { return ObjectType.Caption; }

        public void SetText(string text) { _text = text; }

        public int GetAligement() { return _alignment; }

        public void SetAlignement(int alignment) { _alignment = alignment; }

        public double GetBevelDepth() { return _bevelDepth; }

        public void SetBevelDepth(double bevelDepth) { _bevelDepth = bevelDepth; }

        public double GetBevelExpand() { return _bevelExpand; }

        public void SetBevelExpand(double bevelExpand) { _bevelExpand = bevelExpand; }

        public int GetBevelMode() { return _bevelMode; }

        public void SetBevelMode(int bevelMode) { _bevelMode = bevelMode; }

        public double GetBevelSize() { return _bevelSize; }

        public void SetBevelSize(double bevelSize) { _bevelSize = bevelSize; }

        public bool GetBold() { return _bold; }

        public void SetBold(bool bold) { _bold = bold; }

        public double GetExtrudeSize() { return _extrudeSize; }

        public void SetExtrudeSize(double extrudeSize) { _extrudeSize = extrudeSize; }

        public string GetFont() { return _font; }

        public void SetFont(string font) { _font = font; }

        public double GetFontSize() { return _fontSize; }

        public void SetFontSize(double fontSize) { _fontSize = fontSize; }

        public bool GetItalic() { return _italic; }

        public void SetItalic(bool italic) { _italic = italic; }

        public int GetPrecision() { return _precision; }

        public void SetPrecision(int precision) { _precision = precision; }

        public AnimateDoubleValue GetLineSpace() { return _lineSpace; }

        public AnimateDoubleValue GetCharSpace() { return _charSpace; }
    }

    /// <summary>
    /// A shape drawn on the drawing board, extruded with bevels like a caption.
    /// </summary>
    public class Title3DGraphics : Title3DRenderTarget
    {
        public Title3DGraphics() : base(5)
        {
        }

        public override ObjectType GetObjectType() { return ObjectType.Graphics; }
    }

    /// <summary>
    /// An outline turned about an axis: one surface.
    /// </summary>
    public class Title3DLatheObject : Title3DRenderTarget
    {
        public Title3DLatheObject() : base(1)
        {
        }

        public override ObjectType GetObjectType() { return ObjectType.Lathe; }
    }

    /// <summary>
    /// A geometric body: one surface, with its shape held as plugin 0.
    /// </summary>
    public class Title3DGeometric : Title3DRenderTarget
    {
        public Title3DGeometric(string shapeName) : base(1)
        {
            _plugins.Add(new Plugin(shapeName));
        }

        public override ObjectType GetObjectType() { return ObjectType.Geometry; }
    }

    /// <summary>
    /// The objects of a document, a selection index (-1 for none) and the one camera.
    /// </summary>
    public class WorkSpace
    {
        private readonly List<Title3DRenderTarget> _objects = new List<Title3DRenderTarget>();
        private readonly Camera _camera = new Camera();
        private int _selectIndex = -1;

        public uint GetObjectCount() { return (uint)_objects.Count; }

        public T GetObject<T>(uint index) where T : Title3DRenderTarget
        {
            return (T)_objects[(int)index];
        }

        public int GetSelectIndex() { return _selectIndex; }

        public void SetSelectIndex(int index) { _selectIndex = index; }

        public T CreateObject<T>() where T : Title3DRenderTarget, new()
        {
            T obj = new T();
            AddObject(obj);
            return obj;
        }

        public void AddObject(Title3DRenderTarget obj)
        {
            _objects.Add(obj);
        }

        public void RemoveObject<T>(T obj) where T : Title3DRenderTarget
        {
            _objects.Remove(obj);
        }

        /// <summary>
        /// No file format is read: the file becomes one new caption, named after it, at the end.
        /// </summary>
        public void LoadFromMemoryFile(string path, bool isAppend)
        {
            CreateObject<Title3DTitle>().SetText(Path.GetFileNameWithoutExtension(path));
        }

        public Camera GetCamera() { return _camera; }
    }
}
