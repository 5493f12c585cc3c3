/*
 * Abstract base for the gameplay HUD that publishes itself through a static instance and, in
 * Start, subscribes its abstract handlers to coin, score and highscore events; subclasses supply
 * the display and need to call base.Awake and base.Start for this to happen.
 */
using UnityEngine;

namespace JalreTo
{
    public abstract class IGameplayScreen : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it holds whichever screen awoke last.
        /// </summary>
        public static IGameplayScreen instance;

        public bool freezeCoins;
        public bool onGameEnd;

        protected virtual void Awake ()
        {
            instance = this;
        }

        protected virtual void Start ()
        {
            onGameEnd = false;
            SaveGameSystem.instance.eventOnCoinsUpdate.AddListener( onCoinsUpdate );
            GameManager.instance.eventChangeScore.AddListener( onScoreUpdate );
            GameManager.instance.eventChangeHighscore.AddListener( onHighscoreUpdate );
        }

        #region abstract announcements

        abstract protected void onScoreUpdate(int score);
        abstract protected void onCoinsUpdate(int coins);
        abstract protected void onHighscoreUpdate(int newHigh);

        abstract protected void onToggleScore(bool show);
        abstract protected void onToggleCoins(bool show);

        abstract public Vector3 getCoinsPosition();

        #endregion

    }

}
