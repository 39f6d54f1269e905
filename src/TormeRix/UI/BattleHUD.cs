/*
 * A BaseMenu subclass with no members of its own, so all its behavior comes from BaseMenu.
 */
using UnityEngine;
using RalraLia;
using RalraLia.UILogic;
using RalraLia.ResourceLoader;
using TormeRix.Gameplay;
using TormeRix.Sound;
using TormeRix.Manager;
using TormeRix.UI;
using TormeRix.Utility;
using TormeRix.Config;

namespace TormeRix.UI
{
    public class BattleHUD : BaseMenu
    {
    }
}
