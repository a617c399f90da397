/*
 * Builds the spell list from the player's spells and passes a clicked spell to BattleRunner as the
 * player's turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellScrollView : MonoBehaviour
{
    public BattleRunner battleRunner;
    public GameObject SpellButtonPrefab;
    public GameObject canvas;
    public ButtonControl buttonControl;
    public GameObject SpellUI;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SpawnButton(Choice spell)
    {
        // Clones join the template's parent, so the template sits in the scene. Each clone is
        // activated, and its scale is reset after it is reparented.
        GameObject button = Instantiate(SpellButtonPrefab);
        button.SetActive(true);
        button.GetComponent<SpellButton>().SetChoice(spell);
        button.transform.SetParent(SpellButtonPrefab.transform.parent);
        button.transform.localScale = new Vector3(1, 1, 0);
    }

    public void SpawnButtonsFromCharacterSpellList(PlayerCharacterStats Player)
    {
        foreach(Choice spell in Player.GetSpells())
            SpawnButton(spell);
        // The spell canvas is hidden once the buttons exist.
        canvas.SetActive(false);
    }

    /// <summary>
    /// A null spell requests no turn and turns the action buttons back on; in both cases the spell
    /// panel closes.
    /// </summary>
    public void ButtonClicked(Choice spell)
    {
        if (spell != null)
        {
            battleRunner.PlayerMadeChoice(spell);
        }
        else
        {
            buttonControl.SetButtonsToActive();
        }
        SpellUI.SetActive(false);
    }
}
