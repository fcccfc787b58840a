/*
 * Creates thread wait handles: auto-reset events always start unsignalled, and manual-reset events
 * take their starting state from the caller.
 */
using System.Threading;

namespace Amib.Threading.Internal
{
   public static class EventWaitHandleFactory
   {
      public static AutoResetEvent CreateAutoResetEvent()
      {
         return new AutoResetEvent(false);
      }

      public static ManualResetEvent CreateManualResetEvent(bool initialState)
      {
         return new ManualResetEvent(initialState);
      }
   }
}
