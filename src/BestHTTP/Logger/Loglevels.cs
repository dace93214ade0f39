/*
 * Log severity levels from All at 0 to None at 5, so an int comparison ranks Information below
 * Warning and Warning below Error.
 */
namespace BestHTTP.Logger
{
    public enum Loglevels
    {
        All = 0,
        Information = 1,
        Warning = 2,
        Error = 3,
        Exception = 4,
        None = 5,
    }
}
