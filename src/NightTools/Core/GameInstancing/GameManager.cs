using UnityEngine;

namespace NightTools.Core.GameInstancing
{
    /// <summary>
    /// The boot scene's game object; its GameController is the game's own controller.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager main { get; private set; }

        public GameController gameController
        {
            get { return this.GetComponent<GameController>(); }
        }

        protected virtual void Awake()
        {
            main = this;
        }
    }
}
