/*
 * Unity asset that holds a serialized list of arbitrary Unity object references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AssetsData : ScriptableObject
{
	
	public List<UnityEngine.Object> resources;
	
	
}
