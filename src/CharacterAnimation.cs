using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Plays the fall, after which the character gets up.
    /// </summary>
    public void FallBackAndGetUp()
    {
        animator.SetTrigger("FallBack");
    }
}
