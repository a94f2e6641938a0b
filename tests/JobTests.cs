/*
 * One test for each job of the library: the call goes to the stand-in server, and its outcome
 * comes back through the library's event provider and sink helper.
 */
namespace BriroNo.Tests
{
    using System;
    using System.IO;
    using Xunit;

    public class JobTests
    {
        /// <summary>
        /// Waits for the connect event, so all its sinks have been called before a test starts its
        /// own jobs and reads their outcomes.
        /// </summary>
        private static Session Connected(DateTime? clock = null)
        {
            Session session = new Session("localhost", clock);
            session.Server.serverConnect();
            session.Recorder.Next("onServerConnectStarted");
            return session;
        }

        [Fact]
        public void ServerConnectStartsOrFailsForABadHost()
        {
            using (Session session = Connected())
            {
                session.Server.serverDisconnect();
            }
            // Names under the .invalid top-level domain are reserved and never resolve, so the
            // lookup fails and the server reports a bad host instead of a start.
            using (Session session = new Session("no-such-host.invalid"))
            {
                session.Server.serverConnect();
                Assert.Equal(new object[] { server_failure_type.server_failure_bad_host_or_port }, session.Recorder.Next("onServerConnectFailure"));
            }
        }

        [Fact]
        public void LoggerConnectStartsAndCancels()
        {
            using Session session = Connected();
            session.Server.loggerConnectStart(logger_priority_type.lp_priority_high);
            // The second start is not refused as busy: the server takes a job out of its running
            // list before raising its outcome, so by the time this event arrives the logger job is
            // gone.
            session.Recorder.Next("onLoggerConnectStarted");
            session.Server.loggerConnectStart(logger_priority_type.lp_priority_low);
            // The cancel comes right after the start, inside its first 200 ms step, so the connect
            // ends with the terminated-transaction failure.
            session.Server.loggerConnectCancel();
            Assert.Equal(new object[] { logger_failure_type.lf_failure_server_terminated_transaction }, session.Recorder.Next("onLoggerConnectFailure"));
        }

        [Fact]
        public void ClockCheckReportsTheLoggersClock()
        {
            DateTime clock = new DateTime(2000, 1, 1);
            using Session session = Connected(clock);
            session.Server.clockCheckStart();
            object[] outcome = session.Recorder.Next("onClockComplete");
            // outcome[..2] slices off the first two arguments. The date is checked on its own
            // because the logger clock runs on from the given start for as long as the test takes,
            // here allowed up to a minute.
            Assert.Equal(new object[] { true, clock_outcome_type.co_outcome_success_clock_checked }, outcome[..2]);
            Assert.InRange((DateTime)outcome[2], clock, clock.AddMinutes(1));
        }

        [Fact]
        public void ClockSetSetsTheComputersTimeAndCancels()
        {
            using Session session = Connected(new DateTime(2000, 1, 1));
            // Taken before the set, because setting zeroes the clock offset, so the reported time
            // is the computer's time at raising and must lie between before and now.
            DateTime before = DateTime.Now;
            session.Server.clockSetStart();
            object[] outcome = session.Recorder.Next("onClockComplete");
            Assert.Equal(new object[] { true, clock_outcome_type.co_outcome_success_clock_set }, outcome[..2]);
            Assert.InRange((DateTime)outcome[2], before, DateTime.Now);
            session.Server.clockCheckStart();
            // Check and set share one busy kind. The cancel lands in the check's only step, so the
            // outcome is cancelled with a false flag.
            session.Server.clockCancel();
            Assert.Equal(new object[] { false, clock_outcome_type.co_outcome_cancelled }, session.Recorder.Next("onClockComplete")[..2]);
        }

        [Fact]
        public void ManualPollSucceedsAndCancels()
        {
            using Session session = Connected();
            session.Server.manualPollStart();
            Assert.Equal(new object[] { true, manual_poll_outcome_type.mp_outcome_success }, session.Recorder.Next("onManualPollComplete"));
            session.Server.manualPollStart();
            // Cancelled within the poll's single step, which the server reports as aborted.
            session.Server.manualPollCancel();
            Assert.Equal(new object[] { false, manual_poll_outcome_type.mp_outcome_aborted }, session.Recorder.Next("onManualPollComplete"));
        }

