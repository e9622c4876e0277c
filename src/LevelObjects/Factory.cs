/*
 * Holds the game's prefab and sprite tables as a single ScriptableObject asset and turns lookups
 * into live objects. The Instance property loads the asset from Resources on first access and runs
 * Init, which builds a name-to-object index and creates the effects and bullets pools. Bullets and
 * effects are taken from those pools, while interactors, tanks and named objects are instantiated
 * directly; sprite getters return null for ids they do not know. Cleanup calls Cleanup on both
 * pools and replaces them with fresh ones, so later spawns keep working.
 */
using UnityEngine;
using Core.Weapon;
using MMO.Client.Unity.World;
using System.Collections.Generic;
using System.Linq;
using Utils;
using EntryPoint;
using LevelObjects;
using Core.UI;
using Core.WorldItems;

namespace LevelObjects
{
    public class Factory : ScriptableObject, IPoolObjectsFactory
    {
        private static Factory s_factory = null;

        public List<CustomItem> m_customitems = new List<CustomItem>();
        public List<Bundle> m_bundleimages = new List<Bundle>();
        public List<Vehicle> m_vehicleimages = new List<Vehicle>();
        public ObjectInfo[] m_arObjects;
        public Sprite[] m_weaponSprites;

        public Transform[] m_bullets;
        public InteractorView[] m_interactors;
        public TankView[] m_tanks;
        public AudioClip m_audioButton;
        public Transform m_respShieldEffect;
        public WeaponController[] m_weapons;
        public EmojiInfo[] m_emoji;
        public Weapon m_weaponInLevelView;

        /// <summary>
        /// Built by Init from m_arObjects and used by InstanceObject; when two entries share a
        /// name, the first one is kept and an error is logged.
        /// </summary>
        Dictionary<string, ObjectInfo> m_arName2Obj = new Dictionary<string, ObjectInfo>();

        public Transform m_hitEffectBody;
        public Transform m_hitEffectHead;

        public Texture[] m_parachuteTextures;
        public HatView[] m_hats;

        ObjectsPool m_effectsPool;
        ObjectsPool m_bulletsPool;

        public static Factory Instance
        {
            get
            {
                if (s_factory == null)
                {
                    // Loads the asset named ObjectsFactory from a Resources folder; if none exists
                    // or it is not a Factory, an empty instance is created instead so the property
                    // still returns one.
                    s_factory = Resources.Load("ObjectsFactory") as Factory;
                    if (s_factory == null)
                    {
                        s_factory = Factory.CreateInstance<Factory>();
                    }
                    s_factory.Init();
                }
                return s_factory;
            }
        }

        // we cannot do it in ctor
        protected void Init()
        {
            m_effectsPool = new ObjectsPool(null);
            m_bulletsPool = new ObjectsPool(null);
            foreach (var o in m_arObjects)
            {
                if (m_arName2Obj.ContainsKey(o.m_strName))
                {
                    Debug.LogError("Dublicate object name! - " + o.m_strName);
                }
                else
                {
                    m_arName2Obj.Add(o.m_strName, o);
                }
            }
        }

        /// <summary>
        /// Both pools are replaced even if they were null, so pooled spawns after Cleanup use empty
        /// pools.
        /// </summary>
        public void Cleanup()
        {
            if (m_effectsPool != null) m_effectsPool.Cleanup();
            if (m_bulletsPool != null) m_bulletsPool.Cleanup();

            m_effectsPool = new ObjectsPool(null);
            m_bulletsPool = new ObjectsPool(null);
        }

        public Texture GetParashuteSprite(int pID)
        {
            // Accepts ids 0 to length − 1; anything else yields null instead of throwing.
            if (m_parachuteTextures.Length > pID && pID >= 0) return m_parachuteTextures[pID];
            return null;
        }

        public Sprite GetWeaponSprite(int iWeaponId)
        {
            if (iWeaponId < 0 || iWeaponId >= m_weaponSprites.Length) return null;
            return m_weaponSprites[iWeaponId];
        }

        public Sprite GetCustomItemSprite(int iID)
        {
            // Any guards the lookup, so FirstOrDefault always finds a match here and an unknown id
            // returns null.
            if (m_customitems.Any(ci => ci.id == iID))
            {
                return m_customitems.FirstOrDefault(ci => ci.id == iID).sprite;
            }
            return null;
        }

        public Sprite GetBundleSprite(int bID)
        {
            if (m_bundleimages.Any(ci => ci.id == bID))
            {
                return m_bundleimages.FirstOrDefault(ci => ci.id == bID).sprite;
            }
            return null;
        }

        public Sprite GetVehicleSprite(int vID)
        {
            if (m_vehicleimages.Any(ci => ci.id == vID))
            {
                return m_vehicleimages.FirstOrDefault(ci => ci.id == vID).sprite;
            }
            return null;
        }

        public void DumpPoolInfo()
        {
            // Reports only on the bullets pool: the used count, then every pooled entry that is
            // null or has no ItemView component.
            Debug.Log("Count:" + m_bulletsPool.ObjectsUsed.ToString());

            foreach (string s in m_bulletsPool.Pool.Keys)
            {
                foreach (ObjectInPool op in m_bulletsPool.Pool[s])
                {
                    if (op == null)
                    {
                        Debug.Log("NULLABLE OBJECT FOUND!");
                    }
                    else
                    {
                        LevelObjects.ItemView bi = op.GetComponent<LevelObjects.ItemView>();
                        if (bi == null)
                        {
                            Debug.Log("LevelObjects.ItemView = null OBJECT FOUND!");
                        }
                    }
                }
            }
        }

