using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// What a pool asks to make an object it knows only by name.
    /// </summary>
    public interface IPoolObjectsFactory
    {
        Transform InstanceObject(string strName, Vector3 vPos, Quaternion qRol);
    }

    /// <summary>
    /// Reuses instances: a request for a prefab takes a free instance of it if there is one, else
    /// makes a new one. Instances are keyed by prefab name.
    /// </summary>
    public class ObjectsPool
    {
        private IPoolObjectsFactory m_factory;

        /// <summary>
        /// Every instance made, free or in use, by prefab name. A destroyed one stays listed.
        /// </summary>
        public Dictionary<string, List<ObjectInPool>> Pool = new Dictionary<string, List<ObjectInPool>>();

        /// <summary>
        /// The factory makes what is asked for by name; without one the game's Factory does.
        /// </summary>
        public ObjectsPool(IPoolObjectsFactory factory)
        {
            m_factory = factory;
        }

        public int ObjectsUsed
        {
            get { return Pool.Values.Sum(list => list.Count(o => o != null && o.m_bInUse)); }
        }

        public ObjectInPool Instantiate(ObjectInPool prefab, Vector3 vPos, Quaternion qRol)
        {
            ObjectInPool inst = Take(prefab.name);
            if (inst == null)
            {
                inst = Add(prefab.name, Object.Instantiate(prefab));
            }
            inst.transform.position = vPos;
            inst.transform.rotation = qRol;
            return inst;
        }

        public ObjectInPool Instantiate(ObjectInPool prefab, Transform where)
        {
            ObjectInPool inst = Take(prefab.name);
            if (inst == null)
            {
                inst = Add(prefab.name, Object.Instantiate(prefab));
            }
            return Place(inst, where);
        }

        public ObjectInPool Instantiate(string strName, Transform where)
        {
            ObjectInPool inst = Take(strName);
            if (inst == null)
            {
                IPoolObjectsFactory factory = m_factory;
                if (factory == null)
                {
                    factory = LevelObjects.Factory.Instance;
                }
                inst = Add(strName, factory.InstanceObject(strName, where.position, where.rotation).GetComponent<ObjectInPool>());
            }
            return Place(inst, where);
        }

        /// <summary>
        /// Destroys every instance, in use or not, and forgets them.
        /// </summary>
        public void Cleanup()
        {
            foreach (List<ObjectInPool> list in Pool.Values)
            {
                foreach (ObjectInPool o in list)
                {
                    if (o != null) Object.Destroy(o.gameObject);
                }
            }
            Pool.Clear();
        }

        ObjectInPool Take(string strName)
        {
            List<ObjectInPool> list;
            if (!Pool.TryGetValue(strName, out list)) return null;
            ObjectInPool inst = list.FirstOrDefault(o => o != null && !o.m_bInUse);
            if (inst == null) return null;
            inst.m_bInUse = true;
            inst.gameObject.SetActive(true);
            return inst;
        }

        ObjectInPool Add(string strName, ObjectInPool inst)
        {
            if (!Pool.ContainsKey(strName)) Pool.Add(strName, new List<ObjectInPool>());
            Pool[strName].Add(inst);
            inst.m_bInUse = true;
            return inst;
        }

        // An instance spawned at a transform follows it.
        static ObjectInPool Place(ObjectInPool inst, Transform where)
        {
            inst.transform.SetParent(where, false);
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localRotation = Quaternion.identity;
            return inst;
        }
    }
}
