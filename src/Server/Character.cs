/*
 * Wraps a Parse "Character" record as typed properties over its stored fields: an owning player, a
 * type, a level, and three string slots for weapon, armor and skill. Every accessor goes straight
 * through GetProperty and SetProperty with the same key as its attribute.
 */
using Parse;

namespace Server
{
    [ParseClassName("Character")]
    public class Character : ParseObject
    {
        [ParseFieldName("owner")]
        public Player owner
        {
            get { return GetProperty<Player>("owner"); }
            set { SetProperty<Player>(value, "owner"); }
        }

        [ParseFieldName("type")]
        public string type
        {
            get { return GetProperty<string>("type"); }
            set { SetProperty<string>(value, "type"); }
        }

        [ParseFieldName("level")]
        public int level
        {
            get { return GetProperty<int>("level"); }
            set { SetProperty<int>(value, "level"); }
        }
        
        [ParseFieldName("weapon")]
        public string weapon
        {
            get { return GetProperty<string>("weapon"); }
            set { SetProperty<string>(value, "weapon"); }
        }

        [ParseFieldName("armor")]
        public string armor
        {
            get { return GetProperty<string>("armor"); }
            set { SetProperty<string>(value, "armor"); }
        }

        [ParseFieldName("skill")]
        public string skill
        {
            get { return GetProperty<string>("skill"); }
            set { SetProperty<string>(value, "skill"); }
        }

        [ParseFieldName("status")]
        public CharacterStatus status
        {
            // The value is stored as an int and cast in both directions. An int in the record that
            // names no CharacterStatus member comes back as an unnamed enum value instead of
            // failing.
            get { return (CharacterStatus)GetProperty<int>("status"); }
            set { SetProperty<int>((int)value, "status"); }
        }
    }
}
