/*
 * Reuses instances per prefab: GetPooledObject hands out a free instance or creates one, and
 * ReturnToPool frees one and parks it, inactive, under the pooler.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoSingleton<ObjectPooler>
{
	private Dictionary<GameObject, List<PooledObject>> m_pools = new Dictionary<GameObject, List<PooledObject>>();

	public GameObject GetPooledObject(GameObject prefab, Transform parent)
	{
		List<PooledObject> pool;
		if (!m_pools.TryGetValue(prefab, out pool))
		{
			pool = new List<PooledObject>();
			m_pools.Add(prefab, pool);
		}

		PooledObject pooled = pool.Find(p => !p.m_allocated);
		if (pooled == null)
		{
			// Created under the pooler first, so the captured local transform is the prefab's own.
			GameObject go = Instantiate(prefab, transform);
			pooled = go.GetComponent<PooledObject>();
			if (pooled == null)
				pooled = go.AddComponent<PooledObject>();
			pooled.CaptureLocalTransform();
			pool.Add(pooled);
		}
		else
		{
			// Restores that transform, undoing changes made while the instance was out.
			pooled.ReapplyLocalTransform();
		}

		pooled.Allocate();
		// worldPositionStays false keeps the local values.
		pooled.transform.SetParent(parent, false);
		pooled.transform.SetAsLastSibling();
		pooled.gameObject.SetActive(true);
		return pooled.gameObject;
	}

	public void ReturnToPool(GameObject go)
	{
		// Needs a PooledObject component, which only instances from this pooler are sure to have.
		go.GetComponent<PooledObject>().Free();
		go.SetActive(false);
		go.transform.SetParent(transform, false);
	}
}
