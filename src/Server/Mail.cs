/*
 * Maps a Parse "Mail" record sent from a sender player to an owner player, with a type and a
 * status stored as ints, a claimed time and a revision number. canClaim allows a claim only while
 * the status is Delivered.
 */
using System;

using Parse;

namespace Server
{
    [ParseClassName("Mail")]
    public class Mail : ParseObject
    {
        [ParseFieldName("owner")]
        public Player owner
        {
            get { return GetProperty<Player>("owner"); }
            set { SetProperty<Player>(value, "owner"); }
        }

        [ParseFieldName("sender")]
        public Player sender
        {
            get { return GetProperty<Player>("sender"); }
            set { SetProperty<Player>(value, "sender"); }
        }

        [ParseFieldName("type")]
        public MailType type
        {
            // type and status are both kept as ints and cast to their enums in both directions.
            get { return (MailType)GetProperty<int>("type"); }
            set { SetProperty<int>((int)value, "type"); }
        }

        [ParseFieldName("status")]
        public MailStatus status
        {
            get { return (MailStatus)GetProperty<int>("status"); }
            set { SetProperty<int>((int)value, "status"); }
        }

        [ParseFieldName("timeClaimed")]
        public DateTime timeClaimed
        {
            get { return GetProperty<DateTime>("timeClaimed"); }
            set { SetProperty<DateTime>(value, "timeClaimed"); }
        }

        [ParseFieldName("revision")]
        public int revision
        {
            get { return GetProperty<int>("revision"); }
            set { SetProperty<int>(value, "revision"); }
        }

        public bool canClaim()
        {
            // Every other MailStatus value returns false.
            return status == MailStatus.Delivered;
        }
    }
}
