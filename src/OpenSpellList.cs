using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the spell panel on request; nothing here hides it again.
/// </summary>
public class OpenSpellList : MonoBehaviour
{
    public GameObject SpellUI;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Intended as a UI event handler.
    /// </summary>
    public void OpenList()
    {
        SpellUI.SetActive(true);
    }
}
