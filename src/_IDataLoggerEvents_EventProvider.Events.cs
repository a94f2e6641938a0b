/*
 * The part of the event provider that the runtime needs beside the add_ and remove_ methods: the
 * events of _IDataLoggerEvents_Event routed to them, and the release that Dispose and the
 * finalizer run.
 */
namespace BriroNo
{
    using System;

    internal sealed partial class _IDataLoggerEvents_EventProvider
    {
        /// <summary>
        /// Every event of the interface is implemented explicitly and only forwards to the add_ or
        /// remove_ method of the same name. Handlers can therefore be attached only through an
        /// _IDataLoggerEvents_Event reference, as the example does after its cast. The thirteen
        /// events here match the thirteen sinks the tests count for one recorder.
        /// </summary>
        event _IDataLoggerEvents_onClockCompleteEventHandler _IDataLoggerEvents_Event.onClockComplete
        {
            add { add_onClockComplete(value); }
            remove { remove_onClockComplete(value); }
        }

        event _IDataLoggerEvents_onLoggerConnectFailureEventHandler _IDataLoggerEvents_Event.onLoggerConnectFailure
        {
            add { add_onLoggerConnectFailure(value); }
            remove { remove_onLoggerConnectFailure(value); }
        }

        event _IDataLoggerEvents_onLoggerConnectStartedEventHandler _IDataLoggerEvents_Event.onLoggerConnectStarted
        {
            add { add_onLoggerConnectStarted(value); }
            remove { remove_onLoggerConnectStarted(value); }
        }

        event _IDataLoggerEvents_onProgramReceiveCompleteEventHandler _IDataLoggerEvents_Event.onProgramReceiveComplete
        {
            add { add_onProgramReceiveComplete(value); }
            remove { remove_onProgramReceiveComplete(value); }
        }

        event _IDataLoggerEvents_onProgramReceiveProgressEventHandler _IDataLoggerEvents_Event.onProgramReceiveProgress
        {
            add { add_onProgramReceiveProgress(value); }
            remove { remove_onProgramReceiveProgress(value); }
        }

        event _IDataLoggerEvents_onProgramSendCompleteEventHandler _IDataLoggerEvents_Event.onProgramSendComplete
        {
            add { add_onProgramSendComplete(value); }
            remove { remove_onProgramSendComplete(value); }
        }

        event _IDataLoggerEvents_onProgramSendProgressEventHandler _IDataLoggerEvents_Event.onProgramSendProgress
        {
            add { add_onProgramSendProgress(value); }
            remove { remove_onProgramSendProgress(value); }
        }

        event _IDataLoggerEvents_onServerConnectFailureEventHandler _IDataLoggerEvents_Event.onServerConnectFailure
        {
            add { add_onServerConnectFailure(value); }
            remove { remove_onServerConnectFailure(value); }
        }

        event _IDataLoggerEvents_onServerConnectStartedEventHandler _IDataLoggerEvents_Event.onServerConnectStarted
        {
            add { add_onServerConnectStarted(value); }
            remove { remove_onServerConnectStarted(value); }
        }

        event _IDataLoggerEvents_onProgramSentEventHandler _IDataLoggerEvents_Event.onProgramSent
        {
            add { add_onProgramSent(value); }
            remove { remove_onProgramSent(value); }
        }

        event _IDataLoggerEvents_onProgramCompiledEventHandler _IDataLoggerEvents_Event.onProgramCompiled
        {
            add { add_onProgramCompiled(value); }
            remove { remove_onProgramCompiled(value); }
        }

        event _IDataLoggerEvents_onManualPollCompleteEventHandler _IDataLoggerEvents_Event.onManualPollComplete
        {
            add { add_onManualPollComplete(value); }
            remove { remove_onManualPollComplete(value); }
        }

        event _IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler _IDataLoggerEvents_Event.onSelectiveManualPollComplete
        {
            add { add_onSelectiveManualPollComplete(value); }
            remove { remove_onSelectiveManualPollComplete(value); }
        }

        /// <summary>
        /// Unadvises every sink still in the list by its cookie and releases the connection point,
        /// under the same lock as the add and remove methods. Being the finalizer's work too, it
        /// swallows any failure.
        /// </summary>
        private void ReleaseConnectionPoint()
        {
            // Monitor.Enter sets this only once the lock on this object is held, so the finally
            // releases the lock only when it was acquired, even if Enter itself fails.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // After an earlier release the finally has nulled this field, so a second call,
                // such as a second Dispose, goes straight to the finally.
                if (m_ConnectionPoint != null)
                {
                    // Each helper carries the cookie its Advise returned. If one Unadvise throws,
                    // the loop stops there, the helpers after it stay advised and the release
                    // below is skipped, because the catch absorbs the failure.
                    foreach (_IDataLoggerEvents_SinkHelper helper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // If the connection point is a managed object rather than a runtime COM
                    // object, ReleaseComObject throws; the catch absorbs that after every sink has
                    // already been unadvised.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Both fields are cleared whether or not the release worked, so later calls find
                // nothing to release.
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Runs the same release when an undisposed provider is collected, so its sinks are
        /// unadvised; the finalizer test relies on this.
        /// </summary>
        ~_IDataLoggerEvents_EventProvider()
        {
            ReleaseConnectionPoint();
        }
    }
}
