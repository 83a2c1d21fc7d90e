/*
 * Maps a Parse "Difficulty" record to per-stage statistics: an integer stage and rank, and two
 * floats, factor and avgTry. Each accessor reads or writes the stored field named in its
 * attribute.
 */
using Parse;

namespace Server
{
    [ParseClassName("Difficulty")]
    public class Difficulty : ParseObject
    {
        [ParseFieldName("stage")]
        public int stage
        {
            get { return GetProperty<int>("stage"); }
            set { SetProperty<int>(value, "stage"); }
        }

        [ParseFieldName("factor")]
        public float factor
        {
            get { return GetProperty<float>("factor"); }
            set { SetProperty<float>(value, "factor"); }
        }

        [ParseFieldName("avgTry")]
        public float avgTry
        {
            // Read and written as a float, so fractional averages survive the round trip through
            // the record.
            get { return GetProperty<float>("avgTry"); }
            set { SetProperty<float>(value, "avgTry"); }
        }

        [ParseFieldName("rank")]
        public int rank
        {
            get { return GetProperty<int>("rank"); }
            set { SetProperty<int>(value, "rank"); }
        }
    }
}
