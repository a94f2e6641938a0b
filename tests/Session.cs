/*
 * What the tests share: the stand-in server with its events reached as the COM runtime reaches
 * them, and a recorder with one handler for each of the 13 events.
 */
namespace BriroNo.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using BriroNo.Stubs;
    using Xunit;

    internal sealed class Session : IDisposable
    {
        public readonly DataLoggerStandIn Server;
        public readonly _IDataLoggerEvents_Event Events;
        public readonly Recorder Recorder = new Recorder();

        /// <summary>
        /// Builds the server, wraps it in an event provider and subscribes the recorder, so events
        /// raised from here on are recorded; the provider must exist before the recorder can
        /// subscribe to it.
        /// </summary>
        public Session(string host = "localhost", DateTime? clock = null)
        {
            // A null clock falls back to the current local time, so tests that pass no clock get a
            // server started at construction time.
            Server = new DataLoggerStandIn(host, new[] { "Public", "Status" }, clock ?? DateTime.Now);
            Events = CreateEvents(Server);
            Recorder.Subscribe(Events);
        }

        /// <summary>
        /// Creates the provider that the ComEventInterface attribute names, with the server object.
        /// </summary>
        public static _IDataLoggerEvents_Event CreateEvents(object server)
        {
            // If the interface lacks the attribute, GetCustomAttribute returns null and the next
            // line throws a NullReferenceException.
            ComEventInterfaceAttribute attribute = typeof(_IDataLoggerEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
            // Finds the provider through the attribute's EventProvider type rather than naming it
            // directly, and includes NonPublic so a constructor that isn't public is still found;
            // the server is the constructor's single argument.
            return (_IDataLoggerEvents_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { server }, null);
        }

        /// <summary>
        /// How many sinks the provider holds advised.
        /// </summary>
        public int SinkCount
        {
            // Reads the provider's private sink list by reflection and counts its entries, so a
            // test can see the count change as handlers are added or removed; if the field is
            // absent, GetValue on a null FieldInfo throws.
            get { return ((ArrayList)Events.GetType().GetField("m_aEventSinkHelpers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Events)).Count; }
        }

        /// <summary>
        /// Disposes only the event provider; the server and the recorder are left as they are.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)Events).Dispose();
        }
    }

    /// <summary>
    /// Each handler appends the event name followed by its arguments to one blocking queue, and
    /// Next takes them back in arrival order.
    /// </summary>
    internal sealed class Recorder
    {
        /// <summary>
        /// Bounds each wait in Next, so a test whose expected event never arrives fails after 30
        /// seconds.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// The default backing store is a concurrent FIFO queue, so events raised on other threads
        /// are recorded safely and in order.
        /// </summary>
        private readonly BlockingCollection<object[]> m_calls = new BlockingCollection<object[]>();
        /// <summary>
        /// Kept in fields so Unsubscribe can remove the very delegates Subscribe added; a new
        /// lambda would not be equal to them and so would not be removed.
        /// </summary>
        private readonly _IDataLoggerEvents_onClockCompleteEventHandler m_onClockComplete;
        private readonly _IDataLoggerEvents_onLoggerConnectFailureEventHandler m_onLoggerConnectFailure;
        private readonly _IDataLoggerEvents_onLoggerConnectStartedEventHandler m_onLoggerConnectStarted;
        private readonly _IDataLoggerEvents_onManualPollCompleteEventHandler m_onManualPollComplete;
        private readonly _IDataLoggerEvents_onProgramCompiledEventHandler m_onProgramCompiled;
        private readonly _IDataLoggerEvents_onProgramReceiveCompleteEventHandler m_onProgramReceiveComplete;
        private readonly _IDataLoggerEvents_onProgramReceiveProgressEventHandler m_onProgramReceiveProgress;
        private readonly _IDataLoggerEvents_onProgramSendCompleteEventHandler m_onProgramSendComplete;
        private readonly _IDataLoggerEvents_onProgramSendProgressEventHandler m_onProgramSendProgress;
        private readonly _IDataLoggerEvents_onProgramSentEventHandler m_onProgramSent;
        private readonly _IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler m_onSelectiveManualPollComplete;
        private readonly _IDataLoggerEvents_onServerConnectFailureEventHandler m_onServerConnectFailure;
        private readonly _IDataLoggerEvents_onServerConnectStartedEventHandler m_onServerConnectStarted;

        public Recorder()
        {
            // Arguments are boxed in signature order after the name; onProgramSendProgress(100,
            // 400), for example, records ["onProgramSendProgress", 100, 400].
            m_onClockComplete = (successful, response_code, current_date) => Add("onClockComplete", successful, response_code, current_date);
            m_onLoggerConnectFailure = fail_code => Add("onLoggerConnectFailure", fail_code);
            // Events with no arguments record a one-element array, so Next returns an empty array
            // for them.
            m_onLoggerConnectStarted = () => Add("onLoggerConnectStarted");
            m_onManualPollComplete = (successful, response_code) => Add("onManualPollComplete", successful, response_code);
            m_onProgramCompiled = () => Add("onProgramCompiled");
            m_onProgramReceiveComplete = (successful, response_code) => Add("onProgramReceiveComplete", successful, response_code);
            m_onProgramReceiveProgress = received_bytes => Add("onProgramReceiveProgress", received_bytes);
            m_onProgramSendComplete = (successful, response_code, compile_result) => Add("onProgramSendComplete", successful, response_code, compile_result);
            m_onProgramSendProgress = (sent_bytes, total_bytes) => Add("onProgramSendProgress", sent_bytes, total_bytes);
            m_onProgramSent = () => Add("onProgramSent");
            m_onSelectiveManualPollComplete = (successful, response_code) => Add("onSelectiveManualPollComplete", successful, response_code);
            m_onServerConnectFailure = failure_code => Add("onServerConnectFailure", failure_code);
            m_onServerConnectStarted = () => Add("onServerConnectStarted");
        }

        /// <summary>
        /// Counts recorded events that Next has not yet taken.
        /// </summary>
        public int Count
        {
            get { return m_calls.Count; }
        }

        /// <summary>
        /// Each += here adds the handler again, so calling Subscribe a second time adds a second
        /// copy of every handler.
        /// </summary>
        public void Subscribe(_IDataLoggerEvents_Event events)
        {
            events.onClockComplete += m_onClockComplete;
            events.onLoggerConnectFailure += m_onLoggerConnectFailure;
            events.onLoggerConnectStarted += m_onLoggerConnectStarted;
            events.onManualPollComplete += m_onManualPollComplete;
            events.onProgramCompiled += m_onProgramCompiled;
            events.onProgramReceiveComplete += m_onProgramReceiveComplete;
            events.onProgramReceiveProgress += m_onProgramReceiveProgress;
            events.onProgramSendComplete += m_onProgramSendComplete;
            events.onProgramSendProgress += m_onProgramSendProgress;
            events.onProgramSent += m_onProgramSent;
            events.onSelectiveManualPollComplete += m_onSelectiveManualPollComplete;
            events.onServerConnectFailure += m_onServerConnectFailure;
            events.onServerConnectStarted += m_onServerConnectStarted;
        }

        public void Unsubscribe(_IDataLoggerEvents_Event events)
        {
            events.onClockComplete -= m_onClockComplete;
            events.onLoggerConnectFailure -= m_onLoggerConnectFailure;
            events.onLoggerConnectStarted -= m_onLoggerConnectStarted;
            events.onManualPollComplete -= m_onManualPollComplete;
            events.onProgramCompiled -= m_onProgramCompiled;
            events.onProgramReceiveComplete -= m_onProgramReceiveComplete;
            events.onProgramReceiveProgress -= m_onProgramReceiveProgress;
            events.onProgramSendComplete -= m_onProgramSendComplete;
            events.onProgramSendProgress -= m_onProgramSendProgress;
            events.onProgramSent -= m_onProgramSent;
            events.onSelectiveManualPollComplete -= m_onSelectiveManualPollComplete;
            events.onServerConnectFailure -= m_onServerConnectFailure;
            events.onServerConnectStarted -= m_onServerConnectStarted;
        }

        /// <summary>
        /// Waits for the next event, asserts its name and returns its arguments.
        /// </summary>
        public object[] Next(string name)
        {
            // TryTake blocks until an event arrives or Timeout passes; on timeout the assertion
            // throws before the null call is used.
            Assert.True(m_calls.TryTake(out object[] call, Timeout), "no event; expected " + name);
            // The event is taken off the queue before its name is checked, so a mismatch both
            // consumes the event and fails the test.
            Assert.Equal(name, call[0]);
            // The range copies everything after the name into a new array;
            // ["onManualPollComplete", true, 0] yields [true, 0].
            return call[1..];
        }

        private void Add(params object[] call)
        {
            // The collection has no bound, so Add never blocks the thread raising the event.
            m_calls.Add(call);
        }
    }
}
