using System;
using System.Windows.Forms;

namespace Torletra.Helpers {


    /// <summary>
    /// Extension methods that turn a delegate into one that never throws. Any failure in the
    /// wrapped call is dropped. Wrapped actions do nothing on failure, and wrapped functions return
    /// default(TResult).
    /// </summary>
    public static class SafeDelegate {

        /// <summary>
        /// Wraps an action with a try-catch block.
        /// </summary>
        /// <param name="action">The action to wrap.</param>
        /// <returns>An Action object with a wrapped action internally.</returns>
        public static Action Wrap(this Action action) {

            // The delegate is only captured here and is not checked for null. Invoking a null
            // delegate later raises a NullReferenceException inside the try block, and that is
            // swallowed like any other failure.
            return new Action(
                () => {

                    // A bare catch also takes exceptions that do not derive from Exception, so
                    // nothing escapes to whatever invokes the wrapper, such as an event source.
                    try {
                        action.Invoke();
                    }
                    catch { }
                }
            );
        }


        /// <summary>
        /// Wraps an action with a try-catch block.
        /// </summary>
        /// <param name="action">The action to wrap.</param>
        /// <returns>An Action object with a wrapped action internally.</returns>
        public static Action<T1> Wrap<T1>(this Action<T1> action) {

            return new Action<T1>(
                (param1) => {

                    try {
                        action.Invoke(param1);
                    }
                    catch { }
                }
            );
        }


        /// <summary>
        /// Wraps an action with a try-catch block.
        /// </summary>
        /// <param name="action">The action to wrap.</param>
        /// <returns>An Action object with a wrapped action internally.</returns>
        public static Action<T1, T2> Wrap<T1, T2>(this Action<T1, T2> action) {

            return new Action<T1, T2>(
                (param1, param2) => {

                    try {
                        action.Invoke(param1, param2);
                    }
                    catch { }
                }
            );
        }


        /// <summary>
        /// Wraps an action with a try-catch block.
        /// </summary>
        /// <param name="action">The action to wrap.</param>
        /// <returns>An Action object with a wrapped action internally.</returns>
        public static Action<T1, T2, T3> Wrap<T1, T2, T3>(this Action<T1, T2, T3> action) {

            return new Action<T1, T2, T3>(
                (param1, param2, param3) => {

                    try {
                        action.Invoke(param1, param2, param3);
                    }
                    catch { }
                }
            );
        }


        /// <summary>
        /// Wraps a function with a try-catch block.
        /// </summary>
        /// <typeparam name="TResult">The result of the function.</typeparam>
        /// <param name="func">The function to wrap.</param>
        /// <returns>A Func object with a wrapped function internally.</returns>
        public static Func<TResult> Wrap<TResult>(this Func<TResult> func) {

            return new Func<TResult>(
                () => {

                    try {
                        return func.Invoke();
                    }
                    catch {
                        // For reference types the default is null, and for value types it is zero
                        // or false. A caller cannot tell a failed call from a real null, 0 or
                        // false result.
                        return default(TResult);
                    }

                }
            );
        }


        /// <summary>
        /// Wraps a function with a try-catch block.
        /// </summary>
        /// <typeparam name="TResult">The result of the function.</typeparam>
        /// <param name="func">The function to wrap.</param>
        /// <returns>A Func object with a wrapped function internally.</returns>
        public static Func<T1, TResult> Wrap<T1, TResult>(this Func<T1, TResult> func) {

            return new Func<T1, TResult>(
                (param1) => {

                    try {
                        return func.Invoke(param1);
                    }
                    catch {
                        // The same default rule applies. For example, a wrapped Func<string, int>
                        // that throws yields 0.
                        return default(TResult);
                    }
                }
            );
        }


        /// <summary>
        /// Wraps a function with a try-catch block.
        /// </summary>
        /// <typeparam name="TResult">The result of the function.</typeparam>
        /// <param name="func">The function to wrap.</param>
        /// <returns>A Func object with a wrapped function internally.</returns>
        public static Func<T1, T2, T3, TResult> Wrap<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> func) {

            return new Func<T1, T2, T3, TResult>(
                (param1, param2, param3) => {

                    try {
                        return func.Invoke(param1, param2, param3);
                    }
                    catch {
                        // The arguments are passed through unchanged. A failure from any of the
                        // three arguments' use inside the function gives the same default.
                        return default(TResult);
                    }
                }
            );
        }


        /// <summary>
        /// Wraps a function with a try-catch block.
        /// </summary>
        /// <typeparam name="TResult">The result of the function.</typeparam>
        /// <param name="func">The function to wrap.</param>
        /// <returns>A Func object with a wrapped function internally.</returns>
        public static Func<T1, T2, T3, T4, TResult> Wrap<T1, T2, T3, T4, TResult>(this Func<T1, T2, T3, T4, TResult> func) {

            // This is the widest Func overload here. Four arguments are forwarded in order, and
            // any failure gives default(TResult).
            return new Func<T1, T2, T3, T4, TResult>(
                (param1, param2, param3, param4) => {

                    try {
                        return func.Invoke(param1, param2, param3, param4);
                    }
                    catch {
                        return default(TResult);
                    }
                }
            );
        }
    }
}
