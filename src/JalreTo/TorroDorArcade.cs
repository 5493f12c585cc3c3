using UnityEngine;
using UnityEngine.Events;

namespace JalreTo
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int> { }

    /// <summary>
    /// The game the arcade runs. The game raises eventAddScore, eventAddCoins, eventFinish and
    /// eventResetReady; the arcade answers with eventChangeScore and eventChangeHighscore, which
    /// the screens listen to.
    /// </summary>
    public abstract class TorroDorArcadeGame : MonoBehaviour
    {
        [System.NonSerialized] public UnityEvent eventResetReady;
        [System.NonSerialized] public UnityEvent eventFinish;
        [System.NonSerialized] public IntEvent eventAddScore;
        [System.NonSerialized] public IntEvent eventAddCoins;
        [System.NonSerialized] public IntEvent eventChangeScore;
        [System.NonSerialized] public IntEvent eventChangeHighscore;

        /// <summary>
        /// The events are made here, so listeners subscribe in Start or later.
        /// </summary>
        public virtual void Awake()
        {
            eventResetReady = new UnityEvent();
            eventFinish = new UnityEvent();
            eventAddScore = new IntEvent();
            eventAddCoins = new IntEvent();
            eventChangeScore = new IntEvent();
            eventChangeHighscore = new IntEvent();
        }

        public abstract void play();
        public abstract void reset(Character character);
        public abstract void revive();
        public abstract void switchSound(bool state);

        /// <summary>
        /// The game is swapped out: its events stop reaching the arcade and the screens.
        /// </summary>
        public virtual void OnChanged()
        {
            eventResetReady.RemoveAllListeners();
            eventFinish.RemoveAllListeners();
            eventAddScore.RemoveAllListeners();
            eventAddCoins.RemoveAllListeners();
            eventChangeScore.RemoveAllListeners();
            eventChangeHighscore.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Runs the screens' flow around the game: start, gameplay, lost and shop; keeps the run's
    /// score, the best score, the gems and the chosen character.
    /// </summary>
    public class TorroDorArcade : MonoBehaviour
    {
        public enum State { START_SCREEN, GAMEPLAY_SCREEN, LOST_SCREEN, SHOP_SCREEN, ROULETTE_SCREEN }

        [System.Serializable]
        public class Configuration
        {
            public bool useWhiteLabels;
            public int characterTier2Start = 250;
            public int characterTier3Start = 500;
            public float characterHeight = 200;
        }

        [System.Serializable]
        public class StateEvent : UnityEvent<State, State> { }

        public static TorroDorArcade instance;

        public Configuration configuration = new Configuration();
        /// <summary>
        /// The scene's game manager; when the scene leaves it empty, Awake finds it.
        /// </summary>
        public TorroDorArcadeGame game;
        [System.NonSerialized]
        public State flowState = State.START_SCREEN;
        /// <summary>
        /// Raised with the old and the new state.
        /// </summary>
        public StateEvent eventStateChange = new StateEvent();

        int score;
        Character character;

        /// <summary>
        /// SaveGameSystem and CharacterManager are awake by now; the saved character is used when
        /// it is still owned, otherwise the first one.
        /// </summary>
        void Awake()
        {
            instance = this;
            if (game == null)
            {
                game = FindObjectOfType<TorroDorArcadeGame>();
            }
            character = CharacterManager.instance.getCharacter(SaveGameSystem.instance.getSelectedCharacter());
            if (character == null || !CharacterManager.instance.isOwned(character))
            {
                character = CharacterManager.instance.characters[0];
            }
        }

        /// <summary>
        /// Runs after the screens' Start, so they hear the first coins, score, best and state.
        /// </summary>
        void Start()
        {
            game.eventAddScore.AddListener(onAddScore);
            game.eventAddCoins.AddListener(onAddCoins);
            game.eventFinish.AddListener(onFinish);
            game.eventResetReady.AddListener(onResetReady);
            // Adding nothing announces the saved gem count.
            SaveGameSystem.instance.addCoins(0);
            game.reset(character);
            setState(State.START_SCREEN);
        }

        /// <summary>
        /// GAMEPLAY_SCREEN plays from the start screen and revives from the lost screen; it is not
        /// entered from any other state.
        /// </summary>
        public void setState(State newState)
        {
            State oldState = flowState;
            if (newState == State.GAMEPLAY_SCREEN && oldState != State.START_SCREEN && oldState != State.LOST_SCREEN)
            {
                return;
            }
            flowState = newState;
            if (newState == State.GAMEPLAY_SCREEN)
            {
                if (oldState == State.START_SCREEN)
                {
                    game.play();
                }
                else
                {
                    // Continuing closes what the lost screen showed, such as rush's time-out.
                    Popup open = PopupManager.instance.getCurrentPopup();
                    if (open != null)
                    {
                        open.onClose();
                    }
                    game.revive();
                }
            }
            eventStateChange.Invoke(oldState, newState);
        }

        /// <summary>
        /// The lost screen's home button: a fresh tower for the current character, back at the
        /// start screen.
        /// </summary>
        public void goHome()
        {
            game.reset(character);
            setState(State.START_SCREEN);
        }

        /// <summary>
        /// Makes c the current, saved character; a different character resets the game with it.
        /// </summary>
        public void setCharacter(Character c)
        {
            bool changed = c != character;
            character = c;
            SaveGameSystem.instance.setSelectedCharacter(c.id);
            if (changed)
            {
                game.reset(character);
            }
        }

        public void switchSound(bool state)
        {
            game.switchSound(state);
        }

        public int getScore()
        {
            return score;
        }

        public Character getCurrentCharacter()
        {
            return character;
        }

        void onResetReady()
        {
            score = 0;
            game.eventChangeScore.Invoke(score);
            game.eventChangeHighscore.Invoke(SaveGameSystem.instance.getHighScore());
        }

        void onAddScore(int points)
        {
            score += points;
            game.eventChangeScore.Invoke(score);
            if (score > SaveGameSystem.instance.getHighScore())
            {
                SaveGameSystem.instance.setHighScore(score);
                game.eventChangeHighscore.Invoke(score);
            }
        }

        void onAddCoins(int coins)
        {
            SaveGameSystem.instance.addCoins(SaveGameSystem.instance.hasDuplicate() ? coins * 2 : coins);
        }

        /// <summary>
        /// A finish that arrives after the player already left the run (home, shop) is ignored.
        /// </summary>
        void onFinish()
        {
            if (flowState == State.GAMEPLAY_SCREEN)
            {
                setState(State.LOST_SCREEN);
            }
        }
    }
}
