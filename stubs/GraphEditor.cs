// Stand-in for the host editor's drawing board (namespace GraphEditor). No board is shown: a
// request adds its object to the workspace at once and reports it.
using System;
using Api;
using Title3DAdapter;

namespace GraphEditor
{
    public enum Shapetype
    {
        Cube,
        Cone,
        Cylinder,
        Frustum,
        CubeNeg,
        CubePos,
        Pymnd,
        SingleCone,
        Sphere,
        Torus
    }

    public class GraphEditorModel
    {
        public event Action<Title3DRenderTarget> AddRenderTargetEvent;

        public WorkSpace Workspace { get; set; }

        public IDocument Document { get; set; }

        /// <summary>
        /// True to draw a shape, false to draw a lathe outline.
        /// </summary>
        public bool IsGraphics { get; set; }

        internal void AddRenderTarget(Title3DRenderTarget target)
        {
            Workspace.AddObject(target);
            AddRenderTargetEvent?.Invoke(target);
        }
    }

    public static class GraphEditorManager
    {
        public static void ShowEditor(GraphEditorModel model)
        {
            model.AddRenderTarget(model.IsGraphics ? (Title3DRenderTarget)new Title3DGraphics() : new Title3DLatheObject());
        }

        public static void DrawGeometric(GraphEditorModel model, Shapetype shape)
        {
            model.AddRenderTarget(new Title3DGeometric(shape.ToString()));
        }
    }
}
