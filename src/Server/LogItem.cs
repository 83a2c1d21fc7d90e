/*
 * Maps a Parse "LogItem" record of one item change for a user and player: reason, referenceId, the
 * item name, its count with the totals before and after, a price, and money before and after. It
 * matches LogGameMoney except that it has no priceItem field.
 */
using Parse;

namespace Server
{
    [ParseClassName("LogItem")]
    public class LogItem : ParseObject
    {
        [ParseFieldName("user")]
        public User user
        {
            get { return GetProperty<User>("user"); }
            set { SetProperty<User>(value, "user"); }
        }

        [ParseFieldName("player")]
        public Player player
        {
            get { return GetProperty<Player>("player"); }
            set { SetProperty<Player>(value, "player"); }
        }

        [ParseFieldName("reason")]
        public string reason
        {
            get { return GetProperty<string>("reason"); }
            set { SetProperty<string>(value, "reason"); }
        }

        [ParseFieldName("referenceId")]
        public string referenceId
        {
            get { return GetProperty<string>("referenceId"); }
            set { SetProperty<string>(value, "referenceId"); }
        }

        [ParseFieldName("item")]
        public string item
        {
            get { return GetProperty<string>("item"); }
            set { SetProperty<string>(value, "item"); }
        }

        [ParseFieldName("count")]
        public int count
        {
            get { return GetProperty<int>("count"); }
            set { SetProperty<int>(value, "count"); }
        }

        [ParseFieldName("countBefore")]
        public int countBefore
        {
            // countBefore and countAfter are set independently of count; nothing here checks their
            // difference.
            get { return GetProperty<int>("countBefore"); }
            set { SetProperty<int>(value, "countBefore"); }
        }

        [ParseFieldName("countAfter")]
        public int countAfter
        {
            get { return GetProperty<int>("countAfter"); }
            set { SetProperty<int>(value, "countAfter"); }
        }

        [ParseFieldName("price")]
        public int price
        {
            // A plain int; no field in this record says what the price was paid in.
            get { return GetProperty<int>("price"); }
            set { SetProperty<int>(value, "price"); }
        }

        [ParseFieldName("moneyBefore")]
        public int moneyBefore
        {
            get { return GetProperty<int>("moneyBefore"); }
            set { SetProperty<int>(value, "moneyBefore"); }
        }

        /// <summary>
        /// The property is named priceCountAfter but reads and writes the stored "moneyAfter" key,
        /// so code must use this name to reach that field.
        /// </summary>
        [ParseFieldName("moneyAfter")]
        public int priceCountAfter
        {
            get { return GetProperty<int>("moneyAfter"); }
            set { SetProperty<int>(value, "moneyAfter"); }
        }

    }
}
