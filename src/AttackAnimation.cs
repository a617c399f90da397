using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;

public class AttackAnimation : MonoBehaviour
{
    public Animator animator; 


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Fires the "AttackClick" trigger, which must exist as a parameter on the assigned Animator.
    /// </summary>
    public void AttackAnimStart()
    {
        animator.SetTrigger("AttackClick");
       
    }
}
