/*
 * Maps the server Score class, one record linking a player to a stage with best and running
 * totals. Stage queries filter on the "stage" and "player" keys and sort on "scoreMax", so those
 * key strings must stay in step with the server fields.
 */
using Parse;

namespace Server
{
	[ParseClassName("Score")]
	public class Score : ParseObject
	{
		public Score()
		{

		}

		/// <summary>
		/// Queries match this pointer against player objects and include it, so the player's fields
		/// arrive with the score.
		/// </summary>
		[ParseFieldName("player")]
		public Player player {
			get { return GetProperty<Player> ("player"); }
			set { SetProperty<Player> (value, "player"); }
		}
		[ParseFieldName("stage")]
		public int stage {
			get { return GetProperty<int> ("stage"); }
			set { SetProperty<int> (value, "stage"); }
		}
		/// <summary>
		/// The combined stage query orders by this field in descending order, so the highest value
		/// comes first.
		/// </summary>
		[ParseFieldName("scoreMax")]
		public int scoreMax {
			get { return GetProperty<int> ("scoreMax"); }
			set { SetProperty<int> (value, "scoreMax"); }
		}
		[ParseFieldName("bestPlayId")]
		public string bestPlayId {
			get { return GetProperty<string> ("bestPlayId"); }
			set { SetProperty<string> (value, "bestPlayId"); }
		}
		[ParseFieldName("scoreTotal")]
		public int scoreTotal {
			get { return GetProperty<int> ("scoreTotal"); }
			set { SetProperty<int> (value, "scoreTotal"); }
		}
		[ParseFieldName("countTry")]
		public int countTry {
			get { return GetProperty<int> ("countTry"); }
			set { SetProperty<int> (value, "countTry"); }
		}
		[ParseFieldName("countSuccess")]
		public int countSuccess {
			get { return GetProperty<int> ("countSuccess"); }
			set { SetProperty<int> (value, "countSuccess"); }
		}
		[ParseFieldName("countTryFirstClear")]
		public int countTryFirstClear {
			get { return GetProperty<int> ("countTryFirstClear"); }
			set { SetProperty<int> (value, "countTryFirstClear"); }
		}
		[ParseFieldName("revision")]
		public int revision {
			get { return GetProperty<int> ("revision"); }
			set { SetProperty<int> (value, "revision"); }
		}
	}
}
