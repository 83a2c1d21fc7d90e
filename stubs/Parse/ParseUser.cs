// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
namespace Parse
{
    /// <summary>
    /// A user of the "_User" class. There is no password or session here: the game-server stand-in signs
    /// a user in with SetCurrentUser.
    /// </summary>
    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        private static readonly object currentLock = new object();
        private static ParseUser currentUser;

        public string Username
        {
            get { return GetProperty<string>("username"); }
            set { SetProperty<string>(value, "username"); }
        }

        /// <summary>
        /// The signed-in user (the very instance given to SetCurrentUser), or null.
        /// </summary>
        public static ParseUser CurrentUser
        {
            get
            {
                lock (currentLock)
                {
                    return currentUser;
                }
            }
        }

        /// <summary>
        /// Signs the user in; null signs out.
        /// </summary>
        public static void SetCurrentUser(ParseUser user)
        {
            lock (currentLock)
            {
                currentUser = user;
            }
        }
    }
}
