// Stand-in for the FFImageLoading.Transformations library (no registry here serves it): only the members the app uses.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation()
        {
        }

        public double Radius { get; set; }
    }
}
