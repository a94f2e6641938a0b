/*
 * The event provider's own rules for adding, removing and disposing handlers.
 */
namespace BriroNo.Tests
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Xunit;

    public class EventProviderTests
    {
        [Fact]
        public void RemovedHandlerIsCalledNoMoreWhileOthersStay()
        {
            using Session session = new Session();
            int calls = 0;
            // Interlocked is used because the server raises its events on a background task while
            // the test thread reads the count.
            _IDataLoggerEvents_onServerConnectStartedEventHandler removed = () => Interlocked.Increment(ref calls);
            session.Events.onServerConnectStarted += removed;
            // The probe subscribes after the handler, so its sink gets a later cookie. The server
            // calls sinks one after another in cookie order on one task, so once the probe has the
            // event, every earlier sink has had it too.
            Recorder probe = new Recorder();
            probe.Subscribe(session.Events);
            session.Events.onServerConnectStarted -= removed;
            session.Server.serverConnect();
            probe.Next("onServerConnectStarted");
            Assert.Equal(0, calls);
        }

        [Fact]
        public void HandlerAddedTwiceNeedsTwoRemoves()
        {
            using Session session = new Session();
            int calls = 0;
            _IDataLoggerEvents_onServerConnectStartedEventHandler handler = () => Interlocked.Increment(ref calls);
            // Added twice and removed once, one registration remains, so the first connect makes
            // the count 1.
            session.Events.onServerConnectStarted += handler;
            session.Events.onServerConnectStarted += handler;
            session.Events.onServerConnectStarted -= handler;
            Recorder probe = new Recorder();
            probe.Subscribe(session.Events);
            session.Server.serverConnect();
            probe.Next("onServerConnectStarted");
            Assert.Equal(1, calls);
            session.Events.onServerConnectStarted -= handler;
            // Disconnect first, because the server refuses a second connect while connected. The
            // count staying at 1 shows that the second remove took the last registration.
            session.Server.serverDisconnect();
            session.Server.serverConnect();
            probe.Next("onServerConnectStarted");
            Assert.Equal(1, calls);
        }

        [Fact]
        public void RemovingAHandlerNeverAddedChangesNothing()
        {
            _IDataLoggerEvents_onServerConnectStartedEventHandler never = () => { };
            // A provider that never had a handler must accept a remove without throwing.
            Session.CreateEvents(new Stubs.DataLoggerStandIn("localhost", new string[0], default)).onServerConnectStarted -= never;
            using Session session = new Session();
            session.Events.onServerConnectStarted -= never;
            // The thirteen sinks belong to the session's own recorder, one per event; removing an
            // unknown handler left them as they were.
            Assert.Equal(13, session.SinkCount);
            session.Server.serverConnect();
            session.Recorder.Next("onServerConnectStarted");
        }

        [Fact]
        public void DisposeUnadvisesEverySink()
        {
            using Session session = new Session();
            // Disposed by hand here and again by the using block, so a second dispose must be
            // harmless.
            session.Dispose();
            Recorder probe = new Recorder();
            probe.Subscribe(session.Events);
            session.Server.serverConnect();
            probe.Next("onServerConnectStarted");
            Assert.Equal(0, session.Recorder.Count);
        }

        [Fact]
        public void FinalizerUnadvisesWhatDisposeDidNot()
        {
            Stubs.DataLoggerStandIn server = new Stubs.DataLoggerStandIn("localhost", new string[0], default);
            int calls = 0;
            // NoInlining keeps the provider that AddAndDrop creates inside AddAndDrop's own frame,
            // so nothing holds it once the call returns. Collect and WaitForPendingFinalizers then
            // run its finalizer, which unadvises the sink.
            AddAndDrop(server, () => Interlocked.Increment(ref calls));
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Recorder probe = new Recorder();
            probe.Subscribe(Session.CreateEvents(server));
            server.serverConnect();
            probe.Next("onServerConnectStarted");
            // A fresh provider on the same server sees the event while the dropped handler does
            // not, so its sink really was unadvised.
            Assert.Equal(0, calls);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddAndDrop(object server, _IDataLoggerEvents_onServerConnectStartedEventHandler handler)
        {
            Session.CreateEvents(server).onServerConnectStarted += handler;
        }
    }
}
