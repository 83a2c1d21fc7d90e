/*
 * Maps a Parse "DataCashItem" record to typed accessors: a data id, an integer category and count,
 * and a title and price kept for display. Each property reads or writes the stored field named in
 * its attribute.
 */
using Parse;

namespace Server
{
    [ParseClassName("DataCashItem")]
    public class DataCashItem : ParseObject
    {
        [ParseFieldName("dataId")]
        public string dataId
        {
            get { return GetProperty<string>("dataId"); }
            set { SetProperty<string>(value, "dataId"); }
        }

        [ParseFieldName("category")]
        public int category
        {
            get { return GetProperty<int>("category"); }
            set { SetProperty<int>(value, "category"); }
        }

        [ParseFieldName("count")]
        public int count
        {
            get { return GetProperty<int>("count"); }
            set { SetProperty<int>(value, "count"); }
        }

        [ParseFieldName("displayTitle")]
        public string displayTitle
        {
            get { return GetProperty<string>("displayTitle"); }
            set { SetProperty<string>(value, "displayTitle"); }
        }

        [ParseFieldName("displayPrice")]
        public string displayPrice
        {
            // Kept as text rather than a number, so it is shown exactly as stored and is not used
            // in arithmetic.
            get { return GetProperty<string>("displayPrice"); }
            set { SetProperty<string>(value, "displayPrice"); }
        }
    }

}
