/*
 * Outcome of an action, with three values: Failure, Delayed or Success.
 */
namespace CyveNix.Components
{
    public enum ActionResult
    {
        /// <summary>
        /// Failure is listed first, so it has the value zero and a default ActionResult reads as
        /// Failure.
        /// </summary>
        Failure, Delayed, Success
    }
}
