using UnityEngine;

/// <summary>
/// Represents an object that can determine if a certain variable belongs to a type, given its implementation.
/// This is important especially for interface types, where its almost impossible to get the element attached to it.
/// If one implements this interface, then this class can   retrieve the concrete class given the information contained 
/// in the field
/// </summary>
public interface ITypeHandler {

/// <summary>
/// Handles the type.
/// </summary>
/// <typeparam name="K">The type to check if this object handles</typeparam>
/// <returns><c>true</c>, if this object handles the type, <c>false</c> otherwise.</returns>
	bool HandlesTypeOf<K>()where K:UIObject;

}
