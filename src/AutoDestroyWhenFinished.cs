/*
 * Destroys its own game object once the first layer of its Animator has played its current state
 * through once (normalized time reaches 1). Objects without an Animator are left alone.
 */
using UnityEngine;

public class AutoDestroyWhenFinished : MonoBehaviour
{
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        Animator anim = GetComponent<Animator>();
        // Animation analyze
        if (anim != null)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
