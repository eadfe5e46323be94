/*
 * Game state manager; every member comes from BaseStateManager<StateManager>.
 */
using Base;
using UnityEngine;

namespace Game
{
public class StateManager : BaseStateManager<StateManager>
{
}
}
