/*
 * Implements the data logger event interface by relaying each incoming event call to a matching
 * public delegate field. Each of the thirteen event methods checks its own field and, when a
 * handler is present, invokes it with the arguments unchanged and in the same order. When the
 * field is null, the event is dropped without any effect. These fields are the only state, and the
 * constructor starts them all at null, so a handler must be stored before its event arrives for
 * that event to be seen.
 */
namespace BriroNo
{
   /// <summary>
   /// ClassInterfaceType.None stops COM from getting a generated class interface, so COM callers
   /// reach this object only through the event interface it implements; FHidden marks the type as
   /// hidden in its type library.
   /// </summary>
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
   public sealed class _IDataLoggerEvents_SinkHelper : _IDataLoggerEvents
   {
      /// <summary>
      /// Each field is public so outside code can set or clear it at any time. Assigning a field
      /// replaces the previous handler. A multicast delegate runs all of its targets, and an
      /// exception from any target propagates out of the event method to its caller.
      /// </summary>
      public _IDataLoggerEvents_onClockCompleteEventHandler m_onClockCompleteDelegate;
      public _IDataLoggerEvents_onLoggerConnectFailureEventHandler m_onLoggerConnectFailureDelegate;
      public _IDataLoggerEvents_onLoggerConnectStartedEventHandler m_onLoggerConnectStartedDelegate;
      public _IDataLoggerEvents_onProgramReceiveCompleteEventHandler m_onProgramReceiveCompleteDelegate;
      public _IDataLoggerEvents_onProgramReceiveProgressEventHandler m_onProgramReceiveProgressDelegate;
      public _IDataLoggerEvents_onProgramSendCompleteEventHandler m_onProgramSendCompleteDelegate;
      public _IDataLoggerEvents_onProgramSendProgressEventHandler m_onProgramSendProgressDelegate;
      public _IDataLoggerEvents_onServerConnectFailureEventHandler m_onServerConnectFailureDelegate;
      public _IDataLoggerEvents_onServerConnectStartedEventHandler m_onServerConnectStartedDelegate;
      public _IDataLoggerEvents_onProgramSentEventHandler m_onProgramSentDelegate;
      public _IDataLoggerEvents_onProgramCompiledEventHandler m_onProgramCompiledDelegate;
      public _IDataLoggerEvents_onManualPollCompleteEventHandler m_onManualPollCompleteDelegate;
      public _IDataLoggerEvents_onSelectiveManualPollCompleteEventHandler m_onSelectiveManualPollCompleteDelegate;
      /// <summary>
      /// Set to 0 by the constructor; it is public so outside code can store a value here.
      /// </summary>
      public int m_dwCookie;

      public void onClockComplete(bool successful, clock_outcome_type response_code, System.DateTime current_date)
      {
         // A null field means no handler is registered, so the call just returns; every method
         // below follows this same check-then-invoke pattern.
         if (null != m_onClockCompleteDelegate)
         {
            m_onClockCompleteDelegate(successful, response_code, current_date);
         }
         return;
      }

      public void onLoggerConnectFailure(logger_failure_type fail_code)
      {
         if (null != m_onLoggerConnectFailureDelegate)
         {
            m_onLoggerConnectFailureDelegate(fail_code);
         }
         return;
      }

      public void onLoggerConnectStarted()
      {
         if (null != m_onLoggerConnectStartedDelegate)
         {
            m_onLoggerConnectStartedDelegate();
         }
         return;
      }

      public void onProgramReceiveComplete(bool successful, prog_receive_outcome_type response_code)
      {
         if (null != m_onProgramReceiveCompleteDelegate)
         {
            m_onProgramReceiveCompleteDelegate(successful, response_code);
         }
         return;
      }

      /// <summary>
      /// The progress value is passed on as received, with no range check or scaling here.
      /// </summary>
      public void onProgramReceiveProgress(int received_bytes)
      {
         if (null != m_onProgramReceiveProgressDelegate)
         {
            m_onProgramReceiveProgressDelegate(received_bytes);
         }
         return;
      }

      /// <summary>
      /// The string argument is forwarded as is, including null, so the handler must cope with
      /// whatever the event source supplies.
      /// </summary>
      public void onProgramSendComplete(bool successful, prog_send_outcome_type response_code, string compile_result)
      {
         if (null != m_onProgramSendCompleteDelegate)
         {
            m_onProgramSendCompleteDelegate(successful, response_code, compile_result);
         }
         return;
      }

      /// <summary>
      /// Both integers are forwarded in their original order; the handler alone decides what they
      /// mean.
      /// </summary>
      public void onProgramSendProgress(int sent_bytes, int total_bytes)
      {
         if (null != m_onProgramSendProgressDelegate)
         {
            m_onProgramSendProgressDelegate(sent_bytes, total_bytes);
         }
         return;
      }

      public void onServerConnectFailure(server_failure_type failure_code)
      {
         if (null != m_onServerConnectFailureDelegate)
         {
            m_onServerConnectFailureDelegate(failure_code);
         }
         return;
      }

      public void onServerConnectStarted()
      {
         if (null != m_onServerConnectStartedDelegate)
         {
            m_onServerConnectStartedDelegate();
         }
         return;
      }

      public void onProgramSent()
      {
         if (null != m_onProgramSentDelegate)
         {
            m_onProgramSentDelegate();
         }
         return;
      }

      public void onProgramCompiled()
      {
         if (null != m_onProgramCompiledDelegate)
         {
            m_onProgramCompiledDelegate();
         }
         return;
      }

      public void onManualPollComplete(bool successful, manual_poll_outcome_type response_code)
      {
         if (null != m_onManualPollCompleteDelegate)
         {
            m_onManualPollCompleteDelegate(successful, response_code);
         }
         return;
      }

      public void onSelectiveManualPollComplete(bool successful, selective_manual_poll_outcome_type response_code)
      {
         if (null != m_onSelectiveManualPollCompleteDelegate)
         {
            m_onSelectiveManualPollCompleteDelegate(successful, response_code);
         }
         return;
      }

      /// <summary>
      /// Being internal, only code in this assembly can create the helper. The explicit nulls and
      /// zero match the defaults the runtime would give anyway, so a fresh helper handles no events
      /// until fields are assigned.
      /// </summary>
      internal _IDataLoggerEvents_SinkHelper()
      {
         m_dwCookie = 0;
         m_onClockCompleteDelegate = null;
         m_onLoggerConnectFailureDelegate = null;
         m_onLoggerConnectStartedDelegate = null;
         m_onProgramReceiveCompleteDelegate = null;
         m_onProgramReceiveProgressDelegate = null;
         m_onProgramSendCompleteDelegate = null;
         m_onProgramSendProgressDelegate = null;
         m_onServerConnectFailureDelegate = null;
         m_onServerConnectStartedDelegate = null;
         m_onProgramSentDelegate = null;
         m_onProgramCompiledDelegate = null;
         m_onManualPollCompleteDelegate = null;
         m_onSelectiveManualPollCompleteDelegate = null;
      }
   }
}
