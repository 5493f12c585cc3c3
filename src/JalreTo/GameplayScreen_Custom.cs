/*
 * Drives the in-game HUD: score and best labels, a coin counter that animates toward each new
 * total, and one top button that acts either as a mute toggle or as a quit button. Awake caches
 * child objects by path. Start registers handlers on the arcade state, popup and tutorial events,
 * and those handlers decide which mode the button is in. Clicking in quit mode advances a pending
 * tutorial step, returns to the start screen, resets the game and closes the current popup.
 */
using UnityEngine;

namespace JalreTo
{
    public class GameplayScreen_Custom : IGameplayScreen
    {
        /// <summary>
        /// Length in seconds of the coin counter animation; the 0.75 s delay plus the 0.75 s pulse
        /// started in onCoinsUpdate add up to the same 1.5 s.
        /// </summary>
        const float TIME_TO_SET_COINS = 1.5f;
        GameObject score;
        UILabel scoreLabel;
        UILabel bestLabel;


        #region Buttons
        GameObject coins;
        public UILabel coinsLabel;
        UISprite coinsSprite;

        /// <summary>
        /// Time.time when the last coin change arrived; Update animates while less than
        /// TIME_TO_SET_COINS has passed since then.
        /// </summary>
        float coinsSetTime = 0;
        /// <summary>
        /// Set by onCoinsUpdate so that, once the window ends, Update writes the exact saved total
        /// once and then clears it.
        /// </summary>
        bool settingCoins;
        float newCoins;

        GameObject buttonSound;
        UISprite buttonSoundSprite;

        /// <summary>
        /// Toggled only by UpdateSound; the sprite follows it whenever the button is in sound mode.
        /// </summary>
        bool isMute;
        /// <summary>
        /// True while the top button acts as quit; OnTopButtonClick branches on it.
        /// </summary>
        bool onQuit;
        /// <summary>
        /// Set when the tutorial reaches RCLOSE; it blocks OnGemClick and is consumed by the next
        /// quit click.
        /// </summary>
        bool onTutorialStep;

        #endregion


        #region Events

        protected override void Awake()
		{

			base.Awake();

            buttonSound = transform.Find("NewPanel").Find("Button_Sound").gameObject;
            buttonSoundSprite = buttonSound.transform.GetChild(0).GetComponent<UISprite>();

			score = transform.Find( "Score" ).gameObject;
			scoreLabel = score.transform.Find( "Label_Score" ).GetComponent<UILabel>();
			bestLabel = score.transform.Find( "Label_Best" ).GetComponent<UILabel>();

            //top buttons
            coins = transform.Find("NewPanel").Find ("GemButton").gameObject;
            
			coinsSprite = coins.transform.GetChild(0).Find("Sprite").GetComponent<UISprite>();

		}

        protected override void Start()
        {

			base.Start();

			if (TorroDorArcade.instance.configuration.useWhiteLabels) {

				scoreLabel.color = Color.white;
				bestLabel.color = Color.white;
			}

            TorroDorArcade.instance.eventStateChange.AddListener (onTorroDorState);
            PopupManager.instance.eventPopupShow.AddListener( SetFromNewPopUp );
            PopupManager.instance.eventPopupHide.AddListener( OnPopUpClose );
            TowerBuilder_TutorialManager.instance.eventOnTutorialStateChange.AddListener( OnTutorialStep );

        }

        void Update()
        {
            
            // Each frame re-reads the label as the start value, so the count eases toward newCoins
            // instead of moving linearly. For example, with the label at 10, newCoins at 40 and
            // half the window gone, Lerp(10, 40, 0.5) = 25, which shows as "25".
            if (Time.time - coinsSetTime < TIME_TO_SET_COINS)
            {
                int previous;
                // A label that is not an integer counts as 0.
                if (!int.TryParse(coinsLabel.text, out previous))
                    previous = 0;
                
                coinsLabel.text = "" + Mathf.Ceil(Mathf.Lerp(previous, newCoins, (Time.time - coinsSetTime) / TIME_TO_SET_COINS));

            }
            else if (settingCoins)
            {
                // The final write uses the stored total rather than the interpolated value, so
                // rounding by Ceil cannot leave the label off by one.
                coinsLabel.text = "" + SaveGameSystem.instance.getCoins();
                settingCoins = false;
            }
        }

        /// <summary>
        /// Gameplay hides the top button, start and lost screens show it as a sound toggle, and
        /// shop and roulette show it as quit while also showing the coin button.
        /// </summary>
        void onTorroDorState(TorroDorArcade.State oldstate,TorroDorArcade.State newstate)
        {
            if (newstate == TorroDorArcade.State.GAMEPLAY_SCREEN)
            {
                ToggleTopButton(false);
                SetToSoundButton();
            }

            if (newstate == TorroDorArcade.State.START_SCREEN || newstate == TorroDorArcade.State.LOST_SCREEN)
            {
                ToggleTopButton(true);
                SetToSoundButton();
            }

            if (newstate == TorroDorArcade.State.SHOP_SCREEN || newstate == TorroDorArcade.State.ROULETTE_SCREEN)
            {
                ToggleTopButton(true);
                onToggleCoins(true);
                SetToQuit();
            }
        }

