/*
 * Serializable casino record holding, as a string, when the next free spin is due.
 */
using System;
using RalraLia;
using TormeRix.Config;
using TormeRix.Gameplay;
using UnityEngine;

namespace TormeRix.Manager
{
    [Serializable]
    //For casino data serialization
    class CasinoData
    {
        public string NextFreeSpinRealtime;
    }
}
