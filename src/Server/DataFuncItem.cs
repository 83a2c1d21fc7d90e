/*
 * Maps a Parse "DataFuncItem" record to typed accessors: a data id, an integer category, a
 * function string, an integer price and a name. Every property reads or writes the stored field
 * whose key its attribute gives.
 */
using Parse;

namespace Server
{
    [ParseClassName("DataFuncItem")]
    public class DataFuncItem : ParseObject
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

        [ParseFieldName("function")]
        public string function
        {
            // Only the stored string is returned; nothing in this class interprets or runs it.
            get { return GetProperty<string>("function"); }
            set { SetProperty<string>(value, "function"); }
        }

        [ParseFieldName("price")]
        public int price
        {
            get { return GetProperty<int>("price"); }
            set { SetProperty<int>(value, "price"); }
        }

        [ParseFieldName("name")]
        public string name
        {
            get { return GetProperty<string>("name"); }
            set { SetProperty<string>(value, "name"); }
        }
        

    }

}
