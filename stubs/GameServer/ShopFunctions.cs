// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;

namespace GameServer
{
    /// <summary>
    /// Gems and items: the catalogue, gems bought with real money (after the store's receipt
    /// check), items and functions bought with gems, items used, and gems for watched ads. Every
    /// change of gems or items is logged (LogGameMoney, LogItem).
    /// </summary>
    internal static class ShopFunctions
    {
        public static void Register()
        {
            Server.Register("getShopItems", GetShopItems);
            Server.Register("purchaseCash", PurchaseCash);
            Server.Register("purchaseItem", PurchaseItem);
            Server.Register("purchaseFunction", PurchaseFunction);
            Server.Register("useItem", UseItem);
            Server.Register("checkAd", CheckAd);
            Server.Register("playAd", PlayAd);
        }

        /// <summary>
        /// The catalogue rows: "shopItems", "funcItems", "cashItems", each by category, then count.
        /// </summary>
        private static Dictionary<string, object> GetShopItems(IDictionary<string, object> parameters)
        {
            Dictionary<string, object> reply = Reply.Ok();
            reply["shopItems"] = Catalogue("DataShopItem");
            reply["funcItems"] = Catalogue("DataFuncItem");
            reply["cashItems"] = Catalogue("DataCashItem");
            return reply;
        }

        /// <summary>
        /// {store, transactionId, payload} of a store receipt, or {productId}: gems bought with real
        /// money. The receipt is checked with the store (Billing); a transaction is granted once
        /// ("AlreadyPurchased"). Gives the count of the paid DataCashItem, keeps a Purchase row and
        /// answers "productId" and "money".
        /// </summary>
        private static Dictionary<string, object> PurchaseCash(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            ParseObject player = Records.PlayerOf(user);
            string transactionId = Records.Text(parameters, "transactionId");
            if (!string.IsNullOrEmpty(transactionId)
                && Records.First("Purchase", row => Records.Text(row, "transactionId") == transactionId) != null)
            {
                throw new Refusal("AlreadyPurchased");
            }
            string product = Billing.Check(Records.Text(parameters, "store"), transactionId,
                Records.Text(parameters, "payload"), Records.Text(parameters, "productId"));
            ParseObject cashItem = Item("DataCashItem", product);

            ParseObject purchase = Records.Create("Purchase");
            purchase["user"] = user;
            purchase["player"] = player;
            purchase["status"] = "complete";
            purchase["cashItem"] = cashItem;
            purchase["transactionId"] = transactionId;
            purchase["timeComplete"] = DateTime.UtcNow;
            purchase.SaveAsync();
            int money = Records.GiveMoney(user, Records.Int(cashItem, "count"), "purchaseCash", purchase.ObjectId, product);

            Dictionary<string, object> reply = Reply.Ok();
            reply["productId"] = product;
            reply["money"] = money;
            return reply;
        }

        /// <summary>
        /// {dataId}: buys the DataShopItem with gems ("MoneyNotEnough" when short) and adds its
        /// revive and time counts to the user's items.
        /// </summary>
        private static Dictionary<string, object> PurchaseItem(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            Records.PlayerOf(user);
            string dataId = Records.Text(parameters, "dataId");
            ParseObject item = Item("DataShopItem", dataId);
            int money = Records.TakeMoney(user, Records.Int(item, "price"), "purchaseItem", item.ObjectId, dataId, 1);
            if (Records.Int(item, "countRevive") > 0)
            {
                Records.ChangeItem(user, "itemRevive", Records.Int(item, "countRevive"), "purchaseItem", item.ObjectId);
            }
            if (Records.Int(item, "countTime") > 0)
            {
                Records.ChangeItem(user, "itemTime", Records.Int(item, "countTime"), "purchaseItem", item.ObjectId);
            }
            Dictionary<string, object> reply = Reply.Ok();
            reply["money"] = money;
            reply["itemRevive"] = Records.Int(user, "itemRevive");
            reply["itemTime"] = Records.Int(user, "itemTime");
            return reply;
        }

