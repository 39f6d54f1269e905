/*
 * Marks the top bar prefab that ScrollMenu loads and instantiates under itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia
{
    public class ScrollMenuTopBar : MonoBehaviour
    {
        public ScrollMenuTopBar()
        {

        }

     
    }
}
