/*
 * Gives the game an input manager type; every member comes from BaseInputManager<InputManager>.
 */
using Base;
using UnityEngine;

namespace Game
{
public class InputManager : BaseInputManager<InputManager>
{
}
}
