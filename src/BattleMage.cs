/*
 * A player class whose constructor grants two spells, Shield and Fireball, with itself as their
 * caster.
 */
using UnityEngine;

public class BattleMage : PlayerCharacterStats
{
    public BattleMage(int health, int stamana, int power, int finesse) : base(health, stamana, power, finesse)
    {
        this.Spells.Add(new Choice(0, "Shield", 1, "Block", 0, 5, 0, -5, this));
        this.Spells.Add(new Choice(1, "Fireball", 2, "Fire", 10, 5, 2, 10, this));
    }
}
