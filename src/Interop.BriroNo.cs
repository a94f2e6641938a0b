#pragma warning disable CS1591


namespace BriroNo
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DataLoggerClass
    /// </summary>
    [ComImport]
    [Guid("B6F38DEE-59CF-11D5-9C14-00E0292B32C3")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("BriroNo._IDataLoggerEvents\0\0")]
    public class DataLoggerClass : IDataLogger, DataLogger, _IDataLoggerEvents_Event
    {
        /// <summary>
        /// None of these externs has a managed body: the runtime sends each call to the COM object
        /// created from the class GUID, and a failing HRESULT from the server is thrown as a
        /// COMException. The ComSourceInterfaces string ends in a double null because it is a
        /// null-separated list of event interface names, and that list is what lets handlers
        /// connect to the server's callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void serverConnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void serverDisconnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern void manualPollCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern void manualPollStart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void clockCheckStart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void clockSetStart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void clockCancel();
        /// <summary>
        /// Both strings are marshaled as BSTRs for the duration of the call; progress and the final
        /// result for this operation use the onProgramSendProgress and onProgramSendComplete
        /// signatures.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void programSendStart([MarshalAs(UnmanagedType.BStr)] string file_name, [MarshalAs(UnmanagedType.BStr)] string program_name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void programSendCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void programReceiveStart([MarshalAs(UnmanagedType.BStr)] string fileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void programReceiveCancel();
        /// <summary>
        /// The enum crosses as its integer value, so lp_priority_high is sent as 0 and
        /// lp_priority_low as 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void loggerConnectStart(logger_priority_type priority);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void loggerConnectCancel();
        /// <summary>
        /// The table name goes to the server as a BSTR, and its outcome type has a dedicated
        /// smp_outcome_table_name_invalid member for names the station rejects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern void selectiveManualPollStart([MarshalAs(UnmanagedType.BStr)] string table_name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern void selectiveManualPollCancel();
        public virtual extern event _IDataLoggerEvents_onClockCompleteEventHandler onClockComplete;
        public virtual extern event _IDataLoggerEvents_onLoggerConnectFailureEventHandler onLoggerConnectFailure;
        public virtual extern event _IDataLoggerEvents_onLoggerConnectStartedEventHandler onLoggerConnectStarted;
        public virtual extern event _IDataLoggerEvents_onProgramReceiveCompleteEventHandler onProgramReceiveComplete;
        public virtual extern event _IDataLoggerEvents_onProgramReceiveProgressEventHandler onProgramReceiveProgress;
        public virtual extern event _IDataLoggerEvents_onProgramSendCompleteEventHandler onProgramSendComplete;
        public virtual extern event _IDataLoggerEvents_onProgramSendProgressEventHandler onProgramSendProgress;
        public virtual extern event _IDataLoggerEvents_onServerConnectFailureEventHandler onServerConnectFailure;
        public virtual extern event _IDataLoggerEvents_onServerConnectStartedEventHandler onServerConnectStarted;
        public virtual extern event _IDataLoggerEvents_onProgramSentEventHandler onProgramSent;
        public virtual extern event _IDataLoggerEvents_onProgramCompiledEventHandler onProgramCompiled;
        public virtual extern event _IDataLoggerEvents_onManualPollCompleteEventHandler onManualPollComplete;
        public virtual extern event _IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler onSelectiveManualPollComplete;
    }

    /// <summary>
    /// Failure HRESULTs a call can return, numbered upward from 0x80040200. In interop code,
    /// compare them against COMException.ErrorCode.
    /// </summary>
    public enum HRESULT_Errors
    {
        /// <summary>
        /// unchecked is required because 0x80040200 is above int.MaxValue, so the stored value
        /// wraps to -2147220992, which is the same number ErrorCode holds for this failure.
        /// </summary>
        E_ZENLELIX_BAD_HOST_OR_PORT = unchecked((int)0x80040200),
        E_ZENLELIX_ALREADY_CONNECTED = unchecked((int)0x80040201),
        E_ZENLELIX_NOT_CONNECTED = unchecked((int)0x80040202),
        E_ZENLELIX_FAIL = unchecked((int)0x80040203),
        E_ZENLELIX_BUSY = unchecked((int)0x80040204),
        E_ZENLELIX_INVALIDARG = unchecked((int)0x80040205),
    }

    #region Enums

    /// <summary>
    /// Two different success codes tell the caller which operation finished: 1 after
    /// clockCheckStart, and 2 after clockSetStart.
    /// </summary>
    public enum clock_outcome_type
    {
        co_outcome_unknown = 0,
        co_outcome_success_clock_checked = 1,
        co_outcome_success_clock_set = 2,
        co_outcome_session_failed = 3,
        co_outcome_invalid_logon = 4,
        co_outcome_server_security_blocked = 5,
        co_outcome_communication_failed = 6,
        co_outcome_communication_disabled = 7,
        co_outcome_logger_security_blocked = 8,
        co_outcome_invalid_device_name = 9,
        co_outcome_unsupported = 10,
        co_outcome_cancelled = 11,
        co_outcome_device_busy = 12,
    }

    /// <summary>
    /// Has no success member, because it only types the fail_code argument of
    /// onLoggerConnectFailure.
    /// </summary>
    public enum logger_failure_type
    {
        lf_failure_unknown = 0,
        lf_failure_unexpected = 1,
        lf_failure_connection_failed = 2,
        lf_failure_invalid_logon = 3,
        lf_failure_server_security_blocked = 4,
        lf_failure_device_name_invalid = 5,
        lf_failure_server_terminated_transaction = 6,
        lf_failure_device_does_not_support = 7,
        lf_failure_path_does_not_support = 8,
    }

    /// <summary>
    /// A lower number means a higher priority, so reordering these members would invert what the
    /// server receives.
    /// </summary>
    public enum logger_priority_type
    {
        lp_priority_high = 0,
        lp_priority_normal = 1,
        lp_priority_low = 2,
    }

    /// <summary>
    /// Its numbering differs from selective_manual_poll_outcome_type after 10: here 11 is
    /// mp_outcome_aborted, while there 11 is table_name_invalid. Casting one enum to the other by
    /// value therefore gives the wrong meaning.
    /// </summary>
    public enum manual_poll_outcome_type
    {
        mp_outcome_unknown = 0,
        mp_outcome_success = 1,
        mp_outcome_invalid_logon = 2,
        mp_outcome_server_session_failed = 3,
        mp_outcome_invalid_device_name = 4,
        mp_outcome_unsupported = 5,
        mp_outcome_server_security_blocked = 6,
        mp_outcome_logger_security_blocked = 7,
        mp_outcome_comm_failure = 8,
        mp_outcome_communication_disabled = 9,
        mp_outcome_table_defs_invalid = 10,
        mp_outcome_aborted = 11,
        mp_outcome_logger_locked = 12,
        mp_outcome_file_io_failed = 13,
        mp_outcome_no_table_defs = 14,
    }

    /// <summary>
    /// Unlike the other outcome enums, success is 0 here, so a check such as "code != 0 means done"
    /// would treat every pr_success as a failure.
    /// </summary>
    public enum prog_receive_outcome_type
    {
        pr_success = 0,
        pr_failure_unknown = 1,
        pr_failure_no_cached_file = 2,
        pr_failure_logger_communication_error = 3,
        pr_failure_disabled_communication = 4,
        pr_failure_logger_security = 5,
        pr_failure_invalid_server_logon = 6,
        pr_failure_server_connection_failure = 7,
        pr_failure_invalid_device_name = 8,
        pr_failure_cannot_open_file = 9,
        pr_failure_server_security = 10,
        pr_failure_not_supported = 11,
        pr_aborted_by_client = 12,
    }

    /// <summary>
    /// Includes ps_outcome_in_progress, so a caller cannot take every non-success code here as
    /// final.
    /// </summary>
    public enum prog_send_outcome_type
    {
        ps_outcome_unknown = 0,
        ps_outcome_success = 1,
        ps_outcome_in_progress = 2,
        ps_outcome_invalid_program_name = 3,
        ps_outcome_server_resource_error = 4,
        ps_outcome_communication_failed = 5,
        ps_outcome_communication_disabled = 6,
        ps_outcome_logger_compile_error = 7,
        ps_outcome_logger_security_failed = 8,
        ps_outcome_invalid_logon = 9,
        ps_outcome_session_failed = 10,
        ps_outcome_invalid_device_name = 11,
        ps_outcome_cannot_open_file = 12,
        ps_outcome_server_security_failed = 13,
        ps_outcome_logger_buffer_full = 14,
        ps_outcome_network_locked = 15,
        ps_outcome_aborted_by_client = 16,
        ps_outcome_table_defs_failed = 17,
    }

    public enum selective_manual_poll_outcome_type
    {
        smp_outcome_unknown = 0,
        smp_outcome_success = 1,
        smp_outcome_invalid_logon = 2,
        smp_outcome_server_session_failed = 3,
        smp_outcome_invalid_device_name = 4,
        smp_outcome_unsupported = 5,
        smp_outcome_server_security_blocked = 6,
        smp_outcome_logger_security_blocked = 7,
        smp_outcome_comm_failure = 8,
        smp_outcome_communication_disabled = 9,
        smp_outcome_table_defs_invalid = 10,
        smp_outcome_table_name_invalid = 11,
        smp_outcome_file_io_failure = 12,
    }

    /// <summary>
    /// Types the argument of onServerConnectFailure. The bad-host-or-port case also exists as an
    /// HRESULT, E_ZENLELIX_BAD_HOST_OR_PORT.
    /// </summary>
    public enum server_failure_type
    {
        server_failure_unknown = 0,
        server_failure_logon = 1,
        server_failure_session = 2,
        server_failure_unsupported = 3,
        server_failure_security = 4,
        server_failure_bad_host_or_port = 5,
    }

    #endregion

    #region Interfaces

    /// <summary>
    /// IDataLogger
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("F7D148FD-90C8-11D5-9C55-00E0292B32C3")]
    public interface IDataLogger
    {
        /// <summary>
        /// Because the interface is dual, early-bound calls use vtable slots in declaration order,
        /// not DispId order. The members are deliberately listed 20, 21, 24, 22, 11 and so on, so
        /// moving or inserting a method would call the wrong server entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void serverConnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        void serverDisconnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void manualPollCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void manualPollStart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void clockCheckStart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void clockSetStart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void clockCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        void programSendStart([MarshalAs(UnmanagedType.BStr)] string file_name, [MarshalAs(UnmanagedType.BStr)] string program_name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        void programSendCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void programReceiveStart([MarshalAs(UnmanagedType.BStr)] string fileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void programReceiveCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void loggerConnectStart(logger_priority_type priority);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void loggerConnectCancel();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        void selectiveManualPollStart([MarshalAs(UnmanagedType.BStr)] string table_name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        void selectiveManualPollCancel();
    }

    /// <summary>
    /// The server invokes this interface only through IDispatch, so each callback is matched by its
    /// DispId rather than its position. The ids skip 3 and 11, so each one must be copied exactly.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("F7D148FE-90C8-11D5-9C55-00E0292B32C3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDataLoggerEvents
    {
        /// <summary>
        /// current_date arrives as an automation DATE and is converted to a DateTime. It has no
        /// time zone information attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void onClockComplete(bool successful, clock_outcome_type response_code, System.DateTime current_date);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void onLoggerConnectFailure(logger_failure_type fail_code);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void onLoggerConnectStarted();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void onProgramReceiveComplete(bool successful, prog_receive_outcome_type response_code);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void onProgramReceiveProgress(int received_bytes);
        /// <summary>
        /// compile_result is a separate BSTR from the outcome code, so it can carry the station's
        /// compiler text alongside ps_outcome_logger_compile_error.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void onProgramSendComplete(bool successful, prog_send_outcome_type response_code, [MarshalAs(UnmanagedType.BStr)] string compile_result);
        /// <summary>
        /// Both counts are supplied on every call. A caller showing a percentage computes
        /// sent_bytes * 100 / total_bytes, for example 512 of 2048 giving 25.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void onProgramSendProgress(int sent_bytes, int total_bytes);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void onServerConnectFailure(server_failure_type failure_code);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void onServerConnectStarted();
        /// <summary>
        /// onProgramSent and onProgramCompiled take no arguments, so each one signals only that its
        /// stage was reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void onProgramSent();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void onProgramCompiled();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void onManualPollComplete(bool successful, manual_poll_outcome_type response_code);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void onSelectiveManualPollComplete(bool successful, selective_manual_poll_outcome_type response_code);
    }

    /// <summary>
    /// The coclass interface: new DataLogger() creates DataLoggerClass.
    /// </summary>
    [ComImport]
    [Guid("F7D148FD-90C8-11D5-9C55-00E0292B32C3")]
    [CoClass(typeof(DataLoggerClass))]
    public interface DataLogger : IDataLogger, _IDataLoggerEvents_Event
    {
    }

    /// <summary>
    /// The .NET events of _IDataLoggerEvents; the runtime routes += and -= to the event provider.
    /// </summary>
    [ComEventInterface(typeof(_IDataLoggerEvents), typeof(_IDataLoggerEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IDataLoggerEvents_Event
    {
        event _IDataLoggerEvents_onClockCompleteEventHandler onClockComplete;
        event _IDataLoggerEvents_onLoggerConnectFailureEventHandler onLoggerConnectFailure;
        event _IDataLoggerEvents_onLoggerConnectStartedEventHandler onLoggerConnectStarted;
        event _IDataLoggerEvents_onProgramReceiveCompleteEventHandler onProgramReceiveComplete;
        event _IDataLoggerEvents_onProgramReceiveProgressEventHandler onProgramReceiveProgress;
        event _IDataLoggerEvents_onProgramSendCompleteEventHandler onProgramSendComplete;
        event _IDataLoggerEvents_onProgramSendProgressEventHandler onProgramSendProgress;
        event _IDataLoggerEvents_onServerConnectFailureEventHandler onServerConnectFailure;
        event _IDataLoggerEvents_onServerConnectStartedEventHandler onServerConnectStarted;
        event _IDataLoggerEvents_onProgramSentEventHandler onProgramSent;
        event _IDataLoggerEvents_onProgramCompiledEventHandler onProgramCompiled;
        event _IDataLoggerEvents_onManualPollCompleteEventHandler onManualPollComplete;
        event _IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler onSelectiveManualPollComplete;
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Each delegate mirrors one _IDataLoggerEvents method parameter for parameter, and the
    /// arguments of the dispatched callback are forwarded into it. Changing a parameter type or
    /// order breaks that forwarding. ComVisible(false) keeps these delegates out of any type
    /// library exported from this assembly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onClockCompleteEventHandler(bool successful, clock_outcome_type response_code, System.DateTime current_date);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onLoggerConnectFailureEventHandler(logger_failure_type fail_code);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onLoggerConnectStartedEventHandler();

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onManualPollCompleteEventHandler(bool successful, manual_poll_outcome_type response_code);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onProgramCompiledEventHandler();

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onProgramReceiveCompleteEventHandler(bool successful, prog_receive_outcome_type response_code);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onProgramReceiveProgressEventHandler(int received_bytes);

    /// <summary>
    /// The BStr attribute is repeated here so that compile_result is marshaled the same way as in
    /// onProgramSendComplete.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onProgramSendCompleteEventHandler(bool successful, prog_send_outcome_type response_code, [MarshalAs(UnmanagedType.BStr)] string compile_result);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onProgramSendProgressEventHandler(int sent_bytes, int total_bytes);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onProgramSentEventHandler();

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler(bool successful, selective_manual_poll_outcome_type response_code);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onServerConnectFailureEventHandler(server_failure_type failure_code);

    [ComVisible(false)]
    public delegate void _IDataLoggerEvents_onServerConnectStartedEventHandler();
    
    #endregion
}
