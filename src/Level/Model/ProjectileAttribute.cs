/*
 * Lists attributes a projectile can carry; Stun is the only one.
 */
namespace Game.Level.Model
{
    public enum ProjectileAttribute
    {
        Stun
    }
}
