/*
 * Maps a Parse "LogConnect" record that ties a User to an ip string; both accessors read or write
 * the stored field under their attribute's key.
 */
using Parse;

namespace Server
{
    [ParseClassName("LogConnect")]
    public class LogConnect : ParseObject
    {
        [ParseFieldName("user")]
        public User user
        {
            get { return GetProperty<User>("user"); }
            set { SetProperty<User>(value, "user"); }
        }

        [ParseFieldName("ip")]
        public string ip
        {
            get { return GetProperty<string>("ip"); }
            set { SetProperty<string>(value, "ip"); }
        }
    }
}
