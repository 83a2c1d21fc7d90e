/*
 * Maps the server Reward class: its owner and sender players, type, money, status, claim time and
 * revision. The status is stored as an integer and exposed as MailStatus. canClaim reads that
 * status to decide whether the reward can be claimed.
 */
using Parse;
using System;

namespace Server
{
	[ParseClassName("Reward")]
	public class Reward : ParseObject
	{
		public Reward ()
		{
		}

		[ParseFieldName("owner")]
		public Player owner {
			get { return GetProperty<Player> ("owner"); }
			set { SetProperty<Player> (value, "owner"); }
		}
		[ParseFieldName("sender")]
		public Player sender {
			get { return GetProperty<Player> ("sender"); }
			set { SetProperty<Player> (value, "sender"); }
		}
		[ParseFieldName("type")]
		public string type {
			get { return GetProperty<string> ("type"); }
			set { SetProperty<string> (value, "type"); }
		}
		[ParseFieldName("money")]
		public int money {
			get { return GetProperty<int> ("money"); }
			set { SetProperty<int> (value, "money"); }
		}
		[ParseFieldName("status")]
		public MailStatus status {
			// Any stored integer is cast to MailStatus, even one with no named member, and a value
			// written through the setter is stored as its integer value.
			get { return (MailStatus)GetProperty<int> ("status"); }
			set { SetProperty<int> ((int)value, "status"); }
		}
		[ParseFieldName("timeClaimed")]
		public DateTime timeClaimed {
			get { return GetProperty<DateTime> ("timeClaimed"); }
			set { SetProperty<DateTime> (value, "timeClaimed"); }
		}

		[ParseFieldName("revision")]
		public int revision {
			get { return GetProperty<int> ("revision"); }
			set { SetProperty<int> (value, "revision"); }
		}
		/// <summary>
		/// Only a Delivered status allows a claim, so every other status value returns false.
		/// </summary>
		public bool canClaim ()
		{
			return status == MailStatus.Delivered;
		}
	}
}
