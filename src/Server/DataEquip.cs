/*
 * Maps a Parse "DataEquip" record to two string accessors, id and name, each reading or writing
 * the stored field with the same key.
 */
using Parse;


namespace Server
{
    [ParseClassName("DataEquip")]
    public class DataEquip : ParseObject
    {

        [ParseFieldName("id")]
        public string id
        {
            get { return GetProperty<string>("id"); }
            set { SetProperty<string>(value, "id"); }
        }


        [ParseFieldName("name")]
        public string name
        {
            get { return GetProperty<string>("name"); }
            set { SetProperty<string>(value, "name"); }
        }

    }

}
