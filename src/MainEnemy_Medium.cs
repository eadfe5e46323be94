/*
 * Adds nothing to MainEnemy; all behaviour comes from the base class.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Medium : MainEnemy
{
}
}
