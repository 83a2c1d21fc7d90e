/*
 * Maps a Parse "DataShopItem" record to typed accessors: a data id, an integer category, counts
 * for revive and time, an integer price and a name. It uses the same countRevive and countTime
 * keys as DataRewardItem, but the two are separate Parse classes.
 */
using Parse;

namespace Server
{
    [ParseClassName("DataShopItem")]
    public class DataShopItem : ParseObject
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

        [ParseFieldName("countRevive")]
        public int countRevive
        {
            get { return GetProperty<int>("countRevive"); }
            set { SetProperty<int>(value, "countRevive"); }
        }

        [ParseFieldName("countTime")]
        public int countTime
        {
            get { return GetProperty<int>("countTime"); }
            set { SetProperty<int>(value, "countTime"); }
        }

        [ParseFieldName("price")]
        public int price
        {
            // An integer with no currency stored alongside it, unlike DataCashItem, which keeps
            // its price as display text.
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
