/*
 * Runs the library's jobs in order against the stand-in server, printing every event:
 *   dotnet run --project example -- <table name> <program file> <file to receive into>
 * It does the COM runtime's part too: the event provider is found through the ComEventInterface
 * attribute and created with the server object.
 */
namespace BriroNo.Example
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using BriroNo.Stubs;

    public static class Program
    {
        /// <summary>
        /// Auto-reset, so each Set lets one WaitOne in Run through and then closes again. If an
        /// outcome arrives before Run reaches its wait, the event simply stays set, so the signal
        /// is not lost.
        /// </summary>
        private static readonly AutoResetEvent Outcome = new AutoResetEvent(false);

        public static void Main(string[] args)
        {
            // Missing arguments fall back in order. With none, the table is Public, the program is
            // read from program.cr1 and the received copy goes to received.cr1.
            string table = args.Length > 0 ? args[0] : "Public";
            string programFile = args.Length > 1 ? args[1] : "program.cr1";
            string receiveFile = args.Length > 2 ? args[2] : "received.cr1";
            // The server knows the tables Public and Status, so the default table polls
            // successfully. Its clock starts from the fixed date given and runs on from there.
            IDataLogger server = new DataLoggerStandIn("localhost", new[] { "Public", "Status" }, new DateTime(2000, 1, 1));
            ComEventInterfaceAttribute attribute = typeof(_IDataLoggerEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
            // The provider type is read from the attribute and built by reflection, with the
            // server as its one constructor argument; NonPublic is among the flags because the
            // provider class is internal. The result is cast to the events interface because the
            // provider implements its events explicitly.
            _IDataLoggerEvents_Event events = (_IDataLoggerEvents_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { server }, null);

            // Only the handlers that call Done end a job and release Run. The progress, sent and
            // compiled handlers just print, so Run keeps waiting through them. A connect failure
            // also counts as an outcome.
            events.onServerConnectStarted += () => Done("onServerConnectStarted");
            events.onServerConnectFailure += failure_code => Done("onServerConnectFailure " + failure_code);
            events.onLoggerConnectStarted += () => Done("onLoggerConnectStarted");
            events.onLoggerConnectFailure += fail_code => Done("onLoggerConnectFailure " + fail_code);
            events.onClockComplete += (successful, response_code, current_date) => Done("onClockComplete " + successful + " " + response_code + " " + current_date);
            events.onManualPollComplete += (successful, response_code) => Done("onManualPollComplete " + successful + " " + response_code);
            events.onSelectiveManualPollComplete += (successful, response_code) => Done("onSelectiveManualPollComplete " + successful + " " + response_code);
            events.onProgramSendProgress += (sent_bytes, total_bytes) => Console.WriteLine("onProgramSendProgress " + sent_bytes + " of " + total_bytes);
            events.onProgramSent += () => Console.WriteLine("onProgramSent");
            events.onProgramCompiled += () => Console.WriteLine("onProgramCompiled");
            events.onProgramSendComplete += (successful, response_code, compile_result) => Done("onProgramSendComplete " + successful + " " + response_code + " " + compile_result);
            events.onProgramReceiveProgress += received_bytes => Console.WriteLine("onProgramReceiveProgress " + received_bytes);
            events.onProgramReceiveComplete += (successful, response_code) => Done("onProgramReceiveComplete " + successful + " " + response_code);

            // Jobs run strictly one after another because each Run waits for its outcome. The
            // receive comes after the send, so the server has a program to hand back.
            Run("serverConnect", server.serverConnect);
            Run("loggerConnectStart", () => server.loggerConnectStart(logger_priority_type.lp_priority_normal));
            Run("clockCheckStart", server.clockCheckStart);
            Run("clockSetStart", server.clockSetStart);
            Run("manualPollStart", server.manualPollStart);
            Run("selectiveManualPollStart " + table, () => server.selectiveManualPollStart(table));
            Run("programSendStart " + programFile, () => server.programSendStart(programFile, "program"));
            Run("programReceiveStart " + receiveFile, () => server.programReceiveStart(receiveFile));
            // Disconnecting raises no event, so it is called directly rather than through Run,
            // whose wait would never end.
            Console.WriteLine("serverDisconnect");
            server.serverDisconnect();
            ((IDisposable)events).Dispose();
        }

        /// <summary>
        /// Starts one job and waits for its outcome event.
        /// </summary>
        private static void Run(string name, Action start)
        {
            Console.WriteLine(name);
            // If start throws, for example a COMException from a server call, the exception leaves
            // Main before the wait is reached.
            start();
            // Blocks until Done sets the event; if the outcome came first, the event is already
            // set and this returns at once.
            Outcome.WaitOne();
        }

        /// <summary>
        /// Runs on the server's background task that raises the event, not on Main's thread.
        /// </summary>
        private static void Done(string line)
        {
            Console.WriteLine(line);
            Outcome.Set();
        }
    }
}
