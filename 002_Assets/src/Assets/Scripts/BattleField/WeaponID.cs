// The weapons of the battle's weapon pools (WeaponPool keys).
public enum WeaponID
{
    Throwable,
    Shuriken,
    MagicFire,
    MagicWater,
    MagicWood,
}
