// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// Cloud functions, answered in process by functions that the game-server stand-in registers.
    /// </summary>
    public static class ParseCloud
    {
        private static readonly object functionsLock = new object();
        private static readonly Dictionary<string, Func<IDictionary<string, object>, object>> functions =
            new Dictionary<string, Func<IDictionary<string, object>, object>>();

        /// <summary>
        /// Registers (or replaces) the function answering calls to name.
        /// </summary>
        public static void RegisterFunction(string name, Func<IDictionary<string, object>, object> function)
        {
            if (name == null || function == null)
            {
                throw new ArgumentNullException(name == null ? "name" : "function");
            }
            lock (functionsLock)
            {
                functions[name] = function;
            }
        }

        /// <summary>
        /// Runs the registered function at once and returns its finished task; what the caller
        /// continues with it runs later, on the caller's task scheduler, as after a remote call.
        /// The function gets a copy of the parameters (an empty dictionary for null) and its result is
        /// converted to T. An unknown name or an exception thrown by the function faults the task.
        /// </summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            Func<IDictionary<string, object>, object> function = null;
            lock (functionsLock)
            {
                if (name != null)
                {
                    functions.TryGetValue(name, out function);
                }
            }
            if (function == null)
            {
                return Task.FromException<T>(new ParseException("No cloud function named \"" + name + "\"."));
            }
            var arguments = parameters == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(parameters);
            try
            {
                return Task.FromResult(ParseObject.ConvertValue<T>(function(arguments)));
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }
    }
}
