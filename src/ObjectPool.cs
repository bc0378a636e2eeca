using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of one prefab, reusing those that have been deactivated.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    [SerializeField] GameObject prefab;
    readonly List<GameObject> _pooled = new List<GameObject>();

    public GameObject GetObject()
    {
        GameObject obj = _pooled.Find(o => o != null && !o.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(prefab, transform.position, Quaternion.identity);
            _pooled.Add(obj);
        }
        obj.SetActive(true);
        return obj;
    }
}
