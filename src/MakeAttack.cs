using UnityEngine;

public class MakeAttack : MonoBehaviour
{
    public BattleRunner battleRunner;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Attack()
    {
        // The basic attack is 10 times the player's power; effect name BasicAttack is what
        // triggers the slash animation.
        battleRunner.PlayerMadeChoice(new Choice(1, "Slash", 0, "BasicAttack", 10, 0, 0, 0, battleRunner.GetPlayer()));
    }
}
