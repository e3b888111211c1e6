/*
 * Notified with a timeout's id when it fires, so one listener can tell several timeouts apart.
 */
namespace Mit_ServicesUtils.TimeOut
{
    public interface TimeOutListener
    {
        void OnTimeOut(string timeoutId);
    }
}
