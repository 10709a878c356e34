/*
 * Invokes each delegate in a multicast invocation list in turn through DynamicInvoke, so handlers
 * of any signature can be called with a loose argument array. The cancelable variants add the
 * CancelEventArgs, after an optional sender, to the end of the caller's arguments. They stop at
 * the first handler that sets Cancel and report whether one did. A handler that throws ends the
 * loop, because ProcessException rethrows the failure, so later handlers do not run.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class EventExtension
    {
        public static void RaiseEvent(this Delegate handlers, params object[] param)
        {
            // A null delegate means there are no subscribers, so nothing is invoked.
            if (handlers == null)
            {
                return;
            }

            foreach (var handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(param);
                }
                catch (Exception e)
                {
                    ProcessException(handler, e);
                }
            }
        }

        public static bool RaiseCancelableEvent(this Delegate handlers, CancelEventArgs eventArgs, params object[] param)
        {
            if (handlers == null)
            {
                return false;
            }

            foreach (var handler in handlers.GetInvocationList())
            {
                try
                {
                    // The list is rebuilt from the original param array for each handler, so
                    // eventArgs is appended once per call rather than piling up. With param {a,
                    // b}, every handler receives (a, b, eventArgs), so its signature must take the
                    // event args last.
                    var paramsList = param.ToList();
                    paramsList.Add(eventArgs);
                    handler.DynamicInvoke(paramsList.ToArray());

                    // Checked after each handler, so the handlers after the one that set Cancel
                    // are skipped and true is returned.
                    if (eventArgs.Cancel)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    ProcessException(handler, e);
                }
            }

            return false;
        }

        public static bool RaiseCancelableEvent(this Delegate handlers, object sender, CancelEventArgs eventArgs, params object[] param)
        {
            if (handlers == null)
            {
                return false;
            }

            foreach (var handler in handlers.GetInvocationList())
            {
                try
                {
                    var paramsList = param.ToList();
                    // The sender goes after the extra arguments, not first: param {x} is passed as
                    // (x, sender, eventArgs).
                    paramsList.Add(sender);
                    paramsList.Add(eventArgs);
                    handler.DynamicInvoke(paramsList.ToArray());

                    if (eventArgs.Cancel)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    ProcessException(handler, e);
                }
            }

            return false;
        }

        /// <summary>
        /// Never returns normally; its throw leaves the calling raise method partway through the
        /// invocation list.
        /// </summary>
        private static void ProcessException(Delegate handler, Exception e)
        {
            // DynamicInvoke wraps the handler's exception in a TargetInvocationException. The
            // message names the handler's own exception type, target and method, and that
            // exception is kept as the inner exception.
            var inner = (e is System.Reflection.TargetInvocationException && e.InnerException != null) ? e.InnerException : e;
            throw new Exception(String.Format("Exception \"{0}\" has been thrown by \"{1}\" extension, ({2})",
                inner.GetType().Name, handler.Target, handler.Method), inner);
        }
    }
}
