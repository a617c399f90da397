using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;

public class SlashAnimation : MonoBehaviour
{
    private int previous;
    public GameObject[] slashes;

    // Start is called before the first frame update
    void Start()
    {
        previous = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Picks one of six slashes at random, never the one played last time. The slashes array
    /// therefore needs at least six entries, each carrying an AttackAnimation.
    /// </summary>
    public void pickSlashAnimation()
    {
        int rand = UnityEngine.Random.Range(0, 6);
        // Rerolls until the choice differs; this loops forever if the range held only one value.
        while (rand == previous)
        {
             rand = UnityEngine.Random.Range(0, 6);
        }
       
        previous = rand;
           
        slashes[rand].GetComponent<AttackAnimation>().AttackAnimStart();
        
    }
}
