/*
 * Connects .NET event subscriptions to a COM object's connection point. Each add_ method advises a
 * new _IDataLoggerEvents_SinkHelper on the connection point found for the logger's event
 * interface. It then stores the returned cookie and the one handler on that helper and appends the
 * helper to a shared list. Each remove_ method scans that list for the first helper whose matching
 * delegate field equals the handler, unadvises it by cookie and drops it. Init looks up the
 * connection point lazily on the first add, and the last removal of any event kind releases it, so
 * the cycle can start again.
 */
namespace BriroNo
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;

    internal sealed partial class _IDataLoggerEvents_EventProvider : _IDataLoggerEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor. Init queries it for the connection point each time one is
        /// needed.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Every advised sink, of all event kinds, in subscription order. It is null until the
        /// first add and null again after the last remove, which is why each remove tests it before
        /// scanning.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means Init must run before the next Advise. The remove methods set it back to null
        /// after releasing it along with the last sink.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the event interface and starts a fresh, empty helper
        /// list. Callers run it under the lock and only while m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // Identifier of the outgoing event interface whose connection point is wanted.
            // FindConnectionPoint takes it by ref to match the COM signature.
            Guid eventInterfaceId = typeof(_IDataLoggerEvents).GUID;
            // A failing HRESULT from this call surfaces as an exception, so m_ConnectionPoint
            // stays null and the next add retries the lookup.
            m_ConnectionPointContainer.FindConnectionPoint(ref eventInterfaceId, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // The list is only created here, together with a new connection point, so every cookie
            // it holds was issued by the current m_ConnectionPoint.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Subscribes h by advising one new sink. Adding the same handler twice gives two sinks
        /// with separate cookies, and two remove calls are then needed to unadvise both.
        /// </summary>
        public void add_onClockComplete(_IDataLoggerEvents_onClockCompleteEventHandler h)
        {
            // The ref overload of Monitor.Enter sets lockTaken only once the lock is held, so the
            // finally block never calls Exit on a lock this thread does not own.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // True on the first subscription, and again after the last one was removed,
                // because remove nulls this field when it releases the connection point.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                // Advise hands the sink to the COM object and returns a cookie, which is the only
                // key remove can later use to unadvise this sink.
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onClockCompleteDelegate = h;
                // If Advise throws, the helper never reaches the list, so no remove call will try
                // to unadvise it.
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes the first sink whose onClockComplete delegate equals h. Delegate equality
        /// compares target and method, so a separately created delegate for the same method on the
        /// same object still matches. A handler that was never added changes nothing.
        /// </summary>
        public void remove_onClockComplete(_IDataLoggerEvents_onClockCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Null before the first add and after the last remove. In both cases there is
                // nothing to unadvise, so the call returns without touching COM.
                if (m_aEventSinkHelpers != null)
                {
                    // cnt is read before removal, so it still counts the sink being removed. The
                    // loop breaks right after RemoveAt, so the outdated bound is never used to
                    // index the shortened list.
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // The null test skips sinks with no onClockComplete delegate, which lets
                        // one list hold sinks of every kind.
                        if ((helper.m_onClockCompleteDelegate != null) && (helper.m_onClockCompleteDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise uses the cookie stored at add time. The helper object
                            // itself is not passed back to COM.
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // cnt == 1 means this was the only sink of any kind. Example: one
                            // onClockComplete and one onProgramSent sink give cnt 2, so removing
                            // the clock handler keeps the connection point. Removing the
                            // onProgramSent handler later sees cnt 1 and releases it.
                            if (cnt == 1)
                            {
                                // ReleaseComObject drops the runtime wrapper's reference. Nulling
                                // both fields then makes the next add of any kind run Init again,
                                // giving a fresh connection point and list.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when Unadvise or ReleaseComObject throws, so the provider is not left
                // locked.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the other add methods. The handler is attached to a new sink
        /// and is never merged into an existing one, so each subscription has its own cookie.
        /// </summary>
        public void add_onLoggerConnectFailure(_IDataLoggerEvents_onLoggerConnectFailureEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Init runs under the lock, so two threads subscribing at once cannot both look up
                // a connection point.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                // The helper holds both the cookie and the delegate before it enters the list,
                // which is all that remove needs to find and unadvise it.
                helper.m_onLoggerConnectFailureDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Only one sink is removed per call: the first in subscription order whose delegate
        /// matches. Later duplicates stay advised.
        /// </summary>
        public void remove_onLoggerConnectFailure(_IDataLoggerEvents_onLoggerConnectFailureEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onLoggerConnectFailureDelegate != null) && (helper.m_onLoggerConnectFailureDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise is called on the same connection point the sink was advised
                            // on, since the list and m_ConnectionPoint are only ever replaced
                            // together.
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Each event kind has its own add method but shares the one connection point with the
        /// rest, so a subscription here also keeps that connection point held for the other kinds.
        /// </summary>
        public void add_onLoggerConnectStarted(_IDataLoggerEvents_onLoggerConnectStartedEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onLoggerConnectStartedDelegate = h;
                // List order matters only to remove, which unadvises the earliest matching sink
                // first.
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only on the onLoggerConnectStarted delegate. A handler added through a different
        /// event is never removed here, even when it is the same delegate.
        /// </summary>
        public void remove_onLoggerConnectStarted(_IDataLoggerEvents_onLoggerConnectStartedEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    // Example: three sinks give cnt 3. If the match is at index 1, it is removed,
                    // the list shrinks to two, and the loop breaks before reading further.
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onLoggerConnectStartedDelegate != null) && (helper.m_onLoggerConnectStartedDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Taken only when the matched sink was the sole entry. Otherwise the
                            // connection point stays in use by the remaining sinks.
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes h to program receive completion by advising a new sink on which only this
        /// delegate field is assigned.
        /// </summary>
        public void add_onProgramReceiveComplete(_IDataLoggerEvents_onProgramReceiveCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The null check is repeated in every add method because any of them may be the
                // first subscription.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onProgramReceiveCompleteDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes the first sink holding an equal onProgramReceiveComplete delegate and unadvises
        /// it by its cookie. When nothing matches, all state is left unchanged.
        /// </summary>
        public void remove_onProgramReceiveComplete(_IDataLoggerEvents_onProgramReceiveCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onProgramReceiveCompleteDelegate != null) && (helper.m_onProgramReceiveCompleteDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Removing the last sink also ends the shared connection point,
                            // because no sink of any other kind is left to need it.
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to receive progress. Each subscription costs one Advise call on the COM
        /// object.
        /// </summary>
        public void add_onProgramReceiveProgress(_IDataLoggerEvents_onProgramReceiveProgressEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onProgramReceiveProgressDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removing a handler that was subscribed twice leaves the second sink advised until
        /// another call removes it.
        /// </summary>
        public void remove_onProgramReceiveProgress(_IDataLoggerEvents_onProgramReceiveProgressEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onProgramReceiveProgressDelegate != null) && (helper.m_onProgramReceiveProgressDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                // After the release, remove calls of any kind find the list null
                                // and return without touching COM until some add runs Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to send completion. The lock is held across Init and Advise, so no remove can
        /// release the connection point between the lookup and the Advise.
        /// </summary>
        public void add_onProgramSendComplete(_IDataLoggerEvents_onProgramSendCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onProgramSendCompleteDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes one matching sink. The lock makes the scan, RemoveAt and Unadvise a single step
        /// as far as other add and remove calls on this provider are concerned.
        /// </summary>
        public void remove_onProgramSendComplete(_IDataLoggerEvents_onProgramSendCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onProgramSendCompleteDelegate != null) && (helper.m_onProgramSendCompleteDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to send progress. The new sink is appended, so it is matched after any
        /// earlier sink with an equal delegate.
        /// </summary>
        public void add_onProgramSendProgress(_IDataLoggerEvents_onProgramSendProgressEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onProgramSendProgressDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Finds the first sink with an equal send-progress delegate and unadvises it by cookie.
        /// </summary>
        public void remove_onProgramSendProgress(_IDataLoggerEvents_onProgramSendProgressEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onProgramSendProgressDelegate != null) && (helper.m_onProgramSendProgressDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Example: after two send-progress subscriptions and nothing else, the
                            // first remove sees cnt 2 and keeps the connection point. The second
                            // sees cnt 1 and releases it.
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to server connection failure. The handler is stored only in the
        /// server-failure field, separate from the logger connection failure subscription.
        /// </summary>
        public void add_onServerConnectFailure(_IDataLoggerEvents_onServerConnectFailureEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onServerConnectFailureDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only sinks added through add_onServerConnectFailure.
        /// </summary>
        public void remove_onServerConnectFailure(_IDataLoggerEvents_onServerConnectFailureEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onServerConnectFailureDelegate != null) && (helper.m_onServerConnectFailureDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to server connection start by advising one new sink and recording it for
        /// later removal.
        /// </summary>
        public void add_onServerConnectStarted(_IDataLoggerEvents_onServerConnectStartedEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onServerConnectStartedDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unadvises and forgets the first sink whose server-start delegate equals h.
        /// </summary>
        public void remove_onServerConnectStarted(_IDataLoggerEvents_onServerConnectStartedEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onServerConnectStartedDelegate != null) && (helper.m_onServerConnectStartedDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to the program-sent event with its own sink and cookie.
        /// </summary>
        public void add_onProgramSent(_IDataLoggerEvents_onProgramSentEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onProgramSentDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes one matching program-sent sink, and releases the connection point when that sink
        /// was the last of any kind.
        /// </summary>
        public void remove_onProgramSent(_IDataLoggerEvents_onProgramSentEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onProgramSentDelegate != null) && (helper.m_onProgramSentDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to the compile result event. Like every add, it starts the connection point
        /// lookup if none is held.
        /// </summary>
        public void add_onProgramCompiled(_IDataLoggerEvents_onProgramCompiledEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onProgramCompiledDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes the earliest sink whose compile delegate equals h.
        /// </summary>
        public void remove_onProgramCompiled(_IDataLoggerEvents_onProgramCompiledEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onProgramCompiledDelegate != null) && (helper.m_onProgramCompiledDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to manual poll completion with a dedicated sink.
        /// </summary>
        public void add_onManualPollComplete(_IDataLoggerEvents_onManualPollCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onManualPollCompleteDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only the manual poll field, so a handler subscribed to the selective poll event
        /// is not removed here.
        /// </summary>
        public void remove_onManualPollComplete(_IDataLoggerEvents_onManualPollCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onManualPollCompleteDelegate != null) && (helper.m_onManualPollCompleteDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Subscribes to selective manual poll completion. Its sink is independent of any manual
        /// poll sink.
        /// </summary>
        public void add_onSelectiveManualPollComplete(_IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IDataLoggerEvents_SinkHelper helper = new _IDataLoggerEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_onSelectiveManualPollCompleteDelegate = h;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes the first sink with an equal selective-poll delegate. As with the other removes,
        /// a call with no match neither unadvises nor releases anything.
        /// </summary>
        public void remove_onSelectiveManualPollComplete(_IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler h)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (m_aEventSinkHelpers != null)
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        _IDataLoggerEvents_SinkHelper helper = (_IDataLoggerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((helper.m_onSelectiveManualPollCompleteDelegate != null) && (helper.m_onSelectiveManualPollCompleteDelegate.Equals(h)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (cnt == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Keeps the COM object as a connection point container. The cast queries the object for
        /// that interface and throws InvalidCastException if it does not support it. No connection
        /// point is looked up here; that waits for the first add.
        /// </summary>
        public _IDataLoggerEvents_EventProvider(Object pUnk)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer) pUnk;
        }

        /// <summary>
        /// Runs the finalizer's release directly, then GC.SuppressFinalize tells the runtime not to
        /// finalize this object again later.
        /// </summary>
        public void Dispose()
        {
            ReleaseConnectionPoint();
            System.GC.SuppressFinalize(this);
        }
    }
}
