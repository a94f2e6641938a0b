/*
 * A stand-in for the Windows COM data-logger server, which is not rebuilt here. One in-process
 * object plays the server and its connection point: it keeps a small logger state (host name,
 * table names, clock), answers the IDataLogger calls from that state, throws the HRESULT_Errors
 * as COMException, and reports every outcome to each advised sink, in the order they were
 * advised. Each Start answers on a background task after a short wait, so that a Cancel before it
 * ends gives the cancelled outcome.
 */
namespace BriroNo.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class DataLoggerStandIn : IDataLogger, IConnectionPointContainer, IConnectionPoint
    {
        /// <summary>
        /// How long each operation takes before it answers; a Cancel within it ends the operation.
        /// </summary>
        private static readonly TimeSpan StepTime = TimeSpan.FromMilliseconds(200);
        private const int ChunkSize = 1024;

        private readonly string m_host;
        private readonly string[] m_tables;
        private TimeSpan m_clockOffset;
        private readonly SortedDictionary<int, _IDataLoggerEvents> m_sinks = new SortedDictionary<int, _IDataLoggerEvents>();
        private int m_lastCookie;
        private bool m_connected;
        private readonly Dictionary<string, CancellationTokenSource> m_running = new Dictionary<string, CancellationTokenSource>();
        private byte[] m_program;

        /// <summary>
        /// The logger's clock runs on from clock, at the computer's pace.
        /// </summary>
        public DataLoggerStandIn(string host, string[] tables, DateTime clock)
        {
            m_host = host;
            m_tables = tables;
            m_clockOffset = clock - DateTime.Now;
        }

        private DateTime LoggerClock
        {
            get { return DateTime.Now + m_clockOffset; }
        }

        public void serverConnect()
        {
            lock (m_running)
            {
                if (m_connected)
                {
                    throw Error(HRESULT_Errors.E_ZENLELIX_ALREADY_CONNECTED);
                }
                m_connected = true;
            }
            Task.Run(() =>
            {
                try
                {
                    Dns.GetHostAddresses(m_host);
                }
                catch (SocketException)
                {
                    lock (m_running)
                    {
                        m_connected = false;
                    }
                    Raise(s => s.onServerConnectFailure(server_failure_type.server_failure_bad_host_or_port));
                    return;
                }
                Raise(s => s.onServerConnectStarted());
            });
        }

        public void serverDisconnect()
        {
            lock (m_running)
            {
                RequireConnection();
                foreach (CancellationTokenSource running in m_running.Values)
                {
                    running.Cancel();
                }
                m_connected = false;
            }
        }

        public void loggerConnectStart(logger_priority_type priority)
        {
            if (!Enum.IsDefined(priority))
            {
                throw Error(HRESULT_Errors.E_ZENLELIX_INVALIDARG);
            }
            // A lower priority waits longer for the logger.
            Start("logger", token =>
            {
                for (int i = 0; i <= (int)priority; i++)
                {
                    if (Cancelled(token))
                    {
                        return s => s.onLoggerConnectFailure(logger_failure_type.lf_failure_server_terminated_transaction);
                    }
                }
                return s => s.onLoggerConnectStarted();
            });
        }

        public void loggerConnectCancel()
        {
            Cancel("logger");
        }

        public void clockCheckStart()
        {
            Start("clock", token =>
            {
                bool cancelled = Cancelled(token);
                return s => s.onClockComplete(!cancelled, cancelled ? clock_outcome_type.co_outcome_cancelled : clock_outcome_type.co_outcome_success_clock_checked, LoggerClock);
            });
        }

        public void clockSetStart()
        {
            Start("clock", token =>
            {
                if (Cancelled(token))
                {
                    return s => s.onClockComplete(false, clock_outcome_type.co_outcome_cancelled, LoggerClock);
                }
                m_clockOffset = TimeSpan.Zero;
                return s => s.onClockComplete(true, clock_outcome_type.co_outcome_success_clock_set, LoggerClock);
            });
        }

        public void clockCancel()
        {
            Cancel("clock");
        }

        public void manualPollStart()
        {
            Start("poll", token =>
            {
                manual_poll_outcome_type outcome = Cancelled(token) ? manual_poll_outcome_type.mp_outcome_aborted
                    : m_tables.Length == 0 ? manual_poll_outcome_type.mp_outcome_no_table_defs
                    : manual_poll_outcome_type.mp_outcome_success;
                return s => s.onManualPollComplete(outcome == manual_poll_outcome_type.mp_outcome_success, outcome);
            });
        }

        public void manualPollCancel()
        {
            Cancel("poll");
        }

        /// <summary>
        /// The outcome type has no aborted member, so a cancel is reported as smp_outcome_unknown.
        /// </summary>
        public void selectiveManualPollStart(string table_name)
        {
            Start("selective poll", token =>
            {
                selective_manual_poll_outcome_type outcome = Cancelled(token) ? selective_manual_poll_outcome_type.smp_outcome_unknown
                    : !m_tables.Contains(table_name) ? selective_manual_poll_outcome_type.smp_outcome_table_name_invalid
                    : selective_manual_poll_outcome_type.smp_outcome_success;
                return s => s.onSelectiveManualPollComplete(outcome == selective_manual_poll_outcome_type.smp_outcome_success, outcome);
            });
        }

        public void selectiveManualPollCancel()
        {
            Cancel("selective poll");
        }

        /// <summary>
        /// Reads the file in chunks, reporting the real byte counts, and keeps it as the logger's
        /// program.
        /// </summary>
        public void programSendStart(string file_name, string program_name)
        {
            Start("send", token =>
            {
                MemoryStream program = new MemoryStream();
                FileStream file;
                try
                {
                    file = File.OpenRead(file_name);
                }
                catch (Exception)
                {
                    return s => s.onProgramSendComplete(false, prog_send_outcome_type.ps_outcome_cannot_open_file, "");
                }
                using (file)
                {
                    int total = (int)file.Length;
                    byte[] chunk = new byte[ChunkSize];
                    int read;
                    while (!Cancelled(token) && (read = file.Read(chunk, 0, chunk.Length)) > 0)
                    {
                        program.Write(chunk, 0, read);
                        int sent = (int)program.Length;
                        Raise(s => s.onProgramSendProgress(sent, total));
                    }
                }
                if (token.IsCancellationRequested)
                {
                    return s => s.onProgramSendComplete(false, prog_send_outcome_type.ps_outcome_aborted_by_client, "");
                }
                Raise(s => s.onProgramSent());
                m_program = program.ToArray();
                Raise(s => s.onProgramCompiled());
                return s => s.onProgramSendComplete(true, prog_send_outcome_type.ps_outcome_success, "compiled " + program_name);
            });
        }

        public void programSendCancel()
        {
            Cancel("send");
        }

        /// <summary>
        /// Writes the last program sent into fileName in chunks, reporting the bytes written.
        /// </summary>
        public void programReceiveStart(string fileName)
        {
            Start("receive", token =>
            {
                byte[] program = m_program;
                if (Cancelled(token) || program == null)
                {
                    return s => s.onProgramReceiveComplete(false, program == null ? prog_receive_outcome_type.pr_failure_no_cached_file : prog_receive_outcome_type.pr_aborted_by_client);
                }
                FileStream file;
                try
                {
                    file = File.Create(fileName);
                }
                catch (Exception)
                {
                    return s => s.onProgramReceiveComplete(false, prog_receive_outcome_type.pr_failure_cannot_open_file);
                }
                using (file)
                {
                    for (int received = 0; received < program.Length; )
                    {
                        int count = Math.Min(ChunkSize, program.Length - received);
                        file.Write(program, received, count);
                        received += count;
                        int progress = received;
                        Raise(s => s.onProgramReceiveProgress(progress));
                    }
                }
                return s => s.onProgramReceiveComplete(true, prog_receive_outcome_type.pr_success);
            });
        }

        public void programReceiveCancel()
        {
            Cancel("receive");
        }

        /// <summary>
        /// An interface id other than the events one throws ArgumentException here, where a COM
        /// connection point container returns CONNECT_E_NOCONNECTION.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IDataLoggerEvents).GUID)
            {
                throw new ArgumentException("No connection point for " + riid);
            }
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (m_sinks)
            {
                pdwCookie = ++m_lastCookie;
                // The sink is cast directly, so one lacking the events interface throws
                // InvalidCastException, where COM Advise answers CONNECT_E_CANNOTCONNECT.
                m_sinks.Add(pdwCookie, (_IDataLoggerEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (m_sinks)
            {
                // An unknown cookie is silently ignored here, where COM Unadvise returns
                // CONNECT_E_NOCONNECTION.
                m_sinks.Remove(dwCookie);
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This and the other enumeration and lookup members throw NotImplementedException. A COM
        /// connection point instead gives its interface id from GetConnectionInterface and its
        /// container from GetConnectionPointContainer.
        /// </summary>
        public void GetConnectionInterface(out Guid pIID)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            throw new NotImplementedException();
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }

        private static COMException Error(HRESULT_Errors error)
        {
            return new COMException(error.ToString(), (int)error);
        }

        private void RequireConnection()
        {
            if (!m_connected)
            {
                throw Error(HRESULT_Errors.E_ZENLELIX_NOT_CONNECTED);
            }
        }

        /// <summary>
        /// Runs work on a background task and raises the outcome it returns; a second start of the
        /// same kind while one runs is busy.
        /// </summary>
        private void Start(string kind, Func<CancellationToken, Action<_IDataLoggerEvents>> work)
        {
            CancellationTokenSource running = new CancellationTokenSource();
            lock (m_running)
            {
                RequireConnection();
                if (m_running.ContainsKey(kind))
                {
                    throw Error(HRESULT_Errors.E_ZENLELIX_BUSY);
                }
                m_running.Add(kind, running);
            }
            Task.Run(() =>
            {
                Action<_IDataLoggerEvents> outcome = work(running.Token);
                lock (m_running)
                {
                    m_running.Remove(kind);
                }
                Raise(outcome);
            });
        }

        private void Cancel(string kind)
        {
            lock (m_running)
            {
                RequireConnection();
                if (m_running.TryGetValue(kind, out CancellationTokenSource running))
                {
                    running.Cancel();
                }
            }
        }

        /// <summary>
        /// Waits one step of the operation and tells whether it was cancelled meanwhile.
        /// </summary>
        private static bool Cancelled(CancellationToken token)
        {
            return token.WaitHandle.WaitOne(StepTime);
        }

        private void Raise(Action<_IDataLoggerEvents> callback)
        {
            _IDataLoggerEvents[] sinks;
            lock (m_sinks)
            {
                sinks = m_sinks.Values.ToArray();
            }
            foreach (_IDataLoggerEvents sink in sinks)
            {
                callback(sink);
            }
        }
    }
}
