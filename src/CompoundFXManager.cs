/*
 * Parent for a group of particle effects that destroys itself once all its children are gone.
 * Start logs an error for each child without a ParticleAnimator set to autodestruct, because such
 * a child never removes itself and so the parent would never be destroyed. Update checks the child
 * count every frame.
 */
using UnityEngine;

public class CompoundFXManager : MonoBehaviour {

    public bool destroyWhenChildrenDestroy;
	
    // Use this for initialization
    void Start()
    {
        if (destroyWhenChildrenDestroy)
        {
            for (int loop = 0; loop < transform.childCount; loop++)
            {
                ParticleAnimator pa = transform.GetChild(loop).GetComponent<ParticleAnimator>();
                if (!pa || !pa.autodestruct)
                {
                    DevConsole.LogError("Child FX not set to Autodestruct: " + transform.GetChild(loop).gameObject.name);
                }
            }            
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (destroyWhenChildrenDestroy && transform.childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }
}
