/*
 * Extends the Parse user class, mapped to "_User", with game fields such as name, facebookId,
 * stage, money, item counts, a linked Player, connectKey and revision. The login flow fetches this
 * object and then its player, and getStageInfo starts its player list from that linked player.
 */
using Parse;

namespace Server
{
	[ParseClassName("_User")]
	public class User : ParseUser
	{
		public User()
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor, then sets facebookId locally; nothing is saved
		/// until the object is saved.
		/// </summary>
		public User(string _facebookId) : this()
		{
			facebookId = _facebookId;
		}

		[ParseFieldName("name")]
		public string name
		{
			get { return GetProperty<string>("name"); }
			set { SetProperty<string>(value, "name"); }
		}
		[ParseFieldName("facebookId")]
		public string facebookId
		{
			get { return GetProperty<string>("facebookId"); }
			set { SetProperty<string>(value, "facebookId"); }
		}
		[ParseFieldName("stage")]
		public int stage
		{
			get { return GetProperty<int>("stage"); }
			set { SetProperty<int>(value, "stage"); }
		}
		[ParseFieldName("money")]
		public int money
		{
			get { return GetProperty<int>("money"); }
			set { SetProperty<int>(value, "money"); }
		}
		[ParseFieldName("itemTime")]
		public int itemTime
		{
			// This overload returns the default of 0 when the field is absent, unlike the plain
			// integer fields.
			get { return GetProperty<int>(0,"itemTime"); }
			set { SetProperty<int>(value, "itemTime"); }
		}
		[ParseFieldName("itemRevive")]
		public int itemRevive
		{
			get { return GetProperty<int>(0,"itemRevive"); }
			set { SetProperty<int>(value, "itemRevive"); }
		}
		[ParseFieldName("player")]
		public Player player
		{
			// May be null. Login then skips the player fetch and completes after the user fetch
			// alone.
			get { return GetProperty<Player>("player"); }
			set { SetProperty<Player>(value, "player"); }
		}
		[ParseFieldName("connectKey")]
		public string connectKey
		{
			get { return GetProperty<string>("connectKey"); }
			set { SetProperty<string>(value, "connectKey"); }
		}

		[ParseFieldName("revision")]
		public int revision
		{
			get { return GetProperty<int>("revision"); }
			set { SetProperty<int>(value, "revision"); }
		}
	}
}
