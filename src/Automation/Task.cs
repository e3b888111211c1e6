/*
 * Declares a parameterless, void-returning delegate for passing a unit of work.
 */
namespace Automation
{
	public delegate void Task();
}
