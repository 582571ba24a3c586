/*
 * An input state that adds nothing to BaseState.
 */
using UnityEngine;
using SyleRel.AspectContainer;

namespace PRIRORIO.Battle
{
    public class PlayerInputState : BaseState {

        public PlayerInputState()
        {
        }

    }
}
