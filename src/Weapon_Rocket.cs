/// <summary>
/// Adds nothing to Weapon, so it inherits all its behaviour.
/// </summary>
public class Weapon_Rocket : Weapon
{

}
