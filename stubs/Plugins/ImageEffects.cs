// Stand-in for the standard-assets image effects: camera components that keep their settings and draw nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class Twirl { }
    public class Bloom { }
    public class SepiaTone { }
    public class VignetteAndChromaticAberration { }
    public class Vortex { }
}
