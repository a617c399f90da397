/*
 * Player stats that add a spell list and experience-based levels to Entity.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCharacterStats : Entity
{
    protected int Experience;
    protected int[] LevelUpValues;
    protected int Level;
    protected List<Choice> Spells = new List<Choice>();

    public PlayerCharacterStats(int health, int stamana, int power, int finesse) : base(health, stamana, power, finesse)
    {
        this.Experience = 0;
        this.Level = 1;
        // Experience thresholds for levels 1 to 6; level 7 is the last.
        this.LevelUpValues = new int[] { 500, 1500, 3000, 5000, 7500, 10000 };
    }

    public List<Choice> GetSpells()
    {
        return Spells;
    }

    public void AddSpell(Choice spell)
    {
        Spells.Add(spell);
    }

    public override void DealtDamage(int dmg)
    {
        base.DealtDamage(dmg);
    }

    public void AddExperience(int exp)
    {
        // For example, going from 0 to 1600 experience passes 500 and 1500, raising Level to 3,
        // and the 3000 threshold stops the loop.
        Experience += exp;

        // Gains a level for each threshold that experience strictly exceeds.
        while (Level <= LevelUpValues.Length && LevelUpValues[Level - 1] < Experience)
            Level += 1;
    }
}
