/*
 * Generic pool base that tracks every object it owns and splits them into used and available
 * lists, relying on a subclass to supply Create.
 */
using System.Collections.Generic;
using System;

public abstract class ObjectPool<T>
{
    public ObjectPool(int initialPoolSize)
    {
        InitialPoolSize = initialPoolSize;
        AllObjects = new List<T>();
        UsedObjects = new List<T>();
        AvailableObjects = new List<T>();
    }

    public List<T> AllObjects { get; protected set; }
    public List<T> UsedObjects { get; protected set; }
    public List<T> AvailableObjects { get; protected set; }
    public int InitialPoolSize { get; private set; }

    public void Initialise()
    {
        for (var i = 0; i < InitialPoolSize; i++)
        {
            Create();
        }
    }

    public T Next()
    {
        // Objects are taken from the front and returned to the back, so the one idle longest is
        // reused first.
        if (AvailableObjects.Count > 0)
        {
            var go = AvailableObjects[0];

            AvailableObjects.RemoveAt(0);
            UsedObjects.Add(go);

            return go;
        }
        else
        {
            // Create must add at least one object to AvailableObjects, or this recursion does not
            // end.
            Create();
            return Next();
        }
    }

    public void Return(T obj)
    {
        // The base class never adds to AllObjects, so only a subclass's Create fills it. Any
        // object not in it throws.
        if (!AllObjects.Contains(obj))
        {
            throw new Exception("ObjectPool ** Returning object to wrong pool");
        }

        UsedObjects.Remove(obj);
        AvailableObjects.Add(obj);
    }

    protected virtual void Create()
    {
        throw new Exception("ObjectPool ** Create function must be implemented");
    }
}
