using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Represents an object that will enable you to access elements of a database.
/// The assumption is that a database consists of several files, under certain folders, which can be
/// accessed in runtime as C# Objects
/// </summary>
public interface IDatabase
{
    /// <summary>
    /// Returns whether this database handles a certain type of objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
	bool HandlesTypeOf<T>() where T : Object;

    /// <summary>
    /// Gets all loaded objects of the specified type that are registered int he database
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    ReadOnlyCollection<T> GetAllResourcesOfType<T>() where T:Object;

    /// <summary>
    /// Gets the first loaded object of the specified type, under the specified name
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name">The name of the object to obtain</param>
    T Get<T>(string name)where T:Object;
    
    /// <summary>
    /// Looks for all the files that declare the database. 
    /// Creates Types based on the data
    /// Loads the types
    /// </summary>
    /// <param name="filters">The string of filters to specify the search</param>
    /// <param name="searchInFolders">An string array specifying the folders in which to look for</param>
    void Load(string filters, string[] searchInFolders);
    /// <summary>
    /// Checks that all resources have been found and are assigned to the specified type.
    /// </summary>
    void CheckAllResources();
    
}
