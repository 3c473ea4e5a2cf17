/*
 * Names four bar drawing styles: floating, gradient, top lines only and aligned bottoms.
 */
namespace Ralnotec.Profiler
{
    public enum eBarStyle
    {
        FloatingBars,
        GradientBars,
        TopLinesOnly,
        AlignedBottoms
    }
}
