/*
 * Overrides Shoot with an empty body, so this enemy never fires.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Scout : MainEnemy
{
	protected override void Shoot()
	{
	}
}
}
