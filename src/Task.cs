/// <summary>
/// A global-namespace parameterless void delegate, distinct from Automation.Task.
/// </summary>
public delegate void Task();
