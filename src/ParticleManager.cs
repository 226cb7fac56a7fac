using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages looped particle systems attached to objects, so they can be removed later.
/// </summary>
public class ParticleManager : Singleton<ParticleManager>
{
    /// <summary>
    /// Keyed by object ID plus prefab name, so one object can carry several effects and each can be
    /// removed on its own.
    /// </summary>
    static UberDictionary<string, GameObject> AttachedParticles = new UberDictionary<string, GameObject>("AttachedParticles", "ParticleManager.cs");

    public static GameObject AddLoopedParticlesTo(string particlePrefab, DrawnObject target)
    {
        // Drawn objects are keyed by their GUID string and parented beside their animation target.
        return AddLoopedParticlesTo(particlePrefab, target.LocalPositionAnimTarget, target.DrawnObjectPosition, target.GUID_String);
    }

    public static GameObject AddLoopedParticlesTo(string particlePrefab, GameObject target, string uniqueObjectID)
    {
        return AddLoopedParticlesTo(particlePrefab, target, target.transform.position, uniqueObjectID);
    }

    /// <summary>
    /// Add the particles, keep track of them so you can "remove" it later.
    /// 
    /// This returns the gameobject so you may access the particle system if you need to.
    /// </summary>
    public static GameObject AddLoopedParticlesTo(string particlePrefab, GameObject target, Vector3 position, string uniqueObjectID)
    {
        string key = GetKey(particlePrefab, uniqueObjectID);

        // A second add under the same key reports an error and returns the existing object instead
        // of spawning another.
        if (AttachedParticles.ContainsKey(key))
        {
            GuiManager.ErrorMessage("Trying to add duplicate particle system " + particlePrefab + " to " + target);
            return AttachedParticles[key];
        }

        GameObject spawnedObject = Globals.CreateFromPrefabAt(particlePrefab, position);
        // The effect becomes a sibling of the target, not its child, so it does not take on the
        // target's own transform.
        spawnedObject.transform.parent = target.transform.parent;

        AttachedParticles.Add(key, spawnedObject);

        return spawnedObject;
    }

    /// <summary>
    /// Here the caller supplies the key directly; it must not clash with keys built by GetKey.
    /// </summary>
    public static GameObject AddLoopedParticlesAt(string particlePrefab, Vector3 position, string key)
    {
        if (AttachedParticles.ContainsKey(key))
        {
            GuiManager.ErrorMessage("Trying to add duplicate particle system " + particlePrefab + " with key " + key);
            return AttachedParticles[key];
        }

        GameObject spawnedObject = Globals.CreateFromPrefabAt(particlePrefab, position);

        AttachedParticles.Add(key, spawnedObject);

        return spawnedObject;
    }

    /// <summary>
    /// Takes a raw key as given to AddLoopedParticlesAt; the prefab name is used only in the error
    /// text.
    /// </summary>
    public static void RemoveLoopedParticlesFrom(string particlePrefab, string key, bool showErrorsIfParticlesNotThere)
    {
        if (!AttachedParticles.ContainsKey(key))
        {
            if (showErrorsIfParticlesNotThere)
            {
                GuiManager.ErrorMessage("Trying to remove particle system " + particlePrefab + " with key: " + key + ", but none was found.");
            }
            return;
        }

        GameObject objectToRemove = AttachedParticles[key];
        // The entry is dropped from the table before the object is destroyed, so the key is free
        // again at once.
        AttachedParticles.Remove(key);

        Object.Destroy(objectToRemove.gameObject);
    }

    public static void RemoveLoopedParticlesFrom(string particlePrefab, DrawnObject fromTarget, bool showErrorsIfParticlesNotThere)
    {
        RemoveLoopedParticlesFrom(particlePrefab, fromTarget.LocalPositionAnimTarget, fromTarget.GUID_String, showErrorsIfParticlesNotThere);
    }

    /// <summary>
    /// Builds the same key as the add call, so prefab name and object ID must match those given
    /// then.
    /// </summary>
    public static void RemoveLoopedParticlesFrom(string particlePrefab, GameObject fromTarget, string uniqueObjectID, bool showErrorsIfParticlesNotThere)
    {
        string key = GetKey(particlePrefab, uniqueObjectID);

        if(!AttachedParticles.ContainsKey(key))
        {
            if (showErrorsIfParticlesNotThere)
            {
                GuiManager.ErrorMessage("Trying to remove particle system " + particlePrefab + " from " + fromTarget + ", but none was found.");
            }
            return;
        }

        GameObject objectToRemove = AttachedParticles[key];
        AttachedParticles.Remove(key);

        Object.Destroy(objectToRemove.gameObject);
    }
    /// <summary>
    /// Keys for our particles are 1) The name of the target they are attached to so that multiple particles can be attached to one target
    ///                            2) The name of the particle prefab. That way one pariticle system can be attached & removed, and leave another system alone.
    /// </summary>
    private static string GetKey(string particlePrefabName, string uniqueObjectID)
    {
        // Plain concatenation with no separator: ID "ab" with prefab "c" gives the same key as ID
        // "a" with prefab "bc".
        return uniqueObjectID + particlePrefabName;
    }

    /// <summary>
    /// Clears only the table; the spawned objects are not destroyed here.
    /// </summary>
    public static void SceneChangeCleanup()
    {
        AttachedParticles.Clear();
    }
}
