using UnityEngine;
using NightTools.Core.GameInstancing;

namespace NightTools.Progression
{
    /// <summary>
    /// Sits in a chapter scene; reaching one of its exit points completes the chapter.
    /// </summary>
    public class ProgressBehaviour : MonoBehaviour
    {
        public void TriggerExitPoint(string exitPoint)
        {
            Debug.Log("Exit point: " + exitPoint);
            (GameManager.main.gameController as RalraniaGameController).EndChapter();
        }
    }
}
