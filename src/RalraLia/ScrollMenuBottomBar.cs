/*
 * Holds the bottom bar's buttons, which ScrollMenu links to itself and highlights by their array
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia
{
    public class ScrollMenuBottomBar : MonoBehaviour
    {
        public ScrollMenuButtonContentOnBottomBar[] mButtons;
        public ScrollMenuBottomBar()
        {

        }
    
    }
}