        public InteractorView InstanceInteractor(int iInteratorId, int iInstanceId, Transform parent)
        {
            // An id at or past the end of m_interactors, or an empty slot, gives null.
            if (m_interactors.Length <= iInteratorId || m_interactors[iInteratorId] == null) return null;

            InteractorView inter = GameObject.Instantiate(m_interactors[iInteratorId], parent.position, parent.rotation);

            // Created at the parent's world pose and then parented, so it sits at the parent's
            // origin and is tagged with both ids.
            inter.transform.parent = parent;
            inter.InstanceId = iInstanceId;
            inter.InteractorId = iInteratorId;

            return inter;
        }

        public Transform InstanceBullet(int iBulletId, Vector3 vPos)
        {
            return InstanceBullet(iBulletId, vPos, Quaternion.identity);
        }

        public Transform InstanceBullet(int iBulletId, Vector3 vPos, Quaternion qRol)
        {
            // The pool is given the prefab's ObjectInPool component, not its Transform, and the
            // instance's Transform is returned.
            Transform inst = m_bulletsPool.Instantiate(m_bullets[iBulletId].GetComponent<ObjectInPool>(), vPos, qRol).transform;
            return inst;
        }

        public Transform InstanceObject(string strName, Vector3 vPos)
        {
            return InstanceObject(strName, vPos, Quaternion.identity);
        }

        public Transform InstanceObject(string strName, Vector3 vPos, Quaternion qRol)
        {
            // Dictionary indexing throws KeyNotFoundException for a name Init did not index; new
            // objects go under the rules object when one exists, otherwise they stay at the scene
            // root.
            ObjectInfo oi = m_arName2Obj[strName];
            Transform trans = GameObject.Instantiate(oi.m_prefab, vPos, qRol);
            if (Core.Game.Instance.Rules != null)
                trans.parent = Core.Game.Instance.Rules.transform;
            return trans;
        }

        public ObjectInPool SpawnEffect(string strPrefabName, Transform where)
        {
            ObjectInPool inst = m_effectsPool.Instantiate(strPrefabName, where);
            // Play is called on every ParticleSystem beneath the instance each time it is handed
            // out.
            var particlesToReset = inst.GetComponentsInChildren<ParticleSystem>();
            foreach (var ptr in particlesToReset)
            {
                ptr.Play();
            }
            return inst;
        }

        public ObjectInPool SpawnEffect(Transform prefab, Transform where)
        {
            ObjectInPool inst = m_effectsPool.Instantiate(prefab.GetComponent<ObjectInPool>(), where);
            var particlesToReset = inst.GetComponentsInChildren<ParticleSystem>();
            foreach (var ptr in particlesToReset)
            {
                ptr.Play();
            }
            return inst;
        }

        public ObjectInPool SpawnEffect(Transform prefab, Vector3 vPos, Quaternion qRol, float fNotUseTime)
        {
            ObjectInPool inst = m_effectsPool.Instantiate(prefab.GetComponent<ObjectInPool>(), vPos, qRol);
            var particlesToReset = inst.GetComponentsInChildren<ParticleSystem>();
            foreach (var ptr in particlesToReset)
            {
                ptr.Play();
            }
            // The longer of the caller's time and the prefab's m_fAvtoDeleteTime wins: 0.5 and 2
            // give SetNoUse(2), while 0 and 0 skip the call.
            if (inst.m_fAvtoDeleteTime > fNotUseTime)
            {
                fNotUseTime = inst.m_fAvtoDeleteTime;
            }
            if (fNotUseTime > 0) inst.SetNoUse(fNotUseTime);
            return inst;
        }

        public TankView InstanceTankView(int iId, Transform parent)
        {
            TankView view = null;
            // This bounds-checked choice is then replaced by m_tanks[0], so every call
            // instantiates the first tank prefab and iId only picks the body material below.
            if (m_tanks.Length <= iId) view = m_tanks[0];
            else if (m_tanks[iId] == null) view = m_tanks[0];
            else view = m_tanks[iId];
            //VIP: Reset to override different tank models
            view = m_tanks[0];

            TankView tank = GameObject.Instantiate(view, parent.position, parent.rotation);

            tank.transform.parent = parent;
            tank.transform.localPosition = Vector3.zero;
            tank.transform.localRotation = Quaternion.identity;

            // iId selects one of the body renderer's shared materials, which then becomes its only
            // material; for example iId 2 with four materials keeps the third. Ids past the
            // material count leave the renderer unchanged.
            if (iId < tank.m_bodyRenderer.sharedMaterials.Length)
            {
                Material mat = tank.m_bodyRenderer.sharedMaterials[iId];
                tank.m_bodyRenderer.materials = new Material[1];
                tank.m_bodyRenderer.material = mat;
            }


            return tank;
        }

        /// <summary>
        /// Linear search that returns the first emoji whose tag equals tag, or null when none does.
        /// </summary>
        public EmojiInfo? FindEmoji(string tag)
        {
            foreach (EmojiInfo em in m_emoji)
            {
                if (em.m_tag == tag)
                {
                    return em;
                }
            }
            return null;
        }

    }
}
