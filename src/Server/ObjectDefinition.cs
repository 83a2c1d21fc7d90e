/*
 * Declares two Parse-backed classes, Player and Purchase, that read and write named server fields
 * through GetProperty and SetProperty. ParseClassName ties each class to a server class and
 * ParseFieldName ties each property to its field key. Purchase refers to a User, a Player and a
 * DataCashItem. Player also exposes picture, a read-only value derived from facebookId.
 */
using Parse;
using Server;
using System;

namespace Server
{
	[ParseClassName("Player")]
	public class Player : ParseObject
	{
		/// <summary>
		/// Parse builds subclass instances through this parameterless constructor, so it must
		/// remain public.
		/// </summary>
		public Player ()
		{

		}

		[ParseFieldName("name")]
		public string name {
			get { return GetProperty<string> ("name"); }
			set { SetProperty<string> (value, "name"); }
		}

		[ParseFieldName("facebookId")]
		public string facebookId {
			get { return GetProperty<string> ("facebookId"); }
			set { SetProperty<string> (value, "facebookId"); }
		}
		[ParseFieldName("linkId")]
		public string linkId {
			get { return GetProperty<string> ("linkId"); }
			set { SetProperty<string> (value, "linkId"); }
		}
		// convenience property (no set)
		public string picture {
			get {
				// The address is built from facebookId alone and is null when facebookId is unset,
				// so callers must check for null before loading an image.
				return (facebookId == null) ? null:"https://graph.facebook.com/"+facebookId+"/picture";
			}
		}
		[ParseFieldName("stage")]
		public int stage {
			get { return GetProperty<int> ("stage"); }
			set { SetProperty<int> (value, "stage"); }
		}
		[ParseFieldName("countConnect")]
		public int countConnect {
			get { return GetProperty<int> ("countConnect"); }
			set { SetProperty<int> (value, "countConnect"); }
		}

		[ParseFieldName("countPlay")]
		public int countPlay {
			get { return GetProperty<int> ("countPlay"); }
			set { SetProperty<int> (value, "countPlay"); }
		}

		[ParseFieldName("timeConnect")]
		public DateTime timeConnect {
			get { return GetProperty<DateTime> ("timeConnect"); }
			set { SetProperty<DateTime> (value, "timeConnect"); }
		}

		[ParseFieldName("timeNoticeRead")]
		public DateTime timeNoticeRead {
			get { return GetProperty<DateTime> ("timeNoticeRead"); }
			set { SetProperty<DateTime> (value, "timeNoticeRead"); }
		}
	}
}

namespace Server
{
	[ParseClassName("Purchase")]
	public class Purchase : ParseObject
	{
		public Purchase ()
		{
		}
		
		/// <summary>
		/// The attribute name, the getter key and the setter key must all match, or reads and
		/// writes go to different fields.
		/// </summary>
		[ParseFieldName ("user")]
		public User user {
			get {
				return GetProperty<User> ("user");
			}
			set {
				SetProperty<User> (value, "user");
			}
		}

		[ParseFieldName("player")]
		public Player player {
			get { return GetProperty<Player> ("player"); }
			set { SetProperty<Player> (value, "player"); }
		}

		[ParseFieldName("status")]
		public string status {
			get { return GetProperty<string> ("status"); }
			set { SetProperty<string> (value, "status"); }
		}

		[ParseFieldName("cashItem")]
		public DataCashItem cashItem {
			get { return GetProperty<DataCashItem> ("cashItem"); }
			set { SetProperty<DataCashItem> (value, "cashItem"); }
		}

		[ParseFieldName("transactionId")]
		public string transactionId {
			get { return GetProperty<string> ("transactionId"); }
			set { SetProperty<string> (value, "transactionId"); }
		}

		[ParseFieldName("timeComplete")]
		public DateTime timeComplete {
			get { return GetProperty<DateTime> ("timeComplete"); }
			set { SetProperty<DateTime> (value, "timeComplete"); }
		}
	}
}