        [Fact]
        public void SelectiveManualPollChecksTheTableNameAndCancels()
        {
            using Session session = Connected();
            session.Server.selectiveManualPollStart("Status");
            Assert.Equal(new object[] { true, selective_manual_poll_outcome_type.smp_outcome_success }, session.Recorder.Next("onSelectiveManualPollComplete"));
            // The session's tables are expected to lack the name Missing, so the job still
            // completes but gives the invalid-table outcome.
            session.Server.selectiveManualPollStart("Missing");
            Assert.Equal(new object[] { false, selective_manual_poll_outcome_type.smp_outcome_table_name_invalid }, session.Recorder.Next("onSelectiveManualPollComplete"));
            session.Server.selectiveManualPollStart("Status");
            // Cancelled in its first step; the flag is false because only smp_outcome_success
            // counts as success.
            session.Server.selectiveManualPollCancel();
            Assert.Equal(new object[] { false, selective_manual_poll_outcome_type.smp_outcome_unknown }, session.Recorder.Next("onSelectiveManualPollComplete"));
        }

        [Fact]
        public void ProgramSendReportsTheFilesBytesAndCompiles()
        {
            // 2500 bytes read in 1024-byte chunks give three progress events, 1024, 2048 and then
            // 2500, each with the file's total of 2500.
            string file = WriteProgram(2500);
            using Session session = Connected();
            session.Server.programSendStart(file, "Logger.CR1");
            Assert.Equal(new object[] { 1024, 2500 }, session.Recorder.Next("onProgramSendProgress"));
            Assert.Equal(new object[] { 2048, 2500 }, session.Recorder.Next("onProgramSendProgress"));
            Assert.Equal(new object[] { 2500, 2500 }, session.Recorder.Next("onProgramSendProgress"));
            session.Recorder.Next("onProgramSent");
            session.Recorder.Next("onProgramCompiled");
            Assert.Equal(new object[] { true, prog_send_outcome_type.ps_outcome_success, "compiled Logger.CR1" }, session.Recorder.Next("onProgramSendComplete"));
            // No file exists at that path, so the open fails before any chunk: no progress events
            // come, only the failed outcome with an empty compile result.
            session.Server.programSendStart(file + ".missing", "Logger.CR1");
            Assert.Equal(new object[] { false, prog_send_outcome_type.ps_outcome_cannot_open_file, "" }, session.Recorder.Next("onProgramSendComplete"));
            session.Server.programSendStart(file, "Logger.CR1");
            // The cancel arrives during the wait before the first read, so no chunk is sent and
            // the outcome is aborted by the client.
            session.Server.programSendCancel();
            Assert.Equal(new object[] { false, prog_send_outcome_type.ps_outcome_aborted_by_client, "" }, session.Recorder.Next("onProgramSendComplete"));
        }

        [Fact]
        public void ProgramReceiveWritesTheProgramSentAndCancels()
        {
            string file = WriteProgram(1500);
            string received = Path.GetTempFileName();
            using Session session = Connected();
            // This session's server has no program kept yet, so the receive fails at once with no
            // cached file.
            session.Server.programReceiveStart(received);
            Assert.Equal(new object[] { false, prog_receive_outcome_type.pr_failure_no_cached_file }, session.Recorder.Next("onProgramReceiveComplete"));
            session.Server.programSendStart(file, "Logger.CR1");
            // 1500 bytes are sent as two chunks, so two progress events are read off before the
            // send completes.
            session.Recorder.Next("onProgramSendProgress");
            session.Recorder.Next("onProgramSendProgress");
            session.Recorder.Next("onProgramSent");
            session.Recorder.Next("onProgramCompiled");
            session.Recorder.Next("onProgramSendComplete");
            session.Server.programReceiveStart(received);
            // The copy is written in chunks of 1024 and 476 bytes, reported as the running totals
            // 1024 and 1500.
            Assert.Equal(new object[] { 1024 }, session.Recorder.Next("onProgramReceiveProgress"));
            Assert.Equal(new object[] { 1500 }, session.Recorder.Next("onProgramReceiveProgress"));
            Assert.Equal(new object[] { true, prog_receive_outcome_type.pr_success }, session.Recorder.Next("onProgramReceiveComplete"));
            // The received file must equal the sent one byte for byte.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(received));
            session.Server.programReceiveStart(received);
            session.Server.programReceiveCancel();
            Assert.Equal(new object[] { false, prog_receive_outcome_type.pr_aborted_by_client }, session.Recorder.Next("onProgramReceiveComplete"));
        }

        [Fact]
        public void HandlersOfEveryEventAreAddedAndRemoved()
        {
            using Session session = new Session();
            Recorder other = new Recorder();
            other.Subscribe(session.Events);
            // Two recorders give 26 sinks, 13 each; unsubscribing the second brings the count back
            // to the session's 13.
            Assert.Equal(26, session.SinkCount);
            other.Unsubscribe(session.Events);
            Assert.Equal(13, session.SinkCount);
        }

        private static string WriteProgram(int length)
        {
            byte[] program = new byte[length];
            // Seeding with the length makes the content the same on every run for a given length.
            new Random(length).NextBytes(program);
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, program);
            return file;
        }
    }
}
