/*
 * Declares a callback that receives a Guid id, and a two-value exit reason.
 */
using System;

namespace Torletra.COMWrappers
{
  public delegate void WrapperClosedDelegate ( Guid id );


  public enum ItemSendExitReason
  {
    ExitFast,
    Error
  }
}
