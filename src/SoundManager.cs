/*
 * Game sound manager; every member, including instance, comes from BaseSoundManager.
 */
using Base;
using UnityEngine;

namespace Game
{
public class SoundManager : BaseSoundManager<SoundManager>
{
}
}
