using UnityEngine;

/// <summary>
/// Expected order for each press: OnInputDown, then any number of OnInputPressed calls, then
/// OnInputUp.
/// </summary>
public interface IInputReceiver {

    /// <summary>
    /// The input press started in a position
    /// </summary>
    /// <param name='position'>
    /// The position
    /// </param>
    void OnInputDown(Vector3 position);

    /// <summary>
    /// The input is pressed in a position
    /// </summary>
    /// <param name='position'>
    /// The position
    /// </param>
    void OnInputPressed(Vector3 position);

    /// <summary>
    /// The input up in a position
    /// </summary>
    /// <param name='position'>
    /// The position
    /// </param>
    void OnInputUp(Vector3 position);
}