        /// <summary>
        /// {dataId[, count, price]}: buys count (default 1) uses of the DataFuncItem with gems. The
        /// price is the catalogue price times count, or the client's price when that is higher (the
        /// client raises it with the stage's difficulty and with each repeat in a play). Answers the
        /// item's "function" and the "count".
        /// </summary>
        private static Dictionary<string, object> PurchaseFunction(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            Records.PlayerOf(user);
            string dataId = Records.Text(parameters, "dataId");
            ParseObject item = Item("DataFuncItem", dataId);
            int count = Records.Int(parameters, "count", 1);
            if (count < 1)
            {
                throw new Refusal("InvalidCount");
            }
            int price = Math.Max(Records.Int(item, "price") * count, Records.Int(parameters, "price", 0));
            int money = Records.TakeMoney(user, price, "purchaseFunction", item.ObjectId, dataId, count);
            Dictionary<string, object> reply = Reply.Ok();
            reply["function"] = Records.Text(item, "function");
            reply["count"] = count;
            reply["money"] = money;
            return reply;
        }

        /// <summary>
        /// {type: "Revive" or "Time", count}: uses items of the user ("ItemNotEnough" when short).
        /// </summary>
        private static Dictionary<string, object> UseItem(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            Records.PlayerOf(user);
            string type = Records.Text(parameters, "type");
            string field = type == "Revive" ? "itemRevive" : type == "Time" ? "itemTime" : null;
            if (field == null)
            {
                throw new Refusal("UnknownItem");
            }
            int count = Records.Int(parameters, "count", 1);
            if (count < 1)
            {
                throw new Refusal("InvalidCount");
            }
            if (Records.Int(user, field) < count)
            {
                throw new Refusal("ItemNotEnough");
            }
            Dictionary<string, object> reply = Reply.Ok();
            reply["type"] = type;
            reply["count"] = Records.ChangeItem(user, field, -count, "useItem", null);
            return reply;
        }

        /// <summary>
        /// Whether the ad network has an ad for the player now; "NoAdAvailable" when not.
        /// </summary>
        private static Dictionary<string, object> CheckAd(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            if (!AdNetwork.CanWatch(AdsWatchedToday(user)))
            {
                throw new Refusal("NoAdAvailable");
            }
            return Reply.Ok();
        }

        /// <summary>
        /// {type}: plays an ad to the end. A "gem" ad gives the count of the ad's DataCashItem (data
        /// file ads.rewardCashItem) in gems; the client grants the other benefits (a heart, a
        /// revive), and their ads count as watched with no gems. "NoAdAvailable" when the network
        /// has none.
        /// </summary>
        private static Dictionary<string, object> PlayAd(IDictionary<string, object> parameters)
        {
            ParseUser user = Records.SessionUser();
            Records.PlayerOf(user);
            if (!AdNetwork.CanWatch(AdsWatchedToday(user)))
            {
                throw new Refusal("NoAdAvailable");
            }
            ParseObject reward = Item("DataCashItem", SeedData.AdRewardItem);
            Dictionary<string, object> reply = Reply.Ok();
            int gems = Records.Text(parameters, "type") == "gem" ? Records.Int(reward, "count") : 0;
            reply["money"] = Records.GiveMoney(user, gems, "playAd", reward.ObjectId, SeedData.AdRewardItem);
            return reply;
        }

        private static int AdsWatchedToday(ParseObject user)
        {
            DateTime today = DateTime.UtcNow.Date;
            return Records.Where("LogGameMoney", row => Records.Same(row["user"], user)
                && Records.Text(row, "reason") == "playAd"
                && row.CreatedAt.HasValue && row.CreatedAt.Value.Date == today).Count;
        }

        private static List<ParseObject> Catalogue(string className)
        {
            return Records.Where(className, row => true)
                .OrderBy(row => Records.Int(row, "category"))
                .ThenBy(row => Records.Int(row, "count"))
                .ThenBy(row => Records.Text(row, "dataId"), StringComparer.Ordinal)
                .ToList();
        }

        private static ParseObject Item(string className, string dataId)
        {
            ParseObject item = Records.First(className, row => Records.Text(row, "dataId") == dataId);
            if (item == null || string.IsNullOrEmpty(dataId))
            {
                throw new Refusal("ItemNotFound");
            }
            return item;
        }
    }
}
