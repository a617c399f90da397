/*
 * A kobold that chooses moves with a roll of 1 to 100: the poison bolt or a dodge on low rolls,
 * depending on stamina and health, and otherwise a crossbow bolt.
 */
using UnityEngine;

public class Kobold : Enemy
{
    public Kobold(int health, int stamana, int power, int finesse) : base(health, stamana, power, finesse)
    {

    }

    public override Choice MakeChoice()
    {
        int chance = UnityEngine.Random.Range(1, 101);
        // && binds before ||, so at exactly 40 stamina rolls 1 to 30 poison, while with at least
        // 20 stamina only rolls 1 to 20 do.
        if (chance < 61)
        {
            // poison attack
            if (Stamana == 40 && chance < 31 || Stamana >= 20 && chance < 21)
            {
                return new Choice(1, "Sickly Bolt", 2, "Poison", 8, 4, 2, 20, this);
            }
            else if (Stamana >= 20 && chance > 30 || Health < (MaxHealth / 2) && chance > 20)
            {
                return new Choice(3, "Dodge", 1, "Dodge", 0, 5, 0, -10, this);
            }
        }
        return new Choice(1, "Crossbow Bolt", 0, "BasicAttack", 4, 0, 0, 0, this);
    }
}
