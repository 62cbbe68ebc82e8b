/*
 * Pool of inactive GameObject instances built from a prefab list; each Create call adds one
 * instance and reports it through ItemCreated.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : ObjectPool<GameObject>
{
	public event System.Action<GameObject> ItemCreated;
	public List<GameObject> Prefabs {get; private set;}

	public Transform Parent;
	
	private int index;

	public bool RandomiseInstantiation = true;

	public GameObjectPool(List<GameObject> prefabs, int initialPoolSize = 100) : base (initialPoolSize)
	{
		Prefabs = prefabs;
	}

	protected override void Create()
	{
		int prefabIndex = 0;

		// Random picks are uniform over all prefabs, since the upper bound is exclusive; otherwise
		// prefabs cycle in order, e.g. 0, 1, 2, 0 with 3 prefabs.
		if(RandomiseInstantiation)
		{
			// need to randomise
			prefabIndex = Random.Range(0, Prefabs.Count);
		}
		else 
		{
			prefabIndex = index++;
			if(index >= Prefabs.Count)
			{
				index = 0;
			}
		}

		GameObject prefab = Prefabs[prefabIndex];

		GameObject newObj = Object.Instantiate(prefab, Parent, false);
		// New instances start inactive and are listed as both existing and available.
		newObj.SetActive(false);

		AllObjects.Add(newObj);
		AvailableObjects.Add(newObj);

		if(ItemCreated != null)
			ItemCreated(newObj);
	}
}
