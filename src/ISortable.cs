using UnityEngine;


/// <summary>
/// Represents an object that automatically sorts its children in a UIObject (i.e. the Controllers folder)
/// </summary>
public interface ISortable
{

	/// <summary>
	/// Reorders children in place; it takes no arguments, so the ordering rules live in the
	/// implementer.
	/// </summary>
	void Sort();


}
