// Stand-in for FFImageLoading.Transformations (CircleTransformation, RoundedTransformation): crops to a circle or to rounded corners.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }

    public class RoundedTransformation : ITransformation
    {
        /// <summary>The corner radius in pixels.</summary>
        public double Radius { get; set; }
    }
}
