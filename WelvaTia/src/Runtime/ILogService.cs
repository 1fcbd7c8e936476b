/*
 * Declares a logging contract with separate methods for info, debug-info, error and system-error
 * messages.
 */
namespace WelvaTia.Runtime
{
    public interface ILogService
    {
        void InfoLog(string msg);
        void InfoLogDebug(string msg);

        void ErrorLog(string msg);

        void SystemErrorLog(string msg);
    }
}
