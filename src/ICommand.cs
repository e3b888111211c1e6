// ICommand.cs

/// <summary>
/// Represents the class that handles an event in response to player intervention
/// Typically, commands get passed to the input controller when there is user interaction, and the command gets executed
/// in a class that reads the controller events
/// </summary>
public interface ICommand
{
    /// <summary>
    /// Executes the specified command.
    /// </summary>
	void Execute();
}
