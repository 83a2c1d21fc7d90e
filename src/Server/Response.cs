/*
 * Defines plain result containers that travel as event payloads. Most of them copy the given
 * sequence into a new List in the constructor, so later changes to the source do not affect them.
 * A null sequence throws in those constructors. Connect and StageInfo start with empty lists
 * instead, and an empty StageInfo is what callers receive when a score query fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;

namespace Server
{
	namespace Response
	{
		public class Connect
		{
			public List<Notice> notices = new List<Notice>();
			public string logKey;
		}

		public class StageInfo
		{
			public List<Score> scores = new List<Score>();
		}

		public class MailGet
		{
			public List<Mail> mails;
			public MailGet(IEnumerable<Mail> _mails)
			{
				mails = new List<Mail>(_mails);
			}
		}
		public class RewardGet
		{
			public List<Reward> rewards;
			public RewardGet(IEnumerable<Reward> _rewards)
			{
				rewards = new List<Reward>(_rewards);
			}
		}
		public class AchieveGet
		{
			public List<Achieve> achieves;
			public AchieveGet(IEnumerable<Achieve> _achieves)
			{
				achieves = new List<Achieve>(_achieves);
			}
		}
		public class NoticeGet
		{
			public List<Notice> notices;
			public NoticeGet(IEnumerable<Notice> _notices)
			{
				notices = new List<Notice>(_notices);
			}
		}
		public class FriendGet
		{
			public List<Friend> friends;
			public List<FBFriend> fbFriends;
			public FriendGet(IEnumerable<Friend> _friends, IEnumerable<FBFriend> _fbFriends)
			{
				friends = new List<Friend>(_friends);
				fbFriends = new List<FBFriend>(_fbFriends);
			}
		}
		public class SyncScore
		{
			public List<Score> scores;
			public SyncScore(IEnumerable<Score> _scores)
			{
				scores = new List<Score>(_scores);
			}
		}
		public class SyncCharacter
		{
			public List<Character> characters;
			public SyncCharacter(IEnumerable<Character> _characters)
			{
				characters = new List<Character>(_characters);
			}
		}
		public class Function
		{
			public string function;
			public int count;

			/// <summary>
			/// The parameterless form leaves function null and count at zero.
			/// </summary>
			public Function(){}
			public Function(string _function, int _count)
			{
				function = _function;
				count = _count;
			}
		}
	};
}
