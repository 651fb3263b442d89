// Stand-in for the host editor's plugin attribute data (namespace
// Api.AttributesData.PluginAttributeData): one timeline row per plugin type.
using Title3DAdapter;

namespace Api.AttributesData.PluginAttributeData
{
    public class DistortPluginAttributeData : Title3DTitleKeyFrameAttribute
    {
        public DistortPluginAttributeData(Title3DRenderTarget target, double documentLength)
            : base("Distort", documentLength)
        {
        }
    }

    public class FramePluginAttributeData : Title3DTitleKeyFrameAttribute
    {
        public FramePluginAttributeData(Title3DRenderTarget target, double documentLength)
            : base("Frame", documentLength)
        {
        }
    }

    public class ExplosionPluginAttributeData : Title3DTitleKeyFrameAttribute
    {
        public ExplosionPluginAttributeData(Title3DRenderTarget target, double documentLength)
            : base("Explosion", documentLength)
        {
        }
    }

    public class MotionPathPluginAttributeData : Title3DTitleKeyFrameAttribute
    {
        public MotionPathPluginAttributeData(Title3DRenderTarget target, double documentLength)
            : base("MotionPath", documentLength)
        {
        }
    }

    public class TwistPluginAttributeData : Title3DTitleKeyFrameAttribute
    {
        public TwistPluginAttributeData(Title3DRenderTarget target, double documentLength)
            : base("Twist", documentLength)
        {
        }
    }
}
