/*
 * On its first frame, removes a particle object if the owner was loaded from a save. Start logs an
 * error and removes this component if either editor reference is missing.
 */
using UnityEngine;

public class RemoveParticlesOnLoadFromSave : MonoBehaviour
{
    public GameObject ParticlesToRemove;
    public DrawnObject Owner;

    void Start()
    {
        if (ParticlesToRemove == null)
        {
            GuiManager.ErrorMessage("RemoveParticlesOnLoadFromSave component did not have ParticlesToRemove reference set in editor.");
            Destroy(this);
            return;
        }
        if (Owner == null)
        {
            GuiManager.ErrorMessage("RemoveParticlesOnLoadFromSave component did not have DrawnObject Owner reference set in editor.");
            Destroy(this);
            return;
        }
    }

    void Update()
    {
        if (Owner != null && ParticlesToRemove != null)
            if (Owner.LoadedFromSave == true)
                Destroy(ParticlesToRemove);
        // This is a one-shot check: the component removes itself after the first Update whether or
        // not particles were destroyed.
        Destroy(this);
    }
}
