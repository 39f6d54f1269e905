/*
 * Carries game data and hero stats together, the two parts that each manager's ForceUseCloudData
 * replaces.
 */
using System.Collections.Generic;
using com.spacepuppy.Collections;
using RalraLia;
using TormeRix.Gameplay;

namespace TormeRix.Manager
{
    public class CloudSaveData
    {
        public GameData GameData;
        public List<HeroStat> HeroData;
    }
}
