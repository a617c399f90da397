/*
 * Shows and hides the three battle action buttons: attack, spell and item.
 */
using UnityEngine;

public class ButtonControl : MonoBehaviour
{
    public GameObject attack;
    public GameObject spell;
    public GameObject item;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Flips each button on its own, so any mismatch between them stays. SetButtonsToActive forces
    /// all three on.
    /// </summary>
    public void ChangeInteractivity()
    {
        if(attack.activeSelf)
        {
            attack.SetActive(false);
        }
        else
        {
            attack.SetActive(true);
        }

        if(spell.activeSelf)
        {
            spell.SetActive(false);
        }
        else
        {
            spell.SetActive(true);
        }

        if(item.activeSelf)
        {
            item.SetActive(false);
        }
        else
        {
            item.SetActive(true);
        }
    }

    public void SetButtonsToActive()
    {
            attack.SetActive(true);
            spell.SetActive(true);
            item.SetActive(true);
    }
}
