/*
 * Spawns effects by ParticleType. Awake indexes the prefab list by name and, when resetPrefab is
 * set, writes matching ParticleSetting values onto the prefabs. ShowParticle starts a coroutine
 * that waits the delay, instantiates the prefab named after the enum member, and attaches it to
 * the target's anchor or to a given transform. The coroutine then applies the prefab's offset and
 * can override its lifetime, after which the spawned Particle destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static EnumClass;

[System.Serializable]
public class ParticleSetting
{
    public string particleName;
    public float destroyDelay;
    public Particle.ParticleSpawnType spawnType;

    public Vector3 offset;

    /// <summary>
    /// Snapshots a particle's name, lifetime, anchor and offset so they can be stored and reapplied
    /// by name.
    /// </summary>
    public ParticleSetting(Particle particle)
    {
        particleName = particle.name;
        destroyDelay = particle.cDestroyDelay;
        spawnType = particle.spawnType;
        offset = particle.offset;
    }
}

public class ParticleManager : Singleton<ParticleManager>
{
    public List<Particle> particlePrefabList;
    private Dictionary<string, GameObject> particlePrefabDict;

    public List<ParticleSetting> particleSettingList;

    private bool resetPrefab = true;

    void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        particlePrefabDict = new Dictionary<string, GameObject>();

        for (int i = 0; i < particlePrefabList.Count; i++)
        {
            Particle particlePrefab = particlePrefabList[i];

            // Dictionary.Add throws on a repeated name, so prefab names must be unique.
            particlePrefabDict.Add(particlePrefab.name, particlePrefab.gameObject);

            if (resetPrefab)
            {
                ParticleSetting particleSetting = FindParticleSetting(particlePrefab.name);
                if (particleSetting != null)
                {
                    particlePrefab.SetParticleSetting(particleSetting);
                }
            }
        }
    }

    /// <summary>
    /// Linear scan: the first setting with a matching name wins, and the result is null when none
    /// matches.
    /// </summary>
    private ParticleSetting FindParticleSetting(string particleName)
    {
        ParticleSetting find = null;

        for (int i = 0; i < particleSettingList.Count; i++)
        {
            if (particleSettingList[i].particleName == particleName)
            {
                find = particleSettingList[i];
                break;
            }
        }

        return find;
    }

    public void ShowParticle(GameCharacter target, Particle.ParticleType type, float maintain = 0f, float delay = 0f)
	{
        StartCoroutine(DelayShowParticle(target, type, maintain, delay));
    }

    IEnumerator DelayShowParticle(GameCharacter target, Particle.ParticleType type, float maintain, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The target is checked after the delay because it may have been destroyed in the
        // meantime.
        if (target != null)
        {
            Particle particle = GetTypeOfParticle(type);

            if (particle != null)
            {
                Transform transform = target.transform;

                // Bottom, FieldBottom and None use the character root; Middle and Top use its
                // marker points; Field uses the camera.
                if (particle.spawnType == Particle.ParticleSpawnType.Bottom)
                {
                    transform = target.transform;
                }
                else if (particle.spawnType == Particle.ParticleSpawnType.Middle)
                {
                    transform = target.cMiddlePoint;
                }
                else if (particle.spawnType == Particle.ParticleSpawnType.Top)
                {
                    transform = target.cTopPoint;
                }
                else if (particle.spawnType == Particle.ParticleSpawnType.Field)
                {
                    transform = GameCamera.SP.transform;
                }
                else if (particle.spawnType == Particle.ParticleSpawnType.FieldBottom)
                {
                    transform = target.transform;
                }

                particle.transform.SetParent(transform);
                particle.transform.localScale = Vector3.one;

                particle.transform.localPosition = particle.offset;
                // FieldBottom is placed relative to the character and then detached with its world
                // position kept, so it stays put while the character moves.
                if (particle.spawnType == Particle.ParticleSpawnType.FieldBottom)
                {
                    particle.transform.SetParent(null);
                }

                // A positive maintain replaces the lifetime; this runs in the same frame as
                // Instantiate, before the particle's Start reads destroyDelay.
                if (0 < maintain)
                {
                    particle.cDestroyDelay = maintain;
                }
            }
        }
    }

    // 무조건 바닥 기준 파티클 생성
    public void ShowParticle(Transform follow, Particle.ParticleType type, float maintain = 0f, float delay = 0f)
    {
        StartCoroutine(DelayShowParticle(follow, type, maintain, delay));
    }

    /// <summary>
    /// Attaches to follow regardless of spawnType.
    /// </summary>
    IEnumerator DelayShowParticle(Transform follow, Particle.ParticleType type, float maintain, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (follow != null)
        {
            Particle particle = GetTypeOfParticle(type);

            if (particle != null)
            {
                particle.transform.SetParent(follow);
                particle.transform.localPosition = particle.offset;
                particle.transform.localScale = Vector3.one;

                if (0 < maintain)
                {
                    particle.cDestroyDelay = maintain;
                }
            }
        }
    }

    private Particle GetTypeOfParticle(Particle.ParticleType type)
    {
        // The enum text is the lookup key, so ParticleType.ef_summon looks up a prefab named
        // ef_summon; a missing or null prefab yields null and no effect.
        string particleName = type.ToString();
        
        if(! particlePrefabDict.ContainsKey(particleName))
            return null;
        
        GameObject prefab = particlePrefabDict[particleName];

        if (prefab == null)
            return null;

        GameObject particleInstance = Instantiate(prefab);

        return particleInstance.GetComponent<Particle>();
    }

    public ParticleSetting GetParticleSetting(Particle.ParticleType type)
    {
        // Returns the stored setting for the type's name, or null.
        return FindParticleSetting(type.ToString());
    }
}
