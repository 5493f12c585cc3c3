using UnityEngine;
using UnityEngine.Events;

namespace JalreTo
{
    /// <summary>
    /// The first-run shop tutorial: SSHOP (preview a price-100 character), RCLOSE (close the shop
    /// with the top button), FINISH. FINISH is saved, so later runs start there.
    /// </summary>
    public class TowerBuilder_TutorialManager : MonoBehaviour
    {
        public enum TutorialState { SSHOP, RCLOSE, FINISH }

        [System.Serializable]
        public class TutorialEvent : UnityEvent<TutorialState> { }

        const string SAVE = "save.artik?tag=tutorialFinished";

        public static TowerBuilder_TutorialManager instance;

        [System.NonSerialized]
        public TutorialState state;
        public TutorialEvent eventOnTutorialStateChange = new TutorialEvent();

        void Awake()
        {
            instance = this;
            state = ES2.Exists(SAVE) ? TutorialState.FINISH : TutorialState.SSHOP;
        }

        /// <summary>
        /// Announces the first step after the screens subscribed; a finished tutorial stays quiet.
        /// </summary>
        void Start()
        {
            if (state != TutorialState.FINISH)
            {
                eventOnTutorialStateChange.Invoke(state);
            }
        }

        public void NextStep()
        {
            if (state == TutorialState.FINISH)
            {
                return;
            }
            state++;
            if (state == TutorialState.FINISH)
            {
                ES2.Save(true, SAVE);
            }
            eventOnTutorialStateChange.Invoke(state);
        }
    }
}
