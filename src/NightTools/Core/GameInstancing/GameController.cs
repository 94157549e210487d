/*
 * Empty MonoBehaviour that RalraniaGameController derives from.
 */
using UnityEngine;

namespace NightTools.Core.GameInstancing
{
    public class GameController : MonoBehaviour
    {
    }
}
