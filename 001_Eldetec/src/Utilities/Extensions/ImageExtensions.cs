/*
 * Options for scaling and aligning a bitmap within its bounds.
 */
using Svg.Skia;

namespace Eldetec.Utilities.Extensions
{
    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        /// <summary>
        /// These aliases share values: AspectFit equals Uniform and AspectFill equals
        /// UniformToFill.
        /// </summary>
        AspectFit = Uniform,
        AspectFill = UniformToFill,
    }

    public enum BitmapAlignment
    {
        Start,
        Center,
        End,
    }
}
