/*
 * Plays the ParticleSystem on the target, which must have one; child commands are not run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    public class UICommandRunParticle : UICommand
    {
        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            target.GetComponent<ParticleSystem>().Play();
        }
    }
}
