/*
 * One entry in the spell list. SetChoice stores a Choice and writes its description into the
 * label, and a click passes that Choice to SpellScrollView.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellButton : MonoBehaviour
{
    private Choice Spell;
    public Text ButtonText;
    public SpellScrollView spellScrollView;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void SetText()
    {
        // The text is built once, from the caster's stats at that moment. For example, Fireball
        // from the BattleMage reads: cost 10, deals 10 damage, 5 damage per turn for 2 turns.
        string text = Spell.GetName() + "\n";

        void addStamanaCostToText()
        {
            // A negative cost is shown as regeneration; for example, Shield's -5 becomes
            // "Regenerates 5 stamana".
            int stamanaCost = Spell.GetStamanaCost();
            if (stamanaCost > 0)
                text += "Stamana Cost: " + stamanaCost.ToString() + "\n";
            else if (stamanaCost < 0)
                text += "Regenerates " + (-(stamanaCost)).ToString() + " stamana\n";
            else
                text += "No StamanaCost\n";
        }

        void addTypeDescription()
        {
            if (Spell.GetAbilityType() == 1)
                text += "Deals " + Spell.GetPower().ToString() + " damage on cast.\n";
            else if (Spell.GetAbilityType() == 2)
                text += "Regenerates " + Spell.GetPower().ToString() + " hit points on cast.\n";
        }
        
        void addEffectDescription()
        {
            int powerOfEffect = Spell.GetEffectPower();
            // For example, Shield's effect power is finesse 1 × 5 = 5, which is shown as 55 %.
            if (Spell.GetEffectType() == 1)
                 text += "\n Provides " + (50 + powerOfEffect).ToString() + " % protection from damage.";
            if (Spell.GetEffectType() == 2)
                text += "Deals " + powerOfEffect.ToString() + " damage per turn for " + Spell.GetDuration().ToString() + " turns.";
        }

        addStamanaCostToText();
        addTypeDescription();
        addEffectDescription();
        ButtonText.text = text;
    }

    public void SetChoice(Choice spell)
    {
        Spell = spell;
        SetText();
    }

    /// <summary>
    /// Spell stays null until SetChoice runs, and SpellScrollView treats null as a request to
    /// restore the action buttons.
    /// </summary>
    public void SpellButtonClick()
    {
        spellScrollView.ButtonClicked(Spell);
    }
}
