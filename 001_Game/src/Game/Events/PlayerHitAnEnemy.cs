/*
 * Event payload naming the attack the player landed and its damage, both fixed at construction.
 */
namespace Game.Events
{
    public class PlayerHitAnEnemy
    {
        public string attackName { get; private set; }
        public int damage { get;  private set; }
        public PlayerHitAnEnemy(string attackName, int damage)
        {
            this.attackName = attackName;
            this.damage = damage; 
        }
    }
}
