/*
 * Sets the animator's CursorOver flag while the pointer is over the button.
 */
using UnityEngine;

public class CursorOnButton : MonoBehaviour
{
    public Animator animator;

    public void PointerEnter()
    {
        animator.SetBool("CursorOver", true);
    }
    
    public void PointerExit()
    {
        animator.SetBool("CursorOver", false);
    }
}
