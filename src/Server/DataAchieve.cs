/*
 * Describes an achievement definition held in a Parse "DataAchieve" class: its owner, id, name, a
 * condition, a difficulty, and a reward given as a DataItem plus a count. All members are thin
 * accessors that read and write the stored field under the key in their attribute.
 */
using Parse;
using UnityEngine;

namespace Server
{
    [ParseClassName("DataAchieve")]
    public class DataAchieve : ParseObject
    {

        [ParseFieldName("owner")]
        public User owner
        {
            get { return GetProperty<User>("owner"); }
            set { SetProperty<User>(value, "owner"); }
        }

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

        [ParseFieldName("condition")]
        public object condition
        {
            // Typed as object, so callers must cast to whatever shape the stored condition has.
            // Nothing here checks that shape.
            get { return GetProperty<object>("condition"); }
            set { SetProperty<object>(value, "condition"); }
        }

        [ParseFieldName("difficulty")]
        public int difficulty
        {
            get { return GetProperty<int>("difficulty"); }
            set { SetProperty<int>(value, "difficulty"); }
        }

        [ParseFieldName("rewardItem")]
        public DataItem rewardItem
        {
            // Holds a reference to another Parse object, the reward's item entry; the amount is
            // kept separately in rewardCount.
            get { return GetProperty<DataItem>("rewardItem"); }
            set { SetProperty<DataItem>(value, "rewardItem"); }
        }

        [ParseFieldName("rewardCount")]
        public int rewardCount
        {
            get { return GetProperty<int>("rewardCount"); }
            set { SetProperty<int>(value, "rewardCount"); }
        }
    }
}
