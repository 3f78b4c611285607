/*
 * Monster subclass with no members; behaves as Monster.
 */
using UnityEngine;

public class Monster_Spider : Monster
{
}