        void SetFromNewPopUp( Popup newPopUp )
        {
            // Purchase, roulette win and half pack popups turn the button into quit; a reward
            // popup turns it back into a sound toggle.
            if( newPopUp is IPopup_IAP || newPopUp is IPopup_RouletteWin || newPopUp is IPopup_HalfPack )
            {
                SetToQuit();
            }

            if( newPopUp is Popup_Reward_Custom )
            {
                SetToSoundButton();
            }
        }

		#endregion

       
		public void ToggleTopButton( bool state )
        {
			buttonSound.SetActive(state);
        }

		#region abstract functions

		public override Vector3 getCoinsPosition ()
		{
			return coins.transform.position;
		}


	    void onSound_turnOn()
        {
            TorroDorArcade.instance.switchSound(true);
            Audio.instance.setVolume(1f);
        }

        void onSound_turnOff()
        {
            TorroDorArcade.instance.switchSound(false);
            Audio.instance.setVolume(0f);
        }

        void SoundOff()
        {
            onSound_turnOff();
        }

        void UpdateSound()
        {
            // Flips first, then applies the volume that matches the new state and refreshes the
            // sprite.
            isMute = !isMute;

            if (!isMute)
                onSound_turnOn();

            if (isMute)
                onSound_turnOff();

            UpdateSoundButtonSprite();
        }

        void UpdateSoundButtonSprite()
        {
            if (isMute)
                buttonSoundSprite.spriteName = "ButtonSquareSoundsOFF";

            if (!isMute)
                buttonSoundSprite.spriteName = "ButtonSquareSoundsON";
        }

        void SetToSoundButton()
        {
            // Restores the sprite from isMute, since SetToQuit overwrote it.
            onQuit = false;
            UpdateSoundButtonSprite();
        }

        void SetToQuit()
        {
            onQuit = true;
            buttonSoundSprite.spriteName = "ButtonSquareQuit";
        }

        //Quit, shops, rewards
        public void OnTopButtonClick()
        {
            // UpdateSound never changes onQuit, so only one of the two branches runs per click.
            if (!onQuit)
            {
                UpdateSound();
            }

            if (onQuit)
            {
                if( IGameplayScreen.instance.freezeCoins )
                {
                    IGameplayScreen.instance.freezeCoins = false;
                }
                ClosePopUp();
            }
        }

        void OnPopUpClose( Popup popUp )
        {
            if( popUp )
            {
                // After a popup closes over these screens, the button returns to quit mode,
                // undoing a SetToSoundButton from a reward popup.
                if( TorroDorArcade.instance.flowState == TorroDorArcade.State.SHOP_SCREEN
                    || TorroDorArcade.instance.flowState == TorroDorArcade.State.ROULETTE_SCREEN
                    || TorroDorArcade.instance.flowState == TorroDorArcade.State.LOST_SCREEN )
                {
                    SetToQuit();
                }
            }
        }

        void ClosePopUp()
        {
            // Runs before the state change so that a waiting tutorial step advances when the
            // player leaves through quit.
            FinishTutorial();

            // Switching to START_SCREEN reaches onTorroDorState, which shows the button and puts
            // it back in sound mode.
            TorroDorArcade.instance.setState( TorroDorArcade.State.START_SCREEN );

            GameManager.instance.reset ( GameManager.instance.currentChar );
            if ( PopupManager.instance.getCurrentPopup () != null)
            {
                PopupManager.instance.getCurrentPopup().onClose ();
            }
        }

        void OnTutorialStep( TowerBuilder_TutorialManager.TutorialState newState )
        {
            if( newState == TowerBuilder_TutorialManager.TutorialState.RCLOSE )
            {
                onTutorialStep = true;
            }
        }

        void FinishTutorial()
        {
            if( onTutorialStep )
            {
                onTutorialStep = false;
                TowerBuilder_TutorialManager.instance.NextStep();
            }
        }

        protected override void onToggleScore(bool show)
		{
            score.SetActive(show);
        }

		protected override void onToggleCoins(bool show)
		{
			coins.SetActive (show);
		}


		protected override void onScoreUpdate(int score)
		{

			scoreLabel.text = ""+score;
		}

		protected override void onCoinsUpdate(int coins)
		{

            settingCoins = true;
            coinsSetTime = Time.time;
            newCoins = coins;

            // iTween ScaleFrom animates from the given scale back to the current one, so resetting
            // to one first makes the pulse end at normal size even if an earlier pulse was cut
            // short.
            coinsSprite.transform.localScale = Vector3.one;

            iTween.ScaleFrom(coinsSprite.gameObject, iTween.Hash("scale", new Vector3(1.23f, 1.23f, 1.23f), "time", 0.75f, "delay", 0.75f));
        }

		protected override void onHighscoreUpdate(int newHigh)
		{
			// The text is the localized label followed by ": " and the value, e.g. "Best: 120" if
			// the lookup returns "Best".
			bestLabel.text = Language.get("GameplayScreen.Best", true) + ": "+newHigh;
		}

		public void OnGemClick()
		{

			// The IAP popup opens only outside a running game and not during the tutorial close
			// step.
			if(!GameManager.instance.playing && !onTutorialStep ){
                
                PopupManager.instance.showPopup<IPopup_IAP> ();
            }
		}
        #endregion
    }

}
