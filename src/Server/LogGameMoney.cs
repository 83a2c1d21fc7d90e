/*
 * Maps a Parse "LogGameMoney" record that pairs one item change with one money change for a user
 * and a player. The reason and referenceId strings sit beside the item name, its count with before
 * and after values, the priceItem it was paid with and its price, and the money totals before and
 * after. Every accessor reads or writes the stored field whose key its attribute names.
 */
using Parse;

namespace Server
{
    [ParseClassName("LogGameMoney")]
    public class LogGameMoney : ParseObject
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
            // Nothing here ties count to countBefore and countAfter; callers set all three, and
            // the record keeps whatever values they give.
            get { return GetProperty<int>("count"); }
            set { SetProperty<int>(value, "count"); }
        }

        [ParseFieldName("countBefore")]
        public int countBefore
        {
            get { return GetProperty<int>("countBefore"); }
            set { SetProperty<int>(value, "countBefore"); }
        }

        [ParseFieldName("countAfter")]
        public int countAfter
        {
            get { return GetProperty<int>("countAfter"); }
            set { SetProperty<int>(value, "countAfter"); }
        }

        [ParseFieldName("priceItem")]
        public DataItem priceItem
        {
            // The currency is a DataItem reference rather than a string like item above, so it
            // links to another Parse record.
            get { return GetProperty<DataItem>("priceItem"); }
            set { SetProperty<DataItem>(value, "priceItem"); }
        }

        [ParseFieldName("price")]
        public int price
        {
            get { return GetProperty<int>("price"); }
            set { SetProperty<int>(value, "price"); }
        }

        [ParseFieldName("moneyBefore")]
        public int moneyBefore
        {
            // moneyBefore and moneyAfter are plain ints set by the caller; this class does not
            // derive one from the other using price.
            get { return GetProperty<int>("moneyBefore"); }
            set { SetProperty<int>(value, "moneyBefore"); }
        }

        [ParseFieldName("moneyAfter")]
        public int moneyAfter
        {
            get { return GetProperty<int>("moneyAfter"); }
            set { SetProperty<int>(value, "moneyAfter"); }
        }
    }
}
