/*
 * SynchronizationContext.Send gives back no value. These wrappers let a function with zero to
 * three arguments run synchronously on the context and return its result. Each overload keeps a
 * local that the callback assigns, then returns it once Send has finished.
 */
using System.Threading;

namespace Torletra.Extensions
{
  public static class SynchronizationContextExtensions
  {
    public static TResult Send<TResult>(this SynchronizationContext context,
      System.Func<TResult> func)
    {
      TResult returnValue = default(TResult);
      // With a null context nothing runs and default(TResult) comes back, for example null or 0.
      // Otherwise Send blocks until the callback has set returnValue.
      context?.Send((_) => returnValue = func(), null);
      return returnValue;
    }

    public static TResult Send<T1, TResult>(this SynchronizationContext context,
      System.Func<T1, TResult> func,
      T1 arg1)
    {
      TResult returnValue = default(TResult);
      context?.Send((_) => returnValue = func(arg1), null);
      return returnValue;
    }

    public static TResult Send<T1, T2, TResult>(this SynchronizationContext context,
      System.Func<T1, T2, TResult> func,
      T1 arg1, T2 arg2)
    {
      TResult returnValue = default(TResult);
      context?.Send((_) => returnValue = func(arg1, arg2), null);
      return returnValue;
    }

    public static TResult Send<T1, T2, T3, TResult>(this SynchronizationContext context,
      System.Func<T1, T2, T3, TResult> func,
      T1 arg1, T2 arg2, T3 arg3)
    {
      TResult returnValue = default(TResult);
      context?.Send((_) => returnValue = func(arg1, arg2, arg3), null);
      return returnValue;
    }
  }
}
