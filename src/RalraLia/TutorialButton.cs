/*
 * Marker component; TutorialManager finds these and matches their GameObject names to a step's
 * button.
 */
using UnityEngine;

namespace RalraLia
{
    public class TutorialButton : MonoBehaviour
    {
    }
}
