/*
 * Marks a page prefab that ScrollMenu loads, instantiates and slides horizontally.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia
{
    public class ScrollMenuMiddleContent : MonoBehaviour
    {
        public ScrollMenuMiddleContent()
        {

        }


    }
}
