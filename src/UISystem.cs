/*
 * Gives each UI type a lazily created, cached instance. Get returns the first cached instance that
 * casts to K; otherwise it gets a fresh copy from the factory, caches it and calls Setup, which
 * parents it to the foreground canvas and leaves it inactive. Later calls for the same type return
 * that same object.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Random = UnityEngine.Random;

public abstract class UISystem<T> : ISystem, IHideable, IShowable, IGettable, ITypeHandler where T : UIObject
{
	protected List<T> instances = new List<T>();
    protected List<UIObject> activeObjects = new List<UIObject>();
	protected IFactory factory;

	public UISystem(){
		this.factory = new UIFactory<T>();
	}


    public abstract K Show<K>() where K : UIObject;

    public abstract K Hide<K>() where K : UIObject;

    public abstract void HideAll<K>() where K : UIObject;

    public abstract void Hide(UIObject obj);

    public abstract void Show(UIObject obj);

    public bool HandlesTypeOf<K>() where K : UIObject
    {
        // IsSubclassOf is false for the type itself, so T is matched by the equality check.
        return typeof(K).IsSubclassOf(typeof(T)) || typeof(K) == typeof(T);
    }

    public K Get<K>() where K : UIObject
    {
        K instance = null;
        for(int i = 0; i < instances.Count; ++i){
			instance = instances[i] as K;
			if(instance != null){
                return instance;
            }
		}
		instance = ((IGettable)factory).Get<K>();
		instances.Add(instance as T);
		instance.Setup();
		return instance;
    }

    public string[] GetAllInstancesForDebug()
    {
        string[] InstanceStrs = new string[instances.Count];
        for (int i = 0; i < instances.Count; i++)
        {
            var instance = instances[i];
            InstanceStrs[i] = instance.name + " => " + (instance.gameObject.activeInHierarchy? "Enabled" : "Disabled");
        }

        return InstanceStrs;
    }

    public List<UIObject> GetAllActiveObjects()
    {
        // Returns the list itself, so changes made by a caller also change this system's list.
        return activeObjects;
    }
}
