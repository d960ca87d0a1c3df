/*
 * Keeps inactive copies of prefabs and hands out an inactive one whose tag matches the request,
 * adding copies when allowed. Awake publishes SharedInstance for other scripts, and Start builds
 * the list, so GetPooledObject must not run before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
	[Serializable]
	public class ObjectPoolItem
	{
		public int amountToPool;

		public GameObject objectToPool;

		public bool shouldExpand;
	}

	public List<GameObject> pooledObjects;

	public List<ObjectPoolItem> itemsToPool;

	public static ObjectPooler SharedInstance;

	private void Awake()
	{
		SharedInstance = this;
	}

	private void Start()
	{
		pooledObjects = new List<GameObject>();
		foreach (ObjectPoolItem item in itemsToPool)
		{
			for (int i = 0; i < item.amountToPool; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(item.objectToPool);
				gameObject.SetActive(value: false);
				pooledObjects.Add(gameObject);
			}
		}
	}

	public GameObject GetPooledObject(string tag)
	{
		for (int i = 0; i < pooledObjects.Count; i++)
		{
			// An inactive object counts as free; callers claim it by activating it and release it
			// by deactivating it.
			if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].tag == tag)
			{
				return pooledObjects[i];
			}
		}
		foreach (ObjectPoolItem item in itemsToPool)
		{
			// Only the first matching prefab with shouldExpand grows the pool; the new copy is
			// returned inactive, and null means nothing was free.
			if (item.objectToPool.tag == tag && item.shouldExpand)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(item.objectToPool);
				gameObject.SetActive(value: false);
				pooledObjects.Add(gameObject);
				return gameObject;
			}
		}
		return null;
	}
}
