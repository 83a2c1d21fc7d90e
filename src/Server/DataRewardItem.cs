/*
 * Maps a Parse "DataRewardItem" record to a data id and three integer counts for money, revive and
 * time. Each accessor passes straight through GetProperty or SetProperty with the key named in its
 * attribute.
 */
using Parse;

namespace Server
{
    [ParseClassName("DataRewardItem")]
    public class DataRewardItem : ParseObject
    {
        [ParseFieldName("dataId")]
        public string dataId
        {
            get { return GetProperty<string>("dataId"); }
            set { SetProperty<string>(value, "dataId"); }
        }

        /// <summary>
        /// countMoney, countRevive and countTime are independent fields, so one record can carry
        /// several reward kinds at once.
        /// </summary>
        [ParseFieldName("countMoney")]
        public int countMoney
        {
            get { return GetProperty<int>("countMoney"); }
            set { SetProperty<int>(value, "countMoney"); }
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
    }

}
