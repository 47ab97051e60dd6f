// Stand-in for FFImageLoading's transformations: FFImageLoading.Work.ITransformation,
// TintTransformation and CircleTransformation (settings only; nothing is drawn here).
using FFImageLoading.Work;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        public bool EnableSolidColor { get; set; }

        public string? HexColor { get; set; }
    }

    public class CircleTransformation : ITransformation
    {
    }
}
